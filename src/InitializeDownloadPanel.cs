using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Gets the content before the data load. Nothing is downloaded: the asset pack is not shipped, and the
/// content pack ("CFS") is the local folder that Configure.ContentDir names, mounted by RogueFileSystem.
/// </summary>
public class InitializeDownloadPanel : MonoBehaviour
{
    /// <summary>(pack name, progress 0..1)</summary>
    public Action<string, float> CfsProgressCallback;

    public IEnumerator DownloadInitialPack()
    {
        CfsProgressCallback?.Invoke("InitialPack", 1f);
        yield break;
    }

    public IEnumerator DownloadCfs()
    {
        var fs = RogueFileSystem.Mount();
        if (Configure.ContentDir == null) Debug.LogError($"No content folder: set {Configure.ContentDirVariable} or add a \"content\" folder.");
        CfsProgressCallback?.Invoke("Cfs", fs.Count > 0 ? 1f : 0f);
        yield break;
    }
}
