namespace Quabetro.Dungeon
{
  using UnityEngine;

  public class MovableObject : MonoBehaviour, IMovableObject
  {
    [SerializeField]
    [Header("実際に移動させるクラスについてるRigidbody")]
    private Rigidbody rigidbody_;

    /// <summary>
    /// Linear velocity of the rigidbody's centre of mass.
    /// </summary>
    public Vector3 Velocity => rigidbody_.velocity;
  }
}
