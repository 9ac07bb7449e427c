/*
 * Chooses a lock-on target among figure ids by scoring each one against the player's position and
 * facing, using one of seven strategies picked by enum. SearchTargetCalculator looks up a strategy
 * in strategyDic, packs range, weights and priority thresholds into a CalculateVariables per
 * target, and keeps the id with the highest positive score. Each strategy can also invert its
 * scoring, returning the outline of offsets around forward where a target would get a given score.
 * Helpers map distance and angle so that 1 means at the player or straight ahead, and the priority
 * strategies stack two such measures into the upper and lower halves of the score range.
 */
using Game;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using static SearchTarget.SearchTargetCalculator;

namespace SearchTarget
{

    public class SearchTargetCalculator
    {
        /// <summary>
        /// Targets nearer than 70% of the search range count as priority in the distance-first
        /// strategies; a range of 10 gives 7.
        /// </summary>
        private static float PlayerSearchDistancePriorityRate = 0.7f;
        [System.Serializable]
        public enum SearchTargetStrategyType
        {
            OnlyDistance,
            OnlyAngle,
            CompositeScore,
            DistanceThenAngle,
            DistanceThenComposite,
            AngleThenDistance,
            AngleThenComposite
        }
        /// <summary>
        /// Inputs for scoring one player-target pair; the weights and priority thresholds are the
        /// same for every target in a search.
        /// </summary>
        public struct CalculateVariables
        {
            public IReadOnlyQuabetroVector3 PlayerPosition;
            public IReadOnlyQuabetroVector3 PlayerForward;
            public IReadOnlyQuabetroVector3 TargetPosition;
            public float MaxDistance;
            public float DistanceWeight;
            public float AngleWeight;
            public float PriorityDistance;
            public float PriorityAngle;
        }
        /// <summary>
        /// Points at one of the instances held in strategyDic, so switching strategy creates
        /// nothing new.
        /// </summary>
        private SearchTargetStrategy strategy_;
        public SearchTargetCalculator(SearchTargetStrategyType strategy)
        {
            // strategyDic is set by a field initializer, which runs before this body, so the
            // lookup already has its entries. An enum value missing from it throws
            // KeyNotFoundException.
            SetStrategy(strategy);
        }
        public void SetStrategy(SearchTargetStrategyType strategy) { SetStrategy(strategyDic[strategy]); }

        private void SetStrategy(SearchTargetStrategy strategy)
        {
            this.strategy_ = strategy;

        }

#region 探索
        /// <summary>
        /// Scores each target id against the figure's position and forward, and returns the id with
        /// the highest score, or -1.
        /// </summary>
        public int getHighestScoreTargetId(IEnumerable<int> targetIds, IReadOnlyFigureModel figure,float searchRange)
        {
            int highScoreTargetId = -1;
            // Starting at 0 means only strictly positive scores can win. With no targets, or none
            // scoring above 0, the result stays -1, and on ties the earlier id is kept.
            float highestScore = 0;
            
            IReadOnlyQuabetroVector3 playerPosition = figure.Position;
            IReadOnlyQuabetroVector3 playerForward = figure.Forward;

            float maxDistance = searchRange;
            float distanceWeight = G.LockTargetConfig.DistanceWeight;
            float angleWeight = G.LockTargetConfig.AngleWeight;
           
            // priorityDistance and priorityAngle are read only by the priority strategies.
            float priorityDistance = maxDistance * PlayerSearchDistancePriorityRate;

            // In degrees; the angle-first strategies compare it with Direction.GetAngle.
            float priorityAngle = 30;
            if (SearchTargetDebug.IsUseSearchDebugParameter)
            {
                //! for Debug
                SearchTargetDebug searchTargetDebug = UnityEngine.Object.FindObjectOfType<SearchTargetDebug>();
                if (searchTargetDebug)
                {
                    distanceWeight = searchTargetDebug.DistanceWeight;
                    angleWeight = searchTargetDebug.AngleWeight;
                    priorityDistance = searchTargetDebug.PriorityDistance;
                    priorityAngle = searchTargetDebug.PriorityAngle;
                    // This replaces the calculator's strategy for all later calls as well, not
                    // only for this search.
                    SetStrategy(searchTargetDebug.calculateStrategy);
                }
            }


            foreach (var id in targetIds)
            {
                // Each target's position is read from the game field by its id.
                var distanceValue = Quabetro.Middleware.GameMaster.ReadField.GetFigure(id).Position;
            
                

                CalculateVariables cV= new CalculateVariables() { PlayerPosition = playerPosition, PlayerForward = playerForward,TargetPosition = distanceValue, MaxDistance = maxDistance, DistanceWeight = distanceWeight, AngleWeight = angleWeight , PriorityDistance = priorityDistance, PriorityAngle = priorityAngle };
                float currentScore = CalculateScore(cV);

                if (currentScore > highestScore)
                {
                    highestScore = currentScore;
                    highScoreTargetId = id;
                }
            }

            return highScoreTargetId;
         
        }

