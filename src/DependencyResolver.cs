using System.Collections;

/// <summary>
/// Resolves what the data load depends on before any download: here only the settings (Configure).
/// </summary>
public static class DependencyResolver
{
    public static IEnumerator ResolveConfigCoroutine()
    {
        Configure.Reload();
        yield break;
    }
}
