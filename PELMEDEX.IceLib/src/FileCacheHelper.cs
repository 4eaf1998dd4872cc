namespace PELMEDEX.IceLib
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.IceLib.Internal;

    /// <summary>
    /// Static helper that owns the on-disk cache layout under the local application data folder,
    /// and the rule that a cached file's creation time holds its version stamp.
    /// </summary>
    internal class FileCacheHelper
    {
        #region Constants

        /// <summary>
        /// Joined to the local application data folder once, in the static constructor, to give the
        /// root of every cache path.
        /// </summary>
        private const string _BaseAdditionalFolderName = @"Northwind Labs\IceLib";

        /// <summary>
        /// Upper bound for each chunk in CopyStream; a chunk is smaller only for the final part of
        /// the source.
        /// </summary>
        private const int _CopyBufferSize = 4096;

        #endregion

        #region Enum

        /// <summary>
        /// Types of cached files to retrieve
        /// </summary>
        internal enum CacheFileType
        {
            /// <summary>
            /// Invalid type
            /// </summary>
            None,

            /// <summary>
            /// Application settings for a specific area (queues, datakeys, etc.)
            /// </summary>
            ApplicationSettings,

            /// <summary>
            /// Images/Icons
            /// </summary>
            Icons,

            /// <summary>
            /// Statistics catalog
            /// </summary>
            StatisticsCatalog,

            /// <summary>
            /// Any file types that don't specific another location in the cache
            /// </summary>
            Other,

            /// <summary>
            /// Custom Crystal Reports templates
            /// </summary>
            CrystalReportTemplate,

            /// <summary>
            /// Images, such as report templates' pictures and image resources.
            /// </summary>
            Image,

            /// <summary>
            /// Response management documents.
            /// </summary>
            ResponseManagementDocument,
            
        }

        #endregion

        #region Variables

        private static readonly string _BaseFolderName;
        /// <summary>
        /// Maps each cache type to its folder settings. None has no entry, so a None path gets no
        /// type folder.
        /// </summary>
        private static readonly Dictionary<CacheFileType, CacheFolderSettings> _CacheFileTypeFolderNames;

        #endregion

        #region Properties

        internal static string BaseFileCacheLocation
        {
            get
            {
                return _BaseFolderName;
            }
        }

        #endregion

        #region FileCacheHelper Constructor

        /// <summary>
        /// Runs once per process, so the base folder is fixed for the process lifetime even if the
        /// user's profile location changes later.
        /// </summary>
        static FileCacheHelper()
        {
            _BaseFolderName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                           _BaseAdditionalFolderName);

            _CacheFileTypeFolderNames = new Dictionary<CacheFileType, CacheFolderSettings>();

            // The order of the path parts is fixed by GetFileCacheLocation, not by the order of
            // the flags here.
            _CacheFileTypeFolderNames[CacheFileType.ApplicationSettings] = new CacheFolderSettings { BaseFolder = "AppSettings", IncludeUserNameInPath = true };
            _CacheFileTypeFolderNames[CacheFileType.Icons] = new CacheFolderSettings { BaseFolder = "Icons" };
            _CacheFileTypeFolderNames[CacheFileType.StatisticsCatalog] = new CacheFolderSettings { BaseFolder = "StatCatalog", IncludeUserNameInPath = true, IncludeCultureInfoInPath = true, IncludeApplicationNameInPath = true };
            _CacheFileTypeFolderNames[CacheFileType.Other] = new CacheFolderSettings { BaseFolder = "Other" };
            // Folders that include the user or culture keep each user or language from reading
            // another's cached copy.
            _CacheFileTypeFolderNames[CacheFileType.CrystalReportTemplate] = new CacheFolderSettings { BaseFolder = "CrystalReportTemplates", IncludeUserNameInPath = true, IncludeCultureInfoInPath = true };
            _CacheFileTypeFolderNames[CacheFileType.Image] = new CacheFolderSettings { BaseFolder = "Images" };
            _CacheFileTypeFolderNames[CacheFileType.ResponseManagementDocument] = new CacheFolderSettings { BaseFolder = "ResponseManagementDocuments" };
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets the base folder location for a specific type of file cache file.
        /// </summary>
        /// <param name="session">Session to use to determine the file cache location</param>
        /// <returns>The base folder location</returns>
        public static string GetBaseFileCacheLocation(Session session)
        {
            Guard.ArgumentNotNull(session, "session");

            // Gives the per-server root without a type folder, for example <base>\<server>.
            return Path.Combine(_BaseFolderName, session.ICNamePairOrSessionManagerName);
        }

        /// <summary>
        /// Gets the location of a specific type of file for the passed in session/userid
        /// pair.  This will return to you the location of the file on disk.
        /// </summary>
        /// <param name="session">Session to use to determine the file cache location</param>
        /// <param name="cacheFileType">Type of file in the cache</param>
        /// <param name="fileName">The file name to get the cache location for</param>
        /// <returns>The file name to be used to retrieved from the cache on the next run</returns>
        public static string GetFileCacheLocation(Session session, CacheFileType cacheFileType, string fileName)
        {
            // The session is not checked here, so a null session fails on its first use below.
            Guard.ArgumentIsValidNonFlagsEnumValue<CacheFileType>(cacheFileType, "cacheFileType");

            string baseFolderPath = _BaseFolderName;

            CacheFolderSettings folderSettings;
            // When there is no entry, folderSettings stays null and the file is placed directly
            // under the server folder.
            _CacheFileTypeFolderNames.TryGetValue(cacheFileType, out folderSettings);

            baseFolderPath = Path.Combine(baseFolderPath, session.ICNamePairOrSessionManagerName);

            if (null != folderSettings)
            {
                baseFolderPath = Path.Combine(baseFolderPath, folderSettings.BaseFolder);
                // Icons normally share one folder for all users. They are split per user only when
                // the session or the static special-processing switch asks for it. && binds
                // tighter than ||, so the Icons test never weakens IncludeUserNameInPath.
                if (folderSettings.IncludeUserNameInPath || cacheFileType == CacheFileType.Icons && (session.AppendIcUsernameToIconCachePath || Session.FileCacheSpecialProcessingEnabled))
                {
                    baseFolderPath = Path.Combine(baseFolderPath, session.UserId);
                }
                if (folderSettings.IncludeApplicationNameInPath)
                {
                    // An application name can contain characters that are not allowed in a path,
                    // so it is cleaned first. User id and culture name are used as they are.
                    baseFolderPath = Path.Combine(baseFolderPath, GetSafeFolderName(session.GetSessionSettings().ApplicationName));
                }
                if (folderSettings.IncludeCultureInfoInPath)
                {
                    baseFolderPath = Path.Combine(baseFolderPath, session.CultureInfo.Name);
                }
            }

            // fileName is combined last. If it is rooted, Path.Combine returns fileName alone and
            // drops the cache folders.
            baseFolderPath = Path.Combine(baseFolderPath, fileName);

            return baseFolderPath;
        }

        /// <summary>
        /// Returns a string value that can be used as a folder name in canonical
        /// folder path values, ie, a string that does not contain any characters
        /// invalid in a file name.
        /// </summary>
        /// <param name="value">Base value</param>
        /// <returns>Safe folder value</returns>
        private static string GetSafeFolderName(string value)
        {
            // Removes the invalid characters rather than replacing them, so "a|b" becomes "ab".
            // Two different names can then map to the same folder. A null value throws on Replace.
            string safeFolderValue = value;

            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                safeFolderValue = safeFolderValue.Replace(invalidChar.ToString(), string.Empty);
            }

            return safeFolderValue;
        }

        /// <summary>
        /// Copies the souce file to the given destination.  This method should be 
        /// used for copying files to the file cache (or updating existing files
        /// in the file cache) so that the creation/modified timestamps are updated
        /// correctly for the next run.
        /// </summary>
        /// <param name="sourceFilename">Source file to copy to given destination</param>
        /// <param name="destinationPath">Destination path to copy file</param>
        /// <param name="eTag">ETag for this fileName to be stored in the file cache</param>
        public static void CopyToFileCache(string sourceFilename, string destinationPath, DateTime eTag)
        {
            try
            {
                Guard.ArgumentNotNullOrEmptyString(sourceFilename, "sourceFilename");
                Guard.ArgumentNotNullOrEmptyString(destinationPath, "destinationPath");

                // A folder that cannot be created is ignored here, so the FileStream below then
                // throws and the exception is logged and rethrown.
                EnsureCacheFolderExists(Path.GetDirectoryName(destinationPath));

                // Always overwrite files when copy to cache
                using (FileStream sourceStream = new FileStream(sourceFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (FileStream destinationStream = new FileStream(destinationPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    CopyStream(sourceStream, destinationStream);
                }

                // Must run after the using block. CopyStream has already closed the destination,
                // and setting the creation time needs the file handle released.
                WriteETag(destinationPath, eTag);
            }
            catch (Exception ex)
            {
                // Logged and rethrown, so callers still see the failure, including argument errors
                // from the guards.
                PELMEDEX.IceLib.Internal.TraceTopics.Session.exception(ex);

                throw;
            }
        }

        /// <summary>
        /// Copies the souce file to the given destination.  This method should be 
        /// used for copying files to the file cache (or updating existing files
        /// in the file cache) so that the creation/modified timestamps are updated
        /// correctly for the next run.
        /// </summary>
        /// <param name="sourceStream">Source stream to copy to given destination</param>
        /// <param name="destinationPath">Destination path to copy file</param>
        /// <param name="eTag">ETag for this fileName to be stored in the file cache</param>
        public static void CopyToFileCache(Stream sourceStream, string destinationPath, DateTime eTag)
        {
            Guard.ArgumentNotNull(sourceStream, "sourceStream");
            Guard.ArgumentNotNullOrEmptyString(destinationPath, "destinationPath");

            // Unlike the filename overload, failures here are neither caught nor logged.
            EnsureCacheFolderExists(Path.GetDirectoryName(destinationPath));

            // Always overwrite files when copy to cache
            using (FileStream destinationStream = new FileStream(destinationPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                CopyStream(sourceStream, destinationStream);
            }

            WriteETag(destinationPath, eTag);
        }

        /// <summary>
        /// Copies the souce file to the given destination.  This method should be 
        /// used for copying files to the file cache (or updating existing files
        /// in the file cache) so that the creation/modified timestamps are updated
        /// correctly for the next run.
        /// </summary>
        /// <param name="sourceFilename">Source file to copy to given destination</param>
        /// <param name="destinationStream">Destination stream to copy file</param>
        /// <param name="eTag">ETag for this fileName to be stored in the file cache</param>
        public static void CopyToFileCache(string sourceFilename, FileStream destinationStream, DateTime eTag)
        {
            Guard.ArgumentNotNullOrEmptyString(sourceFilename, "sourceFilename");
            Guard.ArgumentNotNull(destinationStream, "destinationStream");

            using (FileStream sourceStream = new FileStream(sourceFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // CopyStream closes destinationStream, which the caller passed in, so the caller
                // must not keep using it afterward.
                CopyStream(sourceStream, destinationStream);
            }

            // The stream's Name gives the path. The stream was closed during the copy, so the
            // creation time can be set.
            WriteETag(destinationStream.Name, eTag);
        }

        /// <summary>
        /// Copies the souce file to the given destination.  This method should be 
        /// used for copying files to the file cache (or updating existing files
        /// in the file cache) so that the creation/modified timestamps are updated
        /// correctly for the next run.
        /// </summary>
        /// <param name="sourceStream">Source stream to copy to given destination</param>
        /// <param name="destinationStream">Destination stream to copy file</param>
        /// <param name="eTag">ETag for this fileName to be stored in the file cache</param>
        public static void CopyToFileCache(Stream sourceStream, FileStream destinationStream, DateTime eTag)
        {
            Guard.ArgumentNotNull(sourceStream, "sourceStream");
            Guard.ArgumentNotNull(destinationStream, "destinationStream");

            // Rewinds sourceStream to 0, so it must be seekable. It also closes the caller's
            // destinationStream.
            CopyStream(sourceStream, destinationStream);

            WriteETag(destinationStream.Name, eTag);
        }

        /// <summary>
        /// Gets a file stream for the passed in file location.  If the file does not exist,
        /// this method will return back null.
        /// </summary>
        /// <param name="filePath">File path to retrieved from the file cache</param>
        /// <returns>Returns either a valid stream for the passed in filePath or a null value if the 
        /// filePath passed in does not exist on disk</returns>
        public static FileStream GetFromFileCache(string filePath)
        {
            Guard.ArgumentNotNullOrEmptyString(filePath, "filePath");

            FileStream fileStream = null;
            if (File.Exists(filePath))
            {
                // Opened for ReadWrite, so a read-only cache file throws instead of returning
                // null. The caller owns the returned stream and must dispose it.
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }

            return fileStream;
        }

        /// <summary>
        /// Gets a file stream for the passed in file location.  If the file does not exist,
        /// this method will return back null.
        /// </summary>
        /// <param name="session">Session to use to determine the file location</param>
        /// <param name="fileType">Type of file to retrieve</param>
        /// <param name="fileName">File name to retrieved from the file cache</param>
        /// <returns>Returns either a valid stream for the passed in filePath or a null value if the 
        /// filePath passed in does not exist on disk</returns>
        public static FileStream GetFromFileCache(Session session, CacheFileType fileType, string fileName)
        {
            Guard.ArgumentNotNull(session, "session");
            Guard.ArgumentIsValidNonFlagsEnumValue<CacheFileType>(fileType, "fileType");
            Guard.ArgumentNotNullOrEmptyString(fileName, "fileName");

            string fileLocation = FileCacheHelper.GetFileCacheLocation(session, fileType, fileName);

            return GetFromFileCache(fileLocation);
        }

        /// <summary>
        /// Gets a value indicating whether file cache file is current.
        /// </summary>
        /// <param name="filePath">File path to check if current.</param>
        /// <param name="eTag">ETag.</param>
        /// <returns>A value indicating whether file cache file is current.</returns>
        public static bool IsCacheFileCurrent(string filePath, DateTime eTag)
        {
            // DateTime.MinValue means "no ETag", so such a file is never treated as current, to
            // match WriteETag, which skips that value.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath) || eTag == DateTime.MinValue)
            {
                return false;
            }

            FileInfo fileInfo = new FileInfo(filePath);

            // The creation time holds the ETag that WriteETag stored. An exact match means the
            // copy is current, so any round trip that changes precision makes it look stale.
            DateTime fileETag = fileInfo.CreationTime;

            return fileETag == eTag;
        }

        /// <summary>
        /// Makes sure the specified folder exists, worst case we will just query in the next code to get the data and it won't get cached.
        /// </summary>
        /// <param name="path">Path to cache file.</param>
        public static void EnsureCacheFolderExists(string path)
        {
            // Checking first avoids the exception cost on the usual path. A null or empty path,
            // such as a root's parent, is treated as nothing to create.
            if (string.IsNullOrEmpty(path) || Directory.Exists(path))
            {
                return;
            }

            try
            {
                Directory.CreateDirectory(path);
            }
            catch
            {
                // Worst case, just let it query on the next round and it won't get safely stored in cache
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Copies from the start of sourceStream, whatever its current position, and always closes
        /// the destination. If either stream is null, nothing is copied or closed.
        /// </summary>
        private static void CopyStream(Stream sourceStream, Stream destinationStream)
        {
            if (sourceStream == null || destinationStream == null)
            {
                return;
            }

            // Set our custom streams to 0 for reading.
            sourceStream.Position = 0;

            long amountCopied = 0;
            // Relies on Length, so the source must be seekable. The count advances by the
            // requested size, not by Read's return value.
            while (amountCopied < sourceStream.Length)
            {
                long arraySize = sourceStream.Length - amountCopied;
                long sizeToCopy = (arraySize > _CopyBufferSize) ? _CopyBufferSize : arraySize;
                byte[] byteArray = new byte[sizeToCopy];
                sourceStream.Read(byteArray, 0, byteArray.Length);
                destinationStream.Write(byteArray, 0, byteArray.Length);
                amountCopied += sizeToCopy;
            }

            // Closing here is what lets WriteETag set the creation time on the same file right
            // after.
            destinationStream.Close();
        }

        private static void WriteETag(string destinationFileName, DateTime eTag)
        {
            // A missing file or a MinValue ETag leaves the OS creation time, which
            // IsCacheFileCurrent will then not match.
            if (!File.Exists(destinationFileName) || eTag == DateTime.MinValue)
            {
                // We either don't have a destination or a valid ETag value.
                return;
            }

            // Set the creation date of the file to the ETag
            File.SetCreationTime(destinationFileName, eTag);
        }

        #endregion

        #region Nested CacheFolderSettings Class

        /// <summary>
        /// Settings to control the cache folder destination based upon
        /// core user/file parameters.
        /// </summary>
        private class CacheFolderSettings
        {
            public string BaseFolder;

            public bool IncludeUserNameInPath;

            public bool IncludeCultureInfoInPath;

            public bool IncludeApplicationNameInPath;
        }

        #endregion
    }
}
