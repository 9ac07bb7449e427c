/*
 * On Start, gives the object and its children convex mesh colliders and launches each listed shard
 * as a physics body. Every MeshFilter found gets a new MeshCollider. Each shardList entry then
 * reuses or gains a Rigidbody and receives the configured mass, interpolation and depenetration
 * limit, with gravity on. It is set moving by a random sideways velocity or by an explosion
 * impulse, as selected by type.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Quabetro
{
    public class GameObjectRecorder : MonoBehaviour
    {
        public AnimationClip clip;
        public GameObject recordParent;
        public List<GameObject> shardList;

        [Space(15)]
        [Header("RigidBodySetting")]
        [Range(0, 300000)]
        public float mass = 30;
        public RigidbodyInterpolation rigidbodyInterpolation;
        [Range(0, 5)]
        public float maxDepenetrationVelocity = 1;

        public velocitytype type = velocitytype.velocity;
        [Header("Velocity")]
        [Range(0, 100)]
        public float randomVelocity = 2;
        [Range(-10, 10)]
        public float yAxisVelocity = 2;

        [Space(15)]
        [Header("Explode")]
        [Range(0, 1000)]
        public float velocity;
        [Range(0, 100)]
        public float radius;
        public Transform explodePoint;

        // Start is called before the first frame update
        void Start()
        {
            SetUp();
        }

        void LateUpdate()
        {
            if (!clip)
            {
                return;
            }
        }

        void OnDisable()
        {
            if (!clip)
            {
                return;
            }
        }

        void SetUp()
        {
            var meshFilters = GetComponentsInChildren<MeshFilter>();
            foreach (var item in meshFilters)
            {
                var collider = item.gameObject.AddComponent<MeshCollider>();
                // Convex is needed because Unity supports mesh colliders on non-kinematic
                // Rigidbodies only when they are convex.
                collider.convex = true;
            }

            foreach (var item in shardList)
            {
                Rigidbody rigidbody;
                // An existing Rigidbody is reused and its settings are overwritten, so a shard
                // never ends up with two bodies.
                if (!item.GetComponent<Rigidbody>())
                {
                    rigidbody = item.AddComponent<Rigidbody>();
                }
                else
                {
                    rigidbody = item.GetComponent<Rigidbody>();
                }
                rigidbody.mass = mass;
                rigidbody.useGravity = true;
                rigidbody.maxDepenetrationVelocity = maxDepenetrationVelocity;
                rigidbody.interpolation = rigidbodyInterpolation;
                switch (type)
                {
                    case velocitytype.velocity:
                        // x and z are each drawn from [-randomVelocity, randomVelocity], while y
                        // is fixed. With the defaults, a shard starts with up to 2 per horizontal
                        // axis and exactly 2 upward.
                        rigidbody.velocity = new Vector3(Random.Range(-randomVelocity, randomVelocity), yAxisVelocity, Random.Range(-randomVelocity, randomVelocity));
                        break;
                    case velocitytype.explode:
                        // The impulse strength falls off with distance from explodePoint, and
                        // shards farther away than radius receive nothing. explodePoint must be
                        // assigned when this mode is chosen.
                        rigidbody.AddExplosionForce(velocity, explodePoint.position, radius, 0.0f, ForceMode.Impulse);
                        break;
                }

            }
        }


        public enum velocitytype
        {
            velocity,
            explode
        }


    }
}
