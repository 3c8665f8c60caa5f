/*
 * Tracks the player car's health, held on GameManager as health packages, and turns the car into a
 * wreck when the last package is spent or when it strikes an enemy wreck or an obstacle. Until the
 * game is won or lost, each frame it passes the front wheels' ground force to the gunner and
 * checks whether the car has rolled over. Damage, collisions and the guard-rail triggers all write
 * shared flags and counters on GameManager.Instance. The gameType string picks which HUD gets
 * updated, and values other than Mission or Endless update none.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVP;

public class PlayerCarHealthController : MonoBehaviour
{
    /// <summary>
    /// Each of these is found anywhere in the scene and may be null, so every use below checks it
    /// first.
    /// </summary>
    private PlayerMachineGunnerController playerMachineGunnerController;
    private PlayerMachineGunController playerMachineGunController;
    private PlayerMachineGunnerVocalController playerMachineGunnerVocalController;

    /// <summary>
    /// Set once the final package is spent in Damage; after that, Damage ignores every hit.
    /// </summary>
    private bool exploded;
    private Rigidbody rb;

    public float explosionForce = 50.0f;
    public float explosionTorque = 100.0f;

    public float accidentForce = 50.0f;
    public float accidentTorque = 100.0f;

    private float carBodyImpactAmount;
    private float carWheelImpactAmount;

    public WheelCollider FLWheelCollider;
    public WheelCollider FRWheelCollider;
    /// <summary>
    /// A single buffer that GetGroundHit fills for each front wheel in turn.
    /// </summary>
    private WheelHit hit;

    private ParticleSystem carExplosionSmock;
    private ParticleSystem carExplosionFire;

    private VehicleStandardInput vehicleStandardInput;
    private VehicleController vehicleController;

    private GameObject fakeShadow;

    private AudioSource audioSource;
    public AudioClip explosionAudioClip;
    public AudioClip fireAudioClip;

    void Awake()
    {
        GameManager.Instance.player = gameObject;

        playerMachineGunnerController = FindObjectOfType<PlayerMachineGunnerController>();
        playerMachineGunController = FindObjectOfType<PlayerMachineGunController>();
        playerMachineGunnerVocalController = FindObjectOfType<PlayerMachineGunnerVocalController>();

        vehicleStandardInput = GetComponent<VehicleStandardInput>();
        vehicleController = GetComponent<VehicleController>();
        rb = GetComponent<Rigidbody>();

        // Find only looks under this transform; if Car Shadow, Black Smoke or Fire is missing, it
        // returns null and this line or the next two throw.
        fakeShadow = transform.Find("Car Shadow").gameObject;

        carExplosionSmock = transform.Find("Black Smoke").GetComponent<ParticleSystem>();
        carExplosionFire = transform.Find("Fire").GetComponent<ParticleSystem>();

        audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        // Health starts at one full package, while healthPackageCount is left as GameManager holds
        // it.
        GameManager.Instance.currentHealth = GameManager.Instance.eachPackageHealthCount;
    }

    void Update()
    {
        // Once the game is decided, wheel force and roll-over checks stop.
        if (GameManager.Instance.gameLose || GameManager.Instance.gameWin)
        {
            return;
        }

        Impact();

        UpsideDown();
    }

    void Impact()
    {
        // When both front wheels are grounded, the right wheel's force overwrites the left's, so
        // the gunner receives the right wheel's value.
        if (FLWheelCollider.GetGroundHit(out hit))
        {
            carWheelImpactAmount = hit.force;

            if (playerMachineGunnerController)
            {
                playerMachineGunnerController.carWheelImpactAmount = carWheelImpactAmount;
            }
        }

        if (FRWheelCollider.GetGroundHit(out hit))
        {
            carWheelImpactAmount = hit.force;

            if (playerMachineGunnerController)
            {
                playerMachineGunnerController.carWheelImpactAmount = carWheelImpactAmount;
            }
        }
    }

    void UpsideDown()
    {
        // Upright, the dot product is -1, so this fires once the car tilts about 26 degrees or
        // more (cos 26° ≈ 0.9), and it repeats every frame while tilted.
        if (Vector3.Dot(transform.up, Vector3.down) > -0.9)
        {
            GameManager.Instance.upsideDown = true;

            fakeShadow.SetActive(false);

            if (playerMachineGunnerController)
            {
                playerMachineGunnerController.Death();
            }
        }
    }

    /// <summary>
    /// Health drops by amount, and reaching zero spends a package: with more left, health refills
    /// to a full package and any excess damage is lost. With a full package of 100, 2 packages and
    /// 10 health, a hit of 25 gives -15, then health resets to 100 and packages fall to 1. The next
    /// hit that reaches zero leaves 0 packages and the car explodes. Hits do nothing once exploded
    /// or with no packages.
    /// </summary>
    public void Damage(int amount)
    {
        if (exploded)
        {
            return;
        }
        else
        {
            if (GameManager.Instance.healthPackageCount <= 0)
            {
                return;
            }
            else
            {
                GameManager.Instance.currentHealth -= amount;

                if (GameManager.Instance.gameType == "Mission")
                {
                    GameManager.Instance.hudController.inboxHealthCountSlider.value -= amount;
                }

                if (GameManager.Instance.gameType == "Endless")
                {
                    GameManager.Instance.endlessHudController.inboxHealthCountSlider.value -= amount;
                }

                // Smoke starts on any hit taken while on the last package, checked before this
                // hit's decrement.
                if (GameManager.Instance.healthPackageCount == 1)
                {
                    carExplosionSmock.Play();
                }

                if (GameManager.Instance.currentHealth <= 0)
                {
                    if (GameManager.Instance.healthPackageCount > 1)
                    {
                        GameManager.Instance.currentHealth = GameManager.Instance.eachPackageHealthCount;

                        if (GameManager.Instance.gameType == "Mission")
                        {
                            GameManager.Instance.hudController.inboxHealthCountSlider.value = GameManager.Instance.eachPackageHealthCount;
                        }

                        if (GameManager.Instance.gameType == "Endless")
                        {
                            GameManager.Instance.endlessHudController.inboxHealthCountSlider.value = GameManager.Instance.eachPackageHealthCount;
                        }
                    }

                    GameManager.Instance.healthPackageCount--;

                    if (GameManager.Instance.gameType == "Mission")
                    {
                        GameManager.Instance.hudController.UpdateHud();
                    }

                    if (GameManager.Instance.gameType == "Endless")
                    {
                        GameManager.Instance.endlessHudController.UpdateHud();
                    }
                }

                // Reached only after the last package is spent; setting exploded blocks later
                // hits.
                if (GameManager.Instance.healthPackageCount <= 0)
                {
                    exploded = true;

                    fakeShadow.SetActive(false);

                    carExplosionFire.Play();

                    StartCoroutine(PlayExplosionSounds());

                    if (playerMachineGunnerController)
                    {
                        playerMachineGunnerController.Death();
                    }

                    if (playerMachineGunController)
                    {
                        playerMachineGunController.Detach();
                    }

                    // Pauses the vehicle controller so it stops driving the wreck.
                    vehicleController.paused = true;

                    ExplosionForce();
                }
            }
        }
    }

    void ExplosionForce()
    {
        float xPos = Random.Range(-5.0F, 5.0F);
        float yPos = Random.Range(8.0F, 10.0F);
        float zPos = Random.Range(0.0F, 10.0F);

        // Clearing velocity first makes the blast the same whatever the car's speed.
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        // The local impulse takes x in [-5, 5], y in [8, 10] and z in [0, 10] times
        // explosionForce; for example (2, 9, 4) × 50 gives (100, 450, 200).
        rb.AddRelativeForce(new Vector3(xPos, yPos, zPos) * explosionForce, ForceMode.Impulse);
        rb.AddRelativeTorque(Vector3.right * -explosionTorque, ForceMode.Impulse);

        // Stops player input from reaching the car.
        vehicleStandardInput.enabled = false;

        // Raising mass and drag makes the wreck harder to push and slows its motion.
        rb.mass = 3000;
        rb.drag = 1;
    }

    /// <summary>
    /// Crash response: unlike ExplosionForce it keeps the current velocity, adds only a torque
    /// impulse whose sign is the opposite of the explosion's, and uses mass 5000.
    /// </summary>
    void AccidentForce()
    {
        float xPos = Random.Range(-5.0F, 5.0F);
        float yPos = Random.Range(8.0F, 10.0F);
        float zPos = Random.Range(0.0F, 10.0F);

        rb.AddRelativeTorque(Vector3.right * accidentTorque, ForceMode.Impulse);

        vehicleStandardInput.enabled = false;

        rb.mass = 5000;
        rb.drag = 1;
    }

    /// <summary>
    /// Plays the explosion clip, waits for its length, then switches to the fire clip; Play is
    /// called only when the source is idle.
    /// </summary>
    IEnumerator PlayExplosionSounds()
    {
        audioSource.clip = explosionAudioClip;

        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }

        // Reads the length of the clip just assigned, so explosionAudioClip must be set or this
        // throws.
        yield return new WaitForSeconds(audioSource.clip.length);

        audioSource.clip = fireAudioClip;

        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }

        yield return null;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose)
        {
            return;
        }
        else
        {
            // The contact speed goes to the gunner, just as the wheel force does.
            carBodyImpactAmount = collision.relativeVelocity.magnitude;

            if (playerMachineGunnerController)
            {
                playerMachineGunnerController.carBodyImpactAmount = carBodyImpactAmount;
            }

            // Hitting a wreck kills the gunner, detaches the gun, spins the car and spends one
            // package whatever the current health. It also sets accidentWithEnemy, and each new
            // contact spends another package.
            if (collision.gameObject.CompareTag("Exploded"))
            {
                if (playerMachineGunnerController)
                {
                    playerMachineGunnerController.Death();
                }

                if (playerMachineGunController)
                {
                    playerMachineGunController.Detach();
                }

                AccidentForce();

                GameManager.Instance.healthPackageCount--;

                if (GameManager.Instance.gameType == "Endless")
                {
                    GameManager.Instance.endlessHudController.UpdateHud();
                }

                if (GameManager.Instance.gameType == "Mission")
                {
                    GameManager.Instance.hudController.UpdateHud();
                }

                GameManager.Instance.accidentWithEnemy = true;

                fakeShadow.SetActive(false);
            }

            // Obstacles run the same sequence but set accidentWithObstacle instead.
            if (collision.gameObject.CompareTag("Obstacle"))
            {
                if (playerMachineGunnerController)
                {
                    playerMachineGunnerController.Death();
                }

                if (playerMachineGunController)
                {
                    playerMachineGunController.Detach();
                }

                AccidentForce();

                GameManager.Instance.healthPackageCount--;

                if (GameManager.Instance.gameType == "Endless")
                {
                    GameManager.Instance.endlessHudController.UpdateHud();
                }

                if (GameManager.Instance.gameType == "Mission")
                {
                    GameManager.Instance.hudController.UpdateHud();
                }

                GameManager.Instance.accidentWithObstacle = true;

                fakeShadow.SetActive(false);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose)
        {
            return;
        }
        else
        {
            // Touching either guard marks the player as off the road.
            if (other.gameObject.CompareTag("Right Guard") || other.gameObject.CompareTag("Left Guard"))
            {
                GameManager.Instance.playerOutOffRoad = true;
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose)
        {
            return;
        }
        else
        {
            // Runs on every physics step while overlapping, so the flag stays set.
            if (other.gameObject.CompareTag("Right Guard") || other.gameObject.CompareTag("Left Guard"))
            {
                GameManager.Instance.playerOutOffRoad = true;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose)
        {
            return;
        }
        else
        {
            if (other.gameObject.CompareTag("Right Guard") || other.gameObject.CompareTag("Left Guard"))
            {
                // Leaving one guard clears the flag even while another still overlaps, until that
                // one's OnTriggerStay sets it again.
                GameManager.Instance.playerOutOffRoad = false;
            }
        }
    }
}
