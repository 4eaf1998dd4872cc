/*
 * Builds the cache file name and folder for ContactDirectoryFile and holds the retry limits that
 * its read and write loops use. The folder is computed lazily from the file cache base location
 * and the entry assembly name, then kept in a static field. EnsureBaseMigrationPathExists reads
 * that field directly, so the property must be read first.
 */
using System;
using System.IO;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    internal class ContactDirectoryFileHelper
    {
        private const string _NameSep = "-";

        /// <summary>
        /// Counts attempts including the first, so one loop sleeps at most nine times at
        /// MaxRetrySleepMilliseconds, 900 ms in all.
        /// </summary>
        internal const int    MaxRetryCount             = 10;
        internal const int    MaxRetrySleepMilliseconds = 100;

        private static string _BaseMigrationPath;

        /// <summary>
        /// Recomputed while the field is null or empty. An entry assembly named App gives the cache
        /// base location joined with Directories\App; failures are traced and rethrown.
        /// </summary>
        public static string BaseMigrationPath
        {
            get
            {
                if (string.IsNullOrEmpty(_BaseMigrationPath))
                {
                    try
                    {
                        string assemblyName = PathUtilities.GetEntryAssemblyNameWithoutExtension();
                        TraceTopics.Directories.status("Determining directory location for {}", assemblyName);

                        _BaseMigrationPath = Path.Combine(FileCacheHelper.BaseFileCacheLocation, @"Directories\" + assemblyName);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Directories.exception(ex);
                        throw;
                    }
                }

                return _BaseMigrationPath;
            }
        }

        /// <summary>
        /// One index file per name part; the constructor arguments are passed as they stand.
        /// </summary>
        private static readonly ContactDirectoryIndexFile _ServerIndex     = new ContactDirectoryIndexFile("server", "X3");
        private static readonly ContactDirectoryIndexFile _DirectoryIndex  = new ContactDirectoryIndexFile("directory", "X4");
        private static readonly ContactDirectoryIndexFile _UserIndex       = new ContactDirectoryIndexFile("user", "X5");

        /// <summary>
        /// The &amp;&amp; chain short-circuits, so a failed server lookup skips the other two.
        /// Encoded values s, d and u give "s-d-u.inincd"; any failed lookup returns null, and
        /// exceptions are traced and rethrown.
        /// </summary>
        public static string GetFileName( ContactDirectoryParameters parameters )
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    TraceTopics.Directories.status("Getting contact directory file name for parameters={}", parameters.ToString());
                    string serverValue;
                    string directoryValue;
                    string userValue;
                    if ((_ServerIndex.TryGetEncodedValName( parameters.Server, out serverValue)) &&
                        (_DirectoryIndex.TryGetEncodedValName( parameters.DirectoryId, out directoryValue)) &&
                        (_UserIndex.TryGetEncodedValName( parameters.User, out userValue)))
                    {
                        var fileName = serverValue + _NameSep + directoryValue + _NameSep + userValue + ContactDirectoryFile.FileExtension;
                        return fileName;
                    }

                    TraceTopics.Directories.error("Unable to get contact directory file index name for parameters={}", parameters.ToString());
                    return null;
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex, "CDFileHelper cannot make file name");
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads the static field, not the property, so it depends on an earlier read of
        /// BaseMigrationPath. With a null field Directory.Exists returns false and CreateDirectory
        /// throws; that throw is caught and the method returns false.
        /// </summary>
        public static bool EnsureBaseMigrationPathExists()
        {
            bool exists = Directory.Exists(_BaseMigrationPath);

            if (!exists)
            {
                try
                {
                    DirectoryInfo directoryInfo = Directory.CreateDirectory(_BaseMigrationPath);
                    exists = directoryInfo.Exists;
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex);
                }
            }

            return exists;
        }
    }
}
