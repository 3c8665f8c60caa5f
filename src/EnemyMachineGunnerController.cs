/*
 * Drives an enemy gunner's upper body and life cycle. On each animator IK pass it turns the
 * gunner's look toward the object tagged Player and pins both hands to target transforms. Health
 * subtracts damage from both the health count and the floating slider. At zero or below, Death
 * runs once: it hides the mesh and collider, frees a ragdoll, hides the health canvas and, in
 * Endless mode, starts the HUD score count-up. Awake resolves all references before Start sizes
 * the slider, so that order must hold.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyMachineGunnerController : MonoBehaviour
{
    public PlayerMachineGunnerVocalController playerMachineGunnerVocalController;

    [HideInInspector] public float carBodyImpactAmount;
    [HideInInspector] public float carWheelImpactAmount;

    private Transform LookIKTarget;
    public Transform leftHandIKTarget;
    public Transform rightHandIKTarget;

    public float ikWeight;
    public float bodyWeight;
    public float headWeight;
    public float eyesWeight;
    public float clampWeight;

    public bool enemyIsShooting;
    private Animator anim;

    public bool death;

    public int currentHealth;
    public int totalHealth = 100;
    public int score = 200;
    private Slider healthbar;
    private Canvas HealthCanvas;
    private CapsuleCollider capsuleCollider;

    public SkinnedMeshRenderer body;
    public GameObject rogdoll;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        // The slider and canvas are found by child path, so renaming the "Floating Healthbar
        // Canvas" or "Slider" children breaks Awake.
        healthbar = transform.Find("Floating Healthbar Canvas/Slider").GetComponent<Slider>();
        HealthCanvas = gameObject.transform.Find("Floating Healthbar Canvas").GetComponent<Canvas>();
        capsuleCollider = GetComponent<CapsuleCollider>();
        // The look target is taken once, from whichever object is tagged Player when this enemy
        // wakes, so a player must already exist at that moment.
        LookIKTarget = GameObject.FindGameObjectWithTag("Player").transform;
        playerMachineGunnerVocalController = GameObject.FindObjectOfType<PlayerMachineGunnerVocalController>();
    }

    private void Start()
    {
        ikWeight = 1.0f;
        clampWeight = 1.0f;
        // The slider's max and current values match the health total, so the bar moves one unit
        // per point of damage.
        currentHealth = totalHealth;
        healthbar.maxValue = totalHealth;
        healthbar.value = totalHealth;
    }

    private void OnAnimatorIK()
    {
        // Only ikWeight and clampWeight are forced to 1 in Start; the body, head and eyes weights
        // keep their inspector values.
        anim.SetLookAtWeight(ikWeight, bodyWeight, headWeight, eyesWeight, clampWeight);
        anim.SetLookAtPosition(LookIKTarget.position);

        anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, ikWeight);
        anim.SetIKPositionWeight(AvatarIKGoal.RightHand, ikWeight);

        anim.SetIKPosition(AvatarIKGoal.LeftHand, leftHandIKTarget.position);
        anim.SetIKPosition(AvatarIKGoal.RightHand, rightHandIKTarget.position);

        anim.SetIKRotationWeight(AvatarIKGoal.LeftHand, ikWeight);
        anim.SetIKRotationWeight(AvatarIKGoal.RightHand, ikWeight);

        anim.SetIKRotation(AvatarIKGoal.LeftHand, leftHandIKTarget.rotation);
        anim.SetIKRotation(AvatarIKGoal.RightHand, rightHandIKTarget.rotation);
    }

    public void Health(int Damageamount)
    {
        // Hits that arrive after death are ignored, so the score and the ragdoll cannot be
        // triggered again.
        if (death) return;

        currentHealth -= Damageamount;
        // For example, 100 health and a 30-point hit leave 70 on both. Unity clamps the slider at
        // its minimum, while currentHealth may go negative.
        healthbar.value -= Damageamount;

        // Uses <= so that a hit larger than the remaining health still kills.
        if (currentHealth <= 0)
        {
            Death();
        }
    }

    public void Death()
    {
        // The flag is set before any other step, so a second call (directly or through Health)
        // plays no extra vocal and adds no second score.
        if (death) return;
        death = true;

        playerMachineGunnerVocalController.PlaySuccesVocalToKillEnemyGunner();

        body.enabled = false;
        capsuleCollider.enabled = false;
        // Unparenting the ragdoll keeps it in the world independent of this object; it is then
        // destroyed 10 seconds later.
        rogdoll.transform.parent = null;
        rogdoll.SetActive(true);

        HealthCanvas.enabled = false;

        if (GameManager.Instance.gameType == "Endless")
        {
            // The coroutine is started by name with the score as its argument, so the HUD
            // controller must have a coroutine method called CountUp.
            GameManager.Instance.endlessHudController.StartCoroutine("CountUp", score);
        }

        Destroy(rogdoll, 10);
    }
}
