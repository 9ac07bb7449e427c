/*
 * Computes the game's time multiplier: 0 while stopped, the overwrite speed while a FrameCounter
 * is in its active frames, and otherwise 1. Field.Update calls Update once per tick to advance the
 * counter, and OverwriteForTimer replaces both the counter and the speed.
 */
namespace Game
{
    /// <summary>
    /// ゲーム内の時間の速さを表すクラス
    /// </summary>
    public class GameTimeSpeed : IReadOnlyGameTimeSpeed
    {
        // ゲーム中の時間を止めるフラグ
        bool isTimeStop_ = false;

        float overwriteTimeSpeed_ = 1f;
        FrameCounter counter_ = default;

        public float Value
        {
            get
            {
                if (isTimeStop_)
                {
                    return 0f;
                }
                // The overwrite speed applies only inside the counter's active frames. Before and
                // after them the speed goes back to 1.
                if (counter_ != default
                    && counter_.IsActiveFrame)
                {
                    return overwriteTimeSpeed_;
                }
                return 1f;
            }
        }

        public void Update()
        {
            if (counter_ != default)
            {
                counter_.Update();
            }
        }

        public void Play()
            => isTimeStop_ = false;

        public void Stop()
            => isTimeStop_ = true;

        /// <summary>
        /// タイマー処理でのみ使用可能
        /// 指定の時間スピードになる
        /// </summary>
        public void OverwriteForTimer(float timeSpeed, int activeFrame, int delayFrame)
        {
            // A request made while stopped is dropped, not queued, so after Play the speed stays
            // at 1.
            if (isTimeStop_)
            {
                return;
            }

            counter_ = new FrameCounter(activeFrame, delayFrame);
            overwriteTimeSpeed_ = timeSpeed;
        }
    }
}
