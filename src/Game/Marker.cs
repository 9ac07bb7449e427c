using System.Runtime.CompilerServices;

namespace Game
{
    /// <summary>
    /// Marks literal text: D for developer/debug text, T for text shown to the player. The text is
    /// kept as written; nothing is looked up or decoded.
    /// </summary>
    public static class Marker
    {
        public static MarkedText D(string text) => new MarkedText(text);

        /// <summary>
        /// A marker without text, for states that should not be reached; it names the place it was
        /// made.
        /// </summary>
        public static MarkedText D([CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
            => new MarkedText($"unexpected at {System.IO.Path.GetFileName(file)}:{line}");

        public static MarkedText T(string text) => new MarkedText(text);
    }

    public static class MarkerExtensions
    {
        public static MarkedText D(this string text) => Marker.D(text);
    }

    public class MarkedText
    {
        public string Text { get; }

        public MarkedText(string text) => Text = text ?? "";

        /// <summary>
        /// string.Format with the marked text as the format.
        /// </summary>
        public MarkedText Format(params object[] args) => new MarkedText(string.Format(Text, args));

        public override string ToString() => Text;

        public static implicit operator string(MarkedText m) => m?.Text;
    }
}
