/*
 * Button that clones itself through the PoolBehaviour on its own object; the getter looks that
 * component up once and caches it. With autoReset, the clone's click events are reset to the
 * default and customizedReset runs before the clone's T component is returned.
 */
using UnityEngine;


[RequireComponent(typeof(PoolBehaviour))]
public class CustomizedButtonPool<T> : CustomizedButton
{
    private PoolBehaviour poolCache_;
    private PoolBehaviour pool_
    {
        get
        {
            if (poolCache_ == null)
            {
                poolCache_ = GetComponent<PoolBehaviour>();
            }
            return poolCache_;
        }
    }

    public T CloneSelf(bool autoReset = true)
    {
        var newItem = pool_.CreateOrReuse();

        if (autoReset)
        {
            newItem.GetComponent<CustomizedButtonPool<T>>().CommonReset();
        }
        return newItem.GetComponent<T>();
    }

    public void ReleaseAll()
    {
        pool_.ReleaseAll();
    }

    /// <summary>
    /// Itemの初期化
    /// </summary>
    public void CommonReset()
    {
        ClearClickEvent();
        customizedReset();
    }

    protected virtual void customizedReset()
    {
        
    }
}
