using System.Collections.Generic;

namespace PELMEDEX.IO
{
    /// <summary>
    ///     File System is a system used to interact with the files.
    /// </summary>
    public interface IFileSystem
    {
        /// <summary>
        /// Returns file paths under path; the second overload also takes a search pattern.
        /// </summary>
        IEnumerable<string> GetFiles(string path);

        IEnumerable<string> GetFiles(string path, string searchPattern);

        bool FileExists(string path);

        bool DirectoryExists(string path);
    }
}
