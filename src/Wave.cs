/*
 * Component describing one wave: start and end events, subwaves, a runtime list of spawned
 * enemies, and an optional countdown start whose duration shows only when startAfterTime is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

public class Wave : MonoBehaviour
{
    public UnityEvent OnWaveStart;
    public UnityEvent OnWaveEnd;

    public int waveDifficulty;

    public List<Subwave> subwaves;

    [HideInInspector]
    public List<GameObject> spawnedEnemies;

    public bool startAfterTime;

    [ShowIf("startAfterTime", true)]
    public float timeBeforeWaveStart;
}
