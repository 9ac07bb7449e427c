// Stand-in for Unity's UI Toolkit VisualElement and its inline style (UnityEngine.UIElements): values kept, nothing laid out or drawn.
namespace UnityEngine.UIElements
{
    public class VisualElement
    {
        public IStyle style { get; } = new InlineStyle();
        sealed class InlineStyle : IStyle
        {
            public StyleFloat borderTopWidth { get; set; }
            public StyleFloat borderBottomWidth { get; set; }
            public StyleFloat borderLeftWidth { get; set; }
            public StyleFloat borderRightWidth { get; set; }
            public StyleColor borderTopColor { get; set; }
            public StyleColor borderBottomColor { get; set; }
            public StyleColor borderLeftColor { get; set; }
            public StyleColor borderRightColor { get; set; }
        }
    }

    public interface IStyle
    {
        StyleFloat borderTopWidth { get; set; }
        StyleFloat borderBottomWidth { get; set; }
        StyleFloat borderLeftWidth { get; set; }
        StyleFloat borderRightWidth { get; set; }
        StyleColor borderTopColor { get; set; }
        StyleColor borderBottomColor { get; set; }
        StyleColor borderLeftColor { get; set; }
        StyleColor borderRightColor { get; set; }
    }

    /// <summary>
    /// This struct has no style keyword, so an unset value reads as 0 with nothing to mark it
    /// unset, unlike Unity's StyleFloat, which carries a StyleKeyword.
    /// </summary>
    public struct StyleFloat
    {
        public float value { get; set; }
        public StyleFloat(float v) { value = v; }
        public static implicit operator StyleFloat(float v) => new StyleFloat(v);
    }

    public struct StyleColor
    {
        public Color value { get; set; }
        public StyleColor(Color v) { value = v; }
        public static implicit operator StyleColor(Color v) => new StyleColor(v);
    }
}
