/*
 * At Start, creates spawnCount inactive copies of bulletImpactPrefab, parents them under this
 * object and adds them to bulletImpactList.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour {
    public GameObject bulletImpactPrefab;
    public int spawnCount;

    public List<GameObject> bulletImpactList;
    private void Start() {
        for (int i = 0; i < spawnCount; i++) {
            GameObject impact = Instantiate(bulletImpactPrefab);
            bulletImpactList.Add(impact);

            impact.transform.parent = this.transform;
            impact.SetActive(false);
        }
    }
}
