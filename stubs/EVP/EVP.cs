// Stand-in for the EVP vehicle physics asset: only the members src/ uses. VehicleController drives
// its car from the VehicleMobileInput on the same object: each physics step the throttle becomes the
// wheels' motor torque and the steering the front wheels' steer angle, and the engine stand-in's
// wheels move the body. It stops driving while paused is set or VehicleStandardInput is disabled.
// The tire marks and particle emitters are plain components referenced by GroundMaterial.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public bool paused;

        const float motorTorque = 1500f, steerAngle = 35f;

        void FixedUpdate()
        {
            var input = GetComponent<VehicleMobileInput>();
            var standard = GetComponent<VehicleStandardInput>();
            bool driven = !paused && input != null && (standard == null || standard.enabled);
            foreach (WheelCollider wheel in GetComponentsInChildren<WheelCollider>())
            {
                bool front = transform.InverseTransformPoint(wheel.transform.position).z > 0f;
                wheel.motorTorque = driven ? input.Vertical * motorTorque : 0f;
                wheel.steerAngle = driven && front ? input.Horizontal * steerAngle : 0f;
            }
        }
    }

    public class VehicleStandardInput : MonoBehaviour { }

    public class TireMarksRenderer : MonoBehaviour { }

    public class TireParticleEmitter : MonoBehaviour { }
}
