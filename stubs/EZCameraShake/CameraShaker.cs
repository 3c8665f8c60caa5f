// Stand-in for the EZCameraShake asset: a shaker on the camera whose ShakeOnce offsets the camera's local
// position by a pseudo-random amount that fades in, then out. Written from its one caller in src/.
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;

        Vector3 restPosition, offset;
        float magnitude, roughness, fadeIn, fadeOut, age = float.MaxValue;

        void Awake() { Instance = this; restPosition = transform.localPosition; }

        /// <summary>Current shake strength, 0 when still.</summary>
        public float Strength
        {
            get
            {
                if (age < fadeIn) return magnitude * age / fadeIn;
                float t = age - fadeIn;
                return t < fadeOut ? magnitude * (1f - t / fadeOut) : 0f;
            }
        }

        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            this.magnitude = magnitude; this.roughness = roughness; fadeIn = fadeInTime; fadeOut = fadeOutTime; age = 0f;
        }

        void Update()
        {
            transform.localPosition -= offset;
            age += Time.deltaTime;
            float s = Strength, phase = age * roughness;
            offset = new Vector3((float)System.Math.Sin(phase * 7.1f), (float)System.Math.Sin(phase * 5.3f), 0f) * (s * 0.1f);
            transform.localPosition += offset;
        }
    }
}
