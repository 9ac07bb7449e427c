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
        GameObject copy = null;
        while (free_.Count > 0 && copy == null) copy = free_.Pop();
        var parentTransform = parent != null ? parent.transform : template_.transform.parent;
        if (copy == null) copy = Object.Instantiate(template_, parentTransform, false);
        else
        {
            // A reused copy goes last, as a new one does, so that a list rebuilt keeps its order.
            if (copy.transform.parent != parentTransform) copy.transform.SetParent(parentTransform, false);
            copy.transform.SetAsLastSibling();
        }
        used_.Add(copy);
        copy.SetActive(setActive);
        return copy;
    }

    public void Release(GameObject copy)
    {
        if (copy == null || !used_.Remove(copy)) return;
        copy.SetActive(false);
        free_.Push(copy);
    }

    public void ReleaseAll()
    {
        foreach (var copy in used_.ToArray()) Release(copy);
        used_.Clear();
    }

    /// <summary>
    /// Destroys every copy, used or free; the template stays.
    /// </summary>
    public void DestroyAll()
    {
        foreach (var copy in used_) if (copy != null) Object.Destroy(copy);
        foreach (var copy in free_) if (copy != null) Object.Destroy(copy);
        used_.Clear();
        free_.Clear();
    }

    public void Dispose() => DestroyAll();
}
