using EZObjectPools;
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
    public bool createObjectPool;

    public EZObjectPool objectPool;

    private void Awake()
    {
        if (createObjectPool)
        {
            // Creates a pool of five copies of this object, named after it, only when
            // createObjectPool is set.
            objectPool = EZObjectPool.CreateObjectPool(gameObject, name, 5, true, false, true);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
