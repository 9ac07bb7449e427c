/*
 * Holds the records for each room and the lookups over them. A RoomInfo gives a room's id, world
 * offset and tile list. RoomGroupData turns those tiles into axis-aligned boxes used for point
 * tests, and it keeps the room's renderers in UnSetRoomObjects until the shader helper processes
 * them into RoomObjects. RoomGroupDataHelper owns the list of rooms, refuses negative or duplicate
 * ids, and finds a room by position or by id. The boxes must be rebuilt with ReCalculateBounds
 * whenever the tile list changes, which the constructor and TryAddNewTileIntoRoom both do.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.RoomGroup.Data
{
    /// <summary>
    /// 一つの部屋情報の記録データ
    /// </summary>
    [SerializeField]
    public class RoomInfo
    {
        [NaughtyAttributes.Label("所属エリア(区画)")]
        public int AreaId;
        [NaughtyAttributes.Label("部屋番号（重複しない）")]
        public int RoomGroupId;
        [NaughtyAttributes.Label("部屋位置")]
        public Vector3 RoomPosition;
        [NaughtyAttributes.Label("TMXタイル情報)")]
        public List<Vector2Int> IncludedTiles = new();

        public string ToString()
            => $"AreaId:{AreaId}\u3000Room:{RoomGroupId}";
    }

    /// <summary>
    /// プレイヤーが部屋に入った時をチェックするスクリプト。<br />
    /// ここは一つの部屋
    /// </summary>
    [SerializeField]
    public class RoomGroupData
    {
        public int AreaId => RoomInfo.AreaId;
        public int RoomGroupId => RoomInfo.RoomGroupId;

        [field: SerializeField]
        public RoomInfo RoomInfo { get; protected set; } = new();

        /// <summary>
        /// ReCalculateBounds rebuilds this list from IncludedTiles, and IsIncludePoint and the
        /// gizmo drawing read it.
        /// </summary>
        public List<Bounds> CheckBounds { get; protected set; } = new();

        [field: SerializeField]
        public HashSet<MeshRenderer> RoomObjects { get; protected set; } = new HashSet<MeshRenderer>();

        /// <summary>
        /// These renderers are waiting for their materials to get this room's id.
        /// ProcessUnsetRoomObject in the shader helper moves the matching ones into RoomObjects and
        /// then empties this set.
        /// </summary>
        [field: SerializeField]
        public HashSet<MeshRenderer> UnSetRoomObjects { get; protected set; } = new();

        [field: SerializeField]
        public RoomAccessData RoomAccessData { get; protected set; } = new();

        public RoomGroupData(RoomInfo roomData)
        {
            RoomInfo = roomData;
            ReCalculateBounds();
        }

        public bool IsSameRoom(int roomGroupId)
        {
            return RoomInfo.RoomGroupId == roomGroupId;
        }


        public bool IsIncludeTile(Vector2Int tile)
        {
            return RoomInfo.IncludedTiles.Contains(tile);
        }

        public bool IsIncludePoint(Vector3 position)
        {
            // The point's y is set to 0, matching the flattened room position, so an object's
            // height does not change the result.
            position.y = 0.0f;
            var bounds = CheckBounds.FindIndex(i => i.Contains(position));
            return bounds >= 0;
        }

        public void TryAddNewItemIntoRoom(GameObject gameObject)
        {
            // The object's renderers are added only when its position falls inside one of this
            // room's boxes, and objects without any MeshRenderer are ignored.
            if (IsIncludePoint(gameObject.transform.position))
            {
                var renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
                if (renderers.IsEmpty())
                {
                    return;
                }

                UnSetRoomObjects.AddRange(renderers);
            }
        }

        /// <summary>
        /// Unlike TryAddNewItemIntoRoom, this skips the position test, so the caller must already
        /// know the room. It returns false when the object has no MeshRenderer, and the manager
        /// then skips shader processing.
        /// </summary>
        public bool AddNewItemIntoRoom(GameObject gameObject)
        {
            var renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
            if (renderers.IsEmpty())
            {
                return false;
            }

            UnSetRoomObjects.AddRange(renderers);
            return true;
        }

        public void TryAddNewTileIntoRoom(Vector2Int tile)
        {
            if (RoomInfo.IncludedTiles.Contains(tile))
            {
                Debug.LogWarning($"部屋の中に指定のTileはもう既に存在している  Tile:{tile} Room:{RoomInfo.ToString()}");
                return;
            }

            RoomInfo.IncludedTiles.Add(tile);
            // Every box is rebuilt from the full list, because tiles are grouped by their position
            // in the list.
            ReCalculateBounds();
        }

        // 相対二側指定して世界座標だけ変換する
        public void ReCalculateBounds()
        {
            // With no tiles, the existing boxes are kept instead of being cleared.
            if (RoomInfo.IncludedTiles.IsEmpty())
            {
                return;
            }

            CheckBounds.Clear();
            var tiles = RoomInfo.IncludedTiles;
             var roomPosition = RoomInfo.RoomPosition;
            roomPosition.y = 0f;
             // Tiles are read in groups of four, each group becoming one box; tiles left over after
             // the last full group of 4 are skipped. Example: tiles (0,0),(2,0),(0,3),(2,3) give a
             // box from -0.5 to 2.5 on x.
             for (int i = 0; i + 3 < tiles.Count(); i += 4)
             {
                 var bounds = new Bounds(roomPosition + tiles[i].ToVector3(), Vector3.one);
                 bounds.Encapsulate(roomPosition + tiles[i + 1].ToVector3());
                 bounds.Encapsulate(roomPosition + tiles[i + 2].ToVector3());
                 bounds.Encapsulate(roomPosition + tiles[i + 3].ToVector3());
                 CheckBounds.Add(bounds);
             }
        }
    }

    /// <summary>
    /// 主に記録を処理方法を専念するクラス
    /// </summary>
    [SerializeField]
    public class RoomGroupDataHelper
    {
        [field: SerializeField]
        public List<RoomGroupData> RoomGroupDatas { get; protected set; } = new();

        public RoomGroupData AddNewRoom(RoomInfo roomData)
        {
            // Negative ids are refused with null, and so are duplicates below, so callers must
            // check for null.
            if (roomData.RoomGroupId < 0)
            {
                return null;
            }

            var duplicate = RoomGroupDatas.FindIndex(i => i.RoomInfo.RoomGroupId == roomData.RoomGroupId);
            if (duplicate >= 0)
            {
                Debug.LogWarning($"同じ部屋Idが存在します！{roomData.RoomGroupId} 新しい部屋の情報追加の処理を飛ばしました！");
                return null;
            }

            var newRoomGroup = new RoomGroupData(roomData);
            RoomGroupDatas.Add(newRoomGroup);
            return newRoomGroup;
        }

        public RoomGroupData FindRoomWithPosition(Vector3 position)
        {
            // Rooms are checked in the order they were added, so where boxes overlap, the earlier
            // room wins.
            var index = RoomGroupDatas.FindIndex(i => i.IsIncludePoint(position));
            if (index >= 0)
            {
                return RoomGroupDatas[index];
            }

            return null;
        }

        public RoomGroupData FindRoomWithRoomGroupId(int roomGroupId)
        {
            var index = RoomGroupDatas.FindIndex(i => i.RoomGroupId == roomGroupId);
            if (index >= 0)
            {
                return RoomGroupDatas[index];
            }

            return null;
        }

        public bool CheckIsInsideRoom(Vector3 position, bool addAccessCount = true)
        {
            var match = FindRoomWithPosition(position);
            if (match != null)
            {
                return true;
            }

            return false;
        }



    }
}
