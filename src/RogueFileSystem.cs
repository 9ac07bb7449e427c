using Game;

/// <summary>
/// The content file system ("CFS"): a union over the content folder that Configure.ContentDir names.
/// Mounted on first use; Mount mounts it again (e.g. after Configure.Reload).
/// </summary>
public static class RogueFileSystem
{
    static UnionFileSystem instance_;

    public static UnionFileSystem Instance => instance_ ?? Mount();

    public static UnionFileSystem Mount()
    {
        instance_ = new UnionFileSystem();
        if (Configure.ContentDir != null) instance_.Add(new FolderFileSystem(Configure.ContentDir));
        return instance_;
    }
}
