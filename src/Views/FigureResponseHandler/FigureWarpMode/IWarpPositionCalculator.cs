/*
 * Picks a random warp destination near the player. The direction is the player's backward vector
 * turned by a random angle, and the distance is random within a min–max range. GetPosition
 * raycasts along that direction from ReferencePosition against the field layer, shortens the
 * distance to a closer hit, offsets the player's position by the result and returns the position
 * from the NPC graph lookup. NearToPartyMember narrows the distance range and widens the angle
 * range.
 */
#nullable enable

using System.Threading;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;
using Pathfinding;
using UnityEngine;

namespace Views.FigureResponseHandler.FigureWarpMode
{
    public abstract class IWarpPositionCalculator
    {
        protected CalculateInfo info_;
        public abstract Vector3 ReferencePosition{ get; set; }

        /// <summary>
        /// The base constructor reads this value; an overriding auto-property's initializer runs
        /// before the base constructor, so a subclass's range reaches CalculateInfo.
        /// </summary>
        protected virtual float randomPositionMinDistance_{ get; set; } = 2f;

        protected virtual float randomPositionMaxDistance_{ get; set; } = 4f;

        public IWarpPositionCalculator()
        {
            info_ = new CalculateInfo(randomPositionMinDistance_, randomPositionMaxDistance_);
        }

        public virtual async UniTask<Vector3> GetPosition(CancellationToken cancellationToken)
        {
            info_.Update();

            // A hit closer than DistanceToPlayer caps the distance at the hit distance and ends
            // the loop; any other hit re-rolls the direction and distance and retries on the next
            // frame. A miss keeps the rolled distance.
            while (UnityEngine.Physics.Raycast(ReferencePosition, info_.OffsetDirection.ToUnity(),
                out var hitInfo, info_.DistanceToPlayer, LayerTagPack.FieldLayerMask))
            {
                if (hitInfo.distance < info_.DistanceToPlayer)
                {
                    info_.DistanceToPlayer = hitInfo.distance;
                    break;
                }

                info_.Update();
                await UniTask.WaitForEndOfFrame(cancellationToken);
            }

            // The offset is added to the player's position, not to ReferencePosition.
            var position = GameMaster.Player.Figure.Position + info_.OffsetFromPlayer;
            var goalPosition = position.ToUnity();
            var nearestInfo = NavmeshUtility.GetNearestFromNpcGraph(goalPosition, false);
            return nearestInfo.position;
        }

        public class CalculateInfo
        {
            private int angle_;
            protected float randomPositionMinDistance_;
            protected float randomPositionMaxDistance_;

            public float DistanceToPlayer;
            public QuabetroVector3 OffsetDirection;
            public QuabetroVector3 OffsetFromPlayer => OffsetDirection * DistanceToPlayer;
            public int AngleRange = 60;

            public CalculateInfo(float minDis, float maxDis)
            {
                Update();
                SetDistanceRange(minDis, maxDis);
            }

            public void SetDistanceRange(float minDis, float maxDis)
            {
                randomPositionMinDistance_ = minDis;
                randomPositionMaxDistance_ = maxDis;
            }

            /// <summary>
            /// With AngleRange 60, the integer angle falls in -60..59 because the upper bound is
            /// exclusive. Distance is a float between the min and the max, for example 2 to 4.
            /// </summary>
            public void Update()
            {
                angle_ = Random.Range(-AngleRange, AngleRange);
                DistanceToPlayer = Random.Range(randomPositionMinDistance_, randomPositionMaxDistance_);

                OffsetDirection = QuabetroQuaternion.AngleAxis(angle_, QuabetroVector3.Up) *
                                  (GameMaster.Player.Figure.Forward.Normalized * -1f);
            }
        }
    }

    public class NearToPartyMember : IWarpPositionCalculator
    {
        public override Vector3 ReferencePosition{ get; set; }
        protected override float randomPositionMinDistance_{ get; set; } = 0.5f;

        protected override float randomPositionMaxDistance_{ get; set; } = 2f;

        public NearToPartyMember()
        {
            info_.AngleRange = 150;
        }
    }
}
