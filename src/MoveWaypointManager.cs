/*
 * Moves an object through the Waypoints array in a loop. It turns on the horizontal plane to face
 * the current target and steps toward it at MovementSpeed. Within ArriveDistance it asks
 * NextWaypoint for the following entry.
 */
using UnityEngine;

public class MoveWaypointManager : MonoBehaviour {
    GameObject targetGO;

    float ArriveDistance = 0.1f;
    public float MovementSpeed = 5f;
    public float RotationSpeed = 1f;

    public GameObject[] Waypoints;
	
	/// <summary>
	/// Returns the entry after current, or the first entry when current is null, not in the array,
	/// or the last entry; with three waypoints, index 2 wraps to 0. If current appears more than
	/// once, the last match decides.
	/// </summary>
	GameObject NextWaypoint(GameObject current)
    {
		if(Waypoints.Length < 1)
        {
			print("ERROR : no waypoints have been added to array!");
		}
		
        int retVal = 0;
		
		//find out where we are
		int currentWPIndex = -1;
		for(int i = 0; i < Waypoints.Length; i++)
        {
			if(current == Waypoints[i])
            {
				currentWPIndex = i;
			}
		}
		
		int maxIndex = Waypoints.Length - 1;
		
		if(currentWPIndex > -1 && currentWPIndex < maxIndex)
        {
			retVal=currentWPIndex + 1;
		}
		
		return Waypoints[retVal];
	}
	
	void Awake()
    {
		targetGO = NextWaypoint(null);
	}
	
	void Update()
    {
		//ROTATION
		Vector3 lookAtPos = targetGO.transform.position - this.transform.position;
		// Flattening the direction keeps the object upright when waypoints sit at different
		// heights.
		lookAtPos.y = 0f;
		Quaternion lookRot = Quaternion.LookRotation(lookAtPos);
		this.transform.rotation = Quaternion.Slerp(this.transform.rotation, lookRot, Time.deltaTime * RotationSpeed);
		
		//MOVE
		float step = MovementSpeed * Time.deltaTime;
		Vector3 pos1 = this.transform.position;
		Vector3 pos2 = targetGO.transform.position;
		
		this.transform.position = Vector3.MoveTowards(pos1, pos2, step);
		
		// Compares the position from before this frame's move, so the target switches one frame
		// after arrival.
		if(Vector3.Distance(pos1, pos2) < ArriveDistance)
        {
			targetGO = NextWaypoint(targetGO);
		}
	}
}
