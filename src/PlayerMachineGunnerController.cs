/*
 * Animates the player's gunner. Each frame it copies the crosshair position and shooting flag into
 * animator parameters. Each IK pass it pins the hands to their targets, with a separate weight for
 * each hand. On death it hides every skinned mesh found at Awake and releases a ragdoll. Other
 * code is expected to write the public crosshair, shooting and weight fields, which are read every
 * frame.
 */
using UnityEngine;

public class PlayerMachineGunnerController : MonoBehaviour
{
    [HideInInspector] public float carBodyImpactAmount;
    [HideInInspector] public float carWheelImpactAmount;

    public float crosshairXPos;
    public float crosshairYPos;

    public Transform leftHandIKTarget;
    public Transform rightHandIKTarget;
    public Transform lookIKTarget;

    public float ikWeight;
    public float leftHandIkWeight;
    public float rightHandIkWeight;

    public float bodyWeight;
    public float headWeight;
    public float eyesWeight;
    public float clampWeight;

    public bool playerIsShooting;
    private Animator anim;

    private SkinnedMeshRenderer[] bodyParts;
    public GameObject playerMachineGunnerRagdoll;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        // Renderers are collected once, so any added under this object later are not hidden by
        // Death.
        bodyParts = GetComponentsInChildren<SkinnedMeshRenderer>();
    }

    private void Start()
    {

    }

    private void Update()
    {
        // "X", "Y" and "Shoot" must match the Animator Controller's parameter names, or the blend
        // and shooting states stay idle.
        anim.SetFloat("X", crosshairXPos);
        anim.SetFloat("Y", crosshairYPos);
        anim.SetBool("Shoot", playerIsShooting);
    }

    public void PlayWinAnimation()
    {
        // Only the left hand is released, so it can follow the win animation; the right hand keeps
        // its IK weight.
        leftHandIkWeight = 0;
        anim.SetBool("Win", true);
    }

    private void OnAnimatorIK()
    {
        // The weights blend from 0 (pure animation) to 1 (hand locked to its target).
        anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, leftHandIkWeight);
        anim.SetIKPositionWeight(AvatarIKGoal.RightHand, rightHandIkWeight);

        anim.SetIKPosition(AvatarIKGoal.LeftHand, leftHandIKTarget.position);
        anim.SetIKPosition(AvatarIKGoal.RightHand, rightHandIKTarget.position);

        anim.SetIKRotationWeight(AvatarIKGoal.LeftHand, leftHandIkWeight);
        anim.SetIKRotationWeight(AvatarIKGoal.RightHand, rightHandIkWeight);

        anim.SetIKRotation(AvatarIKGoal.LeftHand, leftHandIKTarget.rotation);
        anim.SetIKRotation(AvatarIKGoal.RightHand, rightHandIKTarget.rotation);
    }

    public void Death()
    {
        // Every captured renderer is turned off, not destroyed, so the gunner object keeps running
        // its scripts.
        foreach (SkinnedMeshRenderer bodyPart in bodyParts)
        {
            bodyPart.enabled = false;
        }

        playerMachineGunnerRagdoll.SetActive(true);
        // Detaching after activating leaves the ragdoll at its current world pose but no longer
        // moving with the vehicle.
        playerMachineGunnerRagdoll.transform.parent = null;
    }
}
