/*
 * Tracks whether an enemy is alive. On death it hides the enemy and spawns a corpse prefab that
 * takes its outfit from the EnemyStyleController and its pose bone by bone. Start turns the
 * capsule collider on or off from deathByBullet and then marks the enemy alive. A collision with
 * an object tagged RPG Bullet or Tank Bullet is acted on only when deathByBullet is set, and other
 * scripts may call Death directly.
 */
using DG.Tweening;
using UnityEngine;

public class EnemyHealthController : MonoBehaviour
{
    /// <summary>
    /// Corpse prefab; it must carry a DeathStyleManager, whose Start reads the fields copied into
    /// it here.
    /// </summary>
    public Transform deadPrefab;
    EnemyStyleController enemyStyleController;
    CapsuleCollider capsuleCollider;

    public bool alive;
    public bool deathByBullet;

    void Awake()
    {
        enemyStyleController = GetComponent<EnemyStyleController>();
        capsuleCollider = GetComponent<CapsuleCollider>();
    }

    void Start()
    {
        // With the capsule disabled, this object gets no collisions through it, so bullet hits can
        // only register when deathByBullet is on.
        if (deathByBullet)
        {
            capsuleCollider.enabled = true;
        }
        else
        {
            capsuleCollider.enabled = false;
        }

        Alive();
    }

    void OnCollisionEnter(Collision Other)
    {
        if (Other.gameObject.tag == "RPG Bullet" || Other.gameObject.tag == "Tank Bullet")
        {
            if (deathByBullet && alive)
            {
                alive = false;
                Death();
            }
        }
    }

    public void Alive()
    {
        alive = true;
        gameObject.SetActive(true);
    }

    public void Death()
    {
        // The alive check makes repeated calls harmless: only the first call spawns a corpse.
        if (alive)
        {
            alive = false;
            gameObject.SetActive(false);

            if (deadPrefab)
            {
                Transform corpse = Instantiate(deadPrefab, transform.position, transform.rotation);

                DeathStyleManager DeathStyleManagerScript = corpse.gameObject.GetComponent<DeathStyleManager>();

                // The corpse's DeathStyleManager turns this name into its tag, so any name other
                // than Player or Other Player gives an Enemy-tagged corpse.
                DeathStyleManagerScript.DeathName = gameObject.name;

                // Style : 
                DeathStyleManagerScript.CharTextureNum = enemyStyleController.CharTextureNum;
                DeathStyleManagerScript.Amameh = enemyStyleController.Amameh;
                DeathStyleManagerScript.ClothHat = enemyStyleController.ClothHat;
                DeathStyleManagerScript.MetalHat = enemyStyleController.MetalHat;
                DeathStyleManagerScript.Glasses = enemyStyleController.Glasses;
                DeathStyleManagerScript.Klashinkov = enemyStyleController.Klashinkov;
                DeathStyleManagerScript.Bazooka = enemyStyleController.Bazooka;
                DeathStyleManagerScript.RPG = enemyStyleController.RPG;
                DeathStyleManagerScript.BackPack = enemyStyleController.BackPack;
                // Runs after the style fields are copied, so the corpse starts in the same pose as
                // the live rig.
                CopyTransformsRecurse(transform, corpse);
                // The corpse removes itself 30 seconds after spawning.
                Destroy(corpse.gameObject, 30);
            }
        }
    }

    /// <summary>
    /// Walks the corpse hierarchy and copies world position and rotation from the live child with
    /// the same name. A corpse bone with no same-named child under the matching live parent keeps
    /// the prefab pose, and so do all bones below it.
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
