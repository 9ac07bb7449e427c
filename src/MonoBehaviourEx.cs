using UnityEngine;

/// <summary>
/// MonoBehaviour with a cached transform and a log helper tagged with the class name.
/// </summary>
public class MonoBehaviourEx : MonoBehaviour
{
    Transform transformCache_;

    protected Transform transform_ => transformCache_ != null ? transformCache_ : (transformCache_ = transform);

    protected string className => GetType().Name;

    /// <summary>
    /// "root/child/.../name" of this object, for log messages.
    /// </summary>
    protected string hierarchyPath_ => transform.GetHierarchyPath();

    protected void log(string message) => Logger.Log(message, className);
}
