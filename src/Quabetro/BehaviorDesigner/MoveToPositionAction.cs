/*
 * Supplies the destination for a point-move task. It comes from the shared Destination vector, or
 * from a preset when that vector is zero and a DestinationType is chosen: the spawn point, the
 * nearest shelter or the current patrol point.
 */
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("指定座標へ移動する.\n" + "Success: 移動完了.\n" + "Running: 移動中.")]
    [TaskName("指定座標へ移動")]
    public class MoveToPositionAction : MoveToPosition
    {
        public enum DestinationTypes
        {
            None = 0,
            SpawnPosition = 1,
            NearestShelterPosition,
            FixedPathPosition,
        }
        
        [Header("０じゃないと、優先度が高い")]
        public SharedVector3 Destination;
        
        [Header("簡単に固定座標を選択する")]
        public DestinationTypes DestinationType = DestinationTypes.None;

        protected override Vector3 calcDestination()
        {
            // A non-zero Destination always wins; the preset is used only when Destination is zero
            // and DestinationType isn't None.
            if (DestinationType != DestinationTypes.None && ( Destination.Value.IsZero()))
            {
                switch (DestinationType)
                {
                    case DestinationTypes.SpawnPosition:
                        return blackBoard_.SpawnPosition;
                    
                    case DestinationTypes.NearestShelterPosition:
                        
                        if (figureAi_.Map.GetShelterPoints().IsZero())
                        {
                            // Returning the own position makes the base statusStart end the task
                            // without moving; the same happens when there are no patrol points.
                            return transform.position;
                        }
                        
                        var shelterPoints = figureAi_.Map.GetShelterPoints().ToList();
                        // Picks the shelter with the smallest straight-line distance from this
                        // figure, not the shortest path.
                        var nearestShelterPosition = shelterPoints.OrderBy(x => Vector3.Distance(transform.position, x.position)).First();
                        return nearestShelterPosition.position;
                    case DestinationTypes.FixedPathPosition:
                        if (blackBoard_.PatrolPoints == null ||  blackBoard_.PatrolPoints.PatrolPoints.IsZero() )
                        {
                            return transform.position;
                        }
                        var path = blackBoard_.PatrolPoints.PatrolPoints[blackBoard_.FixedPathIndex];
                        return path.position;
                }

                return Destination.Value;
            }

            // 返す前に高さだけ補正
            var destination = Destination.Value;
            // Only the shared Destination has its height replaced with this figure's y, and the
            // corrected value is written back into the shared variable; preset destinations keep
            // their own height.
            destination.y = transform.position.y;
            Destination.Value = destination;

            return Destination.Value;
        }
    }
}
