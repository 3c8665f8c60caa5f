/*
 * Runs once per crossing at a road section's trigger. The first enemy vehicle through it spawns a
 * new section. The player arriving makes this section's root the active map and allows new
 * generation. Either way the trigger switches itself off.
 */
using UnityEngine;

// Used by intersecting places for generate new map
public class AddMapTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy Vehicle")) // if is enemy vehicle
        {
            GameManager.Instance.mapGenerator.SpawnMap();
            gameObject.SetActive(false);
        }

        if (other.CompareTag("Player")) // if is player vehicle
        {
            // transform.root is the top of this section's hierarchy, which the attack controller
            // searches for spawn points.
            GameManager.Instance.activeMap = transform.root;
            // Start generating new map
            GameManager.Instance.canGenerateNewMap = true;
            gameObject.SetActive(false);
        }
    }
}
