/*
 * Hands each child of this object to ResourceCache.PreloadResource under the child's name, then
 * destroys the now empty holder.
 */
using System;
using UnityEngine;

public class ResourceCacheRegister : MonoBehaviour
{
	void Awake()
	{
		if (Application.isPlaying && ResourceCache.HasInstance) {
			try {
				// The loop ends only when the child count reaches zero, which registration must
				// cause.
				while (transform.childCount > 0) {
					var child = transform.GetChild(0).gameObject;
					ResourceCache.PreloadResource.Register(child.name, child);
				}

				Destroy(gameObject);
			}
			catch (Exception e) {
				Debug.LogException(e);
			}
		}
	}
}
