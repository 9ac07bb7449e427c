/*
 * Figure attributes in which each named value is a single bit, so several attributes can be
 * combined in one value.
 */
namespace Game
{
    public enum FigureAttributeType
    {
        NoneFigureAttributeType = 0,

        /// <summary>プレイヤーに近づいて来れない、動けない</summary>
        ImmovableArmor = 1 << 0,

        ToughnessBody = 1 << 1,

        /// <summary>プレイヤーに近づいて来れない、動けない</summary>
        Territorial = 1 << 2,

        /// <summary>対象から装備を剥がすことができる</summary>
        Strippable = 1 << 3
    }
}
