/*
 * Counts how often a room has been entered. Enter raises Count by one, ResetCount returns it to 0,
 * and IsFirstAccess is true only while Count is 0, which is how the room manager picks the
 * first-visit reveal.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.RoomGroup.Data
{
    [SerializeField]
    public class RoomAccessData
    {
        [field: SerializeField, Label("部屋に入った回数")]
        public int Count { get; private set; } = 0;

        [field: SerializeField, Label("キャラクタープレイヤーが部屋にいるか？")]
        public bool IsPlayerInRoom { get; private set; } = false;

        public bool IsFirstAccess()
        {
            return Count == 0;
        }

        public void Enter()
        {
            addCount();
        }

        public void Exit()
        {
        }

        public void Stay()
        {
        }

        private void addCount()
        {
            Count++;
        }

        public void ResetCount()
        {
            Count = 0;
        }
    }
}
