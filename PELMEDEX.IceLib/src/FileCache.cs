/*
 * Keeps cache directories under a size limit and records, in one XML settings file per entry
 * application, when each directory was last cleaned. CleanupFileCache starts a background thread
 * that returns early if special processing is on or this directory was cleaned under ten minutes
 * ago; otherwise it stores the new cleanup time and then deletes files, found recursively, in
 * created-on order until the total is below a lower target. The static PerformCacheCleanup()
 * applies the same size rule to the base cache location without the time check. All cleanups and
 * settings-file access share one static lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib
{
    /// <summary>
    /// Pairs a path with a creation timestamp; ToString returns only the path, so trace output
    /// shows the path directly.
    /// </summary>
    internal class FileSystemData
    {
        public string Path { get; private set; }
        public DateTime CreatedOn { get; private set; }

        public FileSystemData(string path, DateTime createdOn)
        {
            Path = path;
            CreatedOn = createdOn;
        }

        public override string ToString()
        {
            return Path;
        }
    }

    internal class DirectoryData : FileSystemData
    {
        /// <summary>
        /// Directories are given DateTime.MinValue as their creation time rather than a real
        /// timestamp.
        /// </summary>
        public DirectoryData(string path)
            : base(path, DateTime.MinValue)
        {
        }
    }

    internal class FileCache
    {
        /// <summary>
        /// 512000 × 1024 = 524,288,000 bytes; cleanup goes ahead only when the summed size of all
        /// files reaches this value.
        /// </summary>
        private const long _MaxDirectorySize = 512000 * 1024;
        /// <summary>
        /// Once cleanup starts, it deletes files until the total is under 524,288,000 − 52,428,800
        /// = 471,859,200 bytes, which leaves headroom before the limit is reached again.
        /// </summary>
        private const long _AdditionalBytesToDeletePerClean = 51200 * 1024;
        /// <summary>
        /// Compared with the stored lastCleanup value for this directory. Only the instance path
        /// through CleanupFileCacheImpl checks it; the static PerformCacheCleanup() does not.
        /// </summary>
        private const int _SecondsBetweenCleanups = 600;  // 10 Minutes Between Cleanups

        private const string _RootElementName = "FileCaches";
        private const string _FileCacheElementName = "FileCache";
        private const string _CacheAttributeName = "cache";
        private const string _LastCleanupAttributeName = "lastCleanup";
        private const string _CacheSearchPathFormat = _RootElementName + "/" + _FileCacheElementName;
        /// <summary>
        /// Timestamps are stored to the second in local time with no offset, and they are parsed
        /// back with the same format under the invariant culture.
        /// </summary>
        private const string _DateTimeFormat = "yyyyMMddHHmmss";
        private const string _SettingsFilename = "IceLibFileCache";

        /// <summary>
        /// Because this lock is static, every FileCache instance and the static cleanup share it,
        /// so cleanups and settings-file reads and writes never overlap within the process.
        /// </summary>
        private static readonly object _SyncRoot = new object();
        /// <summary>
        /// Settings live under the base cache location in FileCache\&lt;entry assembly name&gt;, so
        /// one file holds the entries for every cache directory that the application cleans.
        /// </summary>
        private static readonly string _MigratedSettingsBasePath = Path.Combine(FileCacheHelper.BaseFileCacheLocation, _FileCacheElementName + @"\" + PathUtilities.GetEntryAssemblyNameWithoutExtension());
        private static readonly string _MigratedSettingsFilePath = Path.Combine(_MigratedSettingsBasePath, _SettingsFilename);

        private readonly string _CacheDirectory;
        private Thread _CleanupThread;

        /// <summary>
        /// Holds one FileCache element from the settings file. LastCleanup is settable so that
        /// SetLastCleanupTime can update a loaded entry in place before it rewrites the file.
        /// </summary>
        private class CacheFileEntry
        {
            public string Key { get; private set; }
            public DateTime LastCleanup { get; set; }

            public CacheFileEntry(string key, DateTime lastCleanup)
            {
                Key = key;
                LastCleanup = lastCleanup;
            }
        }

        /// <summary>
        /// The directory is both the folder that gets scanned and the key looked up in the settings
        /// file, where it is matched ignoring case.
        /// </summary>
        public FileCache(string directory)
        {
            _CacheDirectory = directory;
        }

        /// <summary>
        /// Returns at once, and any failure to create or start the thread is swallowed. A
        /// background thread does not keep the process alive, so a cleanup that is still running
        /// can be cut off at exit.
        /// </summary>
        public void CleanupFileCache()
        {
            lock (_SyncRoot)
            {
                try
                {
                    // The thread's body takes the same _SyncRoot, so it cannot begin its work
                    // until this method has released the lock.
                    _CleanupThread = new Thread(CleanupFileCacheImpl) { IsBackground = true } ;
                    _CleanupThread.TrySetApartmentState(ApartmentState.STA);
                    _CleanupThread.Start();
                }
                catch
                {
                }
            }
        }

        private void CleanupFileCacheImpl()
        {
            lock (_SyncRoot)
            {
                if (Connection.Session.FileCacheSpecialProcessingEnabled)
                {
                    return;
                }

                // DateTime.MinValue means there is no entry for this directory or its time could
                // not be parsed, so the throttle is bypassed.
                var lastCleanupTime = GetLastCleanupTime();
                if (lastCleanupTime != DateTime.MinValue)
                {
                    var secondsSinceLastCleanup = DateTime.Now.Subtract(lastCleanupTime);
                    // For example, if the last cleanup was 250 s ago, 250 < 600 and the run is
                    // skipped; if it was 700 s ago, cleanup proceeds.
                    if (secondsSinceLastCleanup.TotalSeconds < _SecondsBetweenCleanups)
                    {
                        TraceTopics.Session.note("File cache cleanup has ran {} seconds ago, cleanup is scheduled to run at most every {} seconds, so skipping.", secondsSinceLastCleanup.TotalSeconds, _SecondsBetweenCleanups);
                        return;
                    }
                }

                // The time is stored before any deletion, so the ten-minute window starts even if
                // the cleanup then fails or is cut short.
                SetLastCleanupTime();
                PerformCacheCleanup(_CacheDirectory);
            }
        }

        internal static void PerformCacheCleanup()
        {
            PerformCacheCleanup(FileCacheHelper.BaseFileCacheLocation);
        }

        private static void PerformCacheCleanup(string cacheDirectory)
        {
            lock (_SyncRoot)
            {
                TraceTopics.Session.note("Checking file cache size for '{}'.", cacheDirectory);
                var files = GetFiles(cacheDirectory, "*").ToList();
                var size = files.Sum(f => f.Size);
                // For example, a total of 530,000,000 is at least 524,288,000, so cleanup
                // proceeds; a total of 500,000,000 returns with nothing deleted.
                if (size < _MaxDirectorySize)
                {
                    TraceTopics.Session.note("File cache size check is complete for '{}' - cleanup is not needed at this time.", cacheDirectory);
                    return;
                }

                // Deletion starts from the front of the ascending created-on order that
                // FileDataCreatedOnComparer gives.
                files.Sort(new FileDataCreatedOnComparer(ListSortDirection.Ascending));

                var directorySizeMaximum = _MaxDirectorySize - _AdditionalBytesToDeletePerClean;
                // The limit is checked before each deletion. Continuing the 530,000,000 example,
                // files are removed until the running total drops below 471,859,200, which frees
                // at least 58,140,800 bytes; if the list runs out first, the loop simply ends.
                for (var i = 0; i < files.Count; i++)
                {
                    if (size < directorySizeMaximum)
                    {
                        break;
                    }

                    TraceTopics.Session.note("File cache is too large: '{}' is over the limit of '{}'.", size, directorySizeMaximum);
                    var path = files[i];
                    try
                    {
                        TraceTopics.Session.note("Removing file '{}' to free up '{}' bytes.", path.Path, path.Size);
                        File.Delete(path.Path);
                        // The size is reduced only after a successful delete. A file that cannot
                        // be deleted still counts, so the loop moves on to the next file.
                        size -= path.Size;
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Session.exception(e, "Could not delete '{}'.", path.Path);
                    }
                }

                TraceTopics.Session.note("File cache cleanup is complete for '{}'.", cacheDirectory);
            }
        }

        /// <summary>
        /// Walks depth-first: it takes this directory's files, then recurses into each
        /// subdirectory, and returns everything as one flat list. The same pattern filters both
        /// files and directories.
        /// </summary>
        private static IEnumerable<FileData> GetFiles(string path, string pattern)
        {
            var files = new List<FileData>();

            files.AddRange(FastDirectoryHelper.GetFiles(path, pattern));

            var directories = FastDirectoryHelper.GetDirectories(path, pattern);
            foreach (var directory in directories)
            {
                files.AddRange(GetFiles(directory.Path, pattern));
            }

            return files;
        }

        private DateTime GetLastCleanupTime()
        {
            var currentEntries = GetCurrentEntries();
            // Uses an ordinal case-insensitive match because keys are written in lowercase; if the
            // file holds duplicates, the first match wins.
            var currentCacheEntry = currentEntries.FirstOrDefault(e => String.Compare(_CacheDirectory, e.Key, StringComparison.OrdinalIgnoreCase) == 0);
            return currentCacheEntry == null ? DateTime.MinValue : currentCacheEntry.LastCleanup;
        }

        /// <summary>
        /// A missing file gives an empty list. Any other error is logged as a warning and returns
        /// the entries that were parsed before the failure.
        /// </summary>
        private static List<CacheFileEntry> GetCurrentEntries()
        {
            var result = new List<CacheFileEntry>();
            try
            {
                TraceTopics.Session.note("Loading FileCache settings from '{}'", _SettingsFilename);
                using (var fileStream = File.OpenRead(_MigratedSettingsFilePath))
                {
                    TraceTopics.Session.note("FileCache settings loaded from '{}'", fileStream.Name);
                    var xpathDocument = new XPathDocument(fileStream);
                    var navigator = xpathDocument.CreateNavigator();
                    var nodes = navigator.Select(_CacheSearchPathFormat);
                    while (nodes.MoveNext())
                    {
                        var current = nodes.Current;
                        var key = current.GetAttribute(_CacheAttributeName, string.Empty);
                        var lastCleanupStr = current.GetAttribute(_LastCleanupAttributeName, string.Empty);
                        // Elements without a lastCleanup value are dropped here, so they vanish
                        // from the file the next time SetLastCleanupTime rewrites it.
                        if (!String.IsNullOrEmpty(lastCleanupStr))
                        {
                            DateTime lastCleanupDateTime;
                            // The parse result is ignored, so text that does not match
                            // yyyyMMddHHmmss leaves DateTime.MinValue, which GetLastCleanupTime
                            // treats as never cleaned.
                            DateTime.TryParseExact(lastCleanupStr, _DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out lastCleanupDateTime);
                            result.Add(new CacheFileEntry(key, lastCleanupDateTime));
                        }
                    }
                }
            }
            catch (FileNotFoundException)
            {
                TraceTopics.Session.status("File Cache settings does not exist");
            }
            catch (Exception ex)
            {
                TraceTopics.Session.warning("File Cache load error '{}'", ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Rewrites the whole settings file: it reloads the entries, adds or updates this
        /// directory's entry with the current local time, and writes every entry back. Any failure
        /// is only logged.
        /// </summary>
        private void SetLastCleanupTime()
        {
            var currentEntries = GetCurrentEntries();
            try
            {
                if (!Directory.Exists(_MigratedSettingsBasePath))
                {
                    Directory.CreateDirectory(_MigratedSettingsBasePath);
                }

                using (var fileStream = File.OpenWrite(_MigratedSettingsFilePath))
                {
                    var xmlWriterSettings = new XmlWriterSettings
                    {
                        OmitXmlDeclaration = true,
                        Encoding = Encoding.Default,
                    };

                    using (var xmlTextWriter = XmlWriter.Create(fileStream, xmlWriterSettings))
                    {
                        xmlTextWriter.WriteStartDocument();
                        xmlTextWriter.WriteStartElement(_RootElementName);

                        var entry = currentEntries.FirstOrDefault(e => String.Compare(_CacheDirectory, e.Key, StringComparison.OrdinalIgnoreCase) == 0);
                        if (entry == null)
                        {
                            // New keys are lowercased here and every key is lowercased again on
                            // write, so the file keeps one lowercase form per directory.
                            currentEntries.Add(new CacheFileEntry(_CacheDirectory.ToLower(), DateTime.Now));
                        }
                        else
                        {
                            entry.LastCleanup = DateTime.Now;
                        }

                        foreach (var element in currentEntries)
                        {
                            xmlTextWriter.WriteStartElement(_FileCacheElementName);
                            xmlTextWriter.WriteAttributeString(_CacheAttributeName, element.Key.ToLower());
                            xmlTextWriter.WriteAttributeString(_LastCleanupAttributeName, element.LastCleanup.ToString(_DateTimeFormat, CultureInfo.InvariantCulture));
                            xmlTextWriter.WriteEndElement();
                        }

                        xmlTextWriter.WriteEndElement();
                        xmlTextWriter.WriteEndDocument();
                        xmlTextWriter.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                TraceTopics.Session.warning("Could not commit file cache '{}' '{}'", _SettingsFilename, ex.Message);
            }
        }
    }
}
