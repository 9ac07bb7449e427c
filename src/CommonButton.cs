/*
 * Describes a button press as a start frame and a duration in frames, read against Field.Frame.
 */
using Game;

public struct CommonButton
{
    public int DurationFrame;
    public int StartFrame;

    /// <summary>
    /// Ｆフレーム操作するＵＩボタン新規作成
    /// </summary>
    public static CommonButton New()
    {
        // Pushed is true only on the start frame: starting at 100, frame 100 gives 0 < 1, frame
        // 101 gives 1 < 1.
        return new CommonButton {
            DurationFrame = 1,
            StartFrame = Field.Frame
        };
    }

    /// <summary>
    /// 完了ボタン
    /// </summary>
    public static CommonButton Done
    {
        // Duration 0 makes Pushed false whenever Field.Frame is not negative.
        get => new CommonButton
        {
            DurationFrame = 0,
        };
    }

    /// <summary>
    /// 押したかどうか
    /// </summary>
    public bool Pushed => Field.Frame - StartFrame < DurationFrame;
}