        public float CalculateScore(CalculateVariables calculateData)
        {
            return strategy_.GetScore(calculateData);
        }
        /// <summary>
        /// Returns the outline of offsets around the player at which a target would get the given
        /// score, as worked out by the current strategy.
        /// </summary>
        public List<QuabetroVector3> getVerticesByScore(float score, float unitDistance, CalculateVariables calculateData)
        {
            return strategy_.GetVerticesByScore(score, unitDistance, calculateData);
        }
        #endregion
        private Dictionary<SearchTargetStrategyType, SearchTargetStrategy> strategyDic = new Dictionary<SearchTargetStrategyType, SearchTargetStrategy>
            {
                { SearchTargetStrategyType.OnlyDistance, new OnlyDistanceStrategy()},
                { SearchTargetStrategyType.OnlyAngle, new OnlyAngleStrategy()},
                { SearchTargetStrategyType.CompositeScore, new CompositeScoreStrategy()},
                { SearchTargetStrategyType.DistanceThenAngle, new DistanceThenAngleStrategy()},
                { SearchTargetStrategyType.DistanceThenComposite, new DistanceThenCompositeStrategy()},
                { SearchTargetStrategyType.AngleThenDistance, new AngleThenDistanceStrategy()},
                { SearchTargetStrategyType.AngleThenComposite, new AngleThenCompositeStrategy()}
            };

    }

    /// <summary>
    /// Base for the scoring strategies: each one maps a player-target pair to a score and can
    /// invert a score into a ring of vertices.
    /// </summary>
    abstract class SearchTargetStrategy
    {
        public abstract float GetScore(CalculateVariables variables);
        public abstract List<QuabetroVector3> GetVerticesByScore(float score, float unitDistance, CalculateVariables variables);
        /// <summary>
        /// Gives 12 vertices around a circle of radius 1. circleVerticesLengthDistance_ is an arc
        /// length of 2π/12, about 0.524, which the methods below turn into a step of 30 divided by
        /// the radius in degrees, such as 3 degrees at radius 10.
        /// </summary>
        protected int unitRadiusCircleVerticesCount_ = 12;
        protected float circleVerticesLengthDistance_ => (float)((2 * Math.PI) / unitRadiusCircleVerticesCount_);
        protected float D2R = (0.5f) * ((float)Math.PI / 180f);

        protected float getNormalizedDistanceValue(float maxDistance, IReadOnlyQuabetroVector3 playerPosition, IReadOnlyQuabetroVector3 targetPosition)
        {
            // The square root shows that Distance is taken as a squared length here; the priority
            // strategies likewise compare it with PriorityDistance squared.
            float playerToTargetDistance =(float)Math.Sqrt(playerPosition.Distance(targetPosition));
            return getNormalizedDistanceValue(maxDistance, playerToTargetDistance);
        }
        protected float getNormalizedDistanceValue(float maxDistance, float distance)
        {
            // Maps 0 to 1 and maxDistance to 0, and goes negative beyond it; with maxDistance 10,
            // a distance of 3 gives 0.7.
            float normalizedDistanceValue = ((distance - 0) / (maxDistance - 0));
            normalizedDistanceValue = 1 - normalizedDistanceValue;
            return normalizedDistanceValue;

        }
        protected float getDistanceByNormalizedDistance(float maxDistance, float normalizedDistanceValue)
        {
            // Inverse of the mapping above: 0.7 with maxDistance 10 gives back 3.
            float distance = 1 - normalizedDistanceValue;
            return distance * maxDistance; ;
        }



