/*
 * Gives an object the next value of one static counter shared by all implementers, unless its Uid
 * is already non-zero.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface IUid
  {
    int Uid { get; set; }

    public static int UidCounter { get; set; }

    public void SetupUid ()
    {
      if (Uid != 0)
      {
        return;
      }

      Uid = UidCounter;
      ++UidCounter;
    }
  }
}
