/*
 * Fills an IMoveCameraToPoint component on a GameObject from camera settings and from the Point
 * objects among its references.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface IMoveCamera
  {
    float MoveCameraDistance { get; set; }
    int MoveCameraToPointFront { get; set; }
    int MoveCameraToPointBack { get; set; }

    public void SetupOpenDoorCamera (GameObject g, HashSet<IObject> References)
    {
      if (g == null)
      {
        return;
      }

      if (!g.TryGetComponent<IMoveCameraToPoint>(out var component))
      {
        return;
      }

      // A negative distance leaves the component's own value in place.
      if (MoveCameraDistance >= 0)
      {
        component.MoveCameraDistance = MoveCameraDistance;
      }

      var point = References.Where(r => r is Point);

      if (point.Count() > 0)
      {
        // Points are matched by Id. If several share an Id, the last one enumerated wins; with no
        // match, the target stays unchanged.
        foreach (Point p in point.Cast<Point>())
        {
          if (p.Id == MoveCameraToPointFront)
          {
            component.MoveCameraToTargetPointFront = p.UnityPosition();
          }
          if (p.Id == MoveCameraToPointBack)
          {
            component.MoveCameraToTargetPointBack = p.UnityPosition();
          }
        }
      }
    }
  }
}
