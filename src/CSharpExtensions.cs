using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

/// <summary>
/// Extension methods on plain C# types, used all over the game. Null sequences count as empty.
/// </summary>
public static class CSharpExtensions
{
    // ---- sequences ----

    /// <summary>
    /// Not null and not empty.
    /// </summary>
    public static bool Valid<T>(this IEnumerable<T> source) => source != null && source.Any();

    /// <summary>
    /// index is an element of the list.
    /// </summary>
    public static bool Valid<T>(this IList<T> source, int index) => source != null && index >= 0 && index < source.Count;

    /// <summary>
    /// Null or without elements.
    /// </summary>
    public static bool IsEmpty<T>(this IEnumerable<T> source) => !source.Valid();

    public static bool IsEmpty(this string s) => string.IsNullOrEmpty(s);

    /// <summary>
    /// No elements (a null sequence too); for lists of conditions where none means no restriction.
    /// </summary>
    public static bool IsZero<T>(this IEnumerable<T> source) => !source.Valid();

    public static bool AnyFast<T>(this IEnumerable<T> source) => source.Valid();

    public static bool AnyFast<T>(this IEnumerable<T> source, Func<T, bool> predicate)
    {
        if (source == null) return false;
        foreach (var v in source) if (predicate(v)) return true;
        return false;
    }

    public static T FirstOrDefaultFast<T>(this IEnumerable<T> source, Func<T, bool> predicate)
    {
        if (source == null) return default;
        foreach (var v in source) if (predicate(v)) return v;
        return default;
    }

    public static bool TryFind<T>(this IEnumerable<T> source, Func<T, bool> predicate, out T found)
    {
        if (source != null)
        {
            foreach (var v in source)
            {
                if (!predicate(v)) continue;
                found = v;
                return true;
            }
        }
        found = default;
        return false;
    }

    /// <summary>
    /// Each element with its position: foreach (var (value, index) in list.Indexed()).
    /// </summary>
    public static IEnumerable<(T value, int index)> Indexed<T>(this IEnumerable<T> source)
        => (source ?? Enumerable.Empty<T>()).Select((v, i) => (v, i));

    public static string ToText<T>(this IEnumerable<T> source, string separator)
        => source == null ? "" : string.Join(separator, source);

    public static void AddRange<T>(this HashSet<T> set, IEnumerable<T> items)
    {
        if (items != null) set.UnionWith(items);
    }

    /// <summary>
    /// source has every element of values.
    /// </summary>
    public static bool IsContainsAllElements<T>(this IEnumerable<T> source, IEnumerable<T> values)
        => (values ?? Enumerable.Empty<T>()).All((source ?? Enumerable.Empty<T>()).Contains);

    /// <summary>
    /// source has at least one element of values.
    /// </summary>
    public static bool IsContainsAnyElements<T>(this IEnumerable<T> source, IEnumerable<T> values)
        => (values ?? Enumerable.Empty<T>()).Any((source ?? Enumerable.Empty<T>()).Contains);

    /// <summary>
    /// One element at random (default when empty), drawn with the dungeon's Randomizer.
    /// </summary>
    public static T RandomAt<T>(this IEnumerable<T> source) => Quabetro.Randomizer.RandomAt(source);

    /// <summary>
    /// Index chosen with weight proportional to its entry (Randomizer.RandomChoice).
    /// </summary>
    public static int RandomChoice(this IEnumerable<int> probs) => Quabetro.Randomizer.RandomChoice(probs);

    /// <summary>
    /// The elements in a random order that depends only on seed.
    /// </summary>
    public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source, int seed)
    {
        var elements = source.ToArray();
        var random = new Random(seed);
        for (var i = elements.Length - 1; i > 0; i--)
        {
            var j = random.Next(i + 1);
            (elements[i], elements[j]) = (elements[j], elements[i]);
        }
        return elements;
    }

    // ---- numbers ----

    /// <summary>
    /// min &lt;= value &lt;= max.
    /// </summary>
    public static bool IsRange(this int value, int min, int max) => min <= value && value <= max;

    public static bool IsRange(this float value, float min, float max) => min <= value && value <= max;

    public static (int min, int max) MinMax(int a, int b) => a <= b ? (a, b) : (b, a);

    public static bool Isless(this float a, float b) => a <= b;
    public static bool IslessThan(this float a, float b) => a < b;
    public static bool IsGreater(this float a, float b) => a >= b;
    public static bool IsGreaterThan(this float a, float b) => a > b;

    /// <summary>
    /// The value, or defaultValue when it is 0 or less (GameMath.ValueOrDefault).
    /// </summary>
    public static float ValueOrDefault(this float value, float defaultValue = 1) => Game.GameMath.ValueOrDefault(value, defaultValue);

    /// <summary>
    /// The id is set (UniqueId.IsValid).
    /// </summary>
    public static bool IsValid(this int id) => Game.UniqueId.IsValid(id);

    public static int ToInt(this string s) => int.Parse(s, CultureInfo.InvariantCulture);

    public static int ToInt(this float f) => (int)f;

    public static int ToInt<T>(this T value) where T : Enum => Convert.ToInt32(value, CultureInfo.InvariantCulture);

    public static float ToFloat(this string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // ---- strings ----

    public static bool IsNullOrEmpty(this string s) => string.IsNullOrEmpty(s);

    /// <summary>
    /// For NaughtyAttributes' ValidateInput: the text is set.
    /// </summary>
    public static bool isNotEmpty(string s) => !string.IsNullOrEmpty(s);

    public static string F(this string format, params object[] args) => string.Format(format, args);

    public static bool EndsWithFast(this string s, string value) => s != null && s.EndsWith(value, StringComparison.Ordinal);

    public static bool StartsWithFast(this string s, string value) => s != null && s.StartsWith(value, StringComparison.Ordinal);

    public static string SafeTrim(this string s) => s?.Trim() ?? "";

    public static string ToCircleOrCross(this bool b) => b ? "○" : "×";

    /// <summary>
    /// "attack_target" to "AttackTarget": words split at '_', '-' or spaces, each capitalised.
    /// </summary>
    public static string ToPascal(this string s)
    {
        if (string.IsNullOrEmpty(s)) return s ?? "";
        var sb = new StringBuilder(s.Length);
        foreach (var word in s.Split(new[] { '_', '-', ' ' }, StringSplitOptions.RemoveEmptyEntries))
        {
            sb.Append(char.ToUpperInvariant(word[0])).Append(word, 1, word.Length - 1);
        }
        return sb.ToString();
    }

    public static string ToLowerFirstCharacter(this string s)
        => string.IsNullOrEmpty(s) ? s : char.ToLowerInvariant(s[0]) + s.Substring(1);

    /// <summary>
    /// The text wrapped in a rich-text colour tag.
    /// </summary>
    public static string AttachColor(this string s, UnityEngine.Color color) => StringLib.Color(s, color);

    public static void Log(this string message, string channel = null) => Logger.Log(message, channel);

    public static void LogWarning(this string message, string tag = null) => Logger.LogWarning(message, tag);

    public static void LogError(this string message, string channel = null) => Logger.LogError(message, channel);
}
