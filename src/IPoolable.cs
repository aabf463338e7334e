/// <summary>
/// Components that PoolController notifies each time their object is taken from a pool.
/// </summary>
public interface IPoolable
{
    void OnGetFromPool();
}
