/*
 * Extends the road ahead and clears it behind. SpawnMap places the current prefab one mapLength
 * beyond the newest segment and pushes the shared waypoint forward by the same amount, and Update
 * calls it whenever GameManager raises canGenerateNewMap. The RemoveMap coroutine waits for
 * canRemoveMap, then destroys GameManager.inactiveMap after delayToRemoveMap seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class MapGenerator : MonoBehaviour
{
    public GameObject firstMap;
    public GameObject[] mapPrefabs;
    public float mapLength = 250f;
    private float spawnPosition;
    public GameObject waypoint;

    private int mapPrefabIndex;
    private GameObject go;

    public int maxExplodEnemyToSpawnNewMap;
    private int stepToSpawnNewMap;

    private int maximumMapAtStart = 1;

    /// <summary>
    /// Segments spawned so far; the last entry is the one the next segment is placed after.
    /// </summary>
    public List<GameObject> generatedMaps;
    public GameObject lastGeneratedMap;

    public float delayToRemoveMap = 3f;

    private void Awake()
    {
        GameManager.Instance.mapGenerator = this;
    }

    private void Start()
    {
        spawnPosition = mapLength;
        // Until a segment has been spawned, placement is measured from firstMap.
        lastGeneratedMap = firstMap;

        for (int i = 0; i < maximumMapAtStart; i++)
        {
            SpawnMap();
        }

        if (GameManager.Instance.gameType == "Endless")
        {
            stepToSpawnNewMap = maxExplodEnemyToSpawnNewMap;
        }

        StartCoroutine(RemoveMap());
    }

    private void Update()
    {
        if (GameManager.Instance.canGenerateNewMap)
        {
            // Cleared before spawning so that one raised flag yields exactly one segment.
            GameManager.Instance.canGenerateNewMap = false;
            SpawnMap();
            GameManager.Instance.newMapGenerated = true;
        }
    }

    private IEnumerator RemoveMap()
    {
        while (GameManager.Instance.canRemoveMap == false)
            yield return null;

        GameManager.Instance.canRemoveMap = false;

        yield return new WaitForSeconds(delayToRemoveMap);

        Destroy(GameManager.Instance.inactiveMap);
        generatedMaps.Remove(GameManager.Instance.inactiveMap);
        if (generatedMaps.Count>0)
        {
            lastGeneratedMap = generatedMaps.Last();
        }
        firstMap.transform.position += transform.forward * mapLength;

        // Each run handles one removal, then a fresh coroutine waits for the next flag.
        StartCoroutine(RemoveMap());
    }

    public void SpawnMap()
    {
        if (GameManager.Instance.gameType == "Endless")
        {
            if (GameManager.Instance.enemyVehicleExplodedCount >= maxExplodEnemyToSpawnNewMap)
            {
                if (mapPrefabIndex < mapPrefabs.Length - 1)
                    mapPrefabIndex += 1;
                else
                {
                    mapPrefabIndex = 0;
                }
                // The threshold rises by its Endless start value, so a start of 10 switches
                // prefabs at 10, 20 and 30 explosions.
                maxExplodEnemyToSpawnNewMap += stepToSpawnNewMap;
            }
        }
        if (generatedMaps.Count > 0)
        {
            lastGeneratedMap = generatedMaps.Last();
        }

        go = Instantiate(mapPrefabs[mapPrefabIndex]);
        generatedMaps.Add(go);
        // Keeps the prefab's own x and y. With mapLength 250 and the newest segment at z 0, the
        // new one lands at z 250 and the next at 500.
        go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, lastGeneratedMap.transform.position.z + mapLength);
        waypoint.transform.position += transform.forward * mapLength;
        
        GameManager.Instance.generatedMapCount++;
    }
}
