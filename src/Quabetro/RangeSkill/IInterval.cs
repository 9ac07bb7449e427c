/*
 * Frame-based cooldown: Start records the current frame, and IsInterval stays true afterwards.
 */
using Quabetro.Middleware;

namespace Quabetro.RangeSkill
{
  public interface IInterval
  {
    int Interval { get; set; }
    int StartTime { get; set; }

    bool IsInterval => GameMaster.Frame - StartTime <= Interval;

    void Start()
    {
      StartTime = GameMaster.Frame;
    }
  }
}
