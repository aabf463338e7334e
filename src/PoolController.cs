/*
 * Keeps named object pools and hands out activated instances from them. A pool's key is the given
 * name, or the requested prefab's name when none is given. CreatePool pools a hidden clone of the
 * prefab and records it, so DeletePool can destroy it. GetOrCreateFromPool pools the prefab itself
 * and records no clone. GetFromPool takes the next object at this controller's position and calls
 * OnGetFromPool on every IPoolable in that object and its children.
 */
using System.Collections.Generic;
using UnityEngine;
using EZObjectPools;

public class PoolController : Singleton<PoolController>
{
    // pool name key, ez object pool value
    public Dictionary<string, EZObjectPool> pools = new Dictionary<string, EZObjectPool>();
    // pool name key, gameobject value
    private Dictionary<string, GameObject> originalGameobjectByPool = new Dictionary<string, GameObject>();

    public void CreatePool(GameObject requestedGO, string poolName = "")
    {
        // A null or empty name falls back to the prefab's name, so two prefabs with the same name
        // share one pool.
        poolName = !string.IsNullOrEmpty(poolName) ? poolName : requestedGO.name;
        // An existing pool is kept as it is, even if a different prefab is passed under the same
        // name.
        if (pools.ContainsKey(poolName))
            return;
        GameObject newGO = Instantiate(requestedGO);
        // The clone is the pool's template, and the pool is created with a size of 3.
        pools[poolName] = EZObjectPool.CreateObjectPool(newGO, poolName, 3, true, true, true);
        originalGameobjectByPool[poolName] = newGO;
        // Deactivating the clone keeps the template from acting in the scene.
        newGO.SetActive(false);
    }
    
    public void DeletePool(string poolName)
    {
        // Expects poolName to exist in pools; an unknown name throws
        // KeyNotFoundException.
        GameObject original;
        // Pools made by GetOrCreateFromPool have no recorded clone, so only the pool itself is
        // removed.
        if (originalGameobjectByPool.TryGetValue(poolName, out original))
            Destroy(original);
        pools[poolName].ClearPool();
        pools[poolName].DeletePool(true);
        pools.Remove(poolName);
        originalGameobjectByPool.Remove(poolName);
    }

    public List<GameObject> GetAllFromPool(GameObject requestedGO, string poolName = "")
    {
        poolName = !string.IsNullOrEmpty(poolName) ? poolName : requestedGO.name;
        if (pools.ContainsKey(poolName))
        {
            return pools[poolName].ObjectList;
        }

        return null;
    }

    public GameObject GetFromPool(GameObject requestedGO, string poolName = "")
    {
        GameObject newGO = null;
        poolName = !string.IsNullOrEmpty(poolName) ? poolName : requestedGO.name;
        if(pools.ContainsKey(poolName))
        {
            pools[poolName].TryGetNextObject(gameObject.transform.position, Quaternion.identity, out newGO);
            IPoolable[] poolables = newGO.GetComponentsInChildren<IPoolable>();
            if (poolables != null)
                foreach(var poolable in poolables)
                    poolable.OnGetFromPool();
        }

        // An unknown pool name leaves newGO null, and null is returned without any activation.
        if (newGO != null)
            newGO.SetActive(true);
        return newGO;
    }

    public GameObject GetOrCreateFromPool(GameObject requestedGO, string poolName = "")
    {
        poolName = !string.IsNullOrEmpty(poolName) ? poolName : requestedGO.name;
        if (!pools.ContainsKey(poolName))
        {
            // instantiate and create pool for the object
            pools[poolName] = EZObjectPool.CreateObjectPool(requestedGO, poolName, 2, true , true, true);
        }
        // The pool now exists, so the normal fetch path does the activation and IPoolable calls.
        return GetFromPool(requestedGO, poolName);
    }
}
