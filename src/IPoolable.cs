/// <summary>
/// Callbacks for a pooled object: entering the pool, leaving it, destruction.
/// </summary>
public interface IPoolable
{
    void OnAddedToPool();
    void OnRemovedFromPool();
    void DestroyObject();
}
