/*
 * Tracks which room the player stands in and drives the room fade effects. In each LateUpdate
 * after the game has started, the player's position is tested first against the last room and then
 * against all rooms. Entering a different room marks the previous one as left and dims it, then
 * reveals the new room on its first visit or brightens it on later visits. Rooms and their objects
 * are registered through this class, which hands new renderers to the shader helper so their
 * materials get the room id. LastRoomData and LastEnterRoomGroup hold the current room between
 * frames.
 */
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Triggers;
using Quabetro.Dungeon.RoomGroup.Data;
using Quabetro.Dungeon.RoomGroup.ShaderProcess;
using Quabetro.Middleware;
using Cysharp.Threading.Tasks.Linq;
using UniRx;
using UnityEngine;

namespace Quabetro.Dungeon.RoomGroup
{
    public class RoomGroupManager : MonoBehaviour
    {
        [field: SerializeField]
        public RoomGroupDataHelper RoomGroupDataHelper { get; private set; } = new();

        public RoomGroupShaderProcessHelper ShaderProcessHelper = new();
        [field: SerializeField]
        public int LastEnterRoomGroup { get; private set; } = -1;
        public RoomGroupData LastRoomData { get; private set; } = null;

        private void LateUpdate()
        {
            // ゲームはスタートしてない
            if (!GameMaster.Instance.GameStarted)
            {
                return;
            }

            // 部屋情報
            IsAtSameRoom();
        }

        public void AddNewRoom(RoomInfo roomData)
        {
            var room = RoomGroupDataHelper.AddNewRoom(roomData);
            if (room != null)
            {
                ShaderProcessHelper.ProcessUnsetRoomObject(room);
            }
        }

        public void AddNewItemIntoRoom(GameObject gameObject, bool autoSetRoomGroupProcess = true)
        {
            if (gameObject.IsNull())
            {
                return;
            }

            // The room is chosen from the object's position. When autoSetRoomGroupProcess is
            // false, the renderers stay pending until ProcessAllUnsetRoomObject or
            // ForceUpdateRoomGroupUnSetRoomObjects is called.
            var room = RoomGroupDataHelper.FindRoomWithPosition(gameObject.transform.position);
            if (room != null)
            {
                if (room.AddNewItemIntoRoom(gameObject))
                {
                    if (autoSetRoomGroupProcess)
                    {
                        ShaderProcessHelper.ProcessUnsetRoomObject(room);
                    }
                }
            }
        }

        /// <summary>
        /// All of the work happens synchronously before the completed task is awaited, so the
        /// returned task has already finished.
        /// </summary>
        public async UniTask ProcessAllUnsetRoomObject()
        {
            foreach (var room in RoomGroupDataHelper.RoomGroupDatas)
            {
                ShaderProcessHelper.ProcessUnsetRoomObject(room);
            }

            await UniTask.CompletedTask;
        }

        public void AddNewItemIntoRoomWithRoomGroupId(GameObject gameObject, int roomGroupId,
            bool autoSetRoomGroupProcess = true)
        {
            var room = RoomGroupDataHelper.FindRoomWithRoomGroupId(roomGroupId);
            if (room != null)
            {
                if (room.AddNewItemIntoRoom(gameObject))
                {
                    if (autoSetRoomGroupProcess)
                    {
                        ShaderProcessHelper.ProcessUnsetRoomObject(room);
                    }
                }
            }
        }

        public void ForceUpdateRoomGroupUnSetRoomObjects()
        {
            RoomGroupDataHelper.RoomGroupDatas.ForEach(i => ShaderProcessHelper.ProcessUnsetRoomObject(i));
        }

        #region EnterRoom

        public void IsAtSameRoom()
        {
            var position = GameMaster.Player.Figure.Position.ToUnity();
            // While the player is still inside the last room's boxes, no search over all rooms is
            // done.
            if (LastRoomData != null)
            {
                if (LastRoomData.IsIncludePoint(position))
                {
                    return;
                }
            }

            var match = RoomGroupDataHelper.FindRoomWithPosition(position);


            // A null match, such as a position outside every room, changes nothing, so the last
            // room stays current until another room is entered.
            if (match != null)
            {
                if (LastEnterRoomGroup >= 0 && match.RoomGroupId != LastRoomData.RoomGroupId)
                {
                    // 既に入った場所と違う
                    enterRoom(match);
                }
                else if (LastEnterRoomGroup == -1)
                {
                    // 初進入んした
                    enterRoom(match);
                }
                else
                {
                    // 同じ場所にいます、処理をスキップします。
                }
            }
        }

        private void enterRoom(RoomGroupData roomInfo)
        {
            // 前の部屋を出る
            if (LastRoomData != null)
            {
                // Only a different previous room is dimmed, and only while its entry count is
                // above zero; a ResetCount call would have set that count back to zero.
                if (LastRoomData.RoomGroupId != roomInfo.RoomGroupId)
                {
                    // 前の部屋を出る
                    LastRoomData.RoomAccessData.Exit();

 
                    // 前の部屋を出る(完全に出る)
                    if (LastRoomData.RoomAccessData.Count > 0)
                    {
                        ShaderProcessHelper.DeactivateRoomObjects(LastRoomData);
                    }
                }
            }

            // データを記録する
            LastRoomData = roomInfo;
            LastEnterRoomGroup = roomInfo.RoomGroupId;

            // エフェクトを発生させてください
            // 方法１：全てオブジェクトのShaderを書き換える
            if (roomInfo.RoomAccessData.IsFirstAccess())
            {
                // On a first visit the reveal restarts from alpha 0, because IsFirstAccess is read
                // before Enter below raises the count.
                ShaderProcessHelper.DoRoomShowup(roomInfo, 0f);
            }
            else
            {
                ShaderProcessHelper.ActivateRoomObjects(roomInfo);
            }

            // Counting happens last so that the first-visit test above sees the count from before
            // this entry.
            roomInfo.RoomAccessData.Enter();
        }

        #endregion EnterRoom

        private void OnDrawGizmosSelected()
        {
            foreach (var room in RoomGroupDataHelper.RoomGroupDatas)
            {
                foreach (var bounds in room.CheckBounds)
                {
                    Gizmos.matrix = Matrix4x4.identity;
                    Gizmos.color = Color.green;
                    // Extents times two gives the full box size that DrawWireCube expects.
                    Gizmos.DrawWireCube(bounds.center, bounds.extents * 2.0f);
                }
            }
        }
    }
}
