/*
 * Steers an object toward a target while dodging obstacles, and moves it forward at 10 units per
 * second on every physics step. Two forward rays, offset 3 units to each side and 10 units long,
 * set isThereAnyThing and turn the object away from what they hit. While that flag is set, it
 * stops turning toward the target. Side rays cast from 3 units behind clear the flag again, and
 * the Debug rays show only in the editor view.
 */
using UnityEngine;

public class EnemyAI : MonoBehaviour
{
    int range;
    float speed;
    bool isThereAnyThing;
    public GameObject target;
    float rotationSpeed;

    // Start is called before the first frame update
    void Start()
    {
        range = 10;
        speed = 10f;
        rotationSpeed = 15;
    }

    void FixedUpdate()
    {
        if (!isThereAnyThing)
        {
            Quaternion rot = Quaternion.LookRotation(target.transform.position - transform.position);
            // Using Time.deltaTime as the blend covers a small fraction of the remaining angle
            // each step, so the turn eases in.
            transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime);
        }

        transform.Translate(Vector3.forward * Time.deltaTime * speed);

        if (Physics.Raycast(transform.position + transform.right * 3, transform.forward, range))
        {
            isThereAnyThing = true;
            // A hit on the right turns left, a hit on the left turns right, each at 15 degrees
            // per second about world up; when both forward rays hit, the turns cancel.
            transform.Rotate(Vector3.up * Time.deltaTime * -rotationSpeed);
        }
        if (Physics.Raycast(transform.position - transform.right * 3, transform.forward, range))
        {
            isThereAnyThing = true;
            transform.Rotate(Vector3.up * Time.deltaTime * rotationSpeed);
        }
        // A hit beside the object on either side clears the flag, so homing resumes on the next
        // step.
        if (Physics.Raycast(transform.position - transform.forward * 3, transform.right, range))
        { isThereAnyThing = false; }
        if (Physics.Raycast(transform.position - transform.forward * 3, -transform.right, range))
        { isThereAnyThing = false; }

        Debug.DrawRay(transform.position + transform.right * 3, transform.forward * range, Color.red);
        Debug.DrawRay(transform.position - transform.right * 3, transform.forward * range, Color.red);
        Debug.DrawRay(transform.position - transform.forward * 3, - transform.right * range, Color.yellow);
        Debug.DrawRay(transform.position - transform.forward * 3, transform.right * range, Color.yellow);
    }
}
