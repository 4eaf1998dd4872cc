using System;
using System.IO;
using System.Reflection;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// The path helpers that the library's file caches and transfers use.
    /// </summary>
    internal static class PathUtilities
    {
        private const string _WindowsInvalidCharacters = "<>:\"/\\|?*";

        /// <summary>
        /// Returns <paramref name="path"/> with each character that a file name may not hold
        /// (separators included) replaced by '_', so that a server key names one file inside the
        /// folder it is combined with. For example "a/b:c" gives "a_b_c"; null gives null.
        /// </summary>
        public static string SanitizePath(string path)
        {
            if (path == null)
            {
                return null;
            }
            char[] characters = path.ToCharArray();
            char[] invalidCharacters = Path.GetInvalidFileNameChars();
            for (int i = 0; i < characters.Length; i++)
            {
                // The Windows set is checked as well, so a key names the same file everywhere.
                if (Array.IndexOf(invalidCharacters, characters[i]) >= 0 || _WindowsInvalidCharacters.IndexOf(characters[i]) >= 0)
                {
                    characters[i] = '_';
                }
            }
            return new string(characters);
        }

        /// <summary>
        /// Gets the current user's roaming application data folder.
        /// </summary>
        public static string GetApplicationDataPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }

        /// <summary>
        /// Gets the file name, without extension, of the application's entry assembly, or of the
        /// process's main module when there is no entry assembly.
        /// </summary>
        public static string GetEntryAssemblyNameWithoutExtension()
        {
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            string path = entryAssembly != null && !string.IsNullOrEmpty(entryAssembly.Location)
                ? entryAssembly.Location
                : System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            return Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// Creates an empty file with a new unique name in the "Temp" folder of the session's file
        /// cache and returns its full path.
        /// </summary>
        public static string GetCacheTempFileName(Session session)
        {
            Guard.ArgumentNotNull(session, "session");
            string folder = Path.Combine(FileCacheHelper.GetBaseFileCacheLocation(session), "Temp");
            FileCacheHelper.EnsureCacheFolderExists(folder);
            string fileName = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".tmp");
            using (new FileStream(fileName, FileMode.CreateNew, FileAccess.Write))
            {
            }
            return fileName;
        }

        /// <summary>
        /// Gets a new temporary file name in a safe temporary folder; see
        /// <see cref="PELMEDEX.IO.PathUtilities.TryGetSafeTempFileName"/>.
        /// </summary>
        public static bool TryGetSafeTempFileName(out string fileName)
        {
            return PELMEDEX.IO.PathUtilities.TryGetSafeTempFileName(out fileName);
        }
    }
}
