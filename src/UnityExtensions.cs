using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Extension methods on Unity objects, transforms and vectors.
/// </summary>
public static partial class UnityExtensions
{
    // ---- objects ----

    /// <summary>
    /// Null, or a Unity object that has been destroyed.
    /// </summary>
    public static bool IsNull<T>(this T o) where T : class => o == null || (o is Object u && u == null);

    /// <summary>
    /// SetActive only when the state changes.
    /// </summary>
    public static void SetActiveEx(this GameObject g, bool active)
    {
        if (g != null && g.activeSelf != active) g.SetActive(active);
    }

    public static void SetActiveEx(this Component c, bool active)
    {
        if (c != null) c.gameObject.SetActiveEx(active);
    }

    public static void Destroy(this Object o, float delay = 0f)
    {
        if (o != null) Object.Destroy(o, delay);
    }

    public static void DestroyImmediate(this Object o)
    {
        if (o != null) Object.DestroyImmediate(o);
    }

    /// <summary>
    /// The object's component of type T, added when it has none.
    /// </summary>
    public static T AddComponentSingle<T>(this GameObject g) where T : Component
        => g.TryGetComponent<T>(out var c) ? c : g.AddComponent<T>();

    public static T AddComponentSingle<T>(this Component c) where T : Component => c.gameObject.AddComponentSingle<T>();

    public static Component AddComponentSingle(this GameObject g, System.Type type)
        => g.TryGetComponent(type, out var c) ? c : g.AddComponent(type);

    /// <summary>
    /// GetComponent that reports a missing component as an error instead of failing later.
    /// </summary>
    public static T GetComponentSafe<T>(this GameObject g) where T : class
    {
        if (g != null && g.TryGetComponent<T>(out var c)) return c;
        Logger.LogError($"{typeof(T).Name} is not found on {(g != null ? g.transform.GetHierarchyPath() : "null")}.");
        return null;
    }

    public static T GetComponentSafe<T>(this Component c) where T : class => c != null ? c.gameObject.GetComponentSafe<T>() : null;

    public static void SetLayer(this GameObject g, string layerName, bool withChildren = false) =>
        g.SetLayer(LayerMask.NameToLayer(layerName), withChildren);

