/*
 * Updates the shared FloorLayer when the player enters this floor chunk: the chunk's FloorNumber
 * becomes the player floor, and the layers blend to match.
 */
using Quabetro.EventInvoker;
using UnityEngine;

namespace Quabetro.Dungeon.FloorLayer
{
    [RequireComponent(typeof(Collider))]
    public class FloorLayerTriggerChecker : MonoBehaviour, IFigureAreaEventHandler
    {
        public int FloorNumber = 0;

        bool IAreaEventHandler.IgnoreBlockedByField => true;

        /// <summary>
        /// プレイヤーが階層数を更新する処理
        /// </summary>
        /// <param name="figure"></param>
        public void OnEnterByPlayer(IReadOnlyFigure figure)
        {
            //プレイヤーが下がる作動がしなかったら、階層更新をスキップ
            //プレイヤーが上がってトリガースタート地点から離れるような行動を行うことは上がると認識しているのに上の階の床を通るとフロア更新が行われる不具合があり、それを防ぐ処理

            //上向きの速度が正だったとき
            if (figure.Data.MoveVelocity.Y > 0)
                return;
            //下向きの速度が0でない、かつ遷移したフロアが記録したフロアより大きかったら
            else if (figure.Data.MoveVelocity.Y != 0 && FloorNumber > GameManager.FloorLayerManager.FloorLayer.EnterFloorId)
                return;

            //下向きだったとき
            if (figure.Data.MoveVelocity.Y < 0)
                return;

            //階層数を更新
            //もしプレイヤーの最新の階層がOnTriggerで読み取った階層と違っている場合
            if (GameManager.FloorLayerManager.FloorLayer.SetPlayerFloor(FloorNumber))
            {
                // Runs only when SetPlayerFloor accepted the number; a rejected number leaves the
                // layers as they are.
                GameManager.FloorLayerManager.FloorLayer.UpdateFloorLayer();
            }
        }
    }
}
