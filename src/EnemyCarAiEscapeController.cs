/*
 * Each frame, when more than one vehicle is on the road, finds the nearest listed vehicle between
 * 1 and 20 units away. It sets avoidPlayer on EnemyCarAiController when that vehicle is tagged
 * Player. A vehicle behind the car or exactly level with it sets escape, and one ahead clears it.
 * With no vehicle in range, both flags are cleared.
 */
using UnityEngine;

public class EnemyCarAiEscapeController : MonoBehaviour
{
    float minDistance = 1f;
    public float maxDistance = 20f;
    GameObject player;
    EnemyCarAiController enemyCarAiController;
    GameObject closest;


    private void Awake()
    {
        enemyCarAiController = GetComponent<EnemyCarAiController>();
        player = GameManager.Instance.player;
    }

    void Start()
    {

    }

    void Update()
    {
        if (GameManager.Instance.onRoadVehicles.Count > 1)
        {
            FindClosestEnemy(minDistance, maxDistance);
            HandleClosestEnemy();
        }
    }

    public GameObject FindClosestEnemy(float min, float max)
    {
        closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = this.transform.position;
        // Squaring the bounds once lets the loop compare squared distances, for example 400
        // instead of 20, without a square root per vehicle.
        min *= min;
        max *= max;

        foreach (GameObject go in GameManager.Instance.onRoadVehicles)
        {
            if (go != null)
            {
                Vector3 diff = go.transform.position - position;
                float curDistance = diff.sqrMagnitude;
                // Anything closer than 1 unit, including this car if it is in the list, is never
                // picked, and destroyed entries fail the null check.
                if (curDistance < distance && curDistance >= min && curDistance <= max)
                {
                    closest = go;
                    distance = curDistance;
                }
            }
        }

        return closest;
    }

    void HandleClosestEnemy()
    {
        if (closest != null)
        {
            if (closest.CompareTag("Player"))
            {
                enemyCarAiController.avoidPlayer = true;
            }
            else { enemyCarAiController.avoidPlayer = false; }

            // The z component is the other vehicle's distance along this car's forward axis, so a
            // negative value means it is behind.
            Vector3 relativeDirection = transform.InverseTransformPoint(closest.transform.position);
            if (relativeDirection.z < 0)
            {
                enemyCarAiController.escape = true;
            }
            else if (relativeDirection.z > 0)
            {
                enemyCarAiController.escape = false;
            }
            else
            {
                enemyCarAiController.escape = true;
            }
        }
        else
        {
            enemyCarAiController.escape = false;
            enemyCarAiController.avoidPlayer = false;
        }
    }
}
