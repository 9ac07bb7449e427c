/*
 * Tracks a figure's movement: input velocity, position and facing updates, ground contact and fall
 * height, fall damage, distance and angle checks, and whether it may move. UpdatePosition records
 * the highest airborne point in fallPosition_, and UpdateOnGround reads it on landing to size the
 * fall and then clears it.
 */
namespace Game
{
    using System;

  public sealed partial class FigureModel {
    #region プロパティ
    /// <summary>
    /// Velocity only counts while movement is allowed.
    /// </summary>
    public bool IsMoving { get => CanMoving && !moveVelocity_.IsZero; }
    public bool IsMovingByBeforeFrame { get; private set; }
    /// <summary>
    /// The move speed multiplier marks running above 1 and full running above 2.
    /// </summary>
    public bool IsRunMove { get => changeParams_.MoveSpeed.Value > 1; }
    public bool IsFullRunMove { get => changeParams_.MoveSpeed.Value > 2; }
    /// <summary>
    /// Levitation counts as grounded even when the last ground report said otherwise.
    /// </summary>
    public bool OnGround { get => onGround_ ||Status.Levitation; }
    IReadOnlyQuabetroVector3 IReadOnlyFigureModel.LastOnGroundPosition { get => LastOnGroundPosition; }
    IReadOnlyQuabetroVector3 IReadOnlyFigureModel.StartPosition { get => StartPosition; }
    IReadOnlyQuabetroVector3 IReadOnlyFigureModel.Position { get => Position; }
    IReadOnlyQuabetroVector3 IReadOnlyFigureModel.Forward { get => Forward; }
    IReadOnlyQuabetroVector3 IReadOnlyFigureModel.ForceFacePosWhenWalk { get => ForceFacePosWhenWalk; }
    public IReadOnlyQuabetroVector3 MoveVelocity { get => moveVelocity_; }
    public float AnalogMoveSpeed { get; private set; }
    /// <summary>
    /// Template walk speed times the move speed multiplier.
    /// </summary>
    public float MoveSpeed { get => Template.WalkSpeed * changeParams_.MoveSpeed.Value; }
    /// <summary>
    /// With no velocity it reports facing against world forward; otherwise the pad direction of the
    /// velocity.
    /// </summary>
    public Directions MoveDirection {
      get {
        if (MoveVelocity.IsZero) {
          return Direction.GetDirection(QuabetroVector3.Forward, Forward);
        }
        else {
          return Direction.PadToDirection(MoveVelocity.X, MoveVelocity.Z);
        }
      }
    }
    #endregion
    #region プロパティ
    //---ここだけProtobuf外-----
    public QuabetroVector3 StartPosition
    {
      get;
      private set;
    } = new QuabetroVector3();

    public QuabetroVector3 Position
    {
      get;
      private set;
    } = new QuabetroVector3();

    public QuabetroVector3 Forward
    {
      get;
      private set;
    } = new QuabetroVector3();

    public QuabetroVector3 ForceFacePosWhenWalk
    {
      get;
      private set;
    } = new QuabetroVector3();

    /// <summary>
    /// Plan name set by UpdatePlanGauge; findReactionSkill prefixes reaction keys with it.
    /// </summary>
    public string CurrentPlan {
      get;
      private set;
    } = string.Empty;



    #endregion
    #region プロパティ（保存しない）
    /// <summary>
    /// Last input velocity; runtime only, not serialized.
    /// </summary>
    private QuabetroVector3 moveVelocity_ = new QuabetroVector3();
    /// <summary>
    /// Raw ground flag from UpdateOnGround; OnGround also honors levitation.
    /// </summary>
    private bool onGround_ = true;
    /// <summary>
    /// Highest point of the current fall; a Y of 0 counts as unset.
    /// </summary>
    private QuabetroVector3 fallPosition_ = new QuabetroVector3();
    #endregion
    #region 移動操作
    /// <summary>
    /// Updated on each grounded position report.
    /// </summary>
    public QuabetroVector3 LastOnGroundPosition = new QuabetroVector3();
    /// <summary>
    /// Sets both current and start position; OutsideTerritory measures from the start.
    /// </summary>
    public void SetStartPosition(QuabetroVector3 position) {
      Position.Set(position);
      StartPosition.Set(position);
    }

    /// <summary>
    /// Analog input is capped at 1. Running always uses full speed; otherwise speed doubles analog
    /// input and caps at 1, so 0.3 moves at 0.6 and 0.5 or more at full speed.
    /// </summary>
    public void UpdateVelocity(float x, float z, float value) {
      AnalogMoveSpeed = Math.Min(1, value);
      var speedRate = IsRunMove ? 1 : Math.Clamp(AnalogMoveSpeed * 2, 0f, 1f);
      moveVelocity_.Set(x * speedRate, 0, z * speedRate);
    }

