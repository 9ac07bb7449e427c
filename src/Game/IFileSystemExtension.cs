/*
 * Adds ReadAllText to IFileSystem; it reads a whole file through fs.OpenRead and disposes the
 * reader afterwards.
 */
using System.IO;
using Cysharp.Threading.Tasks;

namespace Game
{
	public static class IFileSystemExtension
	{
		public static string ReadAllText(this IFileSystem fs, string path)
		{
			using (var reader = new StreamReader(fs.OpenRead(path)))
			{
				return reader.ReadToEnd();
			}
		}
	}
}
