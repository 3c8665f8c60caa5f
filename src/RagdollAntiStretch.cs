/*
 * Resets the local position to its start value every LateUpdate, so the part can turn but not
 * drift from its parent.
 */
using UnityEngine;

public class RagdollAntiStretch : MonoBehaviour
{

    private Vector3 startPosition;

    // Start is called before the first frame update
    private void Start()
    {
        startPosition = transform.localPosition;
    }

    private void LateUpdate()
    {
        transform.localPosition = startPosition;
    }
}
