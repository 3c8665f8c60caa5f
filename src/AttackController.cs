/*
 * Spawns enemy vehicles in waves on the active map section. It registers with GameManager in Awake
 * and sets the total count in Start. Each Update, once the destroyed-on-road count is back at 0
 * and a new map has been generated, it gathers that map's spawn points and instantiates up to
 * maxEnemyOnRoad enemies. It then rebuilds GameManager's enemy and vehicle lists. When the
 * destroyed count reaches the wave size, it is reset, which allows the next wave on the next new
 * map.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine;

public class AttackController : MonoBehaviour
{
    public int totalEnemyToGenerate = 10;
    public int maxEnemyOnRoad = 3;
    public List<Transform> spawnPointList;
    public List<Transform> shuffledSpawnPointList;
    public GameObject[] enemyPrefabs;
    public string levelName;
    public bool enemyExplodedBehindPlayer;

    private void Awake()
    {
        // Registers in Awake so other scripts can reach this controller through GameManager before
        // any Start runs.
        GameManager.Instance.attackController = this;
        levelName = SceneManager.GetActiveScene().name;
    }

    void Start()
    {
        // This levels can only have three enemy machine gunner.
        if(levelName == "Level 10") 
        {
            totalEnemyToGenerate = 3;
        }
        else
        {
            // This overwrites the inspector value, so totalEnemyToGenerate is always 3 or 15 at
            // run time.
            totalEnemyToGenerate = 15; // (*)This settings can be changed from here
        }
        GameManager.Instance.remaindedEnemyVehicle = totalEnemyToGenerate;
        GameManager.Instance.hudController.UpdateHud();
    }

    void Update()
    {
        if(GameManager.Instance.remaindedEnemyVehicle == 0)
        {
            enemyExplodedBehindPlayer = true;
        }
        // When as many enemies have been destroyed as were spawned in the wave, the counter goes
        // back to 0 so the next wave can start.
        if(GameManager.Instance.onRoadEnemyDestroyedCount == maxEnemyOnRoad) // If there is no enemy on the map
        {
            GameManager.Instance.onRoadEnemyDestroyedCount = 0;
        }
        if(GameManager.Instance.onRoadEnemyDestroyedCount == 0 && GameManager.Instance.newMapGenerated)
        {
            // The flag is cleared before spawning, so each generated map yields at most one wave.
            GameManager.Instance.newMapGenerated = false;
            SetNewSpawnPoints();
            GenerateEnemies();
        }
    }

    public void SetNewSpawnPoints()
    {
        spawnPointList.Clear();
        // Generates the spawn points of given map and adds to the list
        foreach (Transform child in GameManager.Instance.activeMap)
        {
            // Only direct children of the active map are checked, by whether their name contains
            // "Spawn Point". The map needs at least maxEnemyOnRoad of them, or the loop below
            // indexes past the list.
            if (child.name.Contains("Spawn Point")) 
            {
                spawnPointList.Add(child);
            }
        }
    }
    
    private void GenerateEnemies()
    {
        if(GameManager.Instance.gameWin || GameManager.Instance.gameLose) return;

        enemyExplodedBehindPlayer = false;

        if(GameManager.Instance.remaindedEnemyVehicle < maxEnemyOnRoad)
        {
            // The wave shrinks for the last enemies. For example, 2 remaining against 3 allowed
            // makes the wave 2, and it never grows back.
            maxEnemyOnRoad = GameManager.Instance.remaindedEnemyVehicle;
        }

         // Shuffle the base list to create a new random order of objects from the parent transform.
        shuffledSpawnPointList = spawnPointList.OrderBy(x => Random.value).ToList();

        for (int i = 0; i < maxEnemyOnRoad; i++)
        {
            // The first slot always uses prefab 0. On Level 10 the other slots use prefab i at
            // fixed spawn points, so that level needs a prefab for each slot.
            if(i == 0)
            {
                if(levelName == "Level 10")
                {
                    // Spawn enemy vehicle on predefined scripted area
                    Instantiate(enemyPrefabs[0], spawnPointList[i].position, spawnPointList[i].rotation);
                }
                else
                {
                    // Spawns enemy vehicle on random area
                    Instantiate(enemyPrefabs[0], shuffledSpawnPointList[i].position, shuffledSpawnPointList[i].rotation);
                }
            }
            else
            {
                if(levelName == "Level 10")
                {
                    // Spawn enemy vehicle on predefined scripted area
                    Instantiate(enemyPrefabs[i], spawnPointList[i].position, spawnPointList[i].rotation);
                }
                else
                {
                    // Spawns enemy vehicle on random area
                    Instantiate(enemyPrefabs[Random.Range(0, enemyPrefabs.Length)], shuffledSpawnPointList[i].position, shuffledSpawnPointList[i].rotation);
                }
            }
            
            // The lists are rebuilt after every spawn, so after the loop they hold all tagged
            // enemies now present. onRoadVehicles also holds the player.
            GameManager.Instance.onRoadEnemies = new List<GameObject>(GameObject.FindGameObjectsWithTag("Enemy Vehicle"));
            GameManager.Instance.onRoadVehicles = new List<GameObject>(GameObject.FindGameObjectsWithTag("Enemy Vehicle"));
            GameManager.Instance.onRoadVehicles.Add(GameObject.FindGameObjectWithTag("Player"));
        }
    }
}
