/*
 * Drives a rigidbody character from two movement inputs. On each physics step it steers velocity
 * toward the input direction, updates the animator and resizes the capsule for sitting or
 * standing. Movement acts only while grounded, which OnCollisionStay sets on any contact of the
 * last physics step. The walking, jumping and siting flags are public and are read every
 * FixedUpdate, so other scripts switch states by setting them.
 */
using UnityEngine;

public class EnemyStateController : MonoBehaviour
{
    [Header("Character Movement Parameters")]
    [Space(10)]
    public float movementSpeed = 10.0f;

    public float jumpHeight = 2.0f;

    float gravity = 10.0f;
    /// <summary>
    /// Limit per physics step on the change to each horizontal velocity axis.
    /// </summary>
    float maxVelocityChange = 10.0f;

    public bool siting;
    public bool jumping;
    public bool walking;

    float MovementInputHorizontal;
    float MovementInputVertical;

    Animator Anim;
    bool grounded;
    CapsuleCollider Capscollider;

    Rigidbody rb;
    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        // Stops collisions and forces from tipping the body over; facing is left to the transform.
        rb.freezeRotation = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        Anim = GetComponent<Animator>();
        Capscollider = GetComponent<CapsuleCollider>();
    }

    void FixedUpdate()
    {
        Movement();
        Sit();
        // Cleared each step; OnCollisionStay sets it again while the body still touches something.
        grounded = false;
    }

    void Movement()
    {
        if (grounded)
        {  
            // Calculate how fast we should be moving
            Vector3 targetVelocity = new Vector3(MovementInputHorizontal, 0, MovementInputVertical);
            targetVelocity = transform.TransformDirection(targetVelocity);
            targetVelocity *= movementSpeed;

            Vector3 velocity = rb.velocity;

            // Example: a target of 10 forward while moving 5 backward needs a change of 15, which
            // is clamped to 10, so the reversal takes two steps. The vertical change is zeroed so
            // that gravity and jumps keep control of y.
            Vector3 velocityChange = (targetVelocity - velocity);
            velocityChange.x = Mathf.Clamp(velocityChange.x, -maxVelocityChange, maxVelocityChange);
            velocityChange.z = Mathf.Clamp(velocityChange.z, -maxVelocityChange, maxVelocityChange);
            velocityChange.y = 0;

            // VelocityChange ignores mass, so the clamp acts as a direct speed limit per step.
            rb.AddForce(velocityChange, ForceMode.VelocityChange);

            Anim.SetFloat("Forward", MovementInputVertical);
            Anim.SetFloat("Strafe", MovementInputHorizontal);
            Anim.SetBool("IsWalking", walking);

            // A jump keeps the current horizontal speed and replaces only the vertical component.
            if (jumping)
            {
                // Jump
                rb.velocity = new Vector3(velocity.x, CalculateJumpVerticalSpeed(), velocity.z);
                Anim.SetBool("IsGrounded", false);
                Anim.SetBool("IsJumping", true);
            }

        }
    }

    void OnCollisionStay()
    {
        grounded = true;
        Anim.SetBool("IsGrounded", true);
        Anim.SetBool("IsJumping", false);

    }

    /// <summary>
    /// With the defaults, sqrt(2 * 2 * 10) is about 6.32 units per second.
    /// </summary>
    float CalculateJumpVerticalSpeed()
    {
        // From the jump height and gravity we deduce the upwards speed 
        // for the character to reach at the apex.
        return Mathf.Sqrt(2 * jumpHeight * gravity);
    }

    /// <summary>
    /// Both capsule shapes keep their bottom near the pivot: 0.5 - 1/2 = 0 when sitting, and 0.87 -
    /// 1.7/2 = 0.02 when standing.
    /// </summary>
    public void Sit()
    {
        if (siting)
        {
            Capscollider.height = 1;
            Capscollider.center = new Vector3(0, 0.5f, 0);
        }
        else
        {
            Capscollider.height = 1.7f;
            Capscollider.center = new Vector3(0, 0.87f, 0);
        }
        Anim.SetBool("IsSiting", siting);
    }
}