        protected float getNormalizedAngleValue(IReadOnlyQuabetroVector3 playerPosition, IReadOnlyQuabetroVector3 playerForward, IReadOnlyQuabetroVector3 targetPosition)
        {
            const float maxDegree = 180;
            float childDegree = Direction.GetAngle(playerPosition, playerForward, targetPosition);
            float normalizedDegreeValue = (childDegree / maxDegree);

            // An angle of 0 maps to 1 and 180 degrees maps to 0; 45 degrees gives 0.75.
            normalizedDegreeValue = 1 - normalizedDegreeValue;
            return normalizedDegreeValue;
        }
        protected float getAngleByNormalizedAngle(float normailzedDegreeValue)
        {
            const float maxDegree = 180;
            // Inverse of the angle mapping: 0.75 gives 45 degrees, and values above 1 give
            // negative angles.
            float degree = 1 - normailzedDegreeValue;
            return degree * maxDegree;
        }
        /// <summary>
        /// Returns the point at distance along forward, rotated by +degree and by -degree about the
        /// up axis. The points are offsets, not moved to the player's position, and they coincide
        /// when degree is 0.
        /// </summary>
        protected KeyValuePair<QuabetroVector3, QuabetroVector3> GetPairVertices(float degree, float distance, IReadOnlyQuabetroVector3 forward)
        {
            // 円柱ギズモを表示する頂点の計算
            QuabetroVector3 a = forward.Normalized * distance;
            QuabetroVector3 right = QuabetroQuaternion.AngleAxis(degree, QuabetroVector3.Up) * a;
            QuabetroVector3 left = QuabetroQuaternion.AngleAxis(-degree, QuabetroVector3.Up) * a;
            return new KeyValuePair<QuabetroVector3, QuabetroVector3>(right, left);
        }

    }

    class CompositeScoreStrategy : SearchTargetStrategy
    {
        public override float GetScore(CalculateVariables variables)
        {
            // A weighted sum of both normalized values; with both weights 1, a target at half
            // range and 45 degrees off scores 0.5 + 0.75 = 1.25.
            var distanceValue = getNormalizedDistanceValue(variables.MaxDistance, variables.PlayerPosition, variables.TargetPosition) * variables.DistanceWeight;
            var angleValue = getNormalizedAngleValue(variables.PlayerPosition, variables.PlayerForward, variables.TargetPosition) * variables.AngleWeight;

            return distanceValue + angleValue;
        }
        /// <summary>
        /// Walks rings from unitDistance up to MaxDistance. On each ring it finds the angle at
        /// which the composite score equals score, and collects the +angle and -angle vertices
        /// separately.
        /// </summary>
        public override List<QuabetroVector3> GetVerticesByScore(float score, float unitDistance, CalculateVariables variables)
        {
            var results = new List<QuabetroVector3>();
            var reverseResults = new List<QuabetroVector3>();

            bool isAdditionNearFieldFlag = true;
            float nearFieldLastDegree = 0;

            // The degree step that spans one arc of circleVerticesLengthDistance_ at MaxDistance,
            // for example 3 degrees when MaxDistance is 10.
            float unitRadiusSearchDegree = (float)(circleVerticesLengthDistance_ * 360 / (2 * Math.PI * variables.MaxDistance));
            for (float distance = unitDistance; distance <= variables.MaxDistance; distance += unitDistance)
            {
                var currentDegree = getDegree(score, distance, variables);
                // Ends up holding the last ring's value, which is where the far-arc fill below
                // starts.
                nearFieldLastDegree = currentDegree - unitRadiusSearchDegree;
                // A ring whose angle is about 0 means the contour already meets the forward axis,
                // so the far-arc fill is skipped.
                if (Math.Abs(currentDegree) < 0.001f) isAdditionNearFieldFlag = false;
                // A negative angle means no direction on this ring reaches the score, so the ring
                // adds nothing.
                if (currentDegree < 0) continue;
                var pairVertex = GetPairVertices(currentDegree, distance, variables.PlayerForward);
                results.Add(pairVertex.Key);
                // At angle 0 both vertices coincide, so only one is kept.
                if (!QuabetroVector3.Equal(pairVertex.Key, pairVertex.Value))
                {
                    reverseResults.Add(pairVertex.Value);
                }
            }
            // Fills the arc at MaxDistance from the last ring's angle, less one step, down to the
            // forward direction in steps of unitRadiusSearchDegree.
            if (isAdditionNearFieldFlag)
            {
                // 最近傍までの内部にも配置
                for (float degree = nearFieldLastDegree; degree >= 0; degree -= unitRadiusSearchDegree)
                {
                    var pairVertex = GetPairVertices(degree, variables.MaxDistance, variables.PlayerForward);
                    results.Add(pairVertex.Key);
                    if (!QuabetroVector3.Equal(pairVertex.Key, pairVertex.Value))
                    {
                        reverseResults.Add(pairVertex.Value);
                    }
                }
            }

            // Appending the -angle vertices backwards and then reversing the whole list gives one
            // continuous outline: out along the -angle side, across the far arc through forward,
            // and back in along the +angle side.
            for (int i = reverseResults.Count - 1; i >= 0; i--)
            {
                results.Add(reverseResults[i]);
            }
            results.Reverse();
            return results;
        }
        protected float getDegree(float score, float distance, CalculateVariables variables)
        {
            // Solves the composite formula for the angle. With score 1.25, both weights 1,
            // MaxDistance 10 and distance 5, the remaining 0.75 is the normalized angle, which
            // gives 45 degrees.
            float remainingScore = score - getNormalizedDistanceValue(variables.MaxDistance, distance) * variables.DistanceWeight;
            var angleScoreValue = remainingScore / variables.AngleWeight;
            return getAngleByNormalizedAngle(angleScoreValue);
        }
    }
    class OnlyDistanceStrategy : SearchTargetStrategy
    {
        public override float GetScore(CalculateVariables variables)
        {
            // The score is 1 at the player and falls to 0 at MaxDistance.
            return getNormalizedDistanceValue(variables.MaxDistance, variables.PlayerPosition, variables.TargetPosition);
        }

