/*
 * Each frame compares this car's distance to the object tagged Player against maxDistance and sets
 * the chase flag on the EnemyCarAiController of the same object.
 */
using UnityEngine;

public class EnemyCarAiChaseController : MonoBehaviour
{
    
    public float minDistance = 20f;
    public float maxDistance = 30f;
    
    public Transform player;
    EnemyCarAiController enemyCarAiController;


    private void Awake()
    {
        enemyCarAiController = GetComponent<EnemyCarAiController>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    private void Update()
    {
        CheckDistance();
    }

    void CheckDistance()
    {
        if ((transform.position - player.position).sqrMagnitude > maxDistance * maxDistance)
        {
            enemyCarAiController.chase = true;
        }
        else
        {
            enemyCarAiController.chase = false;
            // Once the car is inside range, the threshold is redrawn between minDistance and its
            // current value, so it can only move down: for example 30 becomes 24.1, and the next
            // draw falls between 20 and 24.1.
            maxDistance = Random.Range(minDistance, maxDistance);
        }
    }
}
