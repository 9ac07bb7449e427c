using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Values waiting for the next flush, one per key (a later value for the same key replaces the
/// earlier one); e.g. sounds asked for during a frame, played together once.
/// </summary>
public class DictionaryQueue<T>
{
    readonly Dictionary<string, T> items_ = new Dictionary<string, T>();

    public void Add(string key, T value) => items_[key] = value;

    public bool Contains(string key) => items_.ContainsKey(key);

    /// <summary>
    /// Takes out every waiting value in the order added; null when nothing waits.
    /// </summary>
    public T[] GetFrameAll()
    {
        if (items_.Count == 0) return null;
        var values = items_.Values.ToArray();
        items_.Clear();
        return values;
    }
}
