using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Game
{
    /// <summary>
    /// Several file systems seen as one: GetFiles lists the files of all members, and a path is served by
    /// the first member (in the order added) that has it.
    /// </summary>
    public class UnionFileSystem : IFileSystem
    {
        readonly List<IFileSystem> members_ = new List<IFileSystem>();

        public int Count => members_.Count;

        public void Add(IFileSystem fileSystem) => members_.Add(fileSystem);

        IFileSystem find(string path) => members_.FirstOrDefault(v => v.Exists(path))
                                         ?? throw new FileNotFoundException("Not in the content file system: " + path, path);

        public IEnumerable<string> GetFiles() => members_.SelectMany(v => v.GetFiles()).Distinct();
        public FileInfo GetFileInfo(string path) => find(path).GetFileInfo(path);
        public Stream OpenRead(string path) => find(path).OpenRead(path);
        public byte[] ReadAllBytes(string path) => find(path).ReadAllBytes(path);
        public bool Exists(string path) => members_.Any(v => v.Exists(path));
    }

    /// <summary>
    /// Loose files under a folder; paths are relative to it, with '/' separators.
    /// </summary>
    public class FolderFileSystem : IFileSystem
    {
        readonly string root_;

        public FolderFileSystem(string root) { root_ = Path.GetFullPath(root); }

        string full(string path) => Path.Combine(root_, path.Replace('/', Path.DirectorySeparatorChar));

        public IEnumerable<string> GetFiles() => Directory.EnumerateFiles(root_, "*", SearchOption.AllDirectories)
            .Select(v => Path.GetRelativePath(root_, v).Replace(Path.DirectorySeparatorChar, '/')).OrderBy(v => v, System.StringComparer.Ordinal);
        public FileInfo GetFileInfo(string path) => new FileInfo { Path = path, FileType = FileType.File, Size = (int)new System.IO.FileInfo(full(path)).Length };
        public Stream OpenRead(string path) => File.OpenRead(full(path));
        public byte[] ReadAllBytes(string path) => File.ReadAllBytes(full(path));
        public bool Exists(string path) => File.Exists(full(path));
    }
}
