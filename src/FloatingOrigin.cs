/*
 * Shifts the whole scene back toward the origin once the attached camera drifts too far
 * horizontally, keeping coordinates small for float precision. In LateUpdate, when the camera's XZ
 * distance exceeds threshold, every root transform and every world-space particle is moved by the
 * camera's XZ offset, which brings the camera back to the origin on X and Z. Rigidbodies that are
 * still farther than physicsThreshold from the origin then get an unreachable sleep threshold.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FloatingOrigin : MonoBehaviour
{
    public float threshold = 100f;

    public float physicsThreshold = 1000f;

    public float defaultSleepThreshold = 0.14f;

    private ParticleSystem.Particle[] parts;


    private void LateUpdate()
    {

        Vector3 cameraPosition = gameObject.transform.position;
        // Y is zeroed so height is never shifted; e.g. a camera at (80, 10, 80) has an XZ length
        // of about 113, which exceeds 100, so everything moves by (-80, 0, -80).
        cameraPosition.y = 0;

        if (cameraPosition.magnitude > threshold)
        {
            foreach (Transform t in FindObjectsOfType(typeof(Transform)))
            {
                // Only roots are moved, since children follow their parents.
                if (t.parent == null)
                    t.position -= cameraPosition;
            }

            // World-space particles do not follow any transform, so their positions are rewritten
            // directly; each system is paused for the read and write and resumed only if it was
            // playing.
            foreach (ParticleSystem ps in FindObjectsOfType(typeof(ParticleSystem)))
            {
                if (ps.simulationSpace == ParticleSystemSimulationSpace.World)
                {
                    int maxParticles = ps.maxParticles;

                    if (maxParticles > 0)
                    {
                        bool isPaused = ps.isPaused;
                        bool isPlaying = ps.isPlaying;

                        if (!isPaused)
                        {
                            ps.Pause();
                        }

                        // The buffer is reused and grown only when a system allows more particles
                        // than it holds.
                        if (parts == null || parts.Length < maxParticles)
                        {
                            parts = new ParticleSystem.Particle[maxParticles];
                        }

                        int particleCount = ps.GetParticles(parts);

                        for (int i = 0; i < particleCount; i++)
                        {
                            parts[i].position -= cameraPosition;
                        }

                        ps.SetParticles(parts, particleCount);

                        if (isPlaying)
                        {
                            ps.Play();
                        }
                    }
                }
            }

            if (physicsThreshold > 0)
            {
                float physicsThresholdSqr = physicsThreshold * physicsThreshold;

                foreach (Rigidbody rb in FindObjectsOfType(typeof(Rigidbody)))
                {
                    // A sleepThreshold of float.MaxValue lets such a body sleep at any energy,
                    // while closer bodies get defaultSleepThreshold back.
                    if (rb.gameObject.transform.position.sqrMagnitude > physicsThresholdSqr)
                    {
                        rb.sleepThreshold = float.MaxValue;
                    }
                    else
                    {
                        rb.sleepThreshold = defaultSleepThreshold;
                    }
                }
            }
        }
    }
}
