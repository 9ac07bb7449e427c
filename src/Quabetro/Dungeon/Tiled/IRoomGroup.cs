/*
 * Registers a GameObject with a RoomGroupManager: by room group id when that id is positive,
 * otherwise directly into a room.
 */
using Quabetro.Dungeon.RoomGroup;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface IRoomGroup
  {
    /// <summary>
    /// This default returns -1, which takes the AddNewItemIntoRoom branch.
    /// </summary>
    public int RoomGroupId () => -1;

    public void SetRoomGroup (GameObject g, RoomGroupManager roomGroupManager)
    {
      if (g.IsNull() || roomGroupManager.IsNull())
      {
        return;
      }

      if (RoomGroupId() > 0)
      {
        roomGroupManager.AddNewItemIntoRoomWithRoomGroupId(g, RoomGroupId(), true);
      }
      else
      {
        roomGroupManager.AddNewItemIntoRoom(g);
      }
    }
  }
}
