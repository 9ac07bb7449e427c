/*
 * Manages which figure this one targets and ranks candidates for targeting by visibility,
 * distance, facing angle and a weighted score. The target id lives in TargetFigureId and its
 * lifetime in the tagged target gauge; UpdateTarget fills the gauge and ClearTarget empties it.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

  public sealed partial class FigureModel {
    #region プロパティ
    /// <summary>
    /// Gauge that runs down while targeting; Initialize makes it lose 1 per 60 frames only when
    /// more than one enemy is searched.
    /// </summary>
    public IReadOnlyPointGauge TargetGauge { get => targetGauge_; }
    private PointGauge targetGauge_ { get => GetPointGauge(PointGaugeType.TargetGauge); }

    //--ここだけProtobuf外
    public UniqueId TargetFigureId
    {
      get;
      private set;
    } = new UniqueId(UniqueId.DEFAULT_VALUE);

    IReadOnlyUniqueId IReadOnlyFigureModel.TargetFigureId => TargetFigureId;
    /// <summary>
    /// Looked up in the field on each access.
    /// </summary>
    public IReadOnlyFigureModel TargetFigure { get => Field.Instance.GetFigure(TargetFigureId.Value); }
    /// <summary>
    /// Targeting means the id holds a valid value.
    /// </summary>
    public bool IsTargeting { get => TargetFigureId.Valid; }
    /// <summary>
    /// Four-way direction of the target relative to facing; Center with no target.
    /// </summary>
    public Directions TargetDirection {
      get {
        if (IsTargeting) {
          var posDif = TargetFigure.Position - Position;
          return Direction.GetFourDirection(Forward, posDif);
        }
        return Directions.Center;
      }
    }
    /// <summary>
    /// True when any figure in the field targets this one.
    /// </summary>
    public bool IsTargetingMyself { get => Field.Instance.HasTargeted(Id); }
    /// <summary>
    /// The search range used depends on combat state.
    /// </summary>
    public bool IsCurrentTargetOutRange {
      get => IsTargeting && Position.WithoutDistance(TargetFigure.Position, SearchInfo.Range);
    }
    #endregion
    #region 操作
    /// <summary>
    /// Id match against the current target.
    /// </summary>
    public bool IsSameTargetFigureId(int figureId) => TargetFigureId.Match(figureId);

    /// <summary>
    /// Sets the target and refills its gauge. A player refuses targets beyond the clear distance.
    /// The gauge max depends on whether the target is the player, and a fixed target freezes the
    /// gauge so it never runs out.
    /// </summary>
    public bool UpdateTarget(int figureId, bool fixedTarget = false) {
      var figure = Field.Instance.GetFigure(figureId);
      // Only players have the distance limit.
      if (IsPlayer && Position.WithoutDistance(figure.Position, G.PlayerConfig.TargetClearDistance)) {
        return false;
      }

      // 敵がプレイヤーに対してターゲットする場合
      if (figure.IsPlayer) {
        // Targeting the player uses its own duration.
        targetGauge_.SetMax(Template.TargetDurationSecondsForPlayer);
      }
      else {
        targetGauge_.SetMax(Template.TargetDurationSeconds);
      }

      // Refilled on every retarget.
      targetGauge_.FullValue();
      if (fixedTarget) {
        targetGauge_.DenyValueControl();
      }
      else {
        targetGauge_.AllowValueControl();
      }

      // Set only after the gauge is ready.
      TargetFigureId.Set(figureId);
      Logger.Info($"{LogHeader} UpdateTarget. FigureId: {figureId}", "UpdateTarget");
      return true;
    }

    /// <summary>
    /// Empties the gauge and clears the id together.
    /// </summary>
    public void ClearTarget() {
      targetGauge_.EmptyValue();

      TargetFigureId.Clear();
    }

    /// <summary>
    /// 仕様的にターゲットする
    /// 対象範囲より外の場合は、ターゲットできない
    /// </summary>
    /// <returns>ターゲットを付けられるidを返す</returns>
    public IEnumerable<int> GetValidTargetIdList(IEnumerable<int> figureIds, float specificRange = -1) {
      // Keeps only ids visible in the around-search set.
      var _figureIds = figureIds.Where(id => {
        var underCondition = !IsVisibleFigureId(id);
        return !underCondition;
      });

      // A positive range replaces the search range.
      if (specificRange > 0) {
        return filterBySpecificDistance(_figureIds, specificRange);
      }

      // Default filtering uses the current search range.
      return FilterByNearDistance(_figureIds);
    }

    private IEnumerable<int> filterBySpecificDistance(IEnumerable<int> figureIds, float range) {
      return figureIds.Where(id => WithinDistanceByFigureId(id, range));
    }

    public IEnumerable<int> FilterByNearDistance(IEnumerable<int> figureIds) {
      return figureIds.Where(id => WithinDistanceByFigureId(id, SearchInfo.Range));
    }

    /// <summary>
    /// Closest first.
    /// </summary>
    public IEnumerable<int> SortByNearDistance(IEnumerable<int> figureIds) {
      return figureIds.OrderBy(id => Position.Distance(Field.Instance.GetFigure(id).Position));
    }

    /// <summary>
    /// Smallest angle from facing first.
    /// </summary>
    public IEnumerable<int> SortByNearAngle(IEnumerable<int> figureIds) {
      return figureIds.OrderBy(id => Direction.GetAngle(Position, Forward, Field.Instance.GetFigure(id).Position));
    }

    /// <summary>
    /// Drops figures at or beyond the limit, then sorts by angle.
    /// </summary>
    public IEnumerable<int> SortByNearAngle(IEnumerable<int> figureIds, float limitedAngle) {
      var idToAngle = new Dictionary<int, float>();
      foreach (var id in figureIds) {
        var angle = Direction.GetAngle(Position, Forward, Field.Instance.GetFigure(id).Position);
        if (angle < limitedAngle) {
          idToAngle.Add(id, angle);
        }
      }
      return idToAngle.OrderBy(item => item.Value).Select(item => item.Key);
    }

    /// <summary>
    /// Uses a world direction, not this figure's facing: candidates within 90 degrees of world
    /// forward rotated by direction, ordered by distance, nearest first unless reversed.
    /// </summary>
    public IEnumerable<int> GetFiguresInDirectionRange(IEnumerable<int> figureIds, Directions direction, bool isDistanceIncreasing = true) {
      var idToAngle = new Dictionary<int, float>();
      var limitedAngle = 90f;
      var originForward = Direction.GetVector3ByRotateDirection(QuabetroVector3.Forward, direction);
      Logger.Info($"Search form id: {Id} dir : {originForward}", "UpdateTarget");
      foreach (var id in figureIds.Where(i => !IsSameFigureId(i))) {
        var angle = Direction.GetAngle(Position, originForward, Field.Instance.GetFigure(id).Position);
        if (angle < limitedAngle) {
          idToAngle.Add(id, angle);
          Logger.Info($"FigureId: {id} angle {angle} valid", "UpdateTarget");
          continue;
        }
        Logger.Info($"FigureId: {id} angle {angle} not valid", "UpdateTarget");
      }
      IEnumerable<int> result;
      // Closest first unless isDistanceIncreasing is false.
      if (isDistanceIncreasing) {
        result = idToAngle.OrderBy(item => Position.Distance(Field.Instance.GetFigure(item.Key).Position)).Select(item => item.Key);
      }
      else {
        result = idToAngle.OrderByDescending(item => Position.Distance(Field.Instance.GetFigure(item.Key).Position)).Select(item => item.Key);
      }

      return result;
    }
    /// <summary>
    /// 距離と前方向からのベクトルから得られた要素を基に点数を算出し降順に並び変える
    /// </summary>
    public IEnumerable<int> SortByDistanceAndAngle(IEnumerable<int> figureIds) {
      // Scores are logged, then recomputed for sorting.
      foreach (var id in figureIds) {
        var score = getTargetScore(id);
        Logger.Info($"FigureId: {id} score: {score}", "UpdateTarget");
      }

      // Highest combined score first.
      return figureIds.OrderByDescending(id => getTargetScore(id));
    }

    /// <summary>
    /// Weighted sum of distance and angle scores: distance 5 in range 20 and angle 45 both give
    /// 0.75, so weights 0.6 and 0.4 give 0.75.
    /// </summary>
    private float getTargetScore(int figureId) {
      var distanceWeight = G.LockTargetConfig.DistanceWeight;
      var angleWeight = G.LockTargetConfig.AngleWeight;
      return getDistanceScore(figureId) * distanceWeight + getAngleScore(figureId) * angleWeight;
    }

    private float getDistanceScore(int figureId) {
      // Distance's result is divided by the search range.
      var distance = Position.Distance(Field.Instance.GetFigure(figureId).Position);
      // Figures beyond the search range score below 0.
      var distanceRate = distance / SearchInfo.Range;
      return 1f - distanceRate;
    }

    /// <summary>
    /// 0 degrees scores 1 and 180 degrees scores 0.
    /// </summary>
    private float getAngleScore(int figureId) {
      var maxAngle = 180f;
      var angle = Direction.GetAngle(Position, Forward, Field.Instance.GetFigure(figureId).Position);
      var angleRate = angle / maxAngle;
      return 1f - angleRate;
    }

    /// <summary>
    /// True when a searched enemy of the given type targets this figure, stands within 11 units and
    /// can act.
    /// </summary>
    public bool HasTargetYourselfWithNearFigure(FigureType figureType = Game.FigureType.Monster)
    {
      foreach (var id in SearchedEnemyFigureIds)
      {
        var figure = Field.Instance.GetFigure(id);
        var underCondition = figure.IsSameTargetFigureId(Id);
        // Distance is measured from the enemy to this figure.
        underCondition &= figure.WithinDistance(Position, 11);
        underCondition &= figure.CanAction;
        underCondition &= figure.ContainsFigureType(figureType);
        if (underCondition)
        {
          return true;
        }
      }
      return false;
    }
    #endregion
  }
}
