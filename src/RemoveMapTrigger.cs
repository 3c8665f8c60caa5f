/*
 * When the player leaves this trigger, it hands the root object above it to GameManager as the map
 * to remove.
 */
using UnityEngine;

public class RemoveMapTrigger : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            GameManager.Instance.inactiveMap = transform.root.gameObject;
            GameManager.Instance.canRemoveMap = true;
            // Deactivated so that each segment reports only once.
            gameObject.SetActive(false);
        }
    }
}
