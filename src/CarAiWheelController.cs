/*
 * Each frame copies the world position and rotation of the assigned WheelCollider onto this
 * transform, so the wheel mesh follows the simulated wheel.
 */
using UnityEngine;

public class CarAiWheelController : MonoBehaviour
{
    public WheelCollider targetWheel;
    Vector3 wheelPosition = new Vector3();
    Quaternion wheelRotation = new Quaternion();


    void Update()
    {
        targetWheel.GetWorldPose(out wheelPosition, out wheelRotation);
        transform.position = wheelPosition;
        transform.rotation = wheelRotation;
    }
}
