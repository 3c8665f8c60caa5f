// Parts that a Unity scene of this game would hold and the example host builds instead: the camera
// rig that follows the player's car, and the bullet-impact effect that switches itself off when it
// has played, as a particle effect set to disable on stop does.
using System.Collections;
using UnityEngine;

public class CameraRig : MonoBehaviour
{
    public Vector3 offset;

    void LateUpdate()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player) transform.position = player.transform.position + offset;
    }
}

public class ImpactEffect : MonoBehaviour
{
    public float duration = 1f;

    void OnEnable()
    {
        GetComponent<ParticleSystem>().Play();
        StartCoroutine(SwitchOff());
    }

    IEnumerator SwitchOff()
    {
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(false);
    }
}
