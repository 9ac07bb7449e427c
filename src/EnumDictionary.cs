using System;
using System.Collections.Generic;

/// <summary>
/// Names of enum values, made once each (for event names sent every frame).
/// </summary>
[Serializable]
public class EnumDictionary<TEnum> where TEnum : struct, Enum
{
    [NonSerialized] readonly Dictionary<TEnum, string> names_ = new Dictionary<TEnum, string>();

    public string GetName(TEnum value)
    {
        if (!names_.TryGetValue(value, out var name)) names_[value] = name = value.ToString();
        return name;
    }
}
