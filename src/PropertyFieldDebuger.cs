using System.Linq;
using System.Reflection;

/// <summary>
/// Text of an object's public fields and properties, for ToString of data classes.
/// </summary>
public static class PropertyFieldDebuger
{
    /// <summary>
    /// "TypeName(Name: value, ...)".
    /// </summary>
    public static string ToStringTd(this object o)
    {
        if (o == null) return "null";
        var type = o.GetType();
        var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance)
            .Select(f => $"{f.Name}: {f.GetValue(o)}");
        var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
            .Select(p => $"{p.Name}: {p.GetValue(o)}");
        return $"{type.Name}({string.Join(", ", fields.Concat(properties))})";
    }
}
