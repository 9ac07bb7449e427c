
/*
 * Describes one file entry by path, hash, type and location, and derives IsBlock and IsFile from
 * FileType.
 */
namespace Game
{
    public class FileInfo
    {
        public string Path;
        public UnityEngine.Hash128 Hash;
        public FileType FileType;
        public string PackFilePath; // 相対パス
        public int Position;
        public int Size;
        public bool IsBlock => FileType == FileType.Block || FileType == FileType.Packed;
        public bool IsFile => FileType == FileType.File;
    }
}
