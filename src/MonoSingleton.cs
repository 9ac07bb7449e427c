using UnityEngine;

/// <summary>
/// Component singleton: the live instance registers itself in Awake and clears itself in
/// OnDestroy. Asked for before its Awake has run, Instance looks the component up in the scene.
/// It never creates one, so Instance is null (and HasInstance false) while none exists.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviourEx where T : MonoBehaviour
{
    static T instance_;

    public static T Instance
    {
        get
        {
            if (instance_ == null) instance_ = FindObjectOfType<T>(true);
            return instance_;
        }
    }

    public static bool HasInstance => Instance != null;

    protected virtual void Awake()
    {
        if (instance_ == null) instance_ = this as T;
    }

    protected virtual void OnDestroy()
    {
        if (ReferenceEquals(instance_, this)) instance_ = null;
    }
}
