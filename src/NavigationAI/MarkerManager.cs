/*
 * Provides a singleton pool of empty GameObjects used as named, positioned markers. Create takes
 * one from the pool, renames it and places it. Release returns it, which deactivates and renames
 * it.
 */
using UnityEngine;
using UnityEngine.Pool;

namespace NavigationAI
{
    public class MarkerManager : MonoSingleton<MarkerManager>
    {
        private ObjectPool<GameObject> markerPool_;

        protected override void Awake()
        {
            base.Awake();
            // Arguments: create, activate on get, release callback, no destroy callback,
            // collection check on (double release throws), default capacity 10, at most 10000
            // kept.
            markerPool_ = new ObjectPool<GameObject>(
                createMarker,
                (marker) => marker.SetActive(true),
                releaseMarker,
                null,
                true,
                10,
                10000
                );
        }

        private GameObject createMarker()
        {
            var marker = new GameObject();
            // New markers are parented under the transform held in transform_.
            marker.transform.SetParent(transform_);
            return marker;
        }

        private void releaseMarker(GameObject marker)
        {
            marker.SetActive(false);
            marker.name = "PooledMarker";
        }

        public GameObject Create(string figureName, Vector3 position)
        {
            var marker = markerPool_.Get();
            marker.name = figureName;
            marker.transform.position = position;

            return marker;
        }

        public void Release(GameObject marker)
        {
            markerPool_.Release(marker);
        }
    }
}
