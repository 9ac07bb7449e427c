/*
 * Wraps one inside-check strategy configured in the inspector. Initialize builds the strategy from
 * InsideCheckType. IsInside copies the serialized settings into the caller's
 * InsideCheckDataEntity, runs the strategy, and keeps the point it reports on the movement line.
 * The setters let code turn on the movable-line limits and widen the vertical range after setup.
 */
using System;
using UnityEngine;
using NaughtyAttributes;

namespace Quabetro.Dungeon.ObjectGroup.InsideCheck
{
    [Serializable]
    public class InsideCheckProcess
    {
        [Label("範囲内の判定処理のタイプ")]
        public InsideCheckTypes InsideCheckType;

        //対象から見た判定を取る位置
        
        public Vector3 CheckPositionOffset;


        [Label("最小移動可能の位置")]
        public bool HasUseMaxMinMoveablePosition = false;
        [Label("最大移動可能の位置")]
        [ShowIf("HasUseMaxMinMoveablePosition")]
        public Vector3 MaxMoveablePosition;
        [Label("最小移動可能の位置")]
        [ShowIf("HasUseMaxMinMoveablePosition")]
        public Vector3 MinMoveablePosition;

        /// <summary>
        /// Starts inverted at (999, -999), so the first SetYMoveRange call simply takes the given
        /// range; only the LinkYWih and Advance strategies read it.
        /// </summary>
        [Label("縦移動の範囲")]
        public Vector2 YMoveRange = new Vector2(999, -999);
        [Label("キャラがチェック位置より高い位置にいる場合消えないようにするか？")]
        public bool ReturnFalseWhenOnTheTop = false;

        //判定処理のキャッシュ
        private InsideCheckProcessBase insideCheckProcess_ = null;
        [field: SerializeField, ReadOnly]
        public Vector3 OnLineClosestPoint { get; private set; } = Vector3.zero;




        /// <summary>
        /// Must run before IsInside, and again after InsideCheckType changes, because the strategy
        /// is cached.
        /// </summary>
        public void Initialize()
        {
            insideCheckProcess_ = InsideCheckFactory.Create(InsideCheckType);
        }
        public bool IsInside(InsideCheckDataEntity entity)
        {
            if (insideCheckProcess_ == null)
                return false;

            // When the limits are off, the entity keeps whatever start and end points the caller
            // set.
            if (HasUseMaxMinMoveablePosition)
            {
                entity.StartLinePoint = MaxMoveablePosition;
                entity.EndLinePoint = MinMoveablePosition;
            }
            entity.CheckPositionOffset = CheckPositionOffset;
            entity.YMoveRange = YMoveRange;
            entity.ReturnFalseWhenOnTheTop = ReturnFalseWhenOnTheTop;

            bool isInside = insideCheckProcess_.IsInside(entity);
            OnLineClosestPoint = entity.OnLineClosestPoint;
            return isInside;
        }

        public void SetMaxMoveablePosition(Vector3 maxMoveDistance)
        {
            MaxMoveablePosition = maxMoveDistance;
            HasUseMaxMinMoveablePosition = true;
        }
        public void SetMinMoveablePosition(Vector3 minMoveDistance)
        {
            MinMoveablePosition = minMoveDistance;
            HasUseMaxMinMoveablePosition = true;
        }
        public void SetYMoveRange(Vector2 yMoveRange)
        {
            // Widens the range and never shrinks it. From the default (999, -999), a call with (2,
            // 5) gives (2, 5), and a later call with (0, 3) gives (0, 5).
            YMoveRange.x = Mathf.Min(YMoveRange.x, yMoveRange.x);
            YMoveRange.y = Mathf.Max(YMoveRange.y, yMoveRange.y);
        }
    }
}
