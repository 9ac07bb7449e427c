/*
 * Wraps a GameObjectPool built around this object and hides the object itself when the pool is
 * first made. Every public call runs init first, so the pool exists even when called before Awake.
 */
using UnityEngine;

public class PoolBehaviour: MonoBehaviour
{
	public bool disableOnAwake = true;

	private GameObjectPool pool;
		
	void Awake()
	{
		init();
	}

	void init()
	{
		// The pool is created once; later calls skip this block, so the object is hidden at most
		// once.
		if (pool == null) {
			pool = new GameObjectPool(gameObject);
			if (disableOnAwake) {
				gameObject.SetActive(false);
				disableOnAwake = false;
			}
		}
	}

	public GameObject CreateOrReuse(GameObject parent = null, bool setActive = true)
	{
		init();	
		return pool.Create(parent, setActive);
	}

	public void Release(GameObject pooledObject)
	{
		init();
		pool.Release(pooledObject);
	}

	public void ReleaseAll()
	{
		init();
		pool.ReleaseAll();
	}

	public void DestroyAll()
	{
		init();
		pool.DestroyAll();
	}

	public void OnDestroy()
	{
		init();
		if (pool != null) pool.Dispose();
	}
}
