/*
 * Loads effect-zone prefabs for five square dimensions from Resources and hands out instances
 * through the PoolController. It also keeps a public table of the radius for each dimension. A
 * separate coroutine scatters copies of any object at random points in a circle around a target,
 * one per interval.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectZoneController : Singleton<EffectZoneController>
{
    /// <summary>
    /// Keyed by dimension; GetEffectZone throws KeyNotFoundException for a dimension not added in
    /// Awake.
    /// </summary>
    Dictionary<EffectZoneDimension, GameObject> effectZoneByDimension = new Dictionary<EffectZoneDimension, GameObject>();
    public Dictionary<EffectZoneDimension, float> radiusByEffectZoneDimension = new Dictionary<EffectZoneDimension, float>();

    void Awake()
    {
        // Clear before Add keeps Add from throwing on a key already present.
        base.Awake();
        this.effectZoneByDimension.Clear();
        this.effectZoneByDimension.Add(EffectZoneDimension.dimension_2_2, Resources.Load<GameObject>("EffectZones/effect_zone_2_2"));
        this.effectZoneByDimension.Add(EffectZoneDimension.dimension_3_3, Resources.Load<GameObject>("EffectZones/effect_zone_3_3"));
        this.effectZoneByDimension.Add(EffectZoneDimension.dimension_4_4, Resources.Load<GameObject>("EffectZones/effect_zone_4_4"));
        this.effectZoneByDimension.Add(EffectZoneDimension.dimension_5_5, Resources.Load<GameObject>("EffectZones/effect_zone_5_5"));
        this.effectZoneByDimension.Add(EffectZoneDimension.dimension_6_6, Resources.Load<GameObject>("EffectZones/effect_zone_6_6"));

        this.radiusByEffectZoneDimension.Clear();
        // Each radius equals the side size, e.g. dimension_4_4 maps to 4.0.
        this.radiusByEffectZoneDimension.Add(EffectZoneDimension.dimension_2_2, 2.0f);
        this.radiusByEffectZoneDimension.Add(EffectZoneDimension.dimension_3_3, 3.0f);
        this.radiusByEffectZoneDimension.Add(EffectZoneDimension.dimension_4_4, 4.0f);
        this.radiusByEffectZoneDimension.Add(EffectZoneDimension.dimension_5_5, 5.0f);
        this.radiusByEffectZoneDimension.Add(EffectZoneDimension.dimension_6_6, 6.0f);
    }

    public GameObject GetEffectZone(EffectZoneDimension effectZoneDimension)
    {
        return Singleton<PoolController>.Instance.GetOrCreateFromPool(effectZoneByDimension[effectZoneDimension], string.Empty);
    }

    public void SpawnObjectsInShape(GameObject GOToSpawn, GameObject targetGO, float radiusOfCircle, int numOfObjects, float timeBetweenSpawn = 0.0f)
    {
        StartCoroutine(this.SpawnObjectsInShapeRoutine(GOToSpawn, targetGO, radiusOfCircle, numOfObjects, timeBetweenSpawn));
    }

    /// <summary>
    /// Each copy lands at the target's position plus a random point inside the circle. The
    /// Vector2-to-Vector3 cast leaves z at 0, so with radius 3 only x and y shift, by at most 3
    /// units combined. Every copy gets a fresh random point, so copies can overlap.
    /// </summary>
    IEnumerator SpawnObjectsInShapeRoutine(GameObject GOToSpawn, GameObject targetGO, float radiusOfCircle, int numOfObjects, float timeBetweenSpawn = 0.0f)
    {
        for (var i = 0; i < numOfObjects; i++)
        {
            // Unity's == reports a destroyed target as null, which ends spawning early.
            if (targetGO == null)
            {
                break;
            }
            var spawnedGO = Instantiate(GOToSpawn);
            spawnedGO.transform.position = targetGO.transform.position;

            Vector3 offset = (Vector3)(Random.insideUnitCircle * radiusOfCircle);
            spawnedGO.transform.position += offset;

            yield return new WaitForSeconds(timeBetweenSpawn);
        }
    }
}
