/*
 * Options for figure creation; NoneCreateFigureOption has value zero and is therefore the default.
 */
namespace Command
{
    public enum CreateFigureOption
    {
        NoneCreateFigureOption,
        /// <summary>
        /// 死んだときに、対象外にする
        /// 自身の敵であった場合、死んだら外し自身の敵だったという印をつける
        /// </summary>
        LeaveFromWorldOnDeath
    }
}
