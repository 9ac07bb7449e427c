/// <summary>
/// Plain (non-component) singleton, created on first access.
/// </summary>
public class Singleton<T> where T : class, new()
{
    static T instance_;

    public static T Instance => instance_ ??= new T();
}
