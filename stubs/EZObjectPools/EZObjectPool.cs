// Stand-in for EZObjectPools.EZObjectPool (EZ Object Pools): a component on its own GameObject holding
// copies of a template; an inactive copy is free, an active one is in use.
using System.Collections.Generic;
using UnityEngine;

namespace EZObjectPools
{
    public class EZObjectPool : MonoBehaviour
    {
        // Shared pools, by name: creating a shared pool whose name is taken gives the existing one.
        static readonly Dictionary<string, EZObjectPool> s_shared = new Dictionary<string, EZObjectPool>();

        [SerializeField] GameObject m_Template;
        [SerializeField] string m_PoolName;
        [SerializeField] int m_PoolSize;
        [SerializeField] bool m_AutoResize;
        [SerializeField] bool m_Shared;
        public List<GameObject> ObjectList = new List<GameObject>();

        public static EZObjectPool CreateObjectPool(GameObject template, string name, int size, bool autoResize, bool instantiateImmediate, bool shared)
        {
            if (shared && s_shared.TryGetValue(name, out EZObjectPool existing) && existing != null) return existing;
            var pool = new GameObject(name).AddComponent<EZObjectPool>();
            pool.m_Template = template;
            pool.m_PoolName = name;
            pool.m_PoolSize = size;
            pool.m_AutoResize = autoResize;
            pool.m_Shared = shared;
            if (shared) s_shared[name] = pool;
            if (instantiateImmediate)
            {
                for (int i = 0; i < size; i++) pool.AddObject();
            }
            return pool;
        }

        GameObject AddObject()
        {
            GameObject obj = Instantiate(m_Template);
            obj.transform.SetParent(transform);
            obj.SetActive(false);
            ObjectList.Add(obj);
            return obj;
        }

        /// <summary>Places and activates the first free object; without one, adds one if the pool may grow (or is
        /// still below its size), else gives false.</summary>
        public bool TryGetNextObject(Vector3 pos, Quaternion rot, out GameObject obj)
        {
            ObjectList.RemoveAll(o => o == null);
            obj = ObjectList.Find(o => !o.activeSelf);
            if (obj == null && (m_AutoResize || ObjectList.Count < m_PoolSize)) obj = AddObject();
            if (obj == null) return false;
            obj.transform.position = pos;
            obj.transform.rotation = rot;
            obj.SetActive(true);
            return true;
        }

        /// <summary>Destroys every object of the pool.</summary>
        public void ClearPool()
        {
            foreach (GameObject obj in ObjectList)
            {
                if (obj != null) Destroy(obj);
            }
            ObjectList.Clear();
        }

        /// <summary>Destroys the pool; its objects go with it, or are left in the scene.</summary>
        public void DeletePool(bool deleteObjects)
        {
            foreach (GameObject obj in ObjectList)
            {
                if (obj == null) continue;
                if (deleteObjects) Destroy(obj);
                else obj.transform.SetParent(null);
            }
            ObjectList.Clear();
            if (m_Shared && s_shared.TryGetValue(m_PoolName, out EZObjectPool registered) && registered == this) s_shared.Remove(m_PoolName);
            Destroy(gameObject);
        }
    }
}