        public override List<QuabetroVector3> GetVerticesByScore(float score, float unitDistance, CalculateVariables variables)
        {
            var results = new List<QuabetroVector3>();
            var reverseResults = new List<QuabetroVector3>();
            // Only the first ring whose normalized distance is within 0.0001 of score is drawn; if
            // none matches, the result is empty.
            for (var distance = unitDistance; distance <= variables.MaxDistance; distance += unitDistance)
            {
                var currentDistanceValue = getNormalizedDistanceValue(variables.MaxDistance, distance);
                if (Math.Abs(currentDistanceValue - score) < 0.0001f)
                {
                    // The degree step that gives equal arcs on this ring: at distance 3 it is 10
                    // degrees, so 18 pairs cover the half circle.
                    float reverseDegree = (float)(circleVerticesLengthDistance_ * 360 / (2 * Math.PI * distance));
                    for (float degree = 0; degree < 180; degree += reverseDegree)
                    {
                        var pairVertex = GetPairVertices(degree, distance, variables.PlayerForward);
                        results.Add(pairVertex.Key); 
                        reverseResults.Add(pairVertex.Value);
                    }
                    break;
                }
            }
            // Adding the -angle vertices backwards closes the circle from one half into the other.
            for (int i = reverseResults.Count - 1; i >= 0; i--)
            {
                results.Add(reverseResults[i]);
            }
            return results;
        }
    }

