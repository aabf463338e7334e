/*
 * Loads three particle prefabs from Resources in Awake and hands out instances through
 * PoolController, passing an empty string as the second argument each time. The overload that
 * takes positionGO also moves the pooled instance to that object's world position.
 */
using UnityEngine;

public class ParticleController : Singleton<ParticleController>
{
    public GameObject enemySpawnParticles;
    public GameObject castSmokeParticles;
    public GameObject destroyParticles;


    private void Awake()
    {
        base.Awake();
        enemySpawnParticles = Resources.Load<GameObject>("Particles/EnemySpawnParticles");
        castSmokeParticles = Resources.Load<GameObject>("Particles/CastSmokeParticles");
        destroyParticles = Resources.Load<GameObject>("Particles/DestroyParticles");
    }

    public GameObject GetEnemySpawnParticles()
    {
        return PoolController.Instance.GetOrCreateFromPool(enemySpawnParticles, string.Empty);
    }

    public GameObject GetCastSmokeParticles()
    {
        return PoolController.Instance.GetOrCreateFromPool(castSmokeParticles, string.Empty);
    }

    public GameObject GetDestroyParticles()
    {
        return PoolController.Instance.GetOrCreateFromPool(destroyParticles, string.Empty);
    }

    /// <summary>
    /// positionGO must not be null. Only its position is copied, and rotation stays as the pool
    /// returned it.
    /// </summary>
    public GameObject GetCastSmokeParticles(GameObject positionGO)
    {
        var ps = PoolController.Instance.GetOrCreateFromPool(castSmokeParticles, string.Empty);
        ps.transform.position = positionGO.transform.position;

        return ps;
    }
}
