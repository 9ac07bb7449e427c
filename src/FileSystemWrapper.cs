using System.IO;

/// <summary>
/// Save files (StateSerializer), as paths relative to the save folder that Configure.SaveDir names.
/// </summary>
public class FileSystemWrapper
{
    public static FileSystemWrapper Instance { get; } = new FileSystemWrapper();

    string fullPath(string path) => Path.Combine(Configure.SaveDir, path);

    public bool IsExist(string path) => File.Exists(fullPath(path));

    public byte[] LoadBinary(string path) => File.ReadAllBytes(fullPath(path));

    public void SaveBinary(string path, byte[] data)
    {
        var full = fullPath(path);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllBytes(full, data);
    }

    public void Delete(string path) => File.Delete(fullPath(path));
}
