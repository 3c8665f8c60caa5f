// Stand-in for the EVP vehicle physics asset: only the members src/ uses. The vehicle is not simulated;
// VehicleController keeps its paused flag, VehicleStandardInput is a component that can be disabled,
// and the tire marks and particle emitters are plain components referenced by GroundMaterial.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public bool paused;
    }

    public class VehicleStandardInput : MonoBehaviour { }

    public class TireMarksRenderer : MonoBehaviour { }

    public class TireParticleEmitter : MonoBehaviour { }
}
