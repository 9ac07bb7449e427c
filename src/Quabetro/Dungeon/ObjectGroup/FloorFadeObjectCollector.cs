/*
 * Selects floor group points for fade-out with a stricter rule than the default check. A point
 * inside one of the bounds must also lie near the screen centre, and it fades alone without
 * pulling in its neighbours. Points 30 or more units from the player are treated as lazy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup
{
    /// <summary>
    /// 地面系のフェードオブジェクト収集器　コアに違って自身の領域の決めるのが違う
    /// </summary>
    [Serializable]
    public sealed class FloorFadeObjectCollector : FadeObjectCollectorBase
    {
        /// <summary>
        /// Gives a squared threshold of 900 for the lazy check.
        /// </summary>
        public override float LazyUpdateDistance => 30;
        
        //フェードアウトするもの処理を選別する
        public override void CheckIsNeedFadeOut(FadeObjectCollectorUpdateEntity entity, Quabetro.Dungeon.ObjectGroup.InsideCheck.InsideCheckDataEntity insideCheckDataEntity)
        {
            var bounds = entity.Bounds;
            var playerPosition = entity.PlayerPosition;
            
            WaitForProcess.Clear();
            KeepSameProcess.Clear();

            for (int i = 0; i < IdleProcessList.Count(); i++)
            {
                GroupPoint point = IdleProcessList[i];
                if (point.IsNull()) continue;
                if (WaitForProcess.Contains(point)) continue;
                
                var distance = (point.transform.position - playerPosition).sqrMagnitude;
                
                if (CheckIsInLazyZone(point ,distance)) continue;
                if (point.Enable is false)
                {
                    KeepSameProcess.Add(point);
                    continue;
                }
                
                KeepSameProcess.Add(point);
                bool isInsideBounds = false;
                insideCheckDataEntity.DefaultObjectCenter = point.transform.position;
                insideCheckDataEntity.CheckPosition       = point.transform.position;
                
                //各プレイヤー視線領域でチェック、どれか一つでも見えたら処理しない
                for (int j = 0; j < bounds.Count(); j++)
                {
                    insideCheckDataEntity.Bounds = bounds[j];
                    isInsideBounds = point.IsInsideBound(insideCheckDataEntity);
                    if (isInsideBounds) break;
                }

                if (isInsideBounds)
                {
                    //カメラ外の場合、画面中心とどれくらい離れているかを確認する
                    float distanceFromCameraCenter = calculatePointToScreenCenter(point.transform.position, entity.MainCamera);
                    // A squared viewport distance above 1.5 (about 1.22 viewport widths from the
                    // centre) leaves the point idle; for example, viewport (1.5, 0.5) gives 1.0
                    // and is still processed.
                    if (distanceFromCameraCenter > 1.5f) continue;
                    
                    if (checkIsSkipShaderProcesses(point, distance)) continue;
                    
                    GrabUseableGroupPointsIntoTargetList(playerPosition, point, WaitForProcess);
                }
            }

            //削除処理
            IdleProcessList = KeepSameProcess.ToList();

            if (!WaitForProcess.IsEmpty()) ProcessFadeOut(WaitForProcess);
        }

        protected override void GrabUseableGroupPointsIntoTargetList(Vector3 playerPosition, GroupPoint point, List<GroupPoint> processList)
        {
            processList.Add(point);
        }

        /// <summary>
        /// Viewport x and y run from 0 to 1 across the screen, with 0.5 at the centre. Copying
        /// viewPos.z into the comparison cancels depth, so only the squared screen offset is
        /// returned.
        /// </summary>
        private float calculatePointToScreenCenter(Vector3 position, Camera mainCamera)
        {
            var viewPos = mainCamera.WorldToViewportPoint(position);
            var compare = new Vector3(0.5f, 0.5f, viewPos.z);
            return (viewPos - compare).sqrMagnitude;
        }
    }
}
