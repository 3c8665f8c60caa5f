// Stand-in for Unity's renderer, camera, animator, particle and audio components. Nothing is drawn or
// heard: each keeps the state the code sets (AudioSource.Play sets isPlaying, Animator keeps its
// parameters, ParticleSystem keeps its particles) so that the host and tests can read it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Camera maps screen and viewport points to world space through its transform, field of view
    /// and the Screen aspect ratio; the other types only hold what is set on them.
    /// </summary>
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string name, Vector2 offset) => textureOffsets[name] = offset;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material own;
        /// <summary>
        /// Reading material with none set makes a new default Material here, unlike Unity, which
        /// returns a per-renderer copy of the shared material.
        /// </summary>
        public Material material { get => own ??= new Material(); set => own = value; }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    /// <summary>A pinhole camera looking down its forward axis with a 60 degree vertical field of view.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public static Camera main => Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>()
            .FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));

        float Tan => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        float Aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 p)
        {
            float x = (p.x / Screen.width * 2f - 1f) * Tan * Aspect, y = (p.y / Screen.height * 2f - 1f) * Tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            if (Math.Abs(l.z) < 1e-6f) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3(l.x / (l.z * Tan * Aspect) * 0.5f + 0.5f, l.y / (l.z * Tan) * 0.5f + 0.5f, l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var l = new Vector3((v.x - 0.5f) * 2f * v.z * Tan * Aspect, (v.y - 0.5f) * 2f * v.z * Tan, v.z);
            return transform.position + transform.rotation * l;
        }
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public readonly Dictionary<AvatarIKGoal, (Vector3 position, Quaternion rotation)> ikGoals = new Dictionary<AvatarIKGoal, (Vector3, Quaternion)>();
        public Vector3 lookAtPosition;

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetIKPosition(AvatarIKGoal goal, Vector3 p) => ikGoals[goal] = (p, ikGoals.TryGetValue(goal, out var g) ? g.rotation : Quaternion.identity);
        public void SetIKRotation(AvatarIKGoal goal, Quaternion r) => ikGoals[goal] = (ikGoals.TryGetValue(goal, out var g) ? g.position : Vector3.zero, r);
        public void SetIKPositionWeight(AvatarIKGoal goal, float w) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float w) { }
        public void SetLookAtPosition(Vector3 p) => lookAtPosition = p;
        public void SetLookAtWeight(float w, float body = 0f, float head = 1f, float eyes = 0f, float clamp = 0.5f) { }
    }

    public enum ParticleSystemSimulationSpace { Local, World }

    public class ParticleSystem : Component
    {
        public struct Particle { public Vector3 position; }

        public ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;
        public int maxParticles = 1000;
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public readonly List<Particle> particles = new List<Particle>();

        public void Play() { isPlaying = true; isPaused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
        public void Stop() { isPlaying = false; isPaused = false; }

        public int GetParticles(Particle[] buffer)
        {
            int n = Math.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, n);
            return n;
        }

        public void SetParticles(Particle[] buffer, int size)
        {
            particles.Clear();
            particles.AddRange(buffer.Take(Math.Min(size, maxParticles)));
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, playOnAwake = true;
        public bool isPlaying { get; private set; }
        /// <summary>Clips started by PlayOneShot, most recent last.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        /// <summary>
        /// isPlaying stays true until Stop here, while Unity clears it when a non-looping clip
        /// ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        /// <summary>
        /// The delay is ignored and playback starts at once, unlike Unity.
        /// </summary>
        public void PlayDelayed(float delay) => Play();
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c != null) oneShots.Add(c); }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
        public static bool pause;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        /// <summary>
        /// Any name is stored and true returned, unlike Unity, which returns false for a name that
        /// is not an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
    }
}
