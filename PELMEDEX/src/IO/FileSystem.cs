/*
 * Thin IFileSystem wrapper over the static Directory and File calls of System.IO, letting callers
 * substitute another IFileSystem. GetFiles without a pattern uses "*", listing every file in the
 * top directory only.
 */
using System.Collections.Generic;
using System.IO;

namespace PELMEDEX.IO
{
	public class FileSystem : IFileSystem
	{
		public IEnumerable<string> GetFiles(string path)
		{
			return GetFiles(path, "*");
		}

		public IEnumerable<string> GetFiles(string path, string searchPattern)
		{
			return Directory.GetFiles(path, searchPattern);
		}

		public bool FileExists(string path)
		{
			return File.Exists(path);
		}

		public bool DirectoryExists(string path)
		{
			return Directory.Exists(path);
		}
	}
}
