/*
 * Puts file access behind one interface: listing files, getting file info, reading a file as a
 * stream or as bytes, and checking whether a file exists.
 */
using System.Collections.Generic;
using System.IO;

namespace Game
{
   public interface IFileSystem
   {
      IEnumerable<string>  GetFiles();
      FileInfo             GetFileInfo( string path );
      Stream               OpenRead( string path );
      byte[]               ReadAllBytes( string path );
      bool                 Exists( string path );
   }
}
