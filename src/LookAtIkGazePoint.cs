/*
 * Maps names to Transforms assigned in the inspector through a serializable dictionary, copies its
 * table into a cache on Awake, and looks targets up by name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// LookAtIk注目対象
/// </summary>
public class LookAtIkGazePoint : MonoBehaviour
{
    [System.Serializable] public class StringTransformKeyValuePair : SerializableKeyValuePair<string, Transform> { }

    [System.Serializable] public class StringTransformDictionary : SerializableDictionary<string, Transform, StringTransformKeyValuePair> { }

    [Header("注目されるオブジェクト")]
    [SerializeField] StringTransformDictionary targets;

    private Dictionary<string, Transform> cache;

    private void Awake()
    {
        cache = targets.Table;
    }
    /// <summary>指定Transform</summary>
    public Transform Target(string name)
    {
        // An unknown name yields null rather than throwing; the lookup depends on Awake having
        // filled cache.
        if (cache.ContainsKey(name))
        {
            return cache[name];
        }
        else return null;
    }
}