    class OnlyAngleStrategy : SearchTargetStrategy
    {
        public override float GetScore(CalculateVariables variables)
        {
            // The score depends only on how far the target lies off the forward direction.
            return getNormalizedAngleValue(variables.PlayerPosition, variables.PlayerForward, variables.TargetPosition);
        }
        public override List<QuabetroVector3> GetVerticesByScore(float score, float unitDistance, CalculateVariables variables)
        {
            var results = new List<QuabetroVector3>();
            var reverseResults = new List<QuabetroVector3>();

            // The outline is a single arc at MaxDistance running from -degree to +degree.
            float distance = variables.MaxDistance;
            var degree = getAngleByNormalizedAngle(score);
            var pairVertex = GetPairVertices(degree, distance, variables.PlayerForward);

            results.Add(pairVertex.Key);
            if (!QuabetroVector3.Equal(pairVertex.Key, pairVertex.Value))
            {
                reverseResults.Add(pairVertex.Value);
            }
            // With score 0.75 and MaxDistance 10, the arc starts at 45 degrees and steps down by 3
            // degrees toward forward.
            float unitRadiusSearchDegree = (float)(circleVerticesLengthDistance_ * 360 / (2 * Math.PI * distance));
            // 最近傍までの内部にも配置
            for (float currentDegree = degree - unitRadiusSearchDegree; currentDegree >= 0; currentDegree -= unitRadiusSearchDegree)
            {
                pairVertex = GetPairVertices(currentDegree, variables.MaxDistance, variables.PlayerForward);
                results.Add(pairVertex.Key);
                if (!QuabetroVector3.Equal(pairVertex.Key, pairVertex.Value))
                {
                    reverseResults.Add(pairVertex.Value);
                }
            }    
            for (int i = reverseResults.Count - 1; i >= 0; i--)
            {
                results.Add(reverseResults[i]);
            }
            // After the reversal, the list runs along the arc from the -angle end through forward
            // to the +angle end.
            results.Reverse();
            return results;
        }
    }

    /// <summary>
    /// Splits the score range in two. Targets that pass the priority test score 0.5 plus half their
    /// first measure, and the rest score half their second measure, so with measures between 0 and
    /// 1 a priority target never ranks below any other.
    /// </summary>
    abstract class PriorityStrategy : SearchTargetStrategy
    {
        protected struct priorityCalculateParameter
        {
            public float BaseValue;
            public float Range;
        }
        private priorityCalculateParameter getPriorityParameter(bool isHight)
        {
            float baseValue = 0;
            float range = 0.5f;
            if (isHight) baseValue = 0.5f;
            return new priorityCalculateParameter()
            {
                BaseValue = baseValue,
                Range = range,
            };
        }

        protected abstract bool isGetHighPriorityScore(CalculateVariables variables);

        protected abstract float getHighPriorityScore(CalculateVariables variables);
        protected abstract float getLowPriorityScore(CalculateVariables variables);
        protected abstract List<QuabetroVector3> getHighPriorityResult(float score, float unitDistance, CalculateVariables variables);
        protected abstract List<QuabetroVector3> getLowPriorityResult(float score, float unitDistance, CalculateVariables variables);
        public override float GetScore(CalculateVariables variables)
        {
            var isHigh = isGetHighPriorityScore(variables);
            var priorityPrameter = getPriorityParameter(isHigh);
            var originalScore = isHigh ? getHighPriorityScore(variables) : getLowPriorityScore(variables);
            // For example, a priority target with measure 0.6 scores 0.8, and a non-priority one
            // with 0.6 scores 0.3.
            return originalScore * priorityPrameter.Range + priorityPrameter.BaseValue;
        }
        public override List<QuabetroVector3> GetVerticesByScore(float score, float unitDistance, CalculateVariables variables)
        {
            // Inverts GetScore: 0.8 becomes 0.6 on the priority side, and a score of exactly 0.5
            // is treated as non-priority.
            var isHigh = score > 0.5f;
            var priorityPrameter = getPriorityParameter(isHigh);
            var originalScore = (score - priorityPrameter.BaseValue) / priorityPrameter.Range;
            return isHigh ? getHighPriorityResult(originalScore, unitDistance, variables) : getLowPriorityResult(originalScore, unitDistance, variables) ;
        }
    }
    class DistanceThenAngleStrategy : PriorityStrategy
    {
        /// <summary>
        /// Priority when the squared distance is below PriorityDistance squared, that is, when the
        /// target is nearer than PriorityDistance.
        /// </summary>
        protected override bool isGetHighPriorityScore(CalculateVariables variables) => variables.PlayerPosition.Distance(variables.TargetPosition) < (variables.PriorityDistance * variables.PriorityDistance);
        protected override float getHighPriorityScore(CalculateVariables variables) => new OnlyDistanceStrategy().GetScore(variables);
        protected override float getLowPriorityScore(CalculateVariables variables) => new OnlyAngleStrategy().GetScore(variables);
        protected override List<QuabetroVector3> getHighPriorityResult(float score, float unitDistance, CalculateVariables variables) => new OnlyDistanceStrategy().GetVerticesByScore(score, unitDistance, variables);
        protected override List<QuabetroVector3> getLowPriorityResult(float score, float unitDistance, CalculateVariables variables) => new OnlyAngleStrategy().GetVerticesByScore(score, unitDistance, variables);
    }
    class DistanceThenCompositeStrategy : PriorityStrategy
    {
        protected override bool isGetHighPriorityScore(CalculateVariables variables) => variables.PlayerPosition.Distance(variables.TargetPosition) < (variables.PriorityDistance * variables.PriorityDistance);
        protected override float getHighPriorityScore(CalculateVariables variables) => new OnlyDistanceStrategy().GetScore(variables);
        /// <summary>
        /// Dividing by the summed weights brings the composite score back to the 0 to 1 scale that
        /// the priority split expects; the vertex method multiplies by the same sum before
        /// inverting.
        /// </summary>
        protected override float getLowPriorityScore(CalculateVariables variables) => new CompositeScoreStrategy().GetScore(variables) / (variables.DistanceWeight + variables.AngleWeight);
        protected override List<QuabetroVector3> getHighPriorityResult(float score, float unitDistance, CalculateVariables variables) => new OnlyDistanceStrategy().GetVerticesByScore(score, unitDistance, variables);
        protected override List<QuabetroVector3> getLowPriorityResult(float score, float unitDistance, CalculateVariables variables) => new CompositeScoreStrategy().GetVerticesByScore(score * (variables.DistanceWeight + variables.AngleWeight), unitDistance, variables);

    }

