/*
 * Runs a player gun turret that fires automatically, aims along a ray through an on-screen
 * crosshair, and applies damage, effects, recoil and sound to what the ray hits. Update advances
 * the fire timer and moves and resizes the crosshair from MachineGunUserInput, FixedUpdate fires
 * when the timer allows and turns the gun, and Shoot drives ImpactEffect and the two effect
 * coroutines. Crosshair position and shooting state are pushed to the
 * PlayerMachineGunnerController each frame. The timer and canShoot flag are shared between the two
 * update loops, and Detach turns the gun into a loose physics object.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayerMachineGunController : MonoBehaviour
{
    /// <summary>
    /// Receives the normalized crosshair position every frame and the playerIsShooting flag during
    /// each recoil window.
    /// </summary>
    private PlayerMachineGunnerController playerMachineGunnerController;
    private EnemyCarHealthController enemyCarHealthController;
    private EnemyMachineGunnerController enemyMachineGunnerController;

    private GameObject gun;//Gun Game Object
    private ParticleSystem bulletShellParticle; //Shell Particle

    private GameObject muzzleFlash;//Gun Muzzle Flash
    private PoolManager pool;

    private Camera cam;

    private GameObject crosshair;

    /// <summary>
    /// Set in Update once the timer passes DelayBetweenShoot, and cleared by Shoot in the next
    /// FixedUpdate.
    /// </summary>
    private bool canShoot;
    private bool targetDetection;

    private Ray shootRay;
    private RaycastHit shootHit;
    private GameObject RayOriginPoint;

    private MachineGunUserInput machineGunUserInput;

    /// <summary>
    /// When false, nothing in this class ever sets canShoot, so the gun never fires.
    /// </summary>
    public bool autoShoot;

    /// <summary>
    /// With the default 0.2 seconds, a shot is taken on the first FixedUpdate after more than 0.2
    /// seconds have gathered on _timer.
    /// </summary>
    [Header("Gun Shoot Variables")]
    [Space(5f)]
    public float DelayBetweenShoot = 0.2f;
    public int damagePerShoot = 1;
    /// <summary>
    /// Hits farther than this along the crosshair ray are ignored, so no damage or health-bar
    /// change happens.
    /// </summary>
    public float rayLength = 10f;

    /// <summary>
    /// Set by Shoot before ImpactEffect runs, and used there to choose metal or blood particles.
    /// </summary>
    private string hitObjectTag;

    private ParticleSystem metalImpactParticle;
    private ParticleSystem metalSmockParticle;
    private ParticleSystem bloodImpactParticle;

    /// <summary>
    /// Remembered from the last car or character hit, so the other bar can be hidden when the
    /// target type switches.
    /// </summary>
    private Canvas enemyCarHealthCanvas;
    private Canvas enemyCharacterHealthCanvas;

    [Header("Gun Recoil Variables")]
    [Space(5f)]
    public float recoilDistance = 0.1f;
    public float recoilSpeed = 10f;
    private float recoilBackwardDelay = 1f;
    /// <summary>
    /// Seconds since the last Shoot call. It also resets on shots that miss.
    /// </summary>
    private float _timer;
    private Vector3 gunStartPoint;

    //Gun Rotation Variables
    [Header("Gun Rotation Variables")]
    [Space(5f)]
    public float maxRotationAngle = 10f; //Max Rotatiton Angle
    private GameObject vehicle;
    private Vector3 vehicleFwDir; //Vehicle Forward Direction For Gun Rotation
    /// <summary>
    /// Found by name in Awake. The gun only tracks the crosshair while the vehicle faces this
    /// object.
    /// </summary>
    private GameObject waypoint;

    //Gun Broundary Variables
    public float minX = 200f;
    /// <summary>
    /// The crosshair is clamped to x in [-minX, maxX] and y in [-minY, maxY]. With every bound at
    /// 200, the crosshair stays inside a 400 by 400 box around its parent's origin.
    /// </summary>
    public float maxX = 200f; //MinMaxXAngle

    public float minY = 200f;

    public float maxY = 200f;

    //Gun Crosshair Variables

    [Header("Gun Crosshair Variables")]
    [Space(5f)]
    public RectTransform crosshairRectTransform;

    /// <summary>
    /// Overwritten in Start by the value from GameManager, so an Inspector value has no effect.
    /// </summary>
    public float aimSensitivity; // CH Move Sensitivity
    /// <summary>
    /// Normalized crosshair offsets, refreshed every frame by SetCrosshairPosition.
    /// </summary>
    public float crosshairXPos;
    public float crosshairYPos;

    [Space(5f)]
    public float crosshairMaxSize;

    public float crosshairMinSize;
    public float crosshairScaleSpeed;
    private float crosshairCurrentSize; //Crosshair Scale Size
    /// <summary>
    /// Changes only when a shot lands. A miss or an Exploded hit leaves the crosshair at its last
    /// size trend.
    /// </summary>
    private bool crosshairIsOnEnemy;

    private float angle;

    //Gun Sounds
    [Header("Gun Sounds Variables")]
    [Space(5f)]
    public AudioClip playerShootSound;

    private AudioSource playerGunAudioSource;

    //Gun Detatch

    [Header("Gun Detach Variables")]
    [Space(5f)]
    private Collider[] colliders;

    /// <summary>
    /// Used only by Detach to hand the gun over to physics.
    /// </summary>
    private Rigidbody rb;


    /// <summary>
    /// Resolves all dependencies by exact child paths and object names. A missing name throws here,
    /// which disables the component.
    /// </summary>
    void Awake()
    {
        waypoint = GameObject.Find("WayPoint");

        //Getting Gun Game Objects
        playerMachineGunnerController = FindObjectOfType<PlayerMachineGunnerController>();
        machineGunUserInput = GetComponent<MachineGunUserInput>();
        gun = transform.Find("Gun").gameObject;
        RayOriginPoint = transform.Find("Gun/Ray Origin Point").gameObject;

        //Getting Gun Muzzle and Shell Flash
        muzzleFlash = transform.Find("Gun/MuzzleFlash1").gameObject;
        bulletShellParticle = transform.Find("Gun/Bullet Shell Particle").GetComponent<ParticleSystem>();
        // The root of the hierarchy is treated as the vehicle, so its forward and rotation drive
        // GunRotation.
        vehicle = transform.root.gameObject;

        cam = Camera.main;

        //Getting Audio Source
        playerGunAudioSource = GetComponent<AudioSource>();
        //Getting Crosshair
        crosshair = GameObject.Find("Crosshair");
        //Getting and Setting Crossair Rect Transform
        crosshairRectTransform = crosshair.GetComponent<RectTransform>();

        //Getting Gun Effects
        metalImpactParticle = transform.Find("Metal Impact Particle").GetComponent<ParticleSystem>();
        metalSmockParticle = transform.Find("Metal Smock Particle").GetComponent<ParticleSystem>();
        bloodImpactParticle = transform.Find("Blood Impact Particle").GetComponent<ParticleSystem>();
        //Gun Detach
        colliders = GetComponents<Collider>();
        // Collected once here. Detach later enables these same colliders.
        rb = GetComponent<Rigidbody>();
    }

    void Start()
    {
        // The crosshair starts fully open and shrinks only after an enemy hit.
        crosshairCurrentSize = crosshairMaxSize;

        // Getting Sensitivity From Game Manager
        aimSensitivity = GameManager.Instance.aimSensitivity;

        angle = gun.transform.eulerAngles.y;

        recoilBackwardDelay = DelayBetweenShoot;

        gunStartPoint = gun.transform.position;

        // Only fixes the default clip. Each shot plays the sound through PlayOneShot in GunEffect.
        playerGunAudioSource.clip = playerShootSound;
    }

    // Update is called once per frame
    void Update()
    {
        //if game is won or lost turret can't shoot
        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose)
        {
            // Clears the shooting flag so the gunner does not stay in a shooting state after the
            // game ends.
            playerMachineGunnerController.playerIsShooting = false;
            return;
        }

        _timer += Time.deltaTime;

        // Update only raises the flag. The shot itself happens in FixedUpdate, so firing lines up
        // with physics steps.
        if (autoShoot && _timer > DelayBetweenShoot)
        {
            canShoot = true;
        }

        // Size is updated before position, and both run every frame even while the gun is not
        // firing.
        SetCrosshairSize();
        SetCrosshairPosition();
    }

    /// <summary>
    /// Fires at most once per physics step, then turns the gun. Because the fire timer is only
    /// reset inside Shoot, it keeps growing while no shot is taken.
    /// </summary>
    private void FixedUpdate()
    {
        //if game is won or lost turret can't shoot
        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose)
        {
            return;
        }

        if (canShoot)
        {
            Shoot();
        }

        GunRotation();
    }

    #region CROSSHAIR METHODS

    /// <summary>
    /// Input moves the crosshair by input times sensitivity per frame, with vertical input
    /// inverted. Example: horizontal input 1 with sensitivity 5 moves the crosshair 5 units right
    /// each frame until it reaches maxX.
    /// </summary>
    private void SetCrosshairPosition()
    {
        //crosshair position
        crosshairRectTransform.localPosition = new Vector3(crosshairRectTransform.localPosition.x + (machineGunUserInput.rotationHorizontalInput * aimSensitivity), crosshairRectTransform.localPosition.y + (machineGunUserInput.rotationVerticalInput * -aimSensitivity), crosshairRectTransform.localPosition.z);

        //clamping crosshair position wrt ui canvas 
        Vector3 currentCrosshairPosition = crosshairRectTransform.localPosition;

        currentCrosshairPosition.x = Mathf.Clamp(currentCrosshairPosition.x, -minX, maxX);
        currentCrosshairPosition.y = Mathf.Clamp(currentCrosshairPosition.y, -minY, maxY);

        crosshairRectTransform.localPosition = currentCrosshairPosition;

        // Example: maxX 200 and x at -100 give crosshairXPos -0.5.
        crosshairXPos = currentCrosshairPosition.x / maxX; //range -1 to 1
        // (maxY - minY) + minY simplifies to maxY, so y is divided by maxY.
        crosshairYPos = currentCrosshairPosition.y / ((maxY - minY) + minY); //range -1 to 1

        //send crosshair current position to machine gunner controller
        playerMachineGunnerController.crosshairXPos = crosshairXPos;
        playerMachineGunnerController.crosshairYPos = crosshairYPos;
    }

    /// <summary>
    /// The Lerp is called every frame with factor deltaTime times speed, so the size eases toward
    /// its target. Example: speed 5 and deltaTime 0.02 give a factor of 0.1, taking size 100 toward
    /// a minimum of 50 to 95 in one frame.
    /// </summary>
    private void SetCrosshairSize()
    {
        //if ray touch enemy crosshair size will decrease towards its min size
        //otherwise size will increase to its max size
        if (crosshairIsOnEnemy)
        {
            crosshairCurrentSize = Mathf.Lerp(crosshairCurrentSize, crosshairMinSize, Time.deltaTime * crosshairScaleSpeed);
        }
        else
        {
            crosshairCurrentSize = Mathf.Lerp(crosshairCurrentSize, crosshairMaxSize, Time.deltaTime * crosshairScaleSpeed);
        }

        //set crosshair size
        crosshairRectTransform.sizeDelta = new Vector2(crosshairCurrentSize, crosshairCurrentSize);
    }

    #endregion CROSSHAIR METHODS

    #region GUN METHODS

    //Gun Rotation Code Start
    private void GunRotation()
    {
        // The crosshair's transform position is passed as a screen point to build the aim ray.
        shootRay = Camera.main.ScreenPointToRay((Vector2)crosshair.transform.position);
        Debug.DrawRay(crosshair.transform.position, crosshair.transform.forward * rayLength, Color.green);
        vehicleFwDir = vehicle.transform.forward;


        // Aiming is allowed only while the waypoint lies within maxRotationAngle degrees of the
        // vehicle's forward. Outside that cone the crosshair is hidden and the gun eases back to
        // the vehicle's rotation.
        if (Vector3.Angle(waypoint.transform.position - vehicle.transform.position, vehicleFwDir) < maxRotationAngle)
        {
            crosshair.SetActive(true);

            // Projects the ray 10000 units out, and the direction from the gun to that point is
            // passed to LookRotation.
            Vector3 shootDir = shootRay.origin + shootRay.direction * 10000f - gun.transform.position;
            // Called from FixedUpdate, so the gun turns at up to 100 degrees per second toward
            // that rotation.
            gun.transform.rotation = Quaternion.RotateTowards(gun.transform.rotation, Quaternion.LookRotation(shootDir), Time.deltaTime * 100f);
        }
        else
        {
            crosshair.SetActive(false);
            // Lerp factor deltaTime times 2 closes about 4 percent of the gap per 0.02-second
            // step.
            gun.transform.rotation = Quaternion.Lerp(gun.transform.rotation, vehicle.transform.rotation, Time.deltaTime * 2f);
        }
    }

    #endregion GUN METHODS

    #region GUN SHOOT METHODS

    /// <summary>
    /// Resetting the timer and the flag first makes a miss cost a full shot interval, like a hit. A
    /// hit is checked against each tag in turn.
    /// </summary>
    private void Shoot()
    {
        _timer = 0f;
        canShoot = false;

        shootRay = Camera.main.ScreenPointToRay((Vector2)crosshair.transform.position);
        Debug.DrawRay(crosshair.transform.position, crosshair.transform.forward * rayLength, Color.green);

        // Casts a fresh ray from the crosshair and finds the nearest collider within rayLength.
        if (Physics.Raycast(shootRay, out shootHit, rayLength))
        {
            if (shootHit.collider.gameObject.CompareTag("Enemy Vehicle"))
            {
                crosshairIsOnEnemy = true;
                hitObjectTag = "Enemy Vehicle";
                enemyCarHealthController = shootHit.collider.gameObject.GetComponent<EnemyCarHealthController>();
                // Assumes the hit vehicle has a child named Floating Healthbar Canvas. Without it,
                // Find returns null and the GetComponent call throws.
                enemyCarHealthCanvas = shootHit.collider.gameObject.transform.Find("Floating Healthbar Canvas").GetComponent<Canvas>();

                //Switching Health Bars
                if (enemyCarHealthCanvas != null)
                {
                    // Shows this car's bar and hides any character bar last shown.
                    enemyCarHealthCanvas.enabled = true;
                }
                if (enemyCharacterHealthCanvas != null)
                {
                    enemyCharacterHealthCanvas.enabled = false;
                }

                // damage enemy car
                if (enemyCarHealthController != null)
                {
                    // Effects only play when the hit object carries EnemyCarHealthController, so a
                    // tagged object without one changes the health bars but shows no muzzle,
                    // recoil or sound.
                    enemyCarHealthController.Damage(damagePerShoot);
                    ImpactEffect();
                    StartCoroutine(GunEffect());
                    StopCoroutine("GunBulletShell");
                    StartCoroutine("GunBulletShell");
                }
            }

            // Mirrors the vehicle branch for gunners, except that damage goes through Health and
            // the character bar is the one shown.
            if (shootHit.collider.gameObject.CompareTag("Enemy Character"))
            {
                crosshairIsOnEnemy = true;
                hitObjectTag = "Enemy Character";
                enemyMachineGunnerController = shootHit.collider.gameObject.GetComponent<EnemyMachineGunnerController>();
                enemyCharacterHealthCanvas = shootHit.collider.gameObject.transform.Find("Floating Healthbar Canvas").GetComponent<Canvas>();

                //Switching Healthbars
                if (enemyCarHealthCanvas != null)
                {
                    enemyCarHealthCanvas.enabled = false;
                }
                if (enemyCharacterHealthCanvas != null)
                {
                    enemyCharacterHealthCanvas.enabled = true;
                }

                // damage enemy machine gunner
                if (enemyMachineGunnerController != null)
                {
                    enemyMachineGunnerController.Health(damagePerShoot);
                    ImpactEffect();
                    StartCoroutine(GunEffect());
                    StopCoroutine("GunBulletShell");
                    StartCoroutine("GunBulletShell");
                }
            }

            // A destroyed target hides both remembered bars but keeps the crosshair size trend.
            if (shootHit.collider.gameObject.CompareTag("Exploded"))
            {
                if (enemyCarHealthCanvas != null)
                {
                    enemyCarHealthCanvas.enabled = false;
                }
                if (enemyCharacterHealthCanvas != null)
                {
                    enemyCharacterHealthCanvas.enabled = false;
                }
            }

            // Hitting scenery opens the crosshair back toward its max size.
            if (shootHit.collider.gameObject.CompareTag("Terrain") || shootHit.collider.gameObject.CompareTag("Road")
               || shootHit.collider.gameObject.CompareTag("Right Guard") || shootHit.collider.gameObject.CompareTag("Left Guard")
               )
            {
                crosshairIsOnEnemy = false;
            }
        }
    }

    //Enemy Effect (Metal And Blood Impact)

    private void ImpactEffect()
    {
        if (shootHit.collider.gameObject.transform == null)
        {
            return;
        }

        //Metal Impact
        if (hitObjectTag == "Enemy Vehicle")
        {
            // Each particle is parented to the hit object so it follows a moving car. GunEffect
            // later moves it back under this gun.
            if (metalImpactParticle)
            {
                // The particle is placed at the hit point and faces along the surface normal.
                metalImpactParticle.transform.parent = shootHit.collider.gameObject.transform;
                metalImpactParticle.transform.position = shootHit.point;
                metalImpactParticle.transform.rotation = Quaternion.LookRotation(shootHit.normal);
                metalImpactParticle.Play();
            }

            if (metalSmockParticle)
            {
                metalSmockParticle.transform.parent = shootHit.collider.gameObject.transform;
                metalSmockParticle.transform.position = shootHit.point;
                metalSmockParticle.transform.rotation = Quaternion.LookRotation(shootHit.normal);
                metalSmockParticle.Play();
            }
        }
        //Blood Impact
        if (hitObjectTag == "Enemy Character")
        {
            if (bloodImpactParticle)
            {
                bloodImpactParticle.transform.parent = shootHit.collider.gameObject.transform;
                bloodImpactParticle.transform.position = shootHit.point;
                bloodImpactParticle.transform.rotation = Quaternion.LookRotation(shootHit.normal);
                bloodImpactParticle.Play();
            }
        }
    }

    //Bullet Shell Particle Effect Started

    private IEnumerator GunBulletShell()
    {
        bulletShellParticle.Play();
        // Shells keep emitting for one second, which can span several shots. Each shot restarts
        // this coroutine, so the particle stops a second after the last shot.
        yield return new WaitForSeconds(1);
        bulletShellParticle.Stop();
        yield return null;
    }

    //Bullet Recoil Effect
    private IEnumerator GunEffect()
    {
        // Marks the gunner as shooting for half the shot interval. Example: with a 0.2 second
        // delay, the flag, the kick-back, and the muzzle flash last 0.1 seconds.
        playerMachineGunnerController.playerIsShooting = true;
        //Recoil Effect Started
        Vector3 recoil = gun.transform.localRotation * Vector3.forward * recoilDistance;
        gun.transform.localPosition -= recoil;
        //Muzzle Flash On
        muzzleFlash.SetActive(true);
        //Bullet AudioPLay    
        playerGunAudioSource.PlayOneShot(playerShootSound, 1.0f);
        yield return new WaitForSeconds(DelayBetweenShoot / 2);

        //Recoil Effect Ended
        playerMachineGunnerController.playerIsShooting = false;
        // Moves the gun forward by the same offset it was pushed back, kept in the parent's space.
        gun.transform.localPosition += recoil;
        muzzleFlash.SetActive(false);

        // All three impact particles stop after every shot, whichever one was played.
        metalImpactParticle.Stop();
        metalSmockParticle.Stop();
        bloodImpactParticle.Stop();

        //Default Particle Parents

        metalImpactParticle.transform.parent = gameObject.transform;
        // Returns the particles to this gun so the next hit can reparent them again.
        metalSmockParticle.transform.parent = gameObject.transform;
        bloodImpactParticle.transform.parent = gameObject.transform;
    }

    #endregion GUN SHOOT METHODS

    #region GUN DETACH METHODS

    /// <summary>
    /// Unparents the gun and hands it to physics. Enabling the colliders and turning off
    /// isKinematic lets gravity make it fall and collide on its own.
    /// </summary>
    public void Detach()
    {
        //deparenting gun
        transform.parent = null;
        //Enabling colliders
        foreach (Collider c in colliders)
        {
            c.enabled = true;
        }
        //rigidbody
        rb.interpolation = RigidbodyInterpolation.Interpolate;
        rb.useGravity = true;
        rb.isKinematic = false;

        // Hides the crosshair, though GunRotation still calls SetActive on it each physics step
        // while this component stays enabled.
        crosshair.SetActive(false);
    }

    #endregion GUN DETACH METHODS
}
