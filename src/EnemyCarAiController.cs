/*
 * Drives one AI car on WheelColliders toward a single waypoint transform. Sensors runs in
 * FixedUpdate and casts rays that set avoidObstacle and steerMultiplier and toggle dust. Update
 * then adjusts front friction and the speed cap, writes steer angles in priority order and applies
 * motor torque. The escape and avoidPlayer flags are written by other components, while trigger
 * callbacks set the braking and rail-avoid state that a coroutine and the steering methods
 * consume. Setting exploded stops all per-frame work.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(AudioSource))]
public class EnemyCarAiController : MonoBehaviour
{
    [Header("Option Section ------------------------------------------------------------------------------")]
    [Space(10f)]
    public bool thisCarIsChaser;
    public bool thisCarIsEscaper;

    [Header("Engine Section ------------------------------------------------------------------------------")]
    [Space(10f)]
    public GameObject player;
    public Transform waypoint;
    public bool escape;
    public bool chase;
    public bool avoidPlayer;
    public bool avoidEnemy;
    public bool generatedSteerMultiplyer;

    private float targetSteerAngle;
    /// <summary>
    /// Reset to zero on every Sensors pass, then nudged in steps of 0.5 per side; AvoidObstacle
    /// scales it by maxSteerAngle, so -0.5 gives -22.5 degrees with the default 45.
    /// </summary>
    public float steerMultiplier;
    /// <summary>
    /// The guard triggers set this to 0.1 or -0.1, which is only 4.5 degrees at the default
    /// maxSteerAngle.
    /// </summary>
    public float avoidGuardSteerMultiplyer;

    /// <summary>
    /// Front-wheel forward-friction stiffness as it was at Start, before Escape begins overwriting
    /// it.
    /// </summary>
    public float wheelFRforwardFriction;
    public float wheelFLforwardFriction;
    public WheelCollider FrWheelCollider;
    public WheelCollider FlWheelCollider;
    public WheelCollider BrWheelCollider;
    public WheelCollider BLWheelCollider;

    public GameObject FrWheelObject;
    public GameObject FlWheelObject;
    public GameObject BrWheelObject;
    public GameObject BlWheelObject;

    public float maxSteerAngle = 45f;
    public float maxMotorTorque = 80f;
    public float maxBrakeTorque = 150f;
    public float maxSpeed = 100f;
    public float turnSpeed = 5f;

    public Transform com;
    /// <summary>
    /// Rigidbody speed converted from metres per second to kilometres per hour in Move, so it is
    /// compared with maxSpeed in that unit.
    /// </summary>
    public float currentSpeed;
    Rigidbody rigidBody;
    /// <summary>
    /// Set by a BreakZoon trigger and cleared by the Break coroutine after one second; while it is
    /// true, Escape sets maxSpeed to zero.
    /// </summary>
    public bool isBraking;
    public bool canMove;
    public bool frontCollision;
    public bool backCollision;
    public float moveMultiplier;

    public ParticleSystem dustParticle;

    [Header("Sensors Section ------------------------------------------------------------------------------")]
    [Space(10f)]
    public float sensorLength = 3f;
    public float sideSensorLength = 1f;
    /// <summary>
    /// Only the y and z of this vector are used, along the car's own up and forward axes.
    /// </summary>
    public Vector3 frontSensorPosition = new Vector3(0, 0.2f, 0.5f);
    /// <summary>
    /// Added to the position in world space, so the offset does not turn with the car.
    /// </summary>
    public Vector3 SideSensorPosition = new Vector3(0, 0.2f, 0.5f);
    public Vector3 downSensorPosition = new Vector3(0, -0.5f, 0);
    /// <summary>
    /// Sideways distance of each front sensor pair from the car's centre line.
    /// </summary>
    public float frontSideSensorPosition = 0.2f;
    /// <summary>
    /// Limits the forward and side obstacle rays; the down ray for dust ignores this mask.
    /// </summary>
    public LayerMask mask;

    public float frontSensorAngle = 30f;
    public bool avoidObstacle;
    public bool avoidGuard;
    /// <summary>
    /// Random weave value written by RandomSteerMultiplier while avoidPlayer is set and no obstacle
    /// is being avoided.
    /// </summary>
    public float avoidPlayerSteerMultiplyer;
    /// <summary>
    /// When true, FixedUpdate and Update return at once, so wheel torque and steer angles keep
    /// whatever values they last had.
    /// </summary>
    public bool exploded;

    private void Awake()
    {
        // Awake needs GameManager.Instance to be ready, a scene object named "WayPoint", and
        // children named "Center Of Mass" and "Car Dust"; if any of them is missing, this method
        // throws.
        player = GameManager.Instance.player;
        rigidBody = GetComponent<Rigidbody>();
        waypoint = GameObject.Find("WayPoint").transform;
        com = transform.Find("Center Of Mass");
        dustParticle = transform.Find("Car Dust").GetComponent<ParticleSystem>();
    }

    void Start()
    {
        canMove = true;
        // transform.Find with a plain name matches a direct child, so its local position is
        // already in the local space Unity uses for centerOfMass.
        rigidBody.centerOfMass = com.localPosition;
        wheelFRforwardFriction = FrWheelCollider.forwardFriction.stiffness;
        wheelFLforwardFriction = FlWheelCollider.forwardFriction.stiffness;

        // Both coroutines wait on flags set elsewhere, so starting them here only arms them.
        StartCoroutine(Break());
        StartCoroutine(RandomSteerMultiplier());

    }

    /// <summary>
    /// Sensor results and wheel poses are refreshed at physics rate; Update may run several times
    /// between physics steps and reads the same flags each time.
    /// </summary>
    void FixedUpdate()
    {
        if (exploded)
            return;

        Sensors();
        AnimateWheels();
    }

    /// <summary>
    /// Order matters. Escape sets maxSpeed before Move reads it. AvoidObstacle, AvoidPlayer,
    /// AvoidGuard and Steer all write the same front steer angles, so when avoidPlayer and
    /// avoidGuard are both set, AvoidGuard's lerp lands last. Steer runs only when none of the
    /// three avoid flags is set.
    /// </summary>
    void Update()
    {
        if (exploded)
            return;

        Escape();
        AvoidObstacle();
        AvoidPlayer();
        AvoidGuard();
        Move();
        Steer();
    }

    /// <summary>
    /// Copies each WheelCollider's pose onto its visual object; the colliders and meshes are paired
    /// front-right, front-left, back-right, back-left.
    /// </summary>
    void AnimateWheels()
    {
        Vector3 frPos, flPos, brPos, blPos;
        Quaternion frRot, flRot, brRot, blRot;

        FrWheelCollider.GetWorldPose(out frPos, out frRot);
        FlWheelCollider.GetWorldPose(out flPos, out flRot);
        BrWheelCollider.GetWorldPose(out brPos, out brRot);
        BLWheelCollider.GetWorldPose(out blPos, out blRot);

        FrWheelObject.transform.position = frPos;
        FlWheelObject.transform.position = flPos;
        BrWheelObject.transform.position = brPos;
        BlWheelObject.transform.position = blPos;

        FrWheelObject.transform.rotation = frRot;
        FlWheelObject.transform.rotation = flRot;
        BrWheelObject.transform.rotation = brRot;
        BlWheelObject.transform.rotation = blRot;
    }

    /// <summary>
    /// Sets front forward-friction stiffness and the speed cap from escape, avoidObstacle and
    /// isBraking. While escaping, the values are stiffness 3 and 100 km/h on a clear road, 1 and 50
    /// while avoiding an obstacle, and 1 and 0 while braking. When not escaping, the later checks
    /// decide, giving 1 and 50 unless the car is braking, which gives 1 and 0. Every combination
    /// assigns maxSpeed, so an inspector value never lasts past the first Update.
    /// </summary>
    void Escape()
    {
        if (escape)
        {
            if (!isBraking && !avoidObstacle)
            {
                // forwardFriction returns a WheelFrictionCurve struct by value, so the copy is
                // edited and then assigned back; changing only the copy would leave the collider
                // unchanged.
                WheelFrictionCurve forwardFriction = FrWheelCollider.forwardFriction;
                forwardFriction.stiffness = 3f;
                FrWheelCollider.forwardFriction = forwardFriction;
                FlWheelCollider.forwardFriction = forwardFriction;
                maxSpeed = 100f;
            }
            if (!isBraking && avoidObstacle)
            {
                WheelFrictionCurve forwardFriction = FrWheelCollider.forwardFriction;
                forwardFriction.stiffness = 1f;
                FrWheelCollider.forwardFriction = forwardFriction;
                FlWheelCollider.forwardFriction = forwardFriction;
                maxSpeed = 50f;
            }
            if (isBraking)
            {
                WheelFrictionCurve forwardFriction = FrWheelCollider.forwardFriction;
                forwardFriction.stiffness = 1f;
                FrWheelCollider.forwardFriction = forwardFriction;
                FlWheelCollider.forwardFriction = forwardFriction;
                maxSpeed = 0f;
            }
        }

        if (!escape)
        {
            if (avoidObstacle)
            {
                WheelFrictionCurve forwardFriction = FrWheelCollider.forwardFriction;
                forwardFriction.stiffness = 1f;
                FrWheelCollider.forwardFriction = forwardFriction;
                FlWheelCollider.forwardFriction = forwardFriction;
                maxSpeed = 50f;
            }
            if (!isBraking)
            {
                WheelFrictionCurve forwardFriction = FrWheelCollider.forwardFriction;
                forwardFriction.stiffness = 1f;
                FrWheelCollider.forwardFriction = forwardFriction;
                FlWheelCollider.forwardFriction = forwardFriction;
                maxSpeed = 50f;
            }
            if (isBraking)
            {
                WheelFrictionCurve forwardFriction = FrWheelCollider.forwardFriction;
                forwardFriction.stiffness = 1f;
                FrWheelCollider.forwardFriction = forwardFriction;
                FlWheelCollider.forwardFriction = forwardFriction;
                maxSpeed = 0f;
            }
        }

    }

    /// <summary>
    /// Rebuilds avoidObstacle and steerMultiplier from scratch each physics step. The right pair of
    /// rays (straight, then angled right) adds -0.5, which steers left. The left pair adds +0.5;
    /// the two side rays are tried only when both left rays miss. If both pairs hit, the values
    /// cancel to 0 and a final straight ray picks a direction from the surface normal. A hit on a
    /// Terrain-tagged collider never sets avoidance.
    /// </summary>
    void Sensors()
    {
        RaycastHit hit;
        Vector3 sensorStartPosition = transform.position;
        sensorStartPosition += transform.forward * frontSensorPosition.z;
        sensorStartPosition += transform.up * frontSensorPosition.y;

        steerMultiplier = 0;
        avoidObstacle = false;

        //Sideways Sensors

        Debug.DrawRay(transform.position + SideSensorPosition, Vector3.right * sideSensorLength, Color.green);
        Debug.DrawRay(transform.position + SideSensorPosition, Vector3.left * sideSensorLength, Color.green);

        //Down Sensor

        if (Physics.Raycast(transform.position + downSensorPosition, Vector3.down, out hit, 1.2f))
        {
            // The 1.2-unit down ray plays dust over Terrain and stops it over anything else; when
            // the ray hits nothing, the dust keeps its current state.
            if (hit.collider.CompareTag("Terrain"))
            {
                if (!dustParticle.isPlaying)
                {
                    dustParticle.Play();
                }
            }
            else if (dustParticle.isPlaying)
            {
                dustParticle.Stop();
            }
        }

        //Shooting rays to the right

        sensorStartPosition += transform.right * frontSideSensorPosition;
        // Moves the start point right of the front centre by frontSideSensorPosition, 0.2 units by
        // default.
        if (Physics.Raycast(sensorStartPosition, transform.forward, out hit, sensorLength, mask))
        {
            if (!hit.collider.CompareTag("Terrain"))
            {
                Debug.DrawLine(sensorStartPosition, hit.point);
                avoidObstacle = true;
                steerMultiplier -= .5f;
            }
        }
        else if (Physics.Raycast(sensorStartPosition, Quaternion.AngleAxis(frontSensorAngle, transform.up) * transform.forward, out hit, sensorLength, mask))
        {
            if (!hit.collider.CompareTag("Terrain"))
            {
                Debug.DrawLine(sensorStartPosition, hit.point);
                avoidObstacle = true;
                steerMultiplier -= .5f;
            }
        }

        //Shooting rays to the left

        sensorStartPosition -= transform.right * frontSideSensorPosition * 2;
        // Moving back by twice the offset puts the left sensors the same distance left of centre,
        // for example from +0.2 to -0.2.
        if (Physics.Raycast(sensorStartPosition, transform.forward, out hit, sensorLength, mask))
        {
            if (!hit.collider.CompareTag("Terrain"))
            {
                Debug.DrawLine(sensorStartPosition, hit.point);
                avoidObstacle = true;
                steerMultiplier += .5f;
            }
        }
        else if (Physics.Raycast(sensorStartPosition, Quaternion.AngleAxis(-frontSensorAngle, transform.up) * transform.forward, out hit, sensorLength, mask))
        {
            if (!hit.collider.CompareTag("Terrain"))
            {
                Debug.DrawLine(sensorStartPosition, hit.point);
                avoidObstacle = true;
                steerMultiplier += .5f;
            }
        }

        //Shooting rays to the side

        else if (Physics.Raycast(transform.position + SideSensorPosition, Vector3.right, out hit, sideSensorLength, mask))
        {
            // These side rays run along the world x axis from a world-space offset, so they point
            // across the car only when it faces along world z.
            if (!hit.collider.CompareTag("Terrain"))
            {
                Debug.DrawLine(transform.position + SideSensorPosition, hit.point);
                avoidObstacle = true;
                steerMultiplier -= 0.5f;
            }
        }
        else if (Physics.Raycast(transform.position + SideSensorPosition, Vector3.left, out hit, sideSensorLength, mask))
        {
            if (!hit.collider.CompareTag("Terrain"))
            {
                Debug.DrawLine(transform.position + SideSensorPosition, hit.point);
                avoidObstacle = true;
                steerMultiplier += .5f;
            }
        }

        //Shoot rays to front and steer away from the hit surface

        if (steerMultiplier == 0)
        {
            // Runs when no side hit or the two sides cancelled; it casts from the left-sensor
            // start point, which is still shifted left. A hit normal with negative world x steers
            // left by 0.5, otherwise right.
            if (Physics.Raycast(sensorStartPosition, transform.forward, out hit, sensorLength, mask))
            {
                if (!hit.collider.CompareTag("Terrain"))
                {
                    Debug.DrawLine(sensorStartPosition, hit.point);
                    avoidObstacle = true;
                    if (hit.normal.x < 0)
                    {
                        steerMultiplier = -.5f;
                    }
                    else
                    {
                        steerMultiplier = .5f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// While avoidPlayer is off or an obstacle is being avoided, this keeps the weave value at zero
    /// every frame. Once only the player is being avoided, it picks a random multiplier between
    /// -0.3 and 0.4, holds it for 0.2 to 0.5 seconds, zeroes it for another 0.2 to 0.5 seconds,
    /// then starts again. With maxSteerAngle 45 that is at most 13.5 degrees left or 18 degrees
    /// right.
    /// </summary>
    IEnumerator RandomSteerMultiplier()
    {
        while (!avoidPlayer || avoidObstacle)
        {
            avoidPlayerSteerMultiplyer = 0;
            yield return null;
        }
        avoidPlayerSteerMultiplyer = Random.Range(-.3f, .4f);
        yield return new WaitForSeconds(Random.Range(.2f, .5f));
        avoidPlayerSteerMultiplyer = 0;
        yield return new WaitForSeconds(Random.Range(.2f, .5f));
        // Starting a fresh instance and then returning keeps exactly one weave coroutine running.
        StartCoroutine(RandomSteerMultiplier());
    }

    /// <summary>
    /// Turns steerMultiplier into an angle and eases both front wheels toward it; the Lerp factor
    /// Time.deltaTime * turnSpeed, about 0.083 at 60 fps with the default 5, closes that share of
    /// the gap each frame.
    /// </summary>
    void AvoidObstacle()
    {
        if (avoidObstacle)
        {
            targetSteerAngle = maxSteerAngle * steerMultiplier;
            FlWheelCollider.steerAngle = Mathf.Lerp(FlWheelCollider.steerAngle, targetSteerAngle, Time.deltaTime * turnSpeed);
            FrWheelCollider.steerAngle = Mathf.Lerp(FrWheelCollider.steerAngle, targetSteerAngle, Time.deltaTime * turnSpeed);
        }
    }

    /// <summary>
    /// Returns early while an obstacle is being avoided, so sensor steering takes priority over
    /// weaving around the player.
    /// </summary>
    void AvoidPlayer()
    {
        if (avoidObstacle) return;

        if (avoidPlayer)
        {
            targetSteerAngle = maxSteerAngle * avoidPlayerSteerMultiplyer;
            FlWheelCollider.steerAngle = Mathf.Lerp(FlWheelCollider.steerAngle, targetSteerAngle, Time.deltaTime * turnSpeed);
            FrWheelCollider.steerAngle = Mathf.Lerp(FrWheelCollider.steerAngle, targetSteerAngle, Time.deltaTime * turnSpeed);
        }
    }

    /// <summary>
    /// Uses plain Time.deltaTime as the Lerp factor, so it eases turnSpeed times more slowly than
    /// the other steering methods.
    /// </summary>
    void AvoidGuard()
    {
        if (avoidObstacle) return;

        if (avoidGuard)
        {
            targetSteerAngle = maxSteerAngle * avoidGuardSteerMultiplyer;
            FlWheelCollider.steerAngle = Mathf.Lerp(FlWheelCollider.steerAngle, targetSteerAngle, Time.deltaTime);
            FrWheelCollider.steerAngle = Mathf.Lerp(FrWheelCollider.steerAngle, targetSteerAngle, Time.deltaTime);
        }
    }

    /// <summary>
    /// Steers toward the waypoint only when no avoid flag is set. The ratio relativeVector.x /
    /// magnitude is the sideways share of the direction: a waypoint at local (5, 0, 5) gives 0.707,
    /// which is 31.8 degrees with maxSteerAngle 45, and a waypoint straight behind gives 0.
    /// </summary>
    void Steer()
    {
        if (!avoidObstacle && !avoidPlayer && !avoidGuard)
        {
            Vector3 relativeVector = transform.InverseTransformPoint(waypoint.position);
            float newSteer = (relativeVector.x / relativeVector.magnitude) * maxSteerAngle;
            targetSteerAngle = newSteer;

            FlWheelCollider.steerAngle = Mathf.Lerp(FlWheelCollider.steerAngle, targetSteerAngle, Time.deltaTime * turnSpeed);
            FrWheelCollider.steerAngle = Mathf.Lerp(FrWheelCollider.steerAngle, targetSteerAngle, Time.deltaTime * turnSpeed);
        }
    }

    /// <summary>
    /// For example, 12 m/s is 43.2 km/h, below a 50 cap, so both front wheels get full
    /// maxMotorTorque; at or above the cap, torque drops to zero and the car coasts. This method
    /// neither brakes nor reverses.
    /// </summary>
    void Move()
    {
        currentSpeed = rigidBody.velocity.magnitude * 3.6f;

        if (currentSpeed < maxSpeed)
        {
            FlWheelCollider.motorTorque = maxMotorTorque;
            FrWheelCollider.motorTorque = maxMotorTorque;
        }
        else
        {
            FlWheelCollider.motorTorque = 0;
            FrWheelCollider.motorTorque = 0;
        }
    }

    /// <summary>
    /// Waits until a BreakZoon sets isBraking, holds maxBrakeTorque on the front wheels for one
    /// second, then clears brake torque on all four wheels and resets isBraking. It then starts
    /// again, so the next BreakZoon brakes the car too.
    /// </summary>
    IEnumerator Break()
    {
        while (!isBraking) yield return null;
        FlWheelCollider.brakeTorque = maxBrakeTorque;
        FrWheelCollider.brakeTorque = maxBrakeTorque;

        FlWheelCollider.brakeTorque = maxBrakeTorque;
        FrWheelCollider.brakeTorque = maxBrakeTorque;

        yield return new WaitForSeconds(1);
        FlWheelCollider.brakeTorque = 0;
        FrWheelCollider.brakeTorque = 0;
        BLWheelCollider.brakeTorque = 0;
        BrWheelCollider.brakeTorque = 0;
        isBraking = false;
        StartCoroutine(Break());
    }

    /// <summary>
    /// Entering a BreakZoon only raises isBraking, and the Break coroutine is what releases it. A
    /// Left Guard steers right by 0.1; a Right Guard steers left by 0.1.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("BreakZoon"))
        {
            isBraking = true;
        }

        if (other.gameObject.CompareTag("Left Guard"))
        {
            avoidGuardSteerMultiplyer = 0.1f;
            avoidGuard = true;
        }
        if (other.gameObject.CompareTag("Right Guard"))
        {
            avoidGuardSteerMultiplyer = -0.1f;
            avoidGuard = true;
        }
    }

    /// <summary>
    /// Leaving either rail also clears avoidObstacle, which otherwise is reset only when Sensors
    /// runs on the next physics step.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Left Guard"))
        {
            avoidGuardSteerMultiplyer = 0;
            avoidGuard = false;
            avoidObstacle = false;
        }
        if (other.gameObject.CompareTag("Right Guard"))
        {
            avoidGuardSteerMultiplyer = 0;
            avoidGuard = false;
            avoidObstacle = false;
        }
    }

    /// <summary>
    /// Repeats the enter logic every physics step inside a rail trigger, so the flags come back if
    /// something else clears them while the car is still inside.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("Left Guard"))
        {
            avoidGuardSteerMultiplyer = 0.1f;
            avoidGuard = true;
        }
        if (other.gameObject.CompareTag("Right Guard"))
        {
            avoidGuardSteerMultiplyer = -0.1f;
            avoidGuard = true;
        }
    }

}
