namespace PELMEDEX.IceLib
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using PELMEDEX.IceLib.Internal;

    internal partial class FastDirectoryHelper
    {
        /// <summary>
        /// Directory attribute flag tested in GetInternal.
        /// </summary>
        private const int _DirectoryAttribute = 16;

        /// <summary>
        /// Classic Win32 MAX_PATH. Longer paths are dropped, not reported.
        /// </summary>
        private const int _MaxFilePathSize = 260;

        internal const string AllSearchPattern = "*";

        /// <summary>
        /// Gets all of the files from the given path with the search pattern specified and which match the files with the filter applied.
        /// </summary>
        /// <param name="path">The path to start the search.</param>
        /// <param name="searchPattern">The search pattern to use for matching.</param>
        /// <returns>Collection of file data that matches the search/filter.</returns>
        public static IEnumerable<FileData> GetFiles(string path, string searchPattern)
        {
            // Thrown eagerly, unlike the lazy iteration, so a bad argument fails at the call and
            // not on first enumeration.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException();
            }

            if (string.IsNullOrEmpty(searchPattern))
            {
                throw new ArgumentNullException();
            }

            // The flag already keeps only files, so OfType just narrows the element type.
            return GetInternal(path, searchPattern, false).OfType<FileData>();
        }

        /// <summary>
        /// Gets all of the directories from the given path with the search pattern specified and which match the directories with the filter applied.
        /// </summary>
        /// <param name="path">The path to start the search.</param>
        /// <param name="searchPattern">The search pattern to use for matching.</param>
        /// <returns>Collection of file data that matches the search/filter.</returns>
        public static IEnumerable<DirectoryData> GetDirectories(string path, string searchPattern)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException();
            }

            if (string.IsNullOrEmpty(searchPattern))
            {
                throw new ArgumentNullException();
            }

            return GetInternal(path, searchPattern, true).OfType<DirectoryData>();
        }

        /// <summary>
        /// Gets all of the subdirectories in the specified directory
        /// </summary>
        /// <param name="path">The current directory to check sub directories for</param>
        /// <returns>A collection of DirectoryData objects for the subdirectories</returns>
        public static IEnumerable<DirectoryData> GetAllDirectories(string path)
        {
            // This method is an iterator itself, so this check runs only when enumeration starts.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException();
            }

            var subDirectories = GetDirectories(path, AllSearchPattern);

            // The items hold full paths and "." and ".." are already removed, so this filter never
            // removes anything. Path.Combine with a rooted second part returns that part, so
            // relativePath equals directory.Path.
            foreach (var directory in subDirectories.Where(d => !_IgnoredNames.Contains(d.Path)))
            {
                string relativePath = Path.Combine(path, directory.Path);

                yield return new DirectoryData(relativePath);
            }
        }
    }
}
