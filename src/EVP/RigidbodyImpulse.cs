/*
 * Checks the key every frame, and on a press changes the Rigidbody's velocity at once.
 */
using UnityEngine;

namespace EVP {
    /// <summary>
    /// Add one instant velocity change when the user press a key.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class RigidbodyImpulse : MonoBehaviour {
        public float velocity = 6f;
        public Vector3 direction = Vector3.up;
        public KeyCode key = KeyCode.E;

        private Rigidbody m_rigidbody;

        private void OnEnable() {
            m_rigidbody = GetComponent <Rigidbody>();
        }

        private void Update(){
            if (Input.GetKeyDown(key)) {
                // VelocityChange ignores mass, and direction is normalized, so the defaults add 6
                // m/s upward whatever its length.
                m_rigidbody.AddForce(direction.normalized * velocity, ForceMode.VelocityChange);
            }
        }
    }
}
