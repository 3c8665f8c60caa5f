/*
 * Each frame, points and places an on-screen marker toward the object named Other Player. It
 * rotates about Z so its up axis points at the target in the XY plane, and moves onto the target.
 * It then clamps its viewport position to 0..1, so the marker sticks to the screen edge when the
 * target is off-screen.
 */
using UnityEngine;

public class OtherPlayerDetector : MonoBehaviour
{
    Transform target;
    Vector3 v_diff;
    float atan2;
    void Update()
    { 
        if (GameObject.Find("Other Player") != null)
        {
            target = GameObject.Find("Other Player").transform;

            v_diff = (target.position - transform.position);
            atan2 = Mathf.Atan2(v_diff.y, v_diff.x);
            // Subtracting 90 measures the angle from the up axis instead of the X axis. A target
            // straight to the right gives atan2 0 and a Z rotation of -90, which points up toward
            // +X.
            transform.rotation = Quaternion.Euler(0f, 0f, atan2 * Mathf.Rad2Deg - 90);
            // Moves at most 1000 units, so any nearer target is reached in a single frame.
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position, 1000);
            Vector3 viewPos = Camera.main.WorldToViewportPoint(transform.position);

            viewPos.x = Mathf.Clamp01(viewPos.x);
            viewPos.y = Mathf.Clamp01(viewPos.y);

            // The viewport z, the distance from the camera, is kept, so the marker keeps its
            // depth.
            transform.position = Camera.main.ViewportToWorldPoint(viewPos);
        }
    }
}