    public void ClearVelocity() => moveVelocity_.Reset();

    /// <summary>
    /// Stores position and facing, then records the last ground point or the airborne high point
    /// for fall height.
    /// </summary>
    public void UpdatePosition(float x, float y, float z, float fx, float fy, float fz) {
      Position.Set(x, y, z);
      Forward.Set(fx, fy, fz);

      // Grounded reports keep LastOnGroundPosition current.
      if (OnGround) {
        LastOnGroundPosition.Set(x, y, z);
      }
      // 落下時では、最初の記録もする+上方向に動いたら更新する
      else if (fallPosition_.Y == 0 || y > fallPosition_.Y) {
        // Only the first airborne report and higher ones are recorded, so the stored point is the
        // peak of the fall.
        fallPosition_.Set(x, y, z);
      }
    }

    public void ResetFallPosition() {
      fallPosition_.Reset();
    }

    /// <summary>
    /// Applies a ground report and says whether ground contact changed and whether this is a
    /// landing.
    /// </summary>
    public UpdateOnGroundResult UpdateOnGround(bool onGround)
    {
      // Levitation reports grounded and leaves onGround_ and the fall record untouched.
      if(Status.Levitation)
      {
        return new UpdateOnGroundResult()
        {
          IsOnGroundChanged = false,
          OnGround = true,
          IsLanding = false,
        };
      }

      // Compared with OnGround before onGround_ is updated below.
      var isOnGroundChanged = OnGround != onGround;
      var result = new UpdateOnGroundResult()
      {
        IsOnGroundChanged = isOnGroundChanged,
        OnGround = onGround,
        IsLanding = onGround && !OnGround,
      };
      // A landing is an air-to-ground change.
      if (result.IsLanding) {
        // Fall height is the recorded peak minus the landing height: from 12 to 2 gives 10,
        // bucketed against the high, middle and low thresholds in that order.
        result.FallHeight = fallPosition_.Y - Position.Y;
        if (result.FallHeight > G.ActionConfig.FallHeightForHigh) {
          result.FallHeightType = FallHeightType.High;
        }
        else if (result.FallHeight > G.ActionConfig.FallHeightForMiddle) {
          result.FallHeightType = FallHeightType.Middle;
        }
        else if (result.FallHeight > G.ActionConfig.FallHeightForLow) {
          result.FallHeightType = FallHeightType.Low;
        }
        // Cleared so the next fall starts a new record.
        fallPosition_.Reset();
      }
      // Stored last, so the comparisons above saw the previous state.
      onGround_ = onGround;
      return result;
    }

    /// <summary>
    /// Fixed fall damage = ceil(maximum health * height * per-height rate): 400, 10 and 0.02 give
    /// 80.
    /// </summary>
    public AttackInfo CalcFallDamageAttackInfo(float fallHeight) {
      var rate = fallHeight * G.ActionConfig.HealthDamagePerFallHeight;
      return new AttackInfo() {
        Params = new AttackInfo.AttackParams { FixedDamage = GameMath.CeilingToPositive(healthGauge_.MaxValue * rate) },
      };
    }
    #endregion
    #region 位置情報（PlayModel変更予定）
    public bool WithinDistance(IReadOnlyQuabetroVector3 pos, float distance) => Position.WithinDistance(pos, distance);
    public bool WithinDistanceByFigureId(int figureId, float distance) => WithinDistance(Field.Instance.GetFigure(figureId).Position, distance);
    public bool WithoutDistance(IReadOnlyQuabetroVector3 pos, float distance) => Position.WithoutDistance(pos, distance);
    public bool WithoutDistanceByFigureId(int figureId, float distance) => WithoutDistance(Field.Instance.GetFigure(figureId).Position, distance);
    /// <summary>
    /// Angle from facing to the point, inclusive of the limit.
    /// </summary>
    public bool WithinAngle(IReadOnlyQuabetroVector3 pos, float angle) => Direction.GetAngle(Position, Forward, pos) <= angle;
    #endregion
    #region 移動制御
    /// <summary>
    /// False when any blocker holds: DenyMove, a performance, not grounded, dead, or in hitback.
    /// Otherwise movement waits until action recovery has elapsed.
    /// </summary>
    public bool CanMoving {
      get {
        var current = false;
        current |= Status.HasStatusEffectActive(StatusAttributeType.DenyMove);
        current |= IsInPerformance;
        current |= !OnGround;
        current |= IsDeath;
        current |= IsHitback;
        if (current) {
          return false;
        }

        // Also true when no recovery has been recorded.
        return hasElapsed(FrameRecordType.ActionRecovery);
      }
    }
    #endregion
  }
}
