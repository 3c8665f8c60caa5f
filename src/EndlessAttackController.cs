/*
 * Spawns enemy waves on freshly generated road. Start seeds GameManager's remaining-enemy count.
 * Each frame Update watches GameManager's on-road destroyed counter and its newMapGenerated flag.
 * When a wave has been cleared and new road exists, it collects the active map's spawn point
 * transforms and instantiates up to maxEnemyOnRoad enemies from the current enemy group. The group
 * advances in a cycle each time the exploded-enemy total reaches a rising threshold, and the
 * shared lists of on-road enemies and vehicles are rebuilt by tag after each spawn.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class EndlessAttackController : MonoBehaviour
{


    /// <summary>
    /// Each entry is one wave set: GenerateEnemies uses elements 0 and 1 for the first two spawn
    /// slots and a random element from index 2 on for the third, so a group needs at least three
    /// prefabs when three enemies are spawned.
    /// </summary>
    public EnemyGroups[] enemyGroups;

    public List<Transform> spawnPointList;
    public List<Transform> shuffledSpawnPointList;

    public int totalEnemyToGenerate = 10;
    public int maxEnemyOnRoad = 3;

    public bool enemyExplodedBehindPlayer;

    /// <summary>
    /// Exploded-enemy total at which the next group is used; each time it is reached during a spawn
    /// it grows by its starting value, e.g. 5, then 10, then 15.
    /// </summary>
    public int maxExplodEnemyToSpawnNewEnemyGroup;
    int stepToSpawnNewEnemyGroup;

    int enemyGroupsIndex;


    void Awake()
    {
        // Keeps the inspector value as the fixed step before GenerateEnemies starts raising the
        // threshold.
        stepToSpawnNewEnemyGroup = maxExplodEnemyToSpawnNewEnemyGroup;
    }
    void Start()
    {
        GameManager.Instance.remaindedEnemyVehicle = totalEnemyToGenerate;
    }

    // Update is called once per frame
    void Update()
    {

        if (GameManager.Instance.remaindedEnemyVehicle == 0)
        {
            enemyExplodedBehindPlayer = true;
        }

        // Resetting at maxEnemyOnRoad makes a fully destroyed wave look like an empty road, so the
        // check below can spawn again; e.g. with 3 on the road, the third kill sets the count back
        // to 0.
        if (GameManager.Instance.onRoadEnemyDestroyedCount == maxEnemyOnRoad)
        {
            GameManager.Instance.onRoadEnemyDestroyedCount = 0;
        }
        // The counter is also 0 before any kill, so newMapGenerated is what gates each spawn, and
        // clearing it here stops a second wave on the same map.
        if (GameManager.Instance.onRoadEnemyDestroyedCount == 0 && GameManager.Instance.newMapGenerated)
        {
            GameManager.Instance.newMapGenerated = false;
            SetNewSpawnPoints();
            GenerateEnemies();
        }
    }

    public void SetNewSpawnPoints()
    {
        // Rebuilt from scratch for each map, so points from earlier road are not reused; only
        // transforms from activeMap whose name contains "Spawn Point" are kept.
        spawnPointList.Clear();
        foreach (var spawnPoint in GameManager.Instance.activeMap)
        {
            if (spawnPoint.name.Contains("Spawn Point"))
            {
                spawnPointList.Add(spawnPoint);
            }
        }
    }

    void GenerateEnemies()
    {
        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose)
        {
            return;
        }

        enemyExplodedBehindPlayer = false;

        // Caps the wave at the enemies still left; e.g. 2 remaining with a cap of 3 lowers the
        // field to 2 for this wave and every later one.
        if (GameManager.Instance.remaindedEnemyVehicle < maxEnemyOnRoad)
        {
            maxEnemyOnRoad = GameManager.Instance.remaindedEnemyVehicle;
        }
        // Spawn noktalarını rastgele sırala
        shuffledSpawnPointList = spawnPointList.OrderBy(x => Random.value).ToList();


        // With 4 groups and a threshold of 5: at 5 exploded the index moves from 0 to 1 and the
        // threshold becomes 10; after the last group the index wraps to 0.
        if (GameManager.Instance.enemyVehicleExplodedCount >= maxExplodEnemyToSpawnNewEnemyGroup)
        {
            if (enemyGroupsIndex < enemyGroups.Length - 1)
            {
                enemyGroupsIndex += 1;
            }
            else
            {
                enemyGroupsIndex = 0;
            }

            maxExplodEnemyToSpawnNewEnemyGroup += stepToSpawnNewEnemyGroup;
        }

        // Slot i takes shuffled spawn point i, so the map needs at least maxEnemyOnRoad spawn points.
        for (int i = 0; i < maxEnemyOnRoad; i++)
        {

            if (i == 0)
            {
                Instantiate(enemyGroups[enemyGroupsIndex].enemyGroup[0], shuffledSpawnPointList[i].position, shuffledSpawnPointList[i].rotation);
            }
            if (i == 1)
            {
                Instantiate(enemyGroups[enemyGroupsIndex].enemyGroup[1], shuffledSpawnPointList[i].position, shuffledSpawnPointList[i].rotation);
            }
            if (i == 2)
            {
                Instantiate(enemyGroups[enemyGroupsIndex].enemyGroup[Random.Range(2, enemyGroups[enemyGroupsIndex].enemyGroup.Length)], shuffledSpawnPointList[i].position, shuffledSpawnPointList[i].rotation);
            }


            // Refreshed on every pass, so after the last pass the lists hold every tagged enemy,
            // and onRoadVehicles also holds the player.
            GameManager.Instance.onRoadEnemies = new List<GameObject>(GameObject.FindGameObjectsWithTag("Enemy Vehicle"));
            GameManager.Instance.onRoadVehicles = new List<GameObject>(GameObject.FindGameObjectsWithTag("Enemy Vehicle"));
            GameManager.Instance.onRoadVehicles.Add(GameObject.FindGameObjectWithTag("Player"));

        }
    }

    [System.Serializable]
    public class EnemyGroups
    {
        public GameObject[] enemyGroup;
    }
}
