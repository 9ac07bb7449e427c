using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of a template object, reused after release. Released copies are deactivated and kept
/// until asked for again.
/// </summary>
public class GameObjectPool
{
    readonly GameObject template_;
    readonly List<GameObject> used_ = new List<GameObject>();
    readonly Stack<GameObject> free_ = new Stack<GameObject>();

    public GameObjectPool(GameObject template) => template_ = template;

    /// <summary>
    /// A released copy or a new one, placed under parent (the template's parent when null).
    /// </summary>
    public GameObject Create(GameObject parent = null, bool setActive = true)
    {
        GameObject g = null;
        while (free_.Count > 0 && g == null) g = free_.Pop();
        var parentTransform = parent != null ? parent.transform : template_.transform.parent;
        if (g == null) g = Object.Instantiate(template_, parentTransform, false);
        else
        {
            // A reused copy goes last, as a new one does, so that a list rebuilt keeps its order.
            if (g.transform.parent != parentTransform) g.transform.SetParent(parentTransform, false);
            g.transform.SetAsLastSibling();
        }
        used_.Add(g);
        g.SetActive(setActive);
        return g;
    }

    public void Release(GameObject g)
    {
        if (g == null || !used_.Remove(g)) return;
        g.SetActive(false);
        free_.Push(g);
    }

    public void ReleaseAll()
    {
        foreach (var g in used_.ToArray()) Release(g);
        used_.Clear();
    }

    /// <summary>
    /// Destroys every copy, used or free; the template stays.
    /// </summary>
    public void DestroyAll()
    {
        foreach (var g in used_) if (g != null) Object.Destroy(g);
        foreach (var g in free_) if (g != null) Object.Destroy(g);
        used_.Clear();
        free_.Clear();
    }

    public void Dispose() => DestroyAll();
}
