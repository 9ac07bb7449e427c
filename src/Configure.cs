using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Runtime settings read from the environment. GAME_CONTENT_DIR names the content folder (master data
/// "*_&lt;Type&gt;.pb", "tmx/&lt;name&gt;.xml"); when unset, the first folder named "content" found walking up from
/// the working directory, then from the app base directory, is used. GAME_SAVE_DIR names the save folder
/// (default Application.persistentDataPath).
/// </summary>
public static class Configure
{
    public const string ContentDirVariable = "GAME_CONTENT_DIR";
    public const string SaveDirVariable = "GAME_SAVE_DIR";

    static bool loaded_;
    static string contentDir_;
    static string saveDir_;

    /// <summary>The content folder, or null when none is found.</summary>
    public static string ContentDir { get { if (!loaded_) Reload(); return contentDir_; } }
    public static string SaveDir { get { if (!loaded_) Reload(); return saveDir_; } }

    public static void Reload()
    {
        loaded_ = true;
        var dir = Environment.GetEnvironmentVariable(ContentDirVariable);
        contentDir_ = !string.IsNullOrEmpty(dir) ? Path.GetFullPath(dir)
            : findUp(Directory.GetCurrentDirectory(), "content") ?? findUp(AppContext.BaseDirectory, "content");
        dir = Environment.GetEnvironmentVariable(SaveDirVariable);
        saveDir_ = !string.IsNullOrEmpty(dir) ? Path.GetFullPath(dir) : Application.persistentDataPath;
    }

    static string findUp(string from, string name)
    {
        for (var d = new DirectoryInfo(from); d != null; d = d.Parent)
        {
            var path = Path.Combine(d.FullName, name);
            if (Directory.Exists(path)) return path;
        }
        return null;
    }
}
