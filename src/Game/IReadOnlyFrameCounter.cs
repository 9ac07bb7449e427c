/*
 * Declares two frame-based timing views: a counter that carries its own current frame, and a
 * record defined by start, period and end frames.
 */
namespace Game
{
    public interface IReadOnlyFrameCounter
    {
        int ActiveFrame { get; }
        int DelayFrame { get; }
        int CurrentFrame { get; }
        int RemainingFrame { get; }
        int Count { get; }
        float Progress { get; }
        bool IsElapsedFrame { get; }
        bool IsActiveFrame { get; }
        
    }

    public interface IReadOnlyFrameRecord
    {
        int StartFrame { get; }
        int PeriodFrame { get; }
        int EndFrame { get; }
        /// <summary>
        /// Every record query takes currentFrame as an argument, so the caller supplies the frame
        /// each time instead of the record holding one.
        /// </summary>
        bool HasElapsedFrame(int currentFrame);
        bool HasActiveFrame(int currentFrame);
        int RemainingFrame(int currentFrame);
        float Progress(int currentFrame);
        int Count(int currentFrame);
        int ElapsedFrame(int currentFrame);
    }

}
