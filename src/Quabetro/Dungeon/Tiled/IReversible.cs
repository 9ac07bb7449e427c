/*
 * Turns a GameObject 180 degrees about world Y when IsReverse is set, relative to its current
 * rotation.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface IReversible
  {
    bool IsReverse { get; set; }
    
    public void Apply (GameObject g)
    {
      var angle = IsReverse ? 180 : 0;
  
      g.transform.Rotate(new Vector3(0, angle, 0), Space.World);
    }
  }
}
