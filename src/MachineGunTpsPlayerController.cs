/*
 * Controls the player's third-person gun. Update moves the UI crosshair from input within limits.
 * FixedUpdate either casts a ray through the crosshair every step (autoShoot) or casts only while
 * fire is held. A hit on an enemy vehicle or enemy character records its tag, and for vehicles its
 * health controller, then arms canShoot for the self-restarting Shoot coroutine. That coroutine
 * spends GameManager ammunition, places pooled impacts on vehicles, applies damage and plays
 * recoil, flash, shell and sound effects. Arming stops once GameManager reports a win or loss.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
[RequireComponent(typeof(AudioSource))]
public class MachineGunTpsPlayerController : MonoBehaviour {
	public float DelayBetweenShoot = 0.2f;
	public int damagePerShoot = 1;
	public float rayLength = 10;

	[Header("Shoot Bullet Variables")]
	[Space(5)]
	public GameObject gun;
	public Transform poolManager;
	public EnemyCarHealthController enemyCarHealthController;
	public ParticleSystem bulletShellParticle;
	public GameObject muzzleFlash;
	PoolManager pool;
	Camera cam;
	public GameObject crosshair;
	public bool canShoot;
	bool targetDetection;
	Ray shootRay;
	RaycastHit shootHit;

	public GameObject RayOriginPoint;
	public MachineGunUserInput machineGunUserInput;
	public bool autoShoot;
	string hitObjectTag;
	int bulletImpactIndex;

	[Header("Bullet Statistics Variables")]
	[Space(5)]
	public Text bulletBoxCountText;
	public Slider inboxBulletCountSlider;
	Vector3 gunStartPoint;
	[Header("Recoil Gun Variables")]
	[Space(5)]
	public float recoilDistance = 0.1f;
	public float recoilSpeed = 10;
	float recoilBackwardDelay = 1;
	[Header("Look Target Variables")]
	[Space(5)]
	public bool lookTarget;
	GameObject vehicle;
	private UnityEngine.Vector3 vehicleFwDir;
	public float maxRotationAngle = 10;
	GameObject target;
	Rigidbody rb;
	[Header("Crosshair Variables")]
	[Space(5)]
	public RectTransform crosshairRectTransform;
	/// <summary>
	/// Added per unit of input each frame, without scaling by frame time.
	/// </summary>
	public float crosshairSpeed;
	float angle;
	/// <summary>
	/// Local-position limits with the min values negated, so 200 on every side keeps the crosshair
	/// in a 400 by 400 area around its parent's origin.
	/// </summary>
	public float minX = 200;
	public float maxX = 200;
	public float minY = 200;
	public float maxY = 200;
	[Header("Gun Sounds Variables")]
	[Space(5)]
	public AudioClip shootSound;
	AudioSource gunAudioSource;


	void Awake () {
		machineGunUserInput = GetComponent<MachineGunUserInput> ();
		gun = transform.Find ("Gun").gameObject;
		RayOriginPoint = transform.Find ("Gun/Ray Origin Point").gameObject;
		muzzleFlash = transform.Find ("Gun/MuzzleFlash1").gameObject;
		bulletShellParticle = transform.Find ("Gun/Bullet Shell Particle").GetComponent<ParticleSystem> ();
		target = GameObject.FindGameObjectWithTag ("Enemy Vehicle");
		vehicle = transform.root.gameObject;
		pool = FindObjectOfType<PoolManager> ();
		cam = Camera.main;
		gunAudioSource = GetComponent<AudioSource>();
		crosshair = GameObject.Find ("Crosshair");
		crosshairRectTransform = crosshair.GetComponent<RectTransform> ();
	}

	void Start () {
		// Starts with one full package loaded. The slider maximum equals the package size, so the
		// slider reads as a fill bar.
		GameManager.Instance.currentBullet = GameManager.Instance.eachPackageBulletCount;
		bulletBoxCountText.text = "Bullet Box = " + GameManager.Instance.bulletPackageCount.ToString ();
		inboxBulletCountSlider.maxValue = GameManager.Instance.eachPackageBulletCount;
		inboxBulletCountSlider.value = GameManager.Instance.eachPackageBulletCount;
		angle = gun.transform.eulerAngles.y;
		recoilBackwardDelay = DelayBetweenShoot;
		gunStartPoint = gun.transform.position;
		gunAudioSource.clip = shootSound;
		StartCoroutine (Shoot ());
	}

	void Update () {
		if(GameManager.Instance.gameWin || GameManager.Instance.gameLose){
			return;
		}
		Crosshair ();
	}

	void FixedUpdate () {
		if (GameManager.Instance.gameWin || GameManager.Instance.gameLose) {
			return;
		}
		if (autoShoot) {
			AutoShoot ();
			return;
		}
		PlayerShoot ();
	}

	void Crosshair () {
		// Vertical input is subtracted, so positive vertical input moves the crosshair down.
		crosshairRectTransform.localPosition = new UnityEngine.Vector3 (crosshairRectTransform.localPosition.x + machineGunUserInput.rotationHorizontalInput * crosshairSpeed, crosshairRectTransform.localPosition.y + machineGunUserInput.rotationVerticalInput * -crosshairSpeed, crosshairRectTransform.localPosition.z);
		UnityEngine.Vector3 newPosition = crosshairRectTransform.localPosition;
		newPosition.x = Mathf.Clamp (crosshairRectTransform.localPosition.x, -minX, maxX);
		newPosition.y = Mathf.Clamp (crosshairRectTransform.localPosition.y, -minY, maxY);
		crosshairRectTransform.localPosition = newPosition;
	}

	void LookTarget () {
		if (!lookTarget) {
			return;
		}
		vehicleFwDir = vehicle.transform.forward;
		if (UnityEngine.Vector3.Angle (target.transform.position - vehicle.transform.position, vehicleFwDir) < maxRotationAngle) {
			UnityEngine.Vector3 targetDirection = target.transform.position - gun.transform.position;
			gun.transform.rotation = Quaternion.LookRotation (targetDirection);
		}
	}

	void AutoShoot () {
		// The crosshair's position is used as a screen point for the camera ray, and the gun's
		// rotation is set from that ray before checking for a vehicle.
		shootRay = Camera.main.ScreenPointToRay (new UnityEngine.Vector2 (crosshair.transform.position.x, crosshair.transform.position.y));
		Debug.DrawRay (crosshair.transform.position, crosshair.transform.forward * rayLength, Color.green);

		UnityEngine.Vector3 point = shootRay.origin + shootRay.direction * rayLength;
		gun.transform.rotation = Quaternion.LookRotation (point - gun.transform.position);

		// A hit is kept in shootHit for the Shoot coroutine; a later miss in the same frame leaves it.
		if (Physics.Raycast (shootRay, out RaycastHit hit, rayLength) && hit.collider.CompareTag ("Enemy Vehicle")) {
			shootHit = hit;
			hitObjectTag = "Enemy Vehicle";
			enemyCarHealthController = shootHit.collider.gameObject.GetComponent <EnemyCarHealthController> ();
			canShoot = true;
		}
	}

	void PlayerShoot () {
		if(machineGunUserInput.Shooting){
			
			shootRay = Camera.main.ScreenPointToRay (new UnityEngine.Vector2 (crosshair.transform.position.x, crosshair.transform.position.y));
			Debug.DrawRay (crosshair.transform.position, crosshair.transform.forward * rayLength, Color.green);

			if (Physics.Raycast (shootRay, out RaycastHit hit, rayLength) && hit.collider.gameObject.CompareTag ("Enemy Vehicle")) {
				shootHit = hit;
				enemyCarHealthController = shootHit.collider.gameObject.GetComponent <EnemyCarHealthController> ();
				hitObjectTag = "Enemy Vehicle";
				canShoot = true;
			}

			// A second cast checks for enemy characters. It changes the tag, so no impact is
			// placed, and clears enemyCarHealthController, so no vehicle takes the shot.
			if (Physics.Raycast (shootRay, out hit, rayLength) && hit.collider.CompareTag ("Enemy Character")) {
				enemyCarHealthController = null;
				hitObjectTag = "Enemy Character";
				canShoot = true;
			}
		}
	}

	IEnumerator Shoot () {
		// With the last box spent, no shot is fired.
		while (canShoot == false || GameManager.Instance.currentBullet <= 0) {
			yield return null;
		}

		// Each shot spends one bullet. When the count reaches empty, the box count drops, and a
		// reload happens only if more than one box was left. With 30 per box and 3 boxes: after 30
		// shots, 30 bullets and 2 boxes; after 60 shots, 30 bullets and 1 box.
		GameManager.Instance.currentBullet--;
		inboxBulletCountSlider.value = GameManager.Instance.currentBullet;
		if (GameManager.Instance.currentBullet <= 0) {
			if (GameManager.Instance.bulletPackageCount > 1) {
				GameManager.Instance.currentBullet = GameManager.Instance.eachPackageBulletCount;
				inboxBulletCountSlider.value = GameManager.Instance.eachPackageBulletCount;
			}
			GameManager.Instance.bulletPackageCount--;
			bulletBoxCountText.text = "Bullet Box = " + GameManager.Instance.bulletPackageCount.ToString ();
		}

		if (hitObjectTag == "Enemy Vehicle") {
			// The index cycles through the pool and resets to 0 past the end. If that impact is
			// still active, none is placed and the index stays.
			if (bulletImpactIndex == pool.bulletImpactList.Count) {
				bulletImpactIndex = 0;
			}
			if (pool.bulletImpactList.Count > 0 && pool.bulletImpactList[bulletImpactIndex].activeInHierarchy == false) {
				pool.bulletImpactList[bulletImpactIndex].transform.parent = shootHit.collider.gameObject.transform;
				pool.bulletImpactList[bulletImpactIndex].transform.position = shootHit.point;
				pool.bulletImpactList[bulletImpactIndex].transform.rotation = Quaternion.LookRotation (shootHit.normal);
				pool.bulletImpactList[bulletImpactIndex].SetActive (true);
				bulletImpactIndex++;
			}
		}

		// Damage goes to the controller stored by the most recent vehicle hit; a character hit
		// clears it.
		if (enemyCarHealthController != null) {
			enemyCarHealthController.Damage (damagePerShoot);
		}

		// The gun moves back by recoilDistance and forward again after DelayBetweenShoot, which
		// also sets the fire rate. The kick is kept in the parent's space, so turning does not
		// make the return miss.
		UnityEngine.Vector3 recoil = gun.transform.localRotation * UnityEngine.Vector3.forward * recoilDistance;
		gun.transform.localPosition -= recoil;
		muzzleFlash.SetActive (true);
		bulletShellParticle.Play ();
		gunAudioSource.Play ();
		yield return new WaitForSeconds (DelayBetweenShoot);
		gun.transform.localPosition += recoil;

		muzzleFlash.SetActive (false);
		bulletShellParticle.Stop ();
		// Disarming before the restart makes each shot require a new hit from FixedUpdate.
		canShoot = false;
		StartCoroutine (Shoot ());
	}

	public void Detach () {
		// The rb check prevents a second Rigidbody. The gun is unparented and the crosshair
		// hidden, but the object is not destroyed.
		if (rb == null) {
			rb = gameObject.AddComponent<Rigidbody> ();
			rb.interpolation = RigidbodyInterpolation.Interpolate;
			rb.mass = 100;
			rb.drag = 1;
			rb.angularDrag = 1;
			transform.parent = null;
			crosshair.SetActive (false);

		}
	}
}
