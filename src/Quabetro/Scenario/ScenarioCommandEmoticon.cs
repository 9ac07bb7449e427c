using Utage;

namespace Quabetro.Scenario
{
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// Emoticon	ticket	*sc008_001	0
    ///			ex: Emoticon
    ///				Emoticon	ticket
    ///				Emoticon	ticket	*sc008_001
    ///				Emoticon	ticket	*sc008_001	1
    ///				Emoticon	ticket	*sc008_001	0	Wait
    /// ```
    /// </remarks>
    public class ScenarioCommandEmoticon : ScenarioActorCommand
    {
        const string WAIT = "Wait";

        /// <summary>
        /// The command pauses when Arg9 asks to wait or when any delay is set, e.g. DelayFrame 1
        /// pauses without "Wait".
        /// </summary>
        public bool IsPause => IsWait || DelayFrame > 0;
        public string Key { get; private set; }  = string.Empty;
        public int DelayFrame { get; private set; } = 0;
        public bool IsWait { get; private set; } = false;

        public ScenarioCommandEmoticon(StringGridRow row) : base(row)
        {
            Key = ParseCell<string>(AdvColumnName.Arg2);

            // 任意パラメータ
            if (TryParseCell(AdvColumnName.Arg3, out int delayFrame))
            {
                this.DelayFrame = delayFrame;
            }
            // Arg9 is free text; any text containing "Wait" turns waiting on, and a missing cell
            // leaves it off.
            if (TryParseCell(AdvColumnName.Arg9, out string word))
            {
                IsWait = word.Contains(WAIT);
            }
        }
        
        /// <summary>
        /// 実行
        /// </summary>
        public override void DoCommand(AdvEngine engine) { }
    }
}
