/*
 * Aims and fires a vehicle-mounted machine gun. Joystick values from MachineGunUserInput move an
 * on-screen crosshair in Update. FixedUpdate turns the turret (yaw) and barrel (pitch) toward a
 * ray cast from that crosshair's screen position. Firing goes through the canShoot flag: Update
 * raises it when autoShoot is on and the shot timer has passed DelayBetweenShoot, and FixedUpdate
 * consumes it in Shoot. Shoot raycasts, damages tagged enemies, shows their health bar and starts
 * impact particles along with a recoil, flash and sound coroutine. All of this stops once
 * GameManager reports a win or loss, and Detach drops the gun as a free physics body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
		
		
[RequireComponent(typeof(AudioSource))]
public class PlayerVehicleHMGController : MonoBehaviour {
    private EnemyCarHealthController enemyCarHealthController;
    private EnemyMachineGunnerController enemyMachineGunnerController;
    private GameObject Turret;
    private GameObject Barrel;
    private GameObject muzzleFlash;
    private PoolManager pool;
    private Camera cam;
    private GameObject crosshair;
    private bool canShoot;
    private bool targetDetection;
    private Ray shootRay;
    private RaycastHit shootHit;
    private GameObject RayOriginPoint;
    private MachineGunUserInput machineGunUserInput;
    public bool autoShoot;
    /// <summary>
    /// Tag of the last enemy hit; ImpactEffect reads it to choose metal or blood particles, so
    /// Shoot must set it before calling ImpactEffect.
    /// </summary>
    private string hitObjectTag;
    private ParticleSystem metalImpactParticle;
    private ParticleSystem metalSmockParticle;
    private ParticleSystem bloodImpactParticle;

    private Canvas enemyCarHealthCanvas;
    private Canvas enemyCharacterHealthCanvas;
    /// <summary>
    /// Seconds since the last Shoot call; Shoot resets it to zero.
    /// </summary>
    private float _timer;
    private Vector3 gunStartPoint;
    
    private GameObject vehicle;
    private Vector3 vehicleFwDir;
    private GameObject waypoint;

    [Header("Gun Shoot Variables")]
    [Space(5)]
    public float DelayBetweenShoot = 0.2f;
    public int damagePerShoot = 1;
    public float rayLength = 10f;

    [Header("Gun Crosshair Variables")]
    [Space(5)]
    public RectTransform crosshairRectTransform;
    public float aimSensitivity;
    public float crosshairXPos;
    public float crosshairYPos;
    [Space(5)]
    public float crosshairMaxSize;
    public float crosshairMinSize;
    public float crosshairScaleSpeed;
    private float crosshairCurrentSize;
    /// <summary>
    /// Set by Shoot when the ray hits an enemy and cleared only by terrain, road or guard hits; a
    /// miss leaves it unchanged.
    /// </summary>
    private bool crosshairIsOnEnemy;

    [Header("Gun Recoil Variables")]
    [Space(5)]
    public float recoilDistance = 0.1f;
    public float recoilSpeed = 10f;
    private float recoilBackwardDelay = 1f;

    [Header("Gun Rotation Variables")]
    [Space(5)]
    public float maxRotationAngle = 10f;
    private float angle;
    /// <summary>
    /// The crosshair's local position is clamped to x in [-minX, maxX] and y in [-minY, maxY]; with
    /// the defaults that is -200..200 on both axes.
    /// </summary>
    public float minX = 200f;
    public float maxX = 200f;
    public float minY = 200f;
    public float maxY = 200f;

    [Header("Gun Sounds Variables")]
    [Space(5)]
    public AudioClip playerShootSound;
    private AudioSource playerGunAudioSource;

    [Header("Gun Detach Variables")]
    [Space(5)]
    private Collider[] colliders;
    private Rigidbody rb;

    void Awake() {
        // Awake looks up scene objects by name and children by path; if one is absent, Find
        // returns null and the following .gameObject or GetComponent access throws.
        waypoint = GameObject.Find("WayPoint");

        machineGunUserInput = GetComponent<MachineGunUserInput>();
        Turret = transform.gameObject;
        Barrel = transform.Find("Barrel").gameObject;
        RayOriginPoint = transform.Find("Barrel/Ray Origin Point").gameObject;
        muzzleFlash = transform.Find("Barrel/MuzzleFlash1").gameObject;
        // The root of this hierarchy is treated as the vehicle whose heading decides whether
        // aiming is allowed.
        vehicle = transform.root.gameObject;


        cam = Camera.main;
        playerGunAudioSource = GetComponent<AudioSource>();

        crosshair = GameObject.Find("Crosshair");
        // This replaces any RectTransform assigned in the inspector with the one on the Crosshair
        // object.
        crosshairRectTransform = crosshair.GetComponent<RectTransform>();

        metalImpactParticle = transform.Find("Metal Impact Particle").GetComponent<ParticleSystem>();
        metalSmockParticle = transform.Find("Metal Smock Particle").GetComponent<ParticleSystem>();
        bloodImpactParticle = transform.Find("Blood Impact Particle").GetComponent<ParticleSystem>();

        // Colliders and the Rigidbody are cached here so Detach can switch them on later.
        colliders = GetComponents<Collider>();
        rb = GetComponent<Rigidbody>();
    }

    void Start() {
        crosshairCurrentSize = crosshairMaxSize;
        // The inspector value of aimSensitivity is replaced by the GameManager value.
        aimSensitivity = GameManager.Instance.aimSensitivity;

        angle = Turret.transform.eulerAngles.y;
        recoilBackwardDelay = DelayBetweenShoot;
        gunStartPoint = Barrel.transform.position;
        playerGunAudioSource.clip = playerShootSound;
    }

    void Update() {
        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose) {
            return;
        }

        _timer += Time.deltaTime;

        // Only autoShoot raises canShoot in this class; Shoot resets _timer, so with
        // DelayBetweenShoot 0.2 the gun fires at most about five times a second.
        if (autoShoot && _timer > DelayBetweenShoot) {
            canShoot = true;
        }

        SetCrosshairSize();
        SetCrosshairPosition();
    }
    void FixedUpdate() {
        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose) {
            return;
        }

        // Shoot clears canShoot, so each raised flag yields one shot.
        if(canShoot) {
            Shoot();
        }
        
        TurretRotation();
        BarrelRotation();
    }

    void SetCrosshairPosition() {
        // Input is added to the current position each frame, so holding the stick keeps moving the
        // crosshair. The vertical term is negated here after MachineGunUserInput already flipped
        // it: a stick y of 0.5 gives rotationVerticalInput -0.5 and moves the crosshair by +0.5 ×
        // aimSensitivity, upward.
        crosshairRectTransform.localPosition = new Vector3(crosshairRectTransform.localPosition.x + machineGunUserInput.rotationHorizontalInput * aimSensitivity,
                                                           crosshairRectTransform.localPosition.y + machineGunUserInput.rotationVerticalInput * -aimSensitivity,
                                                           crosshairRectTransform.localPosition.z);

        Vector3 corsshairXYClamped = crosshairRectTransform.localPosition;
        corsshairXYClamped.x = Mathf.Clamp(corsshairXYClamped.x, -minX, maxX);
        corsshairXYClamped.y = Mathf.Clamp(corsshairXYClamped.y, -minY, maxY);
        crosshairRectTransform.localPosition = corsshairXYClamped;

        // With equal bounds crosshairXPos runs from -1 to 1; the y divisor reduces to maxY.
        crosshairXPos = corsshairXYClamped.x / maxX;
        crosshairYPos = corsshairXYClamped.y / (maxY - minY + minY);
    }

    void SetCrosshairSize() {
        // Lerp by Time.deltaTime × crosshairScaleSpeed eases the size toward the target, shrinking
        // over an enemy and growing back otherwise, approaching it with no fixed end time.
        if(crosshairIsOnEnemy) {
            crosshairCurrentSize = Mathf.Lerp(crosshairCurrentSize, crosshairMinSize, Time.deltaTime * crosshairScaleSpeed);
        }
        else {
            crosshairCurrentSize = Mathf.Lerp(crosshairCurrentSize, crosshairMaxSize, Time.deltaTime * crosshairScaleSpeed);
        }
        crosshairRectTransform.sizeDelta = new Vector2(crosshairCurrentSize, crosshairCurrentSize);
    }


    // Rotation of The Turret
    void TurretRotation() {
        // The crosshair's screen position becomes a camera ray; the debug line is drawn from that
        // screen position, not along the ray.
        shootRay = Camera.main.ScreenPointToRay(new Vector2(crosshair.transform.position.x, crosshair.transform.position.y));
        Debug.DrawRay(crosshair.transform.position, crosshair.transform.forward * rayLength, Color.green);
        vehicleFwDir = vehicle.transform.forward;

        // Aiming is allowed only while the vehicle faces within maxRotationAngle degrees of the
        // WayPoint object; otherwise the crosshair is hidden and the turret eases back to the
        // vehicle's rotation.
        if (Vector3.Angle(waypoint.transform.position - vehicle.transform.position, vehicleFwDir) < maxRotationAngle) {
            crosshair.SetActive(true);
            // The direction from the turret to a point 10000 units along the ray, with y zeroed, is
            // passed to LookRotation, so the turret only yaws; RotateTowards limits the turn to 100
            // degrees per second of Time.deltaTime.
            Vector3 lookDirection = shootRay.origin + shootRay.direction * 10000 - Turret.transform.position;
            lookDirection.y = 0;
            Turret.transform.rotation = Quaternion.RotateTowards(Turret.transform.rotation, Quaternion.LookRotation(lookDirection), Time.deltaTime * 100);
            return;
        }
        crosshair.SetActive(false);
        Turret.transform.rotation = Quaternion.Lerp(Turret.transform.rotation, vehicle.transform.rotation, Time.deltaTime * 2);
    }

    // Rotation of The Barrel
    void BarrelRotation() {
        shootRay = Camera.main.ScreenPointToRay(new Vector2(crosshair.transform.position.x, crosshair.transform.position.y));
        Debug.DrawRay(crosshair.transform.position, crosshair.transform.forward * rayLength, Color.green);
        vehicleFwDir = vehicle.transform.forward;

        if (Vector3.Angle(waypoint.transform.position - vehicle.transform.position, vehicleFwDir) < maxRotationAngle) {

            // Zeroing x instead leaves a direction in the y-z plane, so the barrel's local
            // rotation is pitch only, on top of the turret's yaw.
            Vector3 lookDirection = shootRay.origin + shootRay.direction * 10000 - Barrel.transform.position;
            lookDirection.x = 0;
            Barrel.transform.localRotation = Quaternion.RotateTowards(Barrel.transform.localRotation, Quaternion.LookRotation(lookDirection), Time.deltaTime * 100);
            return;
        }
        // Outside the aiming cone the barrel copies the turret's local x and y angles with no
        // roll.
        Barrel.transform.localEulerAngles = new Vector3(Turret.transform.localEulerAngles.x, Turret.transform.localEulerAngles.y, 0);
    }

  
    // Shoot
    void Shoot() {
        _timer = 0f;
        canShoot = false;
        
        // The ray reaches only rayLength (10 by default); anything farther counts as a miss and
        // changes no state.
        shootRay = Camera.main.ScreenPointToRay(new Vector2(crosshair.transform.position.x, crosshair.transform.position.y));
        Debug.DrawRay(crosshair.transform.position, crosshair.transform.forward * rayLength, Color.green);

        if (Physics.Raycast(shootRay, out shootHit, rayLength)) {
            // Damage, impact particles and the recoil coroutine run only when the hit object also
            // carries the matching health component; the tag alone just toggles health bars.
            if (shootHit.collider.gameObject.CompareTag("Enemy Vehicle")) {
                crosshairIsOnEnemy = true;
                hitObjectTag = "Enemy Vehicle";

                enemyCarHealthController = shootHit.collider.gameObject.GetComponent<EnemyCarHealthController>();
                // Each enemy needs a child named Floating Healthbar Canvas; showing one kind's bar
                // hides the last shown bar of the other kind.
                enemyCarHealthCanvas = shootHit.collider.gameObject.
                                                transform.Find("Floating Healthbar Canvas").GetComponent<Canvas>();
                if(enemyCarHealthCanvas != null) {
                    enemyCarHealthCanvas.enabled = true;
                }

                if (enemyCharacterHealthCanvas != null) {
                    enemyCharacterHealthCanvas.enabled = false;
                }

                if (enemyCarHealthController != null) {
                    enemyCarHealthController.Damage(damagePerShoot);

                    ImpactEffect();
                    StartCoroutine(GunEffect());
                }
            }

            if (shootHit.collider.gameObject.CompareTag("Enemy Character")) {
                crosshairIsOnEnemy = true;
                hitObjectTag = "Enemy Character";

                enemyMachineGunnerController = shootHit.collider.gameObject.
                                                GetComponent<EnemyMachineGunnerController>();
                enemyCharacterHealthCanvas = shootHit.collider.gameObject.
                                                transform.Find("Floating Healthbar Canvas").GetComponent<Canvas>();

                if (enemyCarHealthCanvas != null) {
                    enemyCarHealthCanvas.enabled = false;
                }
                if (enemyCharacterHealthCanvas != null) {
                    enemyCharacterHealthCanvas.enabled = true;
                }

                if (enemyMachineGunnerController != null) {
                    enemyMachineGunnerController.Health(damagePerShoot);

                    ImpactEffect();
                    StartCoroutine(GunEffect());
                }
            }

            // Exploded targets hide both cached health bars and take no damage.
            if (shootHit.collider.gameObject.CompareTag("Exploded")) {

                if (enemyCarHealthCanvas != null) {
                    enemyCarHealthCanvas.enabled = false;
                }

                if (enemyCharacterHealthCanvas != null) {
                    enemyCharacterHealthCanvas.enabled = false;
                }
            }
            
            // Only these scenery tags clear crosshairIsOnEnemy, letting the crosshair grow again.
            if (shootHit.collider.gameObject.CompareTag("Terrain") || 
                shootHit.collider.gameObject.CompareTag("Road") || 
                shootHit.collider.gameObject.CompareTag("Right Guard") || 
                shootHit.collider.gameObject.CompareTag("Left Guard")) {

                crosshairIsOnEnemy = false;
            }
        }
    }

    #region Impact Effect
    /// <summary>
    /// The particle systems are reparented onto the hit object so they stay on a moving target
    /// until GunEffect returns them to the gun.
    /// </summary>
    void ImpactEffect() {
        if (shootHit.collider.gameObject.transform == null) {
            return;
        }

        if (hitObjectTag == "Enemy Vehicle") {
            if (metalImpactParticle) {
                metalImpactParticle.transform.parent = shootHit.collider.gameObject.transform;
                metalImpactParticle.transform.position = shootHit.point;
                metalImpactParticle.transform.rotation = Quaternion.LookRotation(shootHit.normal);
                metalImpactParticle.Play();
            }
            if (metalSmockParticle) {
                metalSmockParticle.transform.parent = shootHit.collider.gameObject.transform;
                metalSmockParticle.transform.position = shootHit.point;
                metalSmockParticle.transform.rotation = Quaternion.LookRotation(shootHit.normal);
                metalSmockParticle.Play();
            }
        }

        if (hitObjectTag == "Enemy Character") {
            if (bloodImpactParticle) {
                bloodImpactParticle.transform.parent = shootHit.collider.gameObject.transform;
                bloodImpactParticle.transform.position = shootHit.point;
                bloodImpactParticle.transform.rotation = Quaternion.LookRotation(shootHit.normal);
                bloodImpactParticle.Play();
            }
        }
    }
    #endregion

    #region Gun Audio & Recoil Effects
    /// <summary>
    /// Kicks the barrel back by recoilDistance, shows the flash and plays the clip, then after half
    /// of DelayBetweenShoot (0.1 s with the defaults) moves the barrel forward again, stops all
    /// three particle systems and reparents them to the gun.
    /// </summary>
    IEnumerator GunEffect() {
        Vector3 recoil = Barrel.transform.localRotation * Vector3.forward * recoilDistance;
        Barrel.transform.localPosition -= recoil;
        muzzleFlash.SetActive(true);
        playerGunAudioSource.PlayOneShot(playerShootSound, 1f);

        yield return new WaitForSeconds(DelayBetweenShoot / 2);
        Barrel.transform.localPosition += recoil;
        muzzleFlash.SetActive(false);
        metalImpactParticle.Stop();
        metalSmockParticle.Stop();
        bloodImpactParticle.Stop();

        metalImpactParticle.transform.parent = this.gameObject.transform;
        metalSmockParticle.transform.parent = this.gameObject.transform;
        bloodImpactParticle.transform.parent = this.gameObject.transform;
    }
    #endregion

    #region Machine Gun Detach
    // Detach the Machine Gun from the Vehicle
    public void Detach() {
        // Unparenting lets the gun fall on its own: the colliders cached in Awake are enabled, the
        // Rigidbody becomes dynamic with gravity and interpolation, and the crosshair is hidden.
        transform.parent = null;

        foreach(var c in colliders) {
            c.enabled = true;
        }
        rb.interpolation = RigidbodyInterpolation.Interpolate;
        rb.useGravity = true;
        rb.isKinematic = false;
        crosshair.SetActive(false);
    }
    #endregion
}