    class AngleThenDistanceStrategy : PriorityStrategy
    {
        /// <summary>
        /// Priority when the target lies less than PriorityAngle degrees off forward;
        /// getHighestScoreTargetId sets this to 30 unless debug values apply.
        /// </summary>
        protected override bool isGetHighPriorityScore(CalculateVariables variables) => Direction.GetAngle(variables.PlayerPosition,variables.PlayerForward, variables.TargetPosition) < variables.PriorityAngle ;
        protected override float getHighPriorityScore(CalculateVariables variables) => new OnlyAngleStrategy().GetScore(variables);
        protected override float getLowPriorityScore(CalculateVariables variables) => new OnlyDistanceStrategy().GetScore(variables);
        protected override List<QuabetroVector3> getHighPriorityResult(float score, float unitDistance, CalculateVariables variables) => new OnlyAngleStrategy().GetVerticesByScore(score, unitDistance , variables);
        protected override List<QuabetroVector3> getLowPriorityResult(float score, float unitDistance, CalculateVariables variables) => new OnlyDistanceStrategy().GetVerticesByScore(score, unitDistance, variables);
    }
    class AngleThenCompositeStrategy : PriorityStrategy
    {
        protected override bool isGetHighPriorityScore(CalculateVariables variables) => Direction.GetAngle(variables.PlayerPosition, variables.PlayerForward, variables.TargetPosition) < variables.PriorityAngle;
        protected override float getHighPriorityScore(CalculateVariables variables) => new OnlyAngleStrategy().GetScore(variables);
        /// <summary>
        /// The composite score is normalized by the summed weights, as in
        /// DistanceThenCompositeStrategy.
        /// </summary>
        protected override float getLowPriorityScore(CalculateVariables variables) => new CompositeScoreStrategy().GetScore(variables) / (variables.DistanceWeight + variables.AngleWeight);
        protected override List<QuabetroVector3> getHighPriorityResult(float score, float unitDistance, CalculateVariables variables) => new OnlyAngleStrategy().GetVerticesByScore(score, unitDistance, variables);
        protected override List<QuabetroVector3> getLowPriorityResult(float score, float unitDistance, CalculateVariables variables) => new CompositeScoreStrategy().GetVerticesByScore(score * (variables.DistanceWeight + variables.AngleWeight), unitDistance, variables);
    }
}
