/*
 * Moves this figure between an enemy and the friend it protects. getEnemy prefers the first field
 * figure whose TemplateId passes IsMinotaur and otherwise uses this figure's own target. getFriend
 * returns either the enemy's current target or the tactics main character. calcDestination puts
 * the figure on the friend–enemy line, either at the point nearest itself or FrontPartyDis in
 * front of the friend, kept outside the enemy's radius. statusMove recomputes this point every
 * tick, and whenever a figure is missing or the enemy switches target, it logs a warning and
 * returns the own position.
 */
using System;
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using Game;
using Pathfinding;
using UnityEngine;
using Task = BehaviorDesigner.Runtime.Tasks.Task;
using Vector3 = UnityEngine.Vector3;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;
using Quabetro.Middleware;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription(
        "自分の敵と指定した味方との直線上に移動する.\n" +
        "「味方を狙っている\"誰か\"からその味方を守る」という目的を達成するには、このタスクを実行する前に、その\"誰か\"にターゲットを移さなければならない.\n" +
        "success: 移動先に移動した.\n" + "running: 移動中.")]
    [TaskName("敵と味方の間に割って入る.")]
    public class MoveToProtect : MoveToPosition
    {
        public enum ProtectTargetTypes
        {
            Targeted,
            MainCharacterOfTactics
        }

        public enum ProtectTypes
        {
            CLOSEST,// 最短距離
            PARTY,// 怪物から一定距離
        }

        [Tooltip("守る味方の種類")] public ProtectTargetTypes  ProtectTargetType = ProtectTargetTypes.Targeted;

        [Tooltip("移動先を選択するモード")] public  ProtectTypes  ProtectType = ProtectTypes.CLOSEST;
        
        [Tooltip("仲間との距離")] public float FrontPartyDis = 2;
        
        /// <summary>
        /// Id of the friend the enemy was targeting, or 0 for none; set in OnStart and refreshed on
        /// each calcDestination that gets past the checks.
        /// </summary>
        private int prevTargetedFigureId_;
        /// <summary>
        /// Last destination handed to the controller; statusMove re-sets the destination only when
        /// the new one differs.
        /// </summary>
        private Vector3 prevDestination_;
        
        public override void OnStart()
        {
            
            base.OnStart();

            var enemy =getEnemy();

            var friend =getFriend(enemy);
            // Recording the starting victim lets calcDestination detect, in Targeted mode, that
            // the enemy has switched to someone else.
            prevTargetedFigureId_ = friend?.FigureId ?? 0;
        }

        protected override Vector3 calcDestination()
        {
            var enemy = getEnemy();
            
            if (enemy == null)
            {
                Logger.LogWarning($"[{GetType().Name}][{gameObject.name}] could not found enemy.");
                return transform.position;
            }

            var friend = getFriend(enemy);

            if (friend == null)
            {
                Logger.LogWarning($"[{GetType().Name}][{gameObject.name}] could not found friend.");
                return transform.position;
            }

            switch (ProtectTargetType)
            {
                case ProtectTargetTypes.Targeted:
                    // The enemy now targets a different figure than the one recorded, so the own
                    // position is returned; during statusStart this ends the task at once.
                    if (prevTargetedFigureId_ != friend.FigureId)
                    {
                        Logger.LogWarning($"[{GetType().Name}][{gameObject.name}] enemy\"{enemy.Template.Name}\" changed target.");
                        return transform.position;
                    }
                    break;
                case ProtectTargetTypes.MainCharacterOfTactics:
                    break;
                default:
                    break;
            }


            // If the protected figure is this figure itself, there is no point between it and the
            // enemy, so the own position is returned.
            var isMyself = figureData_.IsSameFigureId(friend.FigureId);
            if (isMyself)
            {
                Logger.LogWarning($"[{GetType().Name}][{gameObject.name}] targetd is mysellf.");
                return transform.position;
            }

            // Refreshes the record to the enemy's current target, or 0 when it targets nobody.
            prevTargetedFigureId_ = enemy.TargetFigureId.Value == 0 ? 0 : enemy.TargetFigure.Id;

            // targetFigure is the enemy itself, looked up as a figure so its agent radius and
            // transform are available.
            var targetFigure = figureAi_.GetFigure(enemy.Id);
            
            // Minimum gap to keep from the enemy: the enemy's agent radius scaled by its z scale
            // plus this figure's radius, e.g. 0.5 × 2 + 0.4 = 1.4 m.
            var addRadius = (targetFigure.RichAIAgent.radius * targetFigure.Transform.localScale.z) + figureAi_.RichAIAgent.radius;
            
            
            Vector3 result;
            switch (ProtectType)
            {
                case ProtectTypes.CLOSEST:
                    // Closest point to this figure on the friend–enemy segment in the XZ plane;
                    // the Vector2 holds x and z, and the height comes from this figure.
                    var p = PointForPointToABLine(transform.position, friend.Transform.position, targetFigure.Transform.position);
                    result = new Vector3(p.x, transform.position.y, p.y);
                    // If that point lies within the gap around the enemy, it is pushed out to
                    // exactly addRadius from the enemy, along the direction from the enemy to the
                    // friend.
                    var isBunch = (result - targetFigure.Transform.position).sqrMagnitude <= addRadius * addRadius;
                    if (isBunch)
                    {
                        result = targetFigure.Transform.position + ((friend.Transform.position - targetFigure.Transform.position).normalized * addRadius);
                    }
                    return result;
                case ProtectTypes.PARTY:
                    Vector3 direction = (targetFigure.Transform.position - friend.Transform.position).normalized;
                    // Example: friend at (0,0,0), enemy at (10,0,0) and FrontPartyDis 2 give
                    // (2,0,0); with the enemy at (3,0,0) and addRadius 1.4, that point is only 1 m
                    // away, so it moves to (1.6,0,0).
                    result = friend.Transform.position + direction * FrontPartyDis;
                    isBunch = (result - targetFigure.Transform.position).sqrMagnitude <= addRadius * addRadius;
                    if (isBunch)
                    {
                        result = targetFigure.Transform.position + ((friend.Transform.position - targetFigure.Transform.position).normalized * addRadius);
                    }
                    return result;
                default:
                    return transform.position;
            }
        }

        /// <summary>
        /// Unlike the base, arrival is judged only by the pathfinder's flag. The destination is
        /// recomputed on each tick with no pending path, so the figure keeps tracking both figures.
        /// </summary>
        protected override void statusMove()
        {
            if (navigationAi_.pathPending)
            {
                return;
            }

            var destination = calcDestination();
            if (prevDestination_!= destination)
            {
                setDestination( destination);
            }
            prevDestination_ = destination;
            
            if (arrived_)
            {
                end();
                return;
            }
        }

        /// <summary>
        /// Returns the point of segment AB nearest to point, working in the XZ plane and returning
        /// (x, z) as a Vector2.
        /// </summary>
        public Vector2 PointForPointToABLine(Vector3 point, Vector3 A, Vector3 B)
        {
            float outx = point.x;
            float outy = point.z;
            float lineStartX = A.x;
            float lineStartY = A.z;
            float lineEndX = B.x;
            float lineEndY = B.z;
            Vector2 anchor = new Vector2();//初始化
            float deltaX = lineStartX - lineEndX;//求两点之间的X偏移量
            float deltaY = lineEndY - lineStartY;//求两点之间的Y偏移量
            float b = (lineEndX * lineStartY - lineStartX * lineEndY);//求一次函数常数部分

            float x;
            float y;
            // A.z == B.z: the line runs along x, so the foot of the perpendicular is (point.x,
            // A.z); this branch also catches A == B, which then falls back to A below unless
            // point.x equals A.x.
            if (deltaY == 0)
            {
                anchor = new Vector2(outx, lineStartY);
                x = outx;
                y = lineStartY;
            }
            else if (deltaX == 0)
            {
                // A.x == B.x: the line runs along z, so the foot is (A.x, point.z).
                anchor = new Vector2(lineStartX, outy);
                x = lineStartX;
                y = outy;
            }

            else
            {
                // General case: intersect line AB with the perpendicular through point. For A
                // (0,0), B (4,4) and point (4,0), the slope is 1, the perpendicular slope is -1,
                // and the result is (2,2).
                float k = -deltaY / deltaX;//求出斜率
                float j = -1 / k;//求出垂线斜率
                float a = j;
                float c = -1;
                float e = outy - j * outx;
                b = -b;
                e = -e;
                x = (b * c - deltaX * e) / (deltaY * c - deltaX * a);
                y = (deltaY * e - b * a) / (deltaY * c - deltaX * a);
            }

            // Each coordinate must lie between the endpoints, inclusive. If so, the foot is kept;
            // otherwise the nearer endpoint by squared distance is returned, e.g. point (10,10)
            // with the segment above gives B (4,4).
            if ((x > lineStartX != x > lineEndX || x == lineStartX || x == lineEndX) &&
                (y > lineStartY != y > lineEndY || y == lineStartY || y == lineEndY))
            {
                anchor = new Vector2(x, y);
            }
            else
            {
                float distance1 = ((outx - lineStartX) * (outx - lineStartX) + (outy - lineStartY) * (outy - lineStartY));
                float distance2 = ((outx - lineEndX) * (outx - lineEndX) + (outy - lineEndY) * (outy - lineEndY));
                if (distance1 <= distance2)
                {
                    anchor = new Vector2(lineStartX, lineStartY);
                }
                else
                {
                    anchor = new Vector2(lineEndX, lineEndY);
                }
            }
            return anchor;
        }
        

        private IReadOnlyFigureModel getEnemy()
        {
      // The first figure whose TemplateId passes IsMinotaur takes priority. Only when there is
      // none is this figure's own TargetFigureId used, and an id of 0 means no enemy.
      var      enemy =  GameMaster.ReadField.Figures . FirstOrDefault(v => v.TemplateId.IsMinotaur());

        
        var id = enemy?.Id ?? figureData_.TargetFigureId.Value;

            if (id == 0)
            {
                return null;
            }
            return GameMaster.ReadField.GetFigure(id);
        }
        
        private IReadOnlyFigure getFriend(IReadOnlyFigureModel enemy)
        {
            switch (ProtectTargetType)
            {
                // Targeted mode protects whoever the enemy targets; MainCharacterOfTactics ignores
                // the enemy's target and protects that figure.
                case ProtectTargetTypes.Targeted:
                    if (enemy == null)
                    {
                        return null;
                    }

                    var target = enemy.TargetFigureId.Value == 0
                        ? null
                        : enemy.TargetFigure;
                    if (target == null)
                    {
                        Logger.LogWarning($"[{GetType().Name}][{gameObject.name}] enemy [{enemy.Template.Name}] is not targeting any.");
                        return null;
                    }
                    return figureAi_.GetFigure(target.Id);
                case ProtectTargetTypes.MainCharacterOfTactics:
                    return  figureAi_.GetFigure(FigureAi.TargetType.MainCharacterOfTactics);
                default:
                    // Any ProtectTargetType value without a case throws.
                    throw new Exception();
            }
        }
    }
}
