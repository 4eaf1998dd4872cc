using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace PELMEDEX.IO
{
    /// <summary>
    /// Provides functions for working with system I/O paths and files.
    /// </summary>
    public static class PathUtilities
    {
        #region Constants and Fields

        /// <summary>
        /// Environment variables tried in this order when the framework temp path is unusable.
        /// </summary>
        private const string TMP = "TMP";
        private const string TEMP = "TEMP";
        private const string USERPROFILE = "USERPROFILE";
        private const string WINDIR = "WINDIR";
        private const string PREFIX = "tmp";        // first three characters of files.
        private const string DEFAULT_SEPARATOR = "_";

        /// <summary>
        /// Initial capacity of the buffer that receives the temporary file name.
        /// </summary>
        private const int MAX_PATH = 260;           // maximum length of the path.

        #endregion

        #region PInvoke

        /// <summary>
        /// With a unique id of zero, Windows generates the name and also creates the empty file, so
        /// the name is reserved on return.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        private static extern uint GetTempFileName(
            string tmpPath,
            string prefix,
            uint uniqueIdOrZero,
            System.Text.StringBuilder tmpFileName
        );

        #endregion

        #region Public Methods

        /// <summary>
        /// Attempts to find a safe place to store temporary files. 
        /// </summary>
        /// <param name="tempPath"></param>
        /// <returns></returns>
        public static bool TryGetSafeTempPath(out string tempPath)
        {
            // Any exception while resolving or checking the framework temp path falls through to
            // the environment-variable fallbacks below.
            try
            {
                tempPath = Path.GetTempPath();

                if (System.IO.Directory.Exists(tempPath))
                {
                    return true;
                }
            }
            catch (DirectoryNotFoundException) { /* ignore as we test for existence anyway below. */ }
            catch (FileNotFoundException) { /* ignore as we test for existence anyway below. */ }
            catch (UnauthorizedAccessException) { /* ignore as we test for existence anyway below. */ }
            catch (DriveNotFoundException) { /* ignore as we test for existence anyway below. */ }
            catch (PathTooLongException) { /* ignore as we test for existence anyway below. */ }
            catch (OperationCanceledException) { /* ignore as we test for existence anyway below. */ }
            catch (IOException) { /* ignore as we test for existence anyway below. */ }

            // Short-circuit evaluation stops at the first variable naming an existing directory,
            // so tempPath holds that value.
            if (EnvironmentVariableDirExists(TMP, out tempPath)
                || EnvironmentVariableDirExists(TEMP, out tempPath)
                || EnvironmentVariableDirExists(USERPROFILE, out tempPath)
                || EnvironmentVariableDirExists(WINDIR, out tempPath))
            {
                return true;
            }

            // Failure yields an empty string rather than null.
            tempPath = string.Empty;
            return false;
        }

        private static bool EnvironmentVariableDirExists(string envVar, out string tempPath)
        {
            // An unset variable gives null, and Directory.Exists returns false for null.
            tempPath = GetEnvironmentVariable(envVar);
            return System.IO.Directory.Exists(tempPath);
        }

        /// <summary>
        /// Attempts to return a temporary file name path.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool TryGetSafeTempFileName(out string fileName)
        {
            bool success = false;
            string tempPath;

            // out declaration, and C# requires a fixed char[] (or stackalloc via unsafe code). For
            // our usage we can allocate a StringBuilder before calling - http://msdn.microsoft.com/en-us/library/5ey6h79d.aspx
            StringBuilder builder = new StringBuilder(MAX_PATH);
            fileName = string.Empty;

            // When no temp directory is found, the builder stays empty, so fileName is empty and
            // false is returned.
            success = TryGetSafeTempPath(out tempPath);

            if (success)
            {
                try
                {
                    // Only the first three characters of the prefix are used in the generated name.
                    uint result = GetTempFileName(tempPath, PREFIX, 0, builder); // last param is 'out'

                    if (result == 0)
                    {
                        return false;
                    }
                }
                catch (DllNotFoundException)
                {
                    // No kernel32 (Mono on Linux): a unique name in the same folder, created
                    // empty here as GetTempFileName does.
                    builder.Append(CreateManagedTempFile(tempPath));
                }
                catch (EntryPointNotFoundException)
                {
                    builder.Append(CreateManagedTempFile(tempPath));
                }
            }

            // On success the file already exists on disk, created by GetTempFileName.
            fileName = builder.ToString();

            return success;
        }
        
        private static string CreateManagedTempFile(string tempPath)
        {
            string name = Path.Combine(tempPath, PREFIX + Guid.NewGuid().ToString("N").Substring(0, 8) + ".tmp");
            using (new FileStream(name, FileMode.CreateNew, FileAccess.Write))
            {
            }

            return name;
        }

        private static string GetEnvironmentVariable(string name)
        {
            string value = System.Environment.GetEnvironmentVariable(name);
            // Expands embedded references such as %SystemRoot%; an unset variable stays null.
            return value == null ? null : System.Environment.ExpandEnvironmentVariables(value);
        }

        /// <summary>
        /// Appends a suffix before the file extension in the path.
        /// </summary>
        /// <param name="path">The path to inject the suffix.</param>
        /// <param name="suffix">The suffix to append to the path.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">path, or suffix is null.</exception>
        public static string AppendFileSuffix(string path, string suffix)
        {
            Guard.ArgumentNotNull(path, "path");
            Guard.ArgumentNotNull(suffix, "suffix");

            // Example: "C:\a\report.txt" with "_2" gives "C:\a\report_2.txt"; with no extension
            // the suffix goes at the end.
            var extension = Path.GetExtension(path);
            return path.Insert(path.Length - extension.Length, suffix);
        }

        /// <summary>
        /// Creates a unique name for a directory or file path by 
        /// appending a number, in the specified format, to the end
        /// of the path.
        /// </summary>
        /// <param name="path">The path to establish uniqueness for.</param>
        /// <param name="suffixFormat">A format string for the numeric suffix, null for an empty string.</param>
        /// <param name="numericSeperator">A string value used to separate an existing numeric suffix from the root path.</param>
        /// <returns></returns>
        public static string GetUniquePath(string path, string suffixFormat, string numericSeperator)
        {
            Guard.ArgumentNotNull(path, "path");

            // if no conflicts, just return the name
            if (!File.Exists(path) && !Directory.Exists(path))
            {
                return path;
            }

            // Example: "v2.txt" ends in a digit, so the separator "_" is used; if "v2_3.txt"
            // exists the result is "v2_4.txt". "report.txt" gets no separator: "report1.txt" when
            // no numbered copies exist.
            var number = 1 + GetLargestSuffix(path, numericSeperator);
            var separator = GetSuffixSeperator(path, numericSeperator);
            // A null format gives the plain general number format.
            var suffix = number.ToString(suffixFormat);
            return AppendFileSuffix(path, separator + suffix);
        }

        /// <summary>
        /// Creates a unique name for a directory or file path by 
        /// appending a number, in the format {0}, to the end
        /// of the path.
        /// </summary>
        /// <param name="path">The path to establish uniqueness for.</param>
        /// <returns></returns>
        public static string GetUniquePath(string path)
        {
            return PathUtilities.GetUniquePath(path, null, DEFAULT_SEPARATOR);
        }

        /// <summary>
        /// Creates a unique name for a directory or file path by
        /// appending a number, in the format {0}, to the end
        /// of the path, and then create the file.
        /// </summary>
        /// <param name="path">The path to establish uniqueness for.</param>
        /// <returns>The unique path name, or null if it could not be created.</returns>
        public static string GetUniquePathAndCreatePlaceholder(string path)
        {
            var newPath = GetUniquePath(path);

            // An empty input path comes back unchanged and no file is created.
            if (string.IsNullOrEmpty(newPath))
            {
                return newPath;
            }

            // Creating and closing an empty file claims the name for later callers of
            // GetUniquePath.
            var stream = File.Create(newPath);
            stream.Close();

            return newPath;
        }

        private static string GetSuffixSeperator(string path, string numericSeperator)
        {
            return DoesPathEndNumeric(path) ? numericSeperator : string.Empty;
        }

        private static bool DoesPathEndNumeric(string path)
        {
            var fileName = Path.GetFileNameWithoutExtension(path);
            // An empty file name counts as not ending in a number.
            return !string.IsNullOrEmpty(fileName) && char.IsNumber(fileName[fileName.Length - 1]);
        }

        /// <summary>
        /// Find the largest unused numeric suffix that might exist. Starting
        /// search routine is contingent upon the specified path root ending in a
        /// numeric character.
        /// </summary>
        /// <param name="path">The path to search for suffix names.</param>
        /// <param name="numericSeperator">
        /// The numeric suffix may be separated from the root by a character 
        /// sequence. If empty, then the suffix directly follows the root (i.e. - ROOT000).
        /// </param>
        /// <returns></returns>
        private static int GetLargestSuffix(string path, string numericSeperator)
        {
            var number = 0;
            var directoryName = Path.GetDirectoryName(path);
            if (directoryName == string.Empty)
            {
                directoryName = Directory.GetCurrentDirectory();
            }
            // Example: "report.txt" becomes the search pattern "report*.txt".
            var searchPattern = AppendFileSuffix(Path.GetFileName(path), "*");
            var suffixRegex = GetSuffixRegex(path, numericSeperator);

            // Only files are scanned for existing suffixes, not directories.
            var exitingPaths = Directory.GetFiles(directoryName, searchPattern);

            foreach (var existingPath in exitingPaths)
            {
                Match suffixMatch = suffixRegex.Match(existingPath);
                var suffixValue = 0;

                // A failed parse, including an empty match or digits too large for int, leaves 0
                // and so never raises the maximum.
                int.TryParse(suffixMatch.Groups[1].Value, out suffixValue);
                number = Math.Max(suffixValue, number);
            }

            return number;
        }

        private static Regex GetSuffixRegex(string path, string numericSeperator)
        {
            var escapedSeperator = Regex.Escape(GetSuffixSeperator(path, numericSeperator));
            // Captures the digits right after the separator and before a dot, or before the end when the path has no extension.
            var pattern = escapedSeperator + @"([0-9]*)" + (Path.HasExtension(path) ? @"\." : "$");
            // Right-to-left matching finds the last dot, which is the one before the extension.
            return new Regex(pattern, RegexOptions.RightToLeft);
        }

        #endregion
    }
}
