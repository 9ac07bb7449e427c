/*
 * Moves the figure sideways around a center point placed on the line through a target, or through
 * its spawn position, until it has swept about ObserveAngle degrees, touches a wall, or can no
 * longer move. OnStart fixes the center and the end point once. OnFixedUpdate then steers along
 * the circle's tangent every physics step, through a Start, Move and End state machine whose fades
 * share the blackboard timer "ObserveLerp". OnUpdate only reports Success once observeDone_ is
 * set. OnEnd undoes the rotation, facing and blackboard flags that OnStart set.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using System;

namespace Quabetro.BehaviorDesigner
{
    [TaskCategory("Quabetro/Move")]
    [TaskDescription("様子を見る行動、指定時間までランダムで向左や向右に移動する。\nsuccess: 時間が経過した.\nrunning: 移動中.\n")]
    [TaskName("環形様子見")]
    [TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/ObserveIcon.png")]
    public class ObserveRingAction : ActionBase
    {
        /// <summary> なにに近づくか </summary>
        [Header("なにに近づくか")]
        public Targets Target;

        /// <summary>
        /// Pushes the center past the target, away from the figure; a negative value pulls it back
        /// toward the figure.
        /// </summary>
        [Header("中心偏移(遠近)")]
        public float CenterFarOffset = 0;

        /// <summary> 壁判定をチェックする距離 </summary>
        [Header("壁を検査する長さ")]
        public float WallCheckDis = 1f;

        [Header("時計回りと反時計回り")]
        public ClockWireDirs ClockWireDir;

        [Header("移動スピードのブースト")]
        public float SpeedBoost = 1;

        [Header("移動角度")]
        public float ObserveAngle;

        /// <summary> どの角度以下は届け </summary>
        [Header("どの角度以下は届け")]
        public float ArrivedAngle;

        [Header("開始のフェードフレーム")]
        public int StartFadeFrame = 15;

        [Header("終了のフェードフレーム")]
        public int EndFadeFrame = 15;

        [Header("移動方向に向くか？")]
        public bool IsFaceToward = false;

        /// <summary>
        /// Fade-in, circling and fade-out phase; init sets it and start() and arriveCheck() advance
        /// it.
        /// </summary>
        States state_ = States.Start;

        Vector3 centerPos_ = Vector3.zero;
        Vector3 endNode_ = Vector3.zero;
        bool observeDone_ = false;

        /// <summary>
        /// When true, arriveCheck and hitWallCheck draw debug rays on every Move step.
        /// </summary>
        bool debugShowRay = true;

        /// <summary> 最大移動速度 </summary>
        float maxSpeed_;

        public override void OnStart()
        {
            // These flags stay set for the whole observe and are reset in OnEnd.
            blackBoard_.IsTargetInChangeableMoving = true;
            observeDone_ = false;
            figureAi_.MoveController.EnableRotation = false;
            init();
        }

        void init()
        {
            // 基準位置を計算
            var targetPos = getTargetPos();
            var centorLine = targetPos - transform.position;
            // Example: the figure is at (0,0,0), the target at (0,0,5) and CenterFarOffset is 2,
            // so the center is (0,0,7).
            centerPos_ = targetPos + centorLine.normalized * CenterFarOffset;
            // Passes the target's X and Z in Quabetro coordinates; OnEnd clears this with (0,0).
            figureViewModel_.UpdateForceFacePosWhenWalk(targetPos.ToQuabetro().X, targetPos.ToQuabetro().Z);

            // 右回転か左回転か
            var isRight = ClockWireDir switch
            {
                ClockWireDirs.Clockwise => 1,
                ClockWireDirs.Counterclockwise => -1,
                _ => 0,
            };

            // 移動の中心 - キャラ から n. * 回転(角度(n), 90度(回転方向)) -> 到達終点
            var start = transform.position - centerPos_;
            // End point is the current radius vector rotated by ObserveAngle about Y; for
            // Counterclockwise the angle is negated before rotating.
            endNode_ = centerPos_ + Quaternion.Euler(0, ObserveAngle * isRight, 0) * start;

            // With StartFadeFrame 0 the timer is not set and circling starts at full speed.
            if (StartFadeFrame > 0)
            {
                blackBoard_.Timer.SetFrame("ObserveLerp", StartFadeFrame);
                state_ = States.Start;
            }
            else state_ = States.Move;
        }

        public override TaskStatus OnUpdate()
        {
            return observeDone_ ? TaskStatus.Success : TaskStatus.Running;
        }

        public override void OnFixedUpdate()
        {
            // This check must come before getMoveDir, whose switch has no arm for None and would
            // throw for it.
            if (!figureData_.CanMoving || ClockWireDir == ClockWireDirs.None)
            {
                observeDone_ = true;
                return;
            }
            var dir = getMoveDir();
            // speedRate scales the raw tangent and moveSpeedRate the normalized one, and both go
            // to UpdateVelocity. maxSpeed_ is 2 when SpeedBoost is above 1, else 1. Example:
            // SpeedBoost 1.5 gives the pair (1.5, 2) during Move.
            var speedRate = 1f;
            var moveSpeedRate = 1f;
            
            // 実際の移動速度をセットする
            maxSpeed_ = SpeedBoost > 1 ? 2 : 1;

            switch (state_)
            {
                // Ramps both rates up from 0 over StartFadeFrame frames.
                case States.Start:
                    (speedRate, moveSpeedRate) = start();
                    break;
                // Full rates; either check below may switch to End or finish the task.
                case States.Move:
                    (speedRate, moveSpeedRate) = (SpeedBoost, maxSpeed_);
                    arriveCheck();
                    hitWallCheck();
                    break;
                case States.End:
                    (speedRate, moveSpeedRate) = end();
                    break;
            }

            // Faces either the way it moves or the center. Zeroing y keeps the turn horizontal.
            var facingDir = IsFaceToward ? dir : centerPos_ - transform.position;
            facingDir.y = 0;
            var maxFaceAngle = figure_.Template.TurnAroundDegree;
            // Each step the turn is limited to the template's TurnAroundDegree.
            var facingDirQua = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(facingDir), maxFaceAngle);
            transform.rotation = facingDirQua;

            // 最大速度保証する
            figureAi_.MoveController.UpdateVelocity(dir * speedRate, dir.normalized * moveSpeedRate);

        }

        /// <summary>
        /// Returns the tangent: the unit vector to the center, turned 90° about Y and negated for
        /// Clockwise. Example: with the center straight ahead at (0,0,1), the rotation gives
        /// (1,0,0), so Clockwise moves along (-1,0,0).
        /// </summary>
        private Vector3 getMoveDir()
        {
            var clockWire = ClockWireDir switch
            {
                ClockWireDirs.Clockwise => -1,
                ClockWireDirs.Counterclockwise => 1,
            };
            var start = centerPos_ - transform.position;
            return Quaternion.Euler(0, 90, 0) * start.normalized * clockWire;
        }

        /// <summary> スタートステート </summary>
        (float, float) start()
        {
            // Mathf.Lerp clamps progress to 0..1, so the rates never overshoot their targets.
            float speedRate = Mathf.Lerp(0f, SpeedBoost, blackBoard_.Timer["ObserveLerp"].FrameProgress);
            float moveSpeedRate = Mathf.Lerp(0f, maxSpeed_, blackBoard_.Timer["ObserveLerp"].FrameProgress);
            if (blackBoard_.Timer.IsEndFrame("ObserveLerp"))
            {
                state_ = States.Move;
            }
            return (speedRate, moveSpeedRate);
        }

        /// <summary> エンドステート </summary>
        (float, float) end()
        {
            // Fades from full rates down to 0 on the same timer key, which arriveCheck set again
            // to EndFadeFrame.
            float speedRate = Mathf.Lerp(SpeedBoost, 0f, blackBoard_.Timer["ObserveLerp"].FrameProgress);
            float moveSpeedRate = Mathf.Lerp(maxSpeed_, 0f, blackBoard_.Timer["ObserveLerp"].FrameProgress);
            if (blackBoard_.Timer.IsEndFrame("ObserveLerp"))
            {
                observeDone_ = true;
            }
            return (speedRate, moveSpeedRate);

        }

        /// <summary> 目標位置チェック </summary>
        private void arriveCheck()
        {
            // Compares the current radius with the end radius. Vector3.Angle is unsigned, so the
            // figure counts as arrived whichever side of the end it is on. Example: ObserveAngle
            // 90 and ArrivedAngle 5 stop it within 5° of the end radius.
            var start = transform.position - centerPos_;
            var end = endNode_ - centerPos_;
            var angle = Mathf.Abs(Vector3.Angle(end, start));
            if (angle <= ArrivedAngle)
            {
                // With EndFadeFrame 0 the task stops at once, without a fade-out.
                if (EndFadeFrame > 0)
                {
                    blackBoard_.Timer.SetFrame("ObserveLerp", EndFadeFrame);
                    state_ = States.End;
                }
                else observeDone_ = true;
            }

            if (debugShowRay)
            {
                UnityEngine.Debug.DrawRay(centerPos_, end, Color.red);
                UnityEngine.Debug.DrawRay(centerPos_, start, Color.cyan);
                UnityEngine.Debug.DrawRay(transform.position, transform.right * WallCheckDis, Color.yellow);
                UnityEngine.Debug.DrawRay(transform.position, -transform.right * WallCheckDis, Color.yellow);
                UnityEngine.Debug.DrawRay(transform.position, transform.forward * WallCheckDis, Color.yellow);
                UnityEngine.Debug.DrawRay(transform.position, -transform.forward * WallCheckDis, Color.yellow);
            }
        }

        /// <summary> 壁にぶつかったかどうか </summary>
        private void hitWallCheck()
        {
            // The sphere's center is 2*(WallCheckDis-0.1) above the figure. Example: WallCheckDis
            // 1 puts it 1.8 up, with radius 1. Any "Field" collider ends the task at once, with no
            // End fade.
            var wallCheckPos = transform.position + Vector3.up * (WallCheckDis - 0.1f) * 2;
            if (Physics.OverlapSphere(wallCheckPos, WallCheckDis, LayerMask.GetMask("Field")).AnyFast()) observeDone_ = true;

            if (debugShowRay)
            {
                UnityEngine.Debug.DrawRay(transform.position, transform.right * WallCheckDis, Color.yellow);
                UnityEngine.Debug.DrawRay(transform.position, -transform.right * WallCheckDis, Color.yellow);
                UnityEngine.Debug.DrawRay(transform.position, transform.forward * WallCheckDis, Color.yellow);
                UnityEngine.Debug.DrawRay(transform.position, -transform.forward * WallCheckDis, Color.yellow);
            }
        }

        private Vector3 getTargetPos()
        {
            // SpawnPosition is read from the blackboard; the other values look up a figure through
            // convertType.
            return Target == Targets.SpawnPosition ? blackBoard_.SpawnPosition : figureAi_.GetFigure(convertType(Target)).Transform.position;
        }

        private FigureAi.TargetType convertType(Targets type)
        {
            Type enumType = typeof(FigureAi.TargetType);
            // Maps by member name, so FigureAi.TargetType needs members named Target and Player,
            // or Enum.Parse throws.
            return (FigureAi.TargetType)Enum.Parse(enumType, type.ToString());
        }

        public override void OnEnd()
        {
            base.OnEnd();
            // Reverses the flags set in OnStart and clears the forced facing position.
            blackBoard_.IsTargetInChangeableMoving = false;
            figureAi_.MoveController.EnableRotation = true;
            figureViewModel_.UpdateForceFacePosWhenWalk(0, 0);
        }

        enum States { Start, Move, End }

        public enum Targets { Target, Player, SpawnPosition }

        public enum ClockWireDirs { None, Clockwise, Counterclockwise }
    }
}
