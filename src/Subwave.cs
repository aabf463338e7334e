/*
 * Serializable settings for one subwave; WaveState activates the objects in spawnedEnemies and
 * uses a random spawn point when spawnPoint is null.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[System.Serializable]
public class Subwave
{
    public GameObject enemy;
    public int amount;
    public GameObject spawnPoint;

    [HideIf("waitBeforeNextSubwave", true)]
    public float timeBeforeNextSubwave;

    public List<GameObject> spawnedEnemies = new List<GameObject>();

    public float timeBetweenEnemiesSpawn = 1f;

    public bool waitBeforeNextSubwave = true;
}
