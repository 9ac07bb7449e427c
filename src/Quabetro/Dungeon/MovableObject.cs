namespace Quabetro.Dungeon
{
  using UnityEngine;

  public class MovableObject : MonoBehaviour, IMovableObject
  {
    [SerializeField]
    [Header("実際に移動させるクラスについてるRigidbody")]
    private Rigidbody rigidbody_;

    /// <summary>
    /// Velocity of the rigidbody at the world origin; for a rotating body this differs from its
    /// centre velocity.
    /// </summary>
    public Vector3 Velocity => rigidbody_.GetPointVelocity(Vector3.zero);
  }
}
