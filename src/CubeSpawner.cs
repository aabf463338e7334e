/*
 * Spawns copies of CubePrefab at this object's position with a random rotation whenever
 * accumulated frame time exceeds Interval; with no prefab, nothing spawns.
 */
using System.Collections;
using UnityEngine;

/// <summary> Instantiate cube prefabs at the estabilished rate </summary>
[AddComponentMenu("")]
public class CubeSpawner : MonoBehaviour
{
    public Transform CubePrefab;
    public float Interval = 0.5f;

    private void Start()
    {
        if (CubePrefab == null) return;
        StartCoroutine(SpawnCube());
    }

    private IEnumerator SpawnCube()
    {
        var timer = 0f;
        while (true)
        {
            timer += Time.deltaTime;
            if (timer > Interval)
            {
                // Zeroing drops the overshoot, so the gaps between spawns run slightly past
                // Interval.
                timer = 0;
                Instantiate(CubePrefab, transform.position, Random.rotationUniform);
            }

            yield return null;
        }
    }
}
