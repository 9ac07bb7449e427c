/*
 * Adds a Serial component that records the object's file name, id, world position, Y rotation and
 * CanRotate. The transform is read at call time, so placement must come first.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface ISerializable : IFileName, IId
  {
    public void Serialize (GameObject g)
    {
      var serial = g.AddComponent<Serial>();
      
      serial.OwnerFileName = FileName;
      serial.Id = Id;
      serial.OriginPosition = g.transform.position;
      serial.OriginRotation = g.transform.eulerAngles.y;
      serial.CanRotate = (this as Object).CanRotate;
    }
  }
}