    public static void SetLayer(this GameObject g, int layer, bool withChildren = false)
    {
        if (layer < 0) return;
        if (!withChildren) { g.layer = layer; return; }
        foreach (var t in g.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = layer;
    }

    /// <summary>
    /// The object itself or the first descendant (depth first, inactive ones too) with that name.
    /// </summary>
    public static GameObject FindByName(this GameObject root, string name) => root != null ? root.transform.FindByName(name) : null;

    public static GameObject FindByName(this Transform root, string name)
    {
        if (root == null) return null;
        if (root.name == name) return root.gameObject;
        for (var i = 0; i < root.childCount; i++)
        {
            var found = root.GetChild(i).FindByName(name);
            if (found != null) return found;
        }
        return null;
    }

    public static bool Contains<T>(this GameObject g, bool includeInactive = true)
        => g != null && g.GetComponentInChildren<T>(includeInactive) != null;

    // ---- hierarchy and tags ----

    /// <summary>
    /// "root/child/.../name".
    /// </summary>
    public static string GetHierarchyPath(this Transform t)
    {
        if (t == null) return "";
        var path = t.name;
        for (var p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
        return path;
    }

    /// <summary>
    /// The part of the name in square brackets ("Arm[RightHand]" gives "RightHand"), or "".
    /// </summary>
    public static string ExtractBracketString(this Transform t)
    {
        var name = t != null ? t.name : "";
        var begin = name.IndexOf('[');
        var end = begin < 0 ? -1 : name.IndexOf(']', begin + 1);
        return end > begin + 1 ? name.Substring(begin + 1, end - begin - 1) : "";
    }

    static string tagKey(Transform t)
    {
        var key = t.ExtractBracketString();
        return key.Length > 0 ? key : t.name;
    }

    /// <summary>
    /// Descendants (inactive ones too) with the tag.
    /// </summary>
    public static IEnumerable<Transform> GetChildrensWithTag(this Transform root, string tag)
        => root.GetComponentsInChildren<Transform>(true).Where(t => t != root && t.CompareTag(tag));

    /// <summary>
    /// The T of each descendant with the tag, by its key: the bracketed part of its name, else the
    /// name. The first of equal keys wins.
    /// </summary>
    public static Dictionary<string, T> GetChildrenComponentWithTag<T>(this Transform root, string tag, bool includeInactive)
    {
        var result = new Dictionary<string, T>();
        foreach (var t in root.GetComponentsInChildren<Transform>(includeInactive).Where(t => t != root && t.CompareTag(tag)))
        {
            if (t.TryGetComponent<T>(out var c) && !result.ContainsKey(tagKey(t))) result.Add(tagKey(t), c);
        }
        return result;
    }

    /// <summary>
    /// The T components of the descendants with the tag, grouped by key as above.
    /// </summary>
    public static IEnumerable<(string key, T[] components)> GetChildrenComponentsWithTag<T>(this Transform root, string tag)
        => root.GetChildrensWithTag(tag)
            .GroupBy(tagKey)
            .Select(g => (g.Key, g.SelectMany(t => t.GetComponents<T>()).ToArray()));

    // ---- transforms ----

    public static void SetPosition(this Transform t, Vector3 p) => t.position = p;
    public static void SetPositionX(this Transform t, float x) { var p = t.position; p.x = x; t.position = p; }
    public static void SetPositionY(this Transform t, float y) { var p = t.position; p.y = y; t.position = p; }
    public static void SetPositionZ(this Transform t, float z) { var p = t.position; p.z = z; t.position = p; }
    public static void AddPosition(this Transform t, float x, float y, float z) => t.position += new Vector3(x, y, z);
    public static void AddPositionY(this Transform t, float y) => t.position += new Vector3(0, y, 0);

    public static void SetLocalPosition(this Transform t, Vector3 p) => t.localPosition = p;
    public static void SetLocalPosition(this Transform t, float x, float y) => t.localPosition = new Vector3(x, y, t.localPosition.z);
    public static void SetLocalPositionX(this Transform t, float x) { var p = t.localPosition; p.x = x; t.localPosition = p; }
    public static void SetLocalPositionY(this Transform t, float y) { var p = t.localPosition; p.y = y; t.localPosition = p; }
    public static void SetLocalPositionZ(this Transform t, float z) { var p = t.localPosition; p.z = z; t.localPosition = p; }

    public static void SetLocalScale(this Transform t, Vector3 s) => t.localScale = s;
    public static void SetLocalScaleX(this Transform t, float x) { var s = t.localScale; s.x = x; t.localScale = s; }
    public static void SetLocalScaleZ(this Transform t, float z) { var s = t.localScale; s.z = z; t.localScale = s; }

    /// <summary>
    /// Sets one Euler angle of the local rotation, keeping the other two.
    /// </summary>
    public static void SetlocalRotationX(this Transform t, float x) { var e = t.localEulerAngles; e.x = x; t.localEulerAngles = e; }
    public static void SetlocalRotationY(this Transform t, float y) { var e = t.localEulerAngles; e.y = y; t.localEulerAngles = e; }
    public static void SetlocalRotationZ(this Transform t, float z) { var e = t.localEulerAngles; e.z = z; t.localEulerAngles = e; }

    /// <summary>
    /// Turns only around axis so that forward points at target (a figure turning to face
    /// something without tilting).
    /// </summary>
    public static void LookAtAroundAxis(this Transform t, Vector3 target, Vector3 axis)
    {
        var dir = Vector3.ProjectOnPlane(target - t.position, axis);
        if (dir.sqrMagnitude > 1e-8f) t.rotation = Quaternion.LookRotation(dir, axis);
    }

    public static void LookAtAroundAxis(this Transform t, Transform target, Vector3 axis)
    {
        if (target != null) t.LookAtAroundAxis(target.position, axis);
    }

    // ---- vectors ----

    public static bool IsZero(this Vector3 v) => v == Vector3.zero;
    public static bool IsZero(this Vector3Int v) => v == Vector3Int.zero;
    public static bool IsZero(this Vector2Int v) => v == Vector2Int.zero;

    /// <summary>
    /// Rounded to the nearest grid point, so values a little off an integer still land on it.
    /// </summary>
    public static Vector3Int ToVector3Int(this Vector3 v) => new Vector3Int(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z));

    /// <summary>
    /// A tile (x, y) on the ground plane: (x, 0, y).
    /// </summary>
    public static Vector3Int ToVector3Int(this Vector2Int v) => new Vector3Int(v.x, 0, v.y);

    public static Vector3 ToVector3(this Vector2Int v) => new Vector3(v.x, 0, v.y);

    /// <summary>
    /// The ground-plane part (x, z) of a grid offset.
    /// </summary>
    public static Vector2Int ToVector2Int(this Vector3Int v) => new Vector2Int(v.x, v.z);

    /// <summary>
    /// A grid offset along one ground axis only (x or z); the height may differ.
    /// </summary>
    public static bool IsStraight(this Vector3Int v) => (v.x != 0) != (v.z != 0);

    /// <summary>
    /// A grid offset along both ground axes.
    /// </summary>
    public static bool IsDiagonal(this Vector3Int v) => v.x != 0 && v.z != 0;

    /// <summary>
    /// A grid offset straight up or down.
    /// </summary>
    public static bool IsVertical(this Vector3Int v) => v.x == 0 && v.z == 0 && v.y != 0;

    /// <summary>
    /// The ground-plane part (x, z) as a tile: rounded to the nearest, or cut to whole numbers
    /// when round is false.
    /// </summary>
    public static Vector2Int ToVector2Int(this Vector3 v, bool round = true)
        => round ? new Vector2Int(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.z)) : new Vector2Int((int)v.x, (int)v.z);

    /// <summary>
    /// Fits size in both directions.
    /// </summary>
    public static bool GreaterThan(this Vector2Int v, Vector2 size) => v.x >= size.x && v.y >= size.y;
}
