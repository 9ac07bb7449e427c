/*
 * Defines the per-query data bag and a family of strategies that decide whether a check position
 * counts as inside an object's bounds relative to the player. Each strategy also overwrites fields
 * of the entity it is given, chiefly CheckPosition and OnLineClosestPoint, so a caller must refill
 * an entity before reusing it. The base class supplies two shared tests: one for height above the
 * check position, and one for lying behind the player along the movement line. Each derived
 * IsInside chains these tests before a final Bounds.Contains.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup.InsideCheck
{
    /// <summary>
    /// SubCheckPositions must be non-null, because every derived strategy enumerates it through
    /// IsObjectIsOnBehind.
    /// </summary>
    public class InsideCheckDataEntity
    {
        public Bounds Bounds;
        public Vector3 DefaultObjectCenter;
        public Vector3 CheckPosition;
        public Vector3 PlayerPosition;
        public Vector3 StartLinePoint;
        public Vector3 EndLinePoint;
        public Vector2 YMoveRange;
        public Vector3 OnLineClosestPoint;
        public List<Vector3> SubCheckPositions;
        public bool ReturnFalseWhenOnTheTop = false;
        public Vector3 CheckPositionOffset = Vector3.zero;

    }

    public abstract class InsideCheckProcessBase
    {
        public virtual bool IsInside(InsideCheckDataEntity entity)
        {
            return false;
        }
        /// <summary>
        /// True when the player is above the check position, or when any sub check position is
        /// higher than it. A true player test returns before the loop runs.
        /// </summary>
        protected bool IsOnTheTop(InsideCheckDataEntity entity)
        {
            bool isOnTop = false;
            if(entity.CheckPosition.y < entity.PlayerPosition.y)
            {
                isOnTop = true;
                return isOnTop;
            }
            for (int i = 0; i < entity.SubCheckPositions.Count(); ++i)
            {
                if (entity.SubCheckPositions[i].y > entity.CheckPosition.y)
                {
                    isOnTop = true;
                    break;
                }
            }
            return isOnTop;
        }

        /// <summary>
        /// Starts from the player's x and z. A sub check position within 0.25 in height of the
        /// player replaces z whenever the check position's z exceeds the current z.
        /// </summary>
        protected bool IsObjectIsOnBehind(InsideCheckDataEntity entity)
        {
            float x = entity.PlayerPosition.x;
            float z = entity.PlayerPosition.z;
            if (entity.SubCheckPositions.Count() > 0)
            {
                for (int i = 0; i < entity.SubCheckPositions.Count(); ++i)
                {
                    if (Mathf.Abs((entity.PlayerPosition - entity.SubCheckPositions[i]).y) < 0.25f)
                    {
                        if (entity.CheckPosition.z > z)
                        {
                            z = entity.SubCheckPositions[i].z;
                        }
                    }
                }
            }

            // Endpoints with equal z are handled as a constant-z line, and endpoints with equal x
            // as a constant-x line. Equal endpoints satisfy both and take the constant-z branch.
            bool isOnX = Mathf.Approximately(entity.StartLinePoint.x, entity.EndLinePoint.x);
            bool isOnZ = Mathf.Approximately(entity.StartLinePoint.z, entity.EndLinePoint.z);
            if (Mathf.Abs((entity.PlayerPosition - entity.PlayerPosition).y) < 0.25f)
            {
                if (isOnZ)
                {
                    // On a constant-z line the object counts as behind when its z is at or beyond
                    // the reference z. For example, a check z of 3 against a reference z of 2
                    // returns true.
                    if (entity.CheckPosition.z >= z)
                    {
                        return true;
                    }

                    return false;
                }
                else if (isOnX)
                {
                    // On a constant-x line the comparison moves to x: a check x at or below the
                    // player's x counts as behind.
                    if (entity.CheckPosition.x <= x)
                    {
                        return true;
                    }

                    return false;
                }
            }

            return false;
        }
    }

    public sealed class SimpleContainsInsideCheckProcess : InsideCheckProcessBase
    {
        public override bool IsInside(InsideCheckDataEntity entity)
        {
            // Adds the offset into the entity itself, so running this twice on one entity applies
            // the offset twice.
            entity.CheckPosition += entity.CheckPositionOffset;
            if (entity.ReturnFalseWhenOnTheTop && IsOnTheTop(entity))
                return false;

            if (IsObjectIsOnBehind(entity))
                return false;

            return entity.Bounds.Contains(entity.CheckPosition);
        }
    }

    public sealed class LinkYWihPlayerPositionInsideCheckProcess : InsideCheckProcessBase
    {
        public override bool IsInside(InsideCheckDataEntity entity)
        {
            if (IsObjectIsOnBehind(entity))
                return false;
            // The behind test uses the unchanged check position; only after it is the height
            // replaced by the player's.
            entity.CheckPosition.y = entity.PlayerPosition.y;

            // A zero range skips clamping. Otherwise the height is clamped to [x, y - 0.5] and
            // then raised by 0.5. For example, a player at y 10 with range (0, 5) is clamped to
            // 4.5 and ends at 5.
            if (entity.YMoveRange.sqrMagnitude > 0f)
            {
                entity.CheckPosition.y = Mathf.Clamp(entity.CheckPosition.y, entity.YMoveRange.x, entity.YMoveRange.y - 0.5f);
            }
            entity.CheckPosition.y += 0.5f;
            return entity.Bounds.Contains(entity.CheckPosition);
        }
    }

    public sealed class AdvanceInsideCheckProcess : InsideCheckProcessBase
    {
        public override bool IsInside(InsideCheckDataEntity entity)
        {
            bool ret = false;
            if (isInside(entity, entity.PlayerPosition))
            {
                return true;
            }
            for (int i = 0; i < entity.SubCheckPositions.Count(); ++i)
            {
                if (isInside(entity,entity.SubCheckPositions[i]))
                {
                    return true;
                }
            }

            return ret;
        }

        private bool isInside(InsideCheckDataEntity entity,Vector3 position)
        {
            // Depends only on the player's height, not on the tested position. With a range top of
            // 5, a player at y 4.6 exceeds 4.5, so every candidate fails.
            if (entity.YMoveRange.y - 0.5f < entity.PlayerPosition.y)
                return false;

            entity.CheckPosition = position;
            entity.CheckPosition += entity.CheckPositionOffset;

            Vector3 start = entity.StartLinePoint;
            Vector3 end = entity.EndLinePoint;
            // Flattens both line ends to the tested height, so the projection works in the
            // horizontal plane.
            start.y = position.y;
            end.y = position.y;
            Vector3 cachePosition = projectPointOnLine(start, end, entity.CheckPosition);
            
            //ここで始点と終点が直線上にあるか判定                       
            bool isOnLine = Vector3.Distance(cachePosition, end) + Vector3.Distance(cachePosition, start) == Vector3.Distance(start, end);
            // The projection is clamped to the segment, so the exact distance-sum comparison fails
            // only through float rounding. The point is then raised by 0.5 and clamped to the
            // vertical range.
            cachePosition.y += 0.5f;
            cachePosition.y = Mathf.Clamp(cachePosition.y, entity.YMoveRange.x, entity.YMoveRange.y - 0.5f);
            entity.CheckPosition = cachePosition;
            // When the point is off the line, the nearer endpoint replaces CheckPosition only for
            // the behind test. The bounds test and the reported closest point still use the
            // projected point.
            if (!isOnLine)
            {
                //どちらけちかいかの判定
                if ((entity.CheckPosition - end).sqrMagnitude <
                    (entity.CheckPosition - start).sqrMagnitude)
                {
                    entity.OnLineClosestPoint = end;
                }
                else
                {
                    entity.OnLineClosestPoint = start;
                }
                //移動可能位置を直線上ではないない場合
                entity.CheckPosition = entity.OnLineClosestPoint;
            }
            if (IsObjectIsOnBehind(entity))
                return false;
            entity.OnLineClosestPoint = cachePosition;
            return entity.Bounds.Contains(cachePosition);
        }
        /// <summary>
        /// Returns the point of the segment nearest to the given point by clamping its scalar
        /// projection to [0, length]. If start equals end, the direction normalizes to zero and
        /// start is returned.
        /// </summary>
        private Vector3 projectPointOnLine(Vector3 linePointStart, Vector3 linePointEnd, Vector3 point)
        {
            Vector3 directionTo = (linePointEnd - linePointStart).normalized;
            float sizeLength = Vector3.Distance(linePointStart, linePointEnd);

            Vector3 lineVec = point - linePointStart;

            float dot = Vector3.Dot(lineVec, directionTo);

            dot = Mathf.Clamp(dot, 0, sizeLength);

            return linePointStart + (directionTo * dot);
        }
    }

    public sealed class FloorCheckProcess : InsideCheckProcessBase
    {
        public override bool IsInside(InsideCheckDataEntity entity)
        {
            entity.CheckPosition += entity.CheckPositionOffset;
            if (entity.ReturnFalseWhenOnTheTop && IsOnTheTop(entity))
                return false;

            if (IsObjectIsOnBehind(entity))
                return false;

            // Unlike SimpleContains, this rejects a check position at or below the player's height
            // before the bounds test.
            if (entity.CheckPosition.y <= entity.PlayerPosition.y)
                return false;


            return entity.Bounds.Contains(entity.CheckPosition);
        }
    }
    public sealed class EdgeCheckProcess : InsideCheckProcessBase
    {
        public override bool IsInside(InsideCheckDataEntity entity)
        {
            entity.CheckPosition += entity.CheckPositionOffset;
            if (entity.ReturnFalseWhenOnTheTop && IsOnTheTop(entity))
                return false;

            if (IsObjectIsOnBehind(entity))
                return false;

            if (entity.PlayerPosition.y >= entity.CheckPosition.y)
                return false;


            return entity.Bounds.Contains(entity.CheckPosition);
        }
    }
}
