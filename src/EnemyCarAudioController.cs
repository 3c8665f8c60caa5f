/*
 * Keeps one AudioSource per sound type, each found under the child "Audio Sources" in Awake.
 * Update keeps the engine sound playing with a pitch that rises with speed, and stops it once
 * GameManager reports a win or a loss. Bullet, explosion and fire sounds play a random clip from
 * their arrays when other code calls the public methods. Hitting anything tagged Exploded, Terrain
 * or Road plays a random impact clip and shakes the camera.
 */
using UnityEngine;

public class EnemyCarAudioController : MonoBehaviour
{
    [System.Serializable]
    public class Engine
    {
        public AudioSource audioSource;
        [Space(5f)] public AudioClip engineClip;
        public float currentSpeed;
        public Rigidbody rigidbody;
        public float startAudioPitch = 1f;
    }

    [System.Serializable]
    public class BulletImpact
    {
        public AudioSource audioSource;
        [Space(5f)] public AudioClip[] bulletImpactClip;
        public float bulletImpactVolume = 1f;
    }

    [System.Serializable]
    public class CarImpact
    {
        public AudioSource audioSource;
        [Space(5f)] public AudioClip[] carImpactClips;
    }

    [System.Serializable]
    public class Explosion
    {
        public AudioSource audioSource;
        [Space(5f)] public AudioClip[] explosionClips;
    }

    [System.Serializable]
    public class Fire
    {
        public AudioSource audioSource;
        [Space(5f)] public AudioClip[] fireClips;
    }

    public Engine engine = new Engine();
    public BulletImpact bulletImpact = new BulletImpact();
    public CarImpact carImpact = new CarImpact();
    public Explosion explosion = new Explosion();
    public Fire fire = new Fire();

    private void Awake()
    {
        engine.rigidbody = GetComponent<Rigidbody>();
        // Each named child must exist and carry an AudioSource; otherwise Awake throws before the
        // remaining sources are found.
        engine.audioSource = transform.Find("Audio Sources/Engine").GetComponent<AudioSource>();
        bulletImpact.audioSource = transform.Find("Audio Sources/Bullet Impact").GetComponent<AudioSource>();
        carImpact.audioSource = transform.Find("Audio Sources/Car Impact").GetComponent<AudioSource>();
        explosion.audioSource = transform.Find("Audio Sources/Explosion").GetComponent<AudioSource>();
        fire.audioSource = transform.Find("Audio Sources/Fire").GetComponent<AudioSource>();

    }

    void Start()
    {
        engine.audioSource.clip = engine.engineClip;
    }

    void Update()
    {
        // Once the game has ended, the engine stays stopped, because EngineAudio, which would
        // restart it, is no longer reached.
        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose)
        {
            engine.audioSource.Stop();
            return;
        }

        EngineAudio();
    }

    public void EngineAudio()
    {
        if (!engine.audioSource.isPlaying)
        {
            engine.audioSource.Play();
        }

        // Pitch grows with speed times frame time: at 20 m/s and 60 fps, 50 times about 0.0167
        // adds roughly 0.83 to a base of 1, giving about 1.83.
        engine.currentSpeed = engine.rigidbody.velocity.magnitude * 2.5f;
        engine.audioSource.pitch = engine.startAudioPitch + (engine.currentSpeed * Time.deltaTime);
    }

    public void BulletImpactAudio()
    {
        // Random.Range with int bounds excludes the upper bound, so every index can be picked; an
        // empty array makes index 0 fail.
        bulletImpact.audioSource.clip = bulletImpact.bulletImpactClip[Random.Range(0, bulletImpact.bulletImpactClip.Length)];
        bulletImpact.audioSource.volume = bulletImpact.bulletImpactVolume;
        // A sound that is already playing is not restarted, so rapid hits do not stack; the clip
        // and volume are assigned either way.
        if (!bulletImpact.audioSource.isPlaying)
        {
            bulletImpact.audioSource.Play();
        }

    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Exploded") || collision.gameObject.CompareTag("Terrain") || collision.gameObject.CompareTag("Road"))
        {
            carImpact.audioSource.clip = carImpact.carImpactClips[Random.Range(0, carImpact.carImpactClips.Length)];
            // Shakes with magnitude 2, roughness 3, no fade-in and a 2-second fade-out, taken from
            // the fields below.
            EZCameraShake.CameraShaker.Instance.ShakeOnce(Magnitude, Roughness, 0f, FadeOutTime);
            if (!carImpact.audioSource.isPlaying)
            {
                carImpact.audioSource.Play();
            }
        }
    }

    private float Magnitude = 2f;
    private float Roughness = 3f;
    private float FadeOutTime = 2f;

    public void ExplosionAudio()
    {
        explosion.audioSource.clip = explosion.explosionClips[Random.Range(0, explosion.explosionClips.Length)];

        if (!explosion.audioSource.isPlaying)
        {
            explosion.audioSource.Play();
        }
    }

    public void FireAudio()
    {
        fire.audioSource.clip = fire.fireClips[Random.Range(0, fire.fireClips.Length)];
        if (!fire.audioSource.isPlaying)
        {
            fire.audioSource.Play();
        }
    }
}
