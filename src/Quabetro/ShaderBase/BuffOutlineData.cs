using UnityEngine;

namespace Quabetro.ShaderBase
{
    /// <summary>
    /// Outline style for one buff, matched by name; the colour is HDR.
    /// </summary>
    [System.Serializable]
    public struct BuffOutlineData
    {
        public string BuffName;
        public float OutlineWidth;
        /// <summary>
        /// HDR colour with alpha, so values above 1 can drive glow.
        /// </summary>
        [ColorUsage(true, true)]
        public Color Color;
        public float Alpha;
    }

    // Note: Specify a comment on each line (what the condition will use).
    public enum BuffOutlineStagings
    {
        // Note: do not delete 0 value.
        // Note: you can add the value.
        
        /// <summary>
        /// 何もしていない。
        /// </summary>
        None            = 0,

        /// <summary>
        /// 切り替え中。
        /// </summary>
        Swaping        = 1,

        /// <summary>
        /// アニメーション中。
        /// </summary>
        Animation    = 2,
    }
}
