/*
 * Spawns one copy of a prefab, either by instantiating it or by taking it from a pool. The copy is
 * placed at a chosen position or at this object, and spawn particles can be moved to the same
 * spot.
 */
using UnityEngine;

public class ObjectSpawner : MonoBehaviour
{
    public GameObject objectToSpawn;
    public GameObject spawnPosition;

    public bool usePooling;
    public bool spawnImmediately;
    public bool spawnParticles = true;

    private void Awake()
    {
        // With spawnImmediately set, a copy appears as soon as this component wakes.
        if(spawnImmediately) { SpawnObject(); }
    }

    public void SpawnObject()
    {
        GameObject newGameObject = null;

        // The two branches exclude each other, so exactly one source provides the new object.
        if (!usePooling) { newGameObject = Instantiate(objectToSpawn); }
        if (usePooling) { newGameObject = Singleton<PoolController>.Instance.GetOrCreateFromPool(objectToSpawn, string.Empty); }

        // Without a spawn position object, the copy takes this spawner's own position.
        if(spawnPosition != null)
        {
            newGameObject.transform.position = spawnPosition.transform.position;
        }
        else
        {
            newGameObject.transform.position = gameObject.transform.position;
        }

        // Spawn particles from the particle controller are moved to the new object's position.
        if (spawnParticles) { Singleton<ParticleController>.Instance.GetEnemySpawnParticles().transform.position = newGameObject.transform.position; }
    }

}
