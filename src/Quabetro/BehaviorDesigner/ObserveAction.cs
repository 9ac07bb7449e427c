/*
 * Makes the figure sidestep left or right for a while, driven from OnFixedUpdate. OnStart picks a
 * random side. The velocity then optionally ramps up over StartFadeFrame frames, holds for the
 * Observe timer's duration, and optionally ramps down over EndFadeFrame frames. OnUpdate only
 * reports the observeDone_ flag that OnFixedUpdate sets. Timing relies on the blackboard's named
 * frame timers, with "ObserveLerp" used for both fades.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    [TaskCategory("Quabetro/Move")]
    [TaskDescription("様子を見る行動、指定時間までランダムで向左や向右に移動する。\n" +
                     "success: 時間が経過した.\n" +     
                     "running: 移動中.\n" )]
    [TaskName("様子見")]
    [TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/ObserveIcon.png")]
    public class ObserveAction : ActionBase
    {
        // 開始と終了のフェード処理を入れるか
        private enum States{
            Init,
            Start,
            Move,
            End
        }
        [Header("開始のフェードフレーム")]
        public int StartFadeFrame = 15;
        [Header("終了のフェードフレーム")]
        public int EndFadeFrame = 15;
        [Header("移動スピードのブースト")]
        public float SpeedBoost = 1f;
        
        [Header("移動を続けるフレーム")]
        public int ObserveFrame;
        [Header("移動を続けるフレーム数を固定にする")]
        public bool FixedRame;

        private States state_ = States.Init;
        private bool observeDone_ = false;
        private enum directions_
        {
            None,
            Right,
            Left
        }
        /// <summary>
        /// Chosen once per run; while it is None, before the first OnStart, desiredMoveDir_ throws.
        /// </summary>
        private directions_ observeDirections_ = directions_.None;
        private Vector3 moveDir_ = Vector3.zero;

        /// <summary>
        /// Returns the local right or left vector, and also stores it into moveDir_ through the
        /// assignment in each arm.
        /// </summary>
        private Vector3 desiredMoveDir_()
        {
            return observeDirections_ switch
            {
                directions_.Right => moveDir_ = transform.right,
                directions_.Left => moveDir_ = -transform.right,
                directions_.None => throw new ArgumentOutOfRangeException(),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        public override void OnStart()
        {
            figureAi_.MoveController.SpeedBoost = SpeedBoost;
            // Stays true for the whole run; OnEnd clears it.
            blackBoard_.IsTargetInChangeableMoving = true;
            observeDone_ = false;
            setObserveDirection();
            state_ = States.Init;
        }
        
        public override void OnEnd()
        {
            base.OnEnd();
            // このタスクの終わりには速度を健全なものに戻す
            figureAi_.MoveController.SpeedBoost = 1f;
            // 求めている目標位置の変更も終了
            blackBoard_.IsTargetInChangeableMoving = false;
        }

        public override TaskStatus OnUpdate()
        {
            return observeDone_ ? TaskStatus.Success : TaskStatus.Running;
        }
        
        /// <summary>
        /// とにかく思い思いの方向へ行動する
        /// </summary>
        public override void OnFixedUpdate()
        {
            // 動けないとき
            if (!figureData_.CanMoving)
            {
                // While the figure can't move, the state does not advance and no velocity is
                // written on this tick.
                return;
            }
            // ステートごとの主な処理
            switch (state_)
            {
                // 各変数初期化
                case States.Init:
                    // フェードイン処理を使うなら
                    if (StartFadeFrame != 0)
                    {
                        // Zeroed so the fade-in ramps up from standing still.
                        moveDir_ = Vector3.zero;
                        blackBoard_.Timer.SetFrame("ObserveLerp", StartFadeFrame);
                        state_ = States.Start;
                    }
                    else
                    {
                        // With no fade-in, the "Observe" timer is set here before moving.
                        setDurationFrame();
                        state_ = States.Move;
                    }
                    break;
                // フェードイン処理
                case States.Start:
                    // Velocity grows from zero toward the full side direction, scaled by the
                    // ObserveLerp timer's FrameProgress.
                    moveDir_ = Vector3.Lerp(Vector3.zero, desiredMoveDir_(), blackBoard_.Timer["ObserveLerp"].FrameProgress);
                    if (blackBoard_.Timer.IsEndFrame("ObserveLerp"))
                    {
                        // The hold duration is chosen only after the fade-in ends, so the total
                        // time is the fade plus the hold.
                        setDurationFrame();
                        state_ = States.Move;
                    }

                    break;
                // 主の処理
                case States.Move:
                    moveDir_ = desiredMoveDir_();
                    if (blackBoard_.Timer.IsEndFrame("Observe"))
                    {
                        // フェードアウト処理を使うなら
                        if (EndFadeFrame != 0)
                        {
                            // The fade-out sets the same named timer again, this time with
                            // EndFadeFrame.
                            blackBoard_.Timer.SetFrame("ObserveLerp", EndFadeFrame);
                            state_ = States.End;
                        }
                        else
                        {
                            // Without a fade-out, the task finishes as soon as the hold timer
                            // ends.
                            observeDone_ = true;
                        }
                    }
                    break;
                // フェードアウト処理1
                case States.End:
                    // Mirror of the fade-in: velocity shrinks from the full direction toward zero
                    // as the timer progresses.
                    moveDir_ = Vector3.Lerp(desiredMoveDir_(), Vector3.zero, blackBoard_.Timer["ObserveLerp"].FrameProgress);
                    if (blackBoard_.Timer.IsEndFrame("ObserveLerp"))
                    {
                        observeDone_ = true;
                    }
                    break;
            }

            // 速度反映（本当はSpeedBoostの数値を速度に掛ける要素があればもっと良い）
            figureAi_.MoveController.SpeedBoost = SpeedBoost;
            // 空中はｙ軸が0になる（本当は別の要素に傾斜的なものがあれば現在傾斜状態を探して移動ベクトルを変更できるのでよりベター）
            figureAi_.MoveController.UpdateVelocity(moveDir_);
        }

        /// <summary>
        /// 向左か向右すかを決める
        /// </summary>
        private void setObserveDirection()
        {
            int random = UnityEngine.Random.Range(0, 100);
            // Range(0, 100) yields 0–99; 50–99 casts to 1 (Right) and 0–49 to 2 (Left), each half
            // of the range.
            observeDirections_ = (directions_)(random >= 50 ? 1 : 2); // 50% right 50% left
            moveDir_ = desiredMoveDir_();
        }

        /// <summary>
        /// フレーム（＝tick）をセット
        /// </summary>
        private void setDurationFrame()
        {
            // 60でフレーム固定なら60にする
            if (ObserveFrame <= 60)
            {
                // The inspector value itself is raised, so any ObserveFrame of 60 or less becomes
                // 60 and stays so for later runs.
                ObserveFrame = 60;
            }
            // Unity's integer Random.Range excludes the maximum: with ObserveFrame 60 and
            // FixedRame off, the hold lasts 30–59 frames; with FixedRame on, it lasts exactly
            // ObserveFrame frames.
            int frame = FixedRame ? ObserveFrame : UnityEngine.Random.Range(30, ObserveFrame);
            blackBoard_.Timer.SetFrame("Observe", frame);
        }
    }
}
