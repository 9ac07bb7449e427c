using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A key and value pair the inspector can edit.
/// </summary>
[Serializable]
public class SerializableKeyValuePair<TKey, TValue>
{
    public TKey Key;
    public TValue Value;
}

/// <summary>
/// A dictionary edited in the inspector as a list of pairs. Table is built from the list on first
/// use; for equal keys the first pair wins.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue, TPair> where TPair : SerializableKeyValuePair<TKey, TValue>
{
    [SerializeField] List<TPair> list = new List<TPair>();

    [NonSerialized] Dictionary<TKey, TValue> table_;

    public Dictionary<TKey, TValue> Table
    {
        get
        {
            if (table_ != null) return table_;
            table_ = new Dictionary<TKey, TValue>();
            foreach (var pair in list)
            {
                if (pair != null && pair.Key != null && !table_.ContainsKey(pair.Key)) table_.Add(pair.Key, pair.Value);
            }
            return table_;
        }
    }
}
