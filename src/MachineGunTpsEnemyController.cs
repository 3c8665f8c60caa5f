/*
 * Runs an enemy vehicle's gun. Each physics step a ray from the gun's origin point looks for the
 * Player, and a hit arms canShoot. The Shoot coroutine then fires one shot, damages the player
 * car, plays recoil, flash, shells and sound, disarms and restarts itself. Update can swing the
 * gun toward the player. Detach drops the gun as a physics body, and without a parent, aiming and
 * ray checks stop.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
[RequireComponent(typeof(AudioSource))]
public class MachineGunTpsEnemyController : MonoBehaviour {
	public float delayBetweenShoot = 0.2f;
	public int damagePerShot = 1;
	public float rayLength = 20;

	[Header("Shoot Bullet Variables")]
	[Space(5)]
	public GameObject gun;
	PlayerCarHealthController playerCarHealthController;
	ParticleSystem bulletShellParticle;
	GameObject muzzleFlash;
	PoolManager pool;
	public bool canShoot;
	bool targetDetection;
	Ray shootRay;
	RaycastHit shootHit;

	public GameObject RayOriginPoint;
	int bulletImpactIndex;
	UnityEngine.Vector3 gunStartPoint;
	[Header("Recoil Gun Variables")]
	[Space(5)]
	public float recoilDistance = 0.1f;
	[Header("Look Target Variables")]
	[Space(5)]
	public bool lookTarget;
	GameObject Vehicle;
	private UnityEngine.Vector3 vehicleFwDir;
	public float maxRotationAngle = 10;
	GameObject target;
	[Header("Gun Sounds Variables")]
	[Space(5)]
	public AudioClip shootSound;
	AudioSource gunAudioSource;
	[Header("Detach Gun Variables")]
	[Space(5)]
	public Rigidbody rb;



	void Awake () {
		gun = transform.Find ("Gun").gameObject;
		RayOriginPoint = transform.Find ("Gun/Ray Origin Point").gameObject;
		muzzleFlash = transform.Find ("Gun/MuzzleFlash1").gameObject;
		bulletShellParticle = transform.Find ("Gun/Bullet Shell Particle").GetComponent<ParticleSystem> ();
		target = GameObject.FindGameObjectWithTag ("Player");
		Vehicle = transform.root.gameObject;
		gunAudioSource = GetComponent<AudioSource>();
		pool = FindObjectOfType<PoolManager> ();
		playerCarHealthController = FindObjectOfType<PlayerCarHealthController>();
	}

	void Start () {
		vehicleFwDir = Vehicle.transform.forward;
		gunStartPoint = transform.position;
		gunAudioSource.clip = shootSound;
		StartCoroutine (Shoot ());
	}

	void Update () {
		if (transform.parent == null) {
			return;
		}

		LookTarget ();
	}

	void FixedUpdate () {

		if (transform.parent == null) {
			return;
		}

		RaycastTarget ();
	}
	void LookTarget () {
		if (!lookTarget) {
			return;
		}
		// Forward is flipped, so the gun tracks only a player within maxRotationAngle of the
		// vehicle's rear. The random sideways offset of up to 0.5 units makes the aim jitter each
		// frame.
		vehicleFwDir = Vehicle.transform.forward * -1;
		if (UnityEngine.Vector3.Angle (target.transform.position - Vehicle.transform.position, vehicleFwDir) < maxRotationAngle) {
            Quaternion targetRotation = Quaternion.LookRotation (target.transform.position + transform.right * Random.Range(-0.5f, 0.5f) - gun.transform.position);
			gun.transform.rotation = targetRotation;
		}
	}

	void RaycastTarget () {
		shootRay = new Ray (RayOriginPoint.transform.position, RayOriginPoint.transform.forward);
		Debug.DrawRay (RayOriginPoint.transform.position, RayOriginPoint.transform.forward * rayLength, Color.green);
		

		// canShoot is set only here and cleared by Shoot, so every shot needs a fresh hit from a
		// physics step. The hit is kept for Shoot; a later miss in the same frame leaves it.
		if (Physics.Raycast (shootRay, out RaycastHit hit, rayLength) && hit.transform.CompareTag ("Player")) {
			shootHit = hit;
			canShoot = true;
		}
	}

	IEnumerator Shoot () {
		while (canShoot == false) {
			yield return null;
		}

		// bulletImpactIndex walks the pool and wraps to 0: with 4 impacts it goes 0,1,2,3,0. If
		// that slot is still active, nothing is placed and the index stays put for the next shot.
		if (bulletImpactIndex == pool.bulletImpactList.Count) {
			bulletImpactIndex = 0;
		}

		if (pool.bulletImpactList.Count > 0 && pool.bulletImpactList[bulletImpactIndex] != null && pool.bulletImpactList[bulletImpactIndex].activeInHierarchy == false) {
			// The impact is parented to the collider from the last ray, so it moves with whatever
			// was hit.
			pool.bulletImpactList[bulletImpactIndex].transform.parent = shootHit.collider.gameObject.transform;
			pool.bulletImpactList[bulletImpactIndex].transform.position = shootHit.point;
			pool.bulletImpactList[bulletImpactIndex].transform.rotation = Quaternion.LookRotation (shootHit.normal);
			pool.bulletImpactList[bulletImpactIndex].SetActive (true);
			bulletImpactIndex++;
		}

		if (playerCarHealthController != null) {
			playerCarHealthController.Damage (damagePerShot);
		}
		// The gun moves back along its forward axis and returns by the same offset, kept in the
		// parent's space, after the delay.
		UnityEngine.Vector3 recoil = gun.transform.localRotation * UnityEngine.Vector3.forward * recoilDistance;
		gun.transform.localPosition -= recoil;
		muzzleFlash.SetActive (true);
		bulletShellParticle.Play ();
		gunAudioSource.Play ();
		yield return new WaitForSeconds (delayBetweenShoot);
		gun.transform.localPosition += recoil;

		muzzleFlash.SetActive (false);
		bulletShellParticle.Stop ();
		canShoot = false;
		StartCoroutine (Shoot ());
	}

	public void Detach () {
		// The rb check keeps repeat calls from adding a second Rigidbody. The detached gun is
		// destroyed 10 seconds later.
		if (rb == null) {
			rb = gameObject.AddComponent<Rigidbody>();
			rb.interpolation = RigidbodyInterpolation.Interpolate;
			rb.mass = 100;
			rb.drag = 1;
			rb.angularDrag = 0.1f;
			transform.parent = null;
			Destroy(gameObject,10);
		}
	}

}
