/*
 * Records a span of frames as an absolute StartFrame plus a length, and answers questions about it
 * for a current frame number the caller supplies. Overwrite and UpdateFrame both clamp the span so
 * that EndFrame fits in an int, and UpdateFrame also places a new span after the current one when
 * the two would overlap.
 */
using System;

namespace Game
{
    public class FrameRecord : IReadOnlyFrameRecord
    {
        public static FrameRecord Completed => new FrameRecord( 0, 0 );

        public int StartFrame { get; private set; }
        public int PeriodFrame { get; private set; }
        public int EndFrame  => StartFrame + PeriodFrame;

        
        public FrameRecord( int startFrame, int periodFrame )
        {
            Overwrite( startFrame, periodFrame );
        }


        /// <summary> 記録時間の保存 </summary>
        public void Overwrite( int startFrame, int periodFrame )
        {
            StartFrame = startFrame;
            PeriodFrame = periodFrame;

            checkOverflow();
        }

        public void UpdateFrame( int startFrame, int periodFrame )
        {
            // 記録期間が被ってしまった場合
            if( startFrame < EndFrame )
            {
                // Example: with start 10 and period 5 (end 15), UpdateFrame(12, 8) starts at 15
                // and ends at 23, while UpdateFrame(20, 8) starts at 20.
                StartFrame = EndFrame;
            }
            else
            {
                StartFrame = startFrame;
            }

            PeriodFrame = periodFrame;

            checkOverflow();
        }


        /// <summary> 記録期間をリセットする </summary>
        public void Reset()
        {
            StartFrame = 0;
            PeriodFrame = 0;
        }

        /// <summary> 記録の終了時間を過ぎたかどうか </summary>
        public bool HasElapsedFrame( int currentFrame ) => HasElapsedFrame( currentFrame, EndFrame, 0 );

        /// <summary> 記録期間内かどうか </summary>
        public bool HasActiveFrame( int currentFrame ) => HasActiveFrame( currentFrame, StartFrame, PeriodFrame );

        // 残りのフレーム
        public int RemainingFrame( int currentFrame ) => Math.Max( EndFrame - currentFrame, 0 );

        // オーバーしたフレーム
        public int OverflowFrame( int currentFrame ) => Math.Max( currentFrame - EndFrame, 0 );

        // 進捗率（最大1）
        public float Progress( int currentFrame ) => Math.Min( ( currentFrame - StartFrame ) / (float)PeriodFrame, 1f );

        // 経過した記録期間 / 総記録期間
        public int Count( int currentFrame ) => PeriodFrame > 0 ? ( currentFrame - StartFrame ) / PeriodFrame : 0;

        // 経過した時間
        public int ElapsedFrame( int currentFrame ) => ElapsedFrame( currentFrame, EndFrame, 0 );


        //-------------------------------------------
        private void checkOverflow()
        {
            try
            {
                // The checked sum exists only to raise OverflowException; for start int.MaxValue -
                // 5 and period 10, the catch leaves period 5, so EndFrame becomes int.MaxValue.
                var frame = checked( StartFrame + PeriodFrame );
            }
            catch( OverflowException )
            {
                // オーバーフローしている分をPeriodのほうから削る
                PeriodFrame = int.MaxValue - StartFrame;
            }
        }

        //-------------------------------------------
        // 経過した時間
        public static int ElapsedFrame( int currentFrame, int startFrame, int periodFrame = 0 ) => Math.Max( currentFrame - ( startFrame + periodFrame ), 0 );

        // 記録の終了時間を過ぎたかどうか
        public static bool HasElapsedFrame( int currentFrame, int startFrame, int periodFrame = 0 ) => currentFrame >= startFrame + periodFrame;

        // 指定の記録期間内にいるかどうか
        public static bool HasActiveFrame( int currentFrame, int startFrame, int periodFrame = 0 )
        {
            // A zero or negative period is never active. Otherwise the end frame counts as inside,
            // so start 10 with period 5 is active from 10 through 15, and 15 is also the first
            // frame where HasElapsedFrame is true.
            var hasActiveSeconds = periodFrame > 0;

            hasActiveSeconds &= startFrame <= currentFrame && !( currentFrame > startFrame + periodFrame );

            return hasActiveSeconds;
        }
    }
}
