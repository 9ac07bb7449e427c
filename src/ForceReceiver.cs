using UnityEngine;

/// <summary>
/// Holds the loose pieces of a breakable object and blows them apart: every Rigidbody below it (or
/// below the given parts) is woken and pushed away from the explosion point. The caller detaches it
/// from its parent first; with UseAutoDestroy the pushed pieces (the whole receiver, or only the
/// given parts) are removed once they have flown.
/// </summary>
public class ForceReceiver : MonoBehaviour
{
    public class ExplosionForceData
    {
        public float Force;
        public Vector3 ExplosionPoint;
        public float Radius;
        /// <summary>
        /// An extra push added on top of the explosion (zero = none).
        /// </summary>
        public Vector3 ExtraForceDirection;
    }

    [SerializeField] private bool useAutoDestroy_ = true;
    [SerializeField] private float autoDestroySecond_ = 5f;

    public bool UseAutoDestroy => useAutoDestroy_;

    public void GetExplosionForce(ExplosionForceData data) => GetExplosionForce(data, new[] { transform });

    public void GetExplosionForce(ExplosionForceData data, Transform[] partGroup)
    {
        gameObject.SetActive(true);
        foreach (var part in partGroup)
        {
            if (part == null) continue;
            part.gameObject.SetActive(true);
            foreach (var body in part.GetComponentsInChildren<Rigidbody>(true))
            {
                body.isKinematic = false;
                body.AddExplosionForce(data.Force, data.ExplosionPoint, data.Radius);
                if (data.ExtraForceDirection != Vector3.zero)
                {
                    body.AddForce(data.ExtraForceDirection);
                }
            }
            if (useAutoDestroy_)
            {
                Destroy(part.gameObject, autoDestroySecond_);
            }
        }
    }
}
