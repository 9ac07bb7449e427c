/*
 * Collector that fades only the group point itself, never its spread neighbours, and moves points
 * 30 or more units from the player to the lazy list.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup
{
    /// <summary>
    /// 単体のフェードオブジェクト収集器　周りのグループを辿らず自身のみを処理する
    /// </summary>
    [Serializable]
    public sealed class SingleFadeObjectCollector : FadeObjectCollectorBase
    {
       public override float LazyUpdateDistance => 30;

       protected override void GrabUseableGroupPointsIntoTargetList(Vector3       playerPosition, GroupPoint point,
                                                                    System.Collections.Generic.List<GroupPoint> processList)
       {
            processList.Add(point);
       }
    }
}
