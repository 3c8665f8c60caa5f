/*
 * Recentres the endless world after every maxMapToResetWorld generated maps. While the game runs,
 * Update watches GameManager.generatedMapCount and sets worldIsReseting when the limit is hit. The
 * next FixedUpdate clears the flag and runs ResetWorld, so the move happens in a physics step.
 * ResetWorld gathers maps, enemies and wrecks by tag, parents them with the camera, player and
 * waypoint under firstMap, and moves firstMap to the origin so they all shift together. It then
 * detaches them again and restores the player's rigidbody and velocity.
 */
using System.Collections;
using UnityEngine;

public class ResetWorldOrigin : MonoBehaviour
{
    [SerializeField]
    int maxMapToResetWorld = 5;

    [SerializeField]
    GameObject cam;

    [SerializeField]
    GameObject firstMap;

    [SerializeField]
    GameObject player;

    [SerializeField]
    GameObject waypoint;

    Rigidbody playerCarRigidbody;

    [SerializeField]
    GameObject[] enemyVehicles;

    [SerializeField]
    GameObject[] explodedVehicles;

    [SerializeField]
    GameObject[] maps;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        playerCarRigidbody = player.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose)
        {
            return;
        }


        // The count is zeroed here, so with a limit of 5 a reset follows every fifth map.
        if (GameManager.Instance.generatedMapCount == maxMapToResetWorld)
        {
            GameManager.Instance.generatedMapCount = 0;
            GameManager.Instance.worldIsReseting = true;
        }
    }
    private void FixedUpdate()
    {
        if (GameManager.Instance.worldIsReseting)
        {
            GameManager.Instance.worldIsReseting = false;

            ResetWorld();
        }
    }


    public void ResetWorld()
    {
        maps = GameObject.FindGameObjectsWithTag("Map");
        enemyVehicles = GameObject.FindGameObjectsWithTag("Enemy Vehicle");
        explodedVehicles = GameObject.FindGameObjectsWithTag("Exploded");

        foreach (var map in maps)
        {
            map.transform.SetParent(firstMap.transform);
        }

        foreach (var enemyVehicle in enemyVehicles)
        {
            if (enemyVehicle != null)
            {
                enemyVehicle.transform.SetParent(firstMap.transform);
            }
        }

        foreach (var explodeVeicle in explodedVehicles)
        {
            if (explodeVeicle != null)
            {
                explodeVeicle.transform.SetParent(firstMap.transform);
            }
        }

        cam.transform.SetParent(firstMap.transform);
        // Velocity is saved before the body turns kinematic so the car keeps its speed after the
        // move; being kinematic keeps physics from acting on it while it is reparented.
        var carVelocity = playerCarRigidbody.velocity;
        playerCarRigidbody.isKinematic = true;
        player.transform.SetParent(firstMap.transform);
        waypoint.transform.SetParent(firstMap.transform);

        // Moving firstMap to zero shifts every child by the same offset, so their layout relative
        // to each other is unchanged.
        firstMap.transform.position = Vector3.zero;

        // Clearing the parent keeps world positions, so everything stays where the shift left it.
        foreach (var map in maps)
        {
            map.transform.parent = null;
        }
        foreach (var enemyVehicle in enemyVehicles)
        {
            if (enemyVehicle != null)
            {
                enemyVehicle.transform.parent = null;
            }
        }
        foreach (var explodeVeicle in explodedVehicles)
        {
            if (explodeVeicle != null)
            {
                explodeVeicle.transform.parent = null;
            }
        }

        cam.transform.parent = null;
        player.transform.parent = null;
        waypoint.transform.parent = null;
        playerCarRigidbody.isKinematic = false;

        playerCarRigidbody.constraints = RigidbodyConstraints.FreezePositionY;
        playerCarRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        playerCarRigidbody.velocity = carVelocity;


        // The constraints set above hold until ResetCarRigidbody clears them.
        StartCoroutine(ResetCarRigidbody());

    }
    /// <summary>
    /// Clears all of the player's rigidbody constraints 0.1 scaled seconds later, freeing the body
    /// again.
    /// </summary>
    IEnumerator ResetCarRigidbody()
    {
        yield return new WaitForSeconds(0.1f);
        player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
  
        yield return null;
    }
}
