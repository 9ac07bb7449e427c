/*
 * A wall with a hole picks its prefab by variant id from the 2 m or 4 m list, chosen by its
 * length.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public class WallWithHole : Structure, IMappable, IVariant
  {
    int IVariant.Id { get; set; }
    int IMappable.Height { get; }

    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
    {
      // Any other length throws, and unlike most objects the address path returned here is null.
      return Length switch
      {
        2 => (((IVariant)this).TryGetObjectFromList(palette.WallWithHole2m), null),
        4 => (((IVariant)this).TryGetObjectFromList(palette.WallWithHole4m), null),

        _ => throw new Exception(Game.Marker.D($"{Length} m の穴空き壁は存在しません.\n{this}").Text),
      };
    }

    /// <summary>
    /// Gid 287 adds 90 degrees of yaw on top of RotateOffset, and every other gid uses RotateOffset
    /// alone.
    /// </summary>
    public override Quaternion UnityRotate() => Gid is 287
      ? Quaternion.Euler(0, 90 + RotateOffset, 0)
      : Quaternion.Euler(0, RotateOffset, 0);
  }
}
