/*
 * Drives a bystander's animator from a chosen AnimationState and turns the bystander into a corpse
 * when an enabled reaction fires. A coroutine re-applies the current state's animator flag every
 * frame while alive, so a state change takes effect on the next frame. The player entering or
 * leaving the trigger toggles hand shaking. An Explosion trigger or a Vehicle collision calls
 * Death, which destroys the character and spawns deadPrefab, dressed from the StyleManager and
 * posed like the live rig.
 */
using System.Collections;
using UnityEngine;

public class NonePlayerAnimationManager : MonoBehaviour
{
    public enum AnimationState
    {
        IdleLook,
        WalkUsual,
        RunUsual,
        HandShaking,
        SpeakBodyMove,
        MotorBiking,
        MotorBikingSit,
        SitLookAround,
        SitDown,
        Death
    };
    /// <summary>
    /// Read every frame by the Animations coroutine.
    /// </summary>
    public AnimationState animations;
    /// <summary>
    /// Corpse prefab; it needs a DeathStyleManager.
    /// </summary>
    public Transform deadPrefab;    
    /// <summary>
    /// Set by Start and cleared by Death; it ends the coroutine loop and gates every reaction.
    /// </summary>
    public bool alive;

    public bool ReactByPlayer;
    public bool ReactByVehicle;
    public bool ReactByRPG;
    public bool ReactByExplosion;

    StyleManager StyleManagerScript;
    void Start()
    {
        alive = true;
        StyleManagerScript = GetComponent<StyleManager>();
        // Started by name, so StopCoroutine with the same string can halt it.
        StartCoroutine("Animations");
    }

    IEnumerator Animations()
    {
        while (alive)
        {
            // Every case except IdleLook only sets its own flag to true. Moving from one active
            // state to another therefore leaves the earlier flag on until IdleLook clears them
            // all.
            switch (animations)
            {
                case (AnimationState.IdleLook):
                    IdleLook();
                    break;
                case (AnimationState.WalkUsual):
                    WalkUsual();
                    break;
                case (AnimationState.RunUsual):
                    RunUsual();
                    break;
                case (AnimationState.Death):
                    // Choosing Death for animations kills the character on the next frame.
                    Death();
                    break;
                case (AnimationState.HandShaking):
                    HandShaking();
                    break;
                case (AnimationState.SpeakBodyMove):
                    SpeakBodyMove();
                    break;
                case (AnimationState.MotorBiking):
                    MotorBiking();
                    break;
                case (AnimationState.MotorBikingSit):
                    MotorBikingSit();
                    break;
                case (AnimationState.SitLookAround):
                    SitLookAround();
                    break;
                case (AnimationState.SitDown):
                    SitDown();
                    break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Clears all eight state flags. Because it runs every frame while the state is IdleLook, it
    /// also undoes within a frame the Hand Shaking flag set by the player trigger.
    /// </summary>
    public void IdleLook()
    {
        gameObject.GetComponent<Animator>().SetBool("Walk Usual", false);
        gameObject.GetComponent<Animator>().SetBool("Run Usual", false);
        gameObject.GetComponent<Animator>().SetBool("Hand Shaking", false);
        gameObject.GetComponent<Animator>().SetBool("Speak Body Move", false);
        gameObject.GetComponent<Animator>().SetBool("Motor Biking", false);
        gameObject.GetComponent<Animator>().SetBool("Motor Biking Sit", false);
        gameObject.GetComponent<Animator>().SetBool("Sit Look Around", false);
        gameObject.GetComponent<Animator>().SetBool("Sit", false);
    }
    public void WalkUsual()
    {
        gameObject.GetComponent<Animator>().SetBool("Walk Usual", true);
    }
    void RunUsual()
    {
        gameObject.GetComponent<Animator>().SetBool("Run Usual", true);
    }
    void HandShaking()
    {
        gameObject.GetComponent<Animator>().SetBool("Hand Shaking", true);
    }
    void SpeakBodyMove()
    {
        gameObject.GetComponent<Animator>().SetBool("Speak Body Move", true);
    }
    void MotorBiking()
    {
        gameObject.GetComponent<Animator>().SetBool("Motor Biking", true);
    }
    void MotorBikingSit()
    {
        gameObject.GetComponent<Animator>().SetBool("Motor Biking Sit", true);
    }
    void SitLookAround()
    {
        gameObject.GetComponent<Animator>().SetBool("Sit Look Around", true);
    }
    public void SitDown()
    {
        gameObject.GetComponent<Animator>().SetBool("Sit", true);
    }
    void OnTriggerEnter(Collider coll)
    {
        if (!alive)
        {
            return;
        }

        // Trigger callbacks fire only when one of the two colliders is a trigger.
        if (ReactByPlayer && coll.tag == "Player")
        {
            gameObject.GetComponent<Animator>().SetBool("Hand Shaking", true);
        }
        if (ReactByExplosion && coll.tag == "Explosion")
        {
            Death();
        }
    }

    void OnCollisionEnter(Collision Other)
    {
        if (alive)
        {        
            if (ReactByVehicle && Other.gameObject.tag == "Vehicle")
            {
                Death();
            }
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (!alive)
        {
            return;
        }

        if (ReactByPlayer && coll.tag == "Player")
        {
            gameObject.GetComponent<Animator>().SetBool("Hand Shaking", false);
        }
    }

    public void Death()
    {
        // Destroy takes effect at the end of the frame, so the transform can still be read below
        // for the corpse's position and pose.
        Destroy(gameObject);

        if (deadPrefab)
        {
            // No DeathName is given, so the corpse's DeathStyleManager tags it Enemy, and this
            // code sets no removal timer for it.
            Transform corpse = Instantiate(deadPrefab, transform.position, transform.rotation);
            DeathStyleManager DeathStyleManagerScript = corpse.gameObject.GetComponent<DeathStyleManager>();

            DeathStyleManagerScript.CharTextureNum = StyleManagerScript.CharTextureNum;
            DeathStyleManagerScript.Amameh = StyleManagerScript.Amameh;
            DeathStyleManagerScript.ClothHat = StyleManagerScript.ClothHat;
            DeathStyleManagerScript.MetalHat = StyleManagerScript.MetalHat;
            DeathStyleManagerScript.Glasses = StyleManagerScript.Glasses;
            DeathStyleManagerScript.Klashinkov = StyleManagerScript.Klashinkov;
            DeathStyleManagerScript.Bazooka = StyleManagerScript.Bazooka;
            DeathStyleManagerScript.RPG = StyleManagerScript.RPG;
            DeathStyleManagerScript.BackPack = StyleManagerScript.BackPack;

            CopyTransformsRecurse(transform, corpse);
        }
        // Clearing alive ends the coroutine loop at its next check and makes later trigger and
        // collision callbacks return early.
        alive = false;
    }
    /// <summary>
    /// Same name-matched pose copy as in EnemyHealthController: a corpse bone with no same-named
    /// child under the matching live parent keeps the prefab pose.
    /// </summary>
    static void CopyTransformsRecurse(Transform src, Transform dst)
    {
        dst.position = src.position;
        dst.rotation = src.rotation;

        foreach (Transform child in dst)
        {
            // Match the transform with the same name
            var curSrc = src.Find(child.name);
            if (curSrc)
            {
                CopyTransformsRecurse(curSrc, child);
            }
        }
    }
}
