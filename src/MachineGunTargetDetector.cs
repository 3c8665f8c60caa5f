/*
 * Logs every frame whether target is in front of or behind this object, using GetAngle's signed
 * horizontal bearing in degrees relative to the object's yaw.
 */
using UnityEngine;

public class MachineGunTargetDetector : MonoBehaviour {
	public GameObject target;

	// Start is called before the first frame update
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		SetDirection ();
	}
	void SetDirection () {
		if (GetAngle (target) >= 0 && GetAngle (target) < 90) {

			print ("Front");
		}
		else if (GetAngle (target) < 0 && GetAngle (target) > -90) {
			print ("Front");
		} else {
			print ("Back");
		}
	}
	float GetAngle (GameObject target) {
		float angle;
		float x1 = target.transform.position.x - transform.position.x;
		float z1 = target.transform.position.z - transform.position.z;
		// Atan gives -90..90, so a target behind on z gets 180 added or subtracted, then this
		// object's yaw is removed and the result wrapped. At x=1, z=-1 with yaw 0: -45 becomes
		// 135, which is Back.
		angle = Mathf.Atan (x1 / z1) * Mathf.Rad2Deg;
		if (z1 < 0) {
			if (x1 >= 0)
				angle += 180;
			else
				angle -= 180;
		}

		float objAngle = transform.eulerAngles.y;
		angle -= objAngle;
		if (angle < -180)
			angle += 360;
		else if (angle > 180)
			angle -= 360;
		Mathf.Clamp (angle, -180, 180);
		return angle;
	}
}
