/*
 * Drives a first-person mounted gun. Update turns the gun from player input within angle limits,
 * while a self-restarting Shoot coroutine fires whenever the input reports shooting and ammunition
 * remains. Each shot casts a camera ray through the crosshair; on an object tagged Enemy it places
 * a pooled impact effect and damages the enemy health controller found at startup. Awake looks up
 * every scene reference by name, tag or type, so the named children and UI objects must already
 * exist.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MachineGunFPSPlayerController : MonoBehaviour
{
	public float machineGunRotationSpeed = 10;
	/// <summary>
	/// The min limits are negated when clamping, so miniYAngle 80 with maxYAngle 80 lets yaw run
	/// from -80 to 80 degrees.
	/// </summary>
	public float miniYAngle = 80;
	public float maxYAngle = 80;
	public float minXAngle = 20;
	public float maxXAngle = 20;
	//Shoot variables ============================================
	[Header("Shoot Variables ----------------------------------------------------------------------------")]
	[Space(5)]
	public int bulletNumber;
	public float DelayBetweenShoot = 0.2f;
	public int damagePerShot = 1;
	public float rayLength = 100;


	// Raycast variables ------------------
	Ray shootRay;
	RaycastHit shootHit;

	bool canShoot;
	bool targetDetection;
	GameObject target;
	Transform poolManager;
	ParticleSystem bulletShellParticle;
	GameObject muzzleFlash;
	PoolManager pool;
	Camera camera;
	public GameObject crosshair;

	Renderer bulletMagazine;

	//Movement variabes ================================
	public MachineGunUserInput machineGunUserInput;
	[Header("Movement Variables -------------------------------------------------------------------------")]
	[Space(10)]
	public GameObject MachineGun;
	public MachineGunEnemyHealthController machineGunEnemyHealthController;
	public Transform playerVehicle;
	Vector3 MachineGunAngles;
	public bool hasParent;

	//UI ------------------------
	Text bulletNumberText;
	Slider bulletMagazineSlider;

	//Audio ---------------------
	[Header("Audio Variables ------------------------------------------------------------------------")]
	[Space(10)]
	public AudioSource gunAudioSource;
	public AudioClip bulletShootAudioClip;
	public AudioClip bulletRejectAudioClip;

	void Awake()
	{
		playerVehicle = GameObject.FindGameObjectWithTag("Player").transform;
		if (hasParent)
		{
			transform.SetParent(playerVehicle);
		}
		machineGunUserInput = FindObjectOfType<MachineGunUserInput>();
		MachineGun = transform.Find("Gun").gameObject;

		bulletNumberText = GameObject.Find("Bullet Number Text").GetComponent<Text>();
		poolManager = GameObject.Find("PoolManager").transform;
		muzzleFlash = transform.Find("Gun/MuzzleFlash1").gameObject;
		bulletMagazine = transform.Find("Gun/Bullet").GetComponent<Renderer>();
		bulletMagazineSlider = GameObject.Find("Bullet Magazine Slider").GetComponent<Slider>();
		bulletShellParticle = transform.Find("Gun/Bullet Shell Particle").GetComponent<ParticleSystem>();
		pool = FindObjectOfType<PoolManager>();
		machineGunEnemyHealthController = FindObjectOfType<MachineGunEnemyHealthController>();
		camera = Camera.main;
		crosshair = GameObject.Find("Crosshair");
		// Impact effects are parented to this first object tagged Enemy.
		target = GameObject.FindGameObjectWithTag("Enemy");
		gunAudioSource = GetComponent<AudioSource>();
	}

	void Start()
	{
		bulletNumberText.text = bulletNumber.ToString();
		StartCoroutine(Shoot());
	}
	void Update()
	{
		Debug.DrawRay(crosshair.transform.position, crosshair.transform.forward * rayLength, Color.green);
		// The gun turns only in frames with nonzero horizontal input, so vertical input alone does
		// not move it.
		if (machineGunUserInput.rotationHorizontalInput != 0)
		{

			MachineGunMovement();
		}
	}

	void MachineGunMovement()
	{

		// Angles accumulate in MachineGunAngles instead of being read back from the transform,
		// which keeps the clamp in signed degrees. With speed 10, input 1 and a 0.02 s frame, yaw
		// changes by 0.2 degrees.
		MachineGunAngles.y = Mathf.Clamp(MachineGunAngles.y + machineGunUserInput.rotationHorizontalInput * Time.deltaTime * machineGunRotationSpeed, -miniYAngle, maxYAngle);
		MachineGunAngles.x = Mathf.Clamp(MachineGunAngles.x + machineGunUserInput.rotationVerticalInput * Time.deltaTime * machineGunRotationSpeed, -minXAngle, maxXAngle);
		MachineGun.transform.localEulerAngles = MachineGunAngles;
	}

	IEnumerator Shoot()
	{
		// The coroutine waits for the fire input first and then for ammunition. Once past both
		// waits, the shot completes.
		while (!machineGunUserInput.Shooting)
		{
			yield return null;
		}
		while (bulletNumber == 0)
		{
			yield return null;
		}

		shootRay = camera.ScreenPointToRay(new Vector2(crosshair.transform.position.x, crosshair.transform.position.y));

		if (Physics.Raycast(shootRay, out shootHit, rayLength) && shootHit.transform.CompareTag("Enemy"))
		{
			print("Enemy");

			// Uses the first inactive pooled impact. If every impact is active, none is shown, but
			// damage still applies.
			for (int i = 0; i < pool.bulletImpactList.Count; i++)
			{
				if (pool.bulletImpactList[i].activeInHierarchy == false)
				{
					pool.bulletImpactList[i].transform.parent = target.transform;
					pool.bulletImpactList[i].transform.position = shootHit.point;
					pool.bulletImpactList[i].transform.rotation = Quaternion.LookRotation(shootHit.normal);
					pool.bulletImpactList[i].SetActive(true);
					break;
				}
			}

			if (machineGunEnemyHealthController != null)
			{
				machineGunEnemyHealthController.TakeDamage(damagePerShot);
			}
		}

		// Each shot adds one to the slider. At 100, one bulletNumber is spent and the slider
		// resets to 0.
		bulletMagazineSlider.value++;
		if (bulletMagazineSlider.value == 100 && bulletNumber > 0)
		{
			bulletNumber--;
			bulletNumberText.text = bulletNumber.ToString();
			bulletMagazineSlider.value = 0;
		}
		muzzleFlash.SetActive(true);
		bulletShellParticle.Play();
		gunAudioSource.Play();
		bulletMagazine.material.SetTextureOffset("_MainTex", new Vector2(0, 50 * Time.time));
		// DelayBetweenShoot sets the fire rate and how long the flash and shells show. Each
		// coroutine starts the next as it ends, so only one is pending at a time.
		yield return new WaitForSeconds(DelayBetweenShoot);
		muzzleFlash.SetActive(false);
		bulletShellParticle.Stop();
		StartCoroutine(Shoot());


	}

}
