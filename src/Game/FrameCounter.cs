/*
 * Counts frames for a timer that advances once per Update call, and can wait DelayFrame frames
 * before elapsed time begins. ElapsedFrame, the derived counters and the Is flags all read
 * CurrentFrame, so they change only through Update, Cancel, Reset or Overwrite.
 */
using System;

namespace Game
{
    public class FrameCounter : IReadOnlyFrameCounter
    {
        /// <summary>
        /// Builds a new zero-length counter on each access; its Progress is 1 and IsElapsedFrame is
        /// true, but IsJustElapsedFrame is false because that needs a positive length.
        /// </summary>
        public static FrameCounter Completed => new FrameCounter( 0, 0 );


        public int ActiveFrame{ get; private set; }               // 経過を知りたい時間(frame)
        public int DelayFrame{ get; private set; }                // 遅延時間(frame)
        public int CurrentFrame{ get; private set; } = 0;         // 現在の経過秒を記録(frame)
        public bool IsPause { get; private set; } = false;        // カウントを停止しているか

        // 経過したフレーム
        public int ElapsedFrame => Math.Max( 0, CurrentFrame - DelayFrame );

        // オーバーしたフレーム
        public int OverflowFrame => Math.Max( ElapsedFrame - ActiveFrame, 0 );
        
        // 残りのフレーム
        public int RemainingFrame => Math.Max( ActiveFrame - ElapsedFrame, 0 );

        // 経過したフレーム / 経過したいフレーム
        public int Count => ActiveFrame == 0 ? 0 : ElapsedFrame / ActiveFrame;

        // 進捗率（最大1）
        public float Progress => ActiveFrame == 0 ? 1f : Math.Min( (float)ElapsedFrame / (float)ActiveFrame, 1f );
        
        /// <summary>
        /// Example with ActiveFrame 10 and DelayFrame 3: after 5 updates ElapsedFrame is 2,
        /// RemainingFrame 8 and Progress 0.2; after 25 updates ElapsedFrame is 22, Count 2,
        /// OverflowFrame 12 and this flag is true.
        /// </summary>
        public bool IsElapsedFrame => HasElapsedFrame( ActiveFrame, ElapsedFrame );
        /// <summary>
        /// With a delay set, this also needs ElapsedFrame above 0, so the counter becomes active
        /// only on the first frame after the delay.
        /// </summary>
        public bool IsActiveFrame => HasActiveFrame( ActiveFrame, ElapsedFrame, DelayFrame > 0 );

        // ちょうど経過時間となったとき
        public bool IsJustElapsedFrame => HasJustElapsedFrame( ActiveFrame, ElapsedFrame );


        public FrameCounter( int activeFrame, int delayFrame = 0 )
        {
            Overwrite( activeFrame, delayFrame );
        }

        // 指定した時間で上書きしてカウンター
        public void Overwrite( int activeFrame, int delayFrame = 0 )
        {
            ActiveFrame = activeFrame;
            DelayFrame = delayFrame;

            CurrentFrame = 0;
            IsPause = false;
        }
        
        // フレームを加算
        public void Update()
        {
            // Stops at int.MaxValue so the increment cannot wrap to a negative value, which also
            // keeps a cancelled counter finished.
            if( IsPause || CurrentFrame == int.MaxValue ){ return; }

            CurrentFrame++;
        }
        
        // フレームカウントをキャンセル
        public void Cancel()
        {
            // Jumps far past any ActiveFrame, so IsElapsedFrame reads true and Progress reads 1
            // right away.
            CurrentFrame = int.MaxValue;
        }
        
        // フレームカウントをリセット
        public void Reset()
        {
            // Unlike Overwrite, keeps both lengths and the pause state.
            CurrentFrame = 0;
        }
        
        // フレームカウントを停止
        public void Pause() => IsPause = true ;

        // フレームカウントを再開
        public void Resume() => IsPause = false;


        //-------------------------------------------
        // 指定したフレームの期間内かどうか
        public bool HasActiveFrame( int activeFrame ) => HasActiveFrame( activeFrame, ElapsedFrame );

        public static bool HasElapsedFrame( int activeFrame, int elapsedFrame ) => activeFrame <= elapsedFrame;

        // ちょうど経過時間となったとき
        public static bool HasJustElapsedFrame( int activeFrame, int elapsedFrame ) => activeFrame > 0 && activeFrame == elapsedFrame;

        // 指定したフレームの期間内かどうか
        public static bool HasActiveFrame( int activeFrame, int elapsedFrame, bool useDelay = false )
        {
            var hasSeconds = activeFrame >= elapsedFrame;

            // 発生時間が経過したかだけ欲しい時
            if( !useDelay )
            {
                return hasSeconds;
            }

            // 発生時間を経過していないかどうか知りたい時
            return elapsedFrame > 0 && hasSeconds;
        }
    }
}
