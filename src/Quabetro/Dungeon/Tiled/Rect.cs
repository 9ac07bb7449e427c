/*
 * An axis-aligned rectangle on the ground plane, placed by a 3D cell and sized in 2D.
 */
using Quabetro.Protocol;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public struct Rect
  {
    public Vector3Int Position { get; set; }
    public Vector2Int Size { get; set; }

    /// <summary>
    /// The point's y is checked against Position.z, so Size.y spans the z axis and Position.y is
    /// ignored.
    /// </summary>
    public bool Contains(Vector2 p) => p.x.IsRange(Position.x, Position.x + Size.x)
      && p.y.IsRange(Position.z, Position.z + Size.y);
    public override string ToString() => this.ToStringTd();
  }
}
