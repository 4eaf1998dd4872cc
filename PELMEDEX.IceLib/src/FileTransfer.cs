using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.Security.Cryptography;

namespace PELMEDEX.IceLib
{
  /// <summary>
  /// The FileTransfer class allows you to download and
  /// upload files from a specified <see cref="Session"/>.
  /// </summary>
  internal class FileTransfer : IDisposable
  {
    #region FileLocker Class

    private class FileLocker
    {
      public int UsageCount;
    }

    #endregion

    private readonly Connection.Session _Session;

    // Key = Session, Value = Key: Remote Media URL, Value: FileLocker
    private static readonly ManagedWeakReferenceCache<Session, Dictionary<string, FileLocker>> _ActiveTransfers =
      new ManagedWeakReferenceCache<Session, Dictionary<string, FileLocker>>(TraceTopics.Session);

    private static readonly FileCache _CacheManager =
      new FileCache(FileCacheHelper.BaseFileCacheLocation);
    private const int _DownloadAttempts = 3;

    private readonly Dictionary<string, bool> _CancelList = new Dictionary<string, bool>();
    private readonly IFileTransferProvider _FileTransferProvider;

    internal const string UserAgent = @"IceLib";

    internal const string InternetEnabledCustomHeader = @"PELMEDEX-Client-Type";
    internal const string InternetEnabledCustomHeaderValue = @"Internet";

    public FileTransfer(Session session) : this(session, null)
    {
    }

    public FileTransfer(Session session, IFileTransferProvider fileTransferProvider)
    {
      _Session = session;
      _FileTransferProvider = fileTransferProvider ?? new HttpFileTransferProvider();

      FileCacheHelper.EnsureCacheFolderExists(Path.Combine(FileCacheHelper.BaseFileCacheLocation, _Session.ICNamePairOrSessionManagerName));
      // The handler is static and process-wide, so Dispose must remove it. Otherwise the session
      // stays referenced and keeps judging certificates.
      ServicePointManager.ServerCertificateValidationCallback += CertificateCallback;
    }

    /// <summary>
    /// Registered on the process-wide ServicePointManager, so it sees every HTTPS request in the
    /// process while this instance lives. With policy errors, a certificate is accepted only if the
    /// session's certificate cache holds an equal one with the same thumbprint.
    /// </summary>
    private bool CertificateCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
      if (sslPolicyErrors != SslPolicyErrors.None)
      {
        var cert = new X509Certificate2(certificate);
        return _Session.CertificateCache.CertificateList.FirstOrDefault(c => (c.Equals(cert) && (c.Thumbprint == cert.Thumbprint))) != null;
      }
      return true;
    }

    public DownloadResults DownloadSharedFile(FileTransferSettings settings)
    {
      Guard.ArgumentNotNull(settings.Key, "settings.Key");
      Guard.ArgumentNotNull(settings.FilePath, "settings.FilePath");

      // The key becomes part of a local path, so it is sanitised before the combine below.
      var sanitizedKey = PathUtilities.SanitizePath(settings.Key);
      var cacheFolderString = settings.CacheFileType == FileCacheHelper.CacheFileType.None ?
        FileCacheHelper.GetBaseFileCacheLocation(_Session) : Path.GetDirectoryName(FileCacheHelper.GetFileCacheLocation(_Session, settings.CacheFileType, string.IsNullOrEmpty(sanitizedKey) ? Path.GetFileName(settings.FilePath) : sanitizedKey));
      FileCacheHelper.EnsureCacheFolderExists(cacheFolderString);

      var filePath = Path.Combine(cacheFolderString, sanitizedKey);

      return DownloadFileToLocationImpl(settings, filePath, () =>
      {
        _CacheManager.CleanupFileCache();
      });
    }

    public DownloadResults DownloadFileToLocation(FileTransferSettings settings, string filePath)
    {
      Guard.ArgumentNotNull(settings.Key, "settings.Key");
      Guard.ArgumentNotNull(settings.FilePath, "settings.FilePath");
      Guard.ArgumentNotNull(filePath, "filePath");

      // Key is replaced by the target path, so the per-file lock is taken on the local location
      // rather than on the server name.
      settings.Key = filePath;
      return DownloadFileToLocationImpl(settings, filePath, null);
    }

    public DownloadResults DownloadFileToStream(FileTransferSettings settings, Stream resultStream)
    {
      Guard.ArgumentNotNull(settings.FilePath, "settings.FilePath");

      bool fileDownloaded;
      return DownloadImpl(settings, string.Empty, () => new StreamFileTransferCallback(resultStream), out fileDownloaded);
    }

    /// <summary>
    /// Serialises downloads of the same key within a session so two callers never write one cache
    /// file at once. UsageCount tracks the waiting and active callers. The dictionary entry is
    /// removed, and cleanup runs, only when the last caller leaves.
    /// </summary>
    private DownloadResults DownloadFileToLocationImpl(FileTransferSettings settings, string filePath, Action postDownloadAction)
    {
      TraceTopics.Session.note("Download request for '{}'", settings.Key);

      DownloadResults retVal;
      Dictionary<string, FileLocker> transferDictionary;
      FileLocker fileLocker;

      // First, get the dictionary that controls the file transfers for this session.
      lock (_ActiveTransfers)
      {
        transferDictionary = _ActiveTransfers.GetOrCreate(_Session, () => new Dictionary<string, FileLocker>(), true);

        if (!transferDictionary.TryGetValue(settings.Key, out fileLocker))
        {
          fileLocker = new FileLocker();
          transferDictionary[settings.Key] = fileLocker;
        }
        fileLocker.UsageCount++;
      }

      // Now, lock based on the file.
      lock (fileLocker)
      {
        bool fileDownloaded;
        retVal = DownloadImpl(settings, filePath, () => new FileTransferCallback(), out fileDownloaded);
        lock (_ActiveTransfers)
        {
          fileLocker.UsageCount--;
          if (fileLocker.UsageCount == 0)
          {
            transferDictionary.Remove(settings.Key);

            // if a download has finished and the file is a file type that the cache manager knows about, cleanup the cache.
            if (fileDownloaded && (postDownloadAction != null))
            {
              postDownloadAction();
            }
          }
        }
      }
      return retVal;
    }

    public DownloadResults DownloadPrivateFile(FileTransferSettings settings)
    {
      bool fileDownloaded;
      return DownloadImpl(settings, string.Empty, () => new MemoryFileTransferCallback(), out fileDownloaded);
    }

    private enum FileModifiedType
    {
      NotModified,
      CreateDate,
      MD5Hash
    }

    /// <summary>
    /// Decides whether the cached copy at filePath can be reused instead of downloaded. CreateDate
    /// means a fresh download, or the dates differ. MD5Hash means the dates match but the contents
    /// differ. NotModified means the cached copy is kept.
    /// </summary>
    private static FileModifiedType FileModifiedSinceDownload(DateTime dateTimeCreated, DateTime eTag, string filePath, byte[] serverMd5Hash)
    {
      // If the creation time was initialized to MinValue then the file doesn't exist locally and is a create date comparison
      if ((dateTimeCreated == DateTime.MinValue) || (eTag == DateTime.MinValue.ToUniversalTime()))
      {
        TraceTopics.Session.note("Create new file. local MinValue={}, eTag MinValue={}", dateTimeCreated == DateTime.MinValue, eTag == DateTime.MinValue);
        return FileModifiedType.CreateDate;  // Create a new file
      }

      // The default return value is that the file hasn't been modified, so the file won't be re-downloaded and the cached copy will be used.
      // Any other return value indicates that the file appears to have changed since it was last retrieved from the server and it needs to
      // be downloaded again from the server.
      var retVal = FileModifiedType.NotModified;

      // Use the file creation time to check if the file has been modified since it was
      // last retrieved from the server to reduce the downloading of large files.
      //
      // dateTimeCreated == the date created on the local drive, which may be downloaded from CaptureCreated, eTag or LastModified of a file, depending on
      //                    what is available on the server.  The code sets the dateTimeCreate of the local file as this date to keep cached copies from being unnecessarily redownloaded.
      //          eTag == the new file being downloaded, which may be LastModified of CaptureCreated of a file, depending on what is available on the server.
      // Inspect the ServerFileType to determine when to switch between LastModified and CaptureCreated.
      var createDateTimesAreDifferent = (dateTimeCreated.Month != eTag.Month) || (dateTimeCreated.Day != eTag.Day) || (dateTimeCreated.Year != eTag.Year) || (dateTimeCreated.Hour != eTag.Hour) || (dateTimeCreated.Minute != eTag.Minute) || (dateTimeCreated.Second != eTag.Second);
      if (createDateTimesAreDifferent)
      {
        TraceTopics.Session.verbose("Files had different modification dates. Existing file: '{}', eTag: '{}'", dateTimeCreated, eTag);
        retVal = FileModifiedType.CreateDate;
      }

      // If the create dates are the same and the serverMd5Hash is set to something, then compare the provided MD5 hash
      // with the serverMd5Hash.  If they are different, then the file has changed on the server, and is treated
      // as a new file.
      if (!createDateTimesAreDifferent && (serverMd5Hash != null) && (serverMd5Hash.Length > 0))
      {
        // Compute MD5 hash of file
        TraceTopics.Session.verbose("File doesn't appear to be modified based on DateTime: {}. Verifying the file MD5 hash.", dateTimeCreated);
        // GetFileMd5Hash opens filePath. Reaching here implies a non-MinValue creation time, which
        // DownloadImpl reads only from an existing file.
        var clientMd5Hash = GetFileMd5Hash(filePath);
        // Hashes of different lengths cannot be compared byte by byte, so the file is treated as
        // changed.
        if (clientMd5Hash.Length == serverMd5Hash.Length)
        {
          for (var i = 0; i < clientMd5Hash.Length; i++)
          {
            if (clientMd5Hash[i] != serverMd5Hash[i])
            {
              // If any byte of the hash are different, the file has been modified
              TraceTopics.Session.verbose("The MD5 hash values of the client and server file don't match.");
              retVal = FileModifiedType.MD5Hash;
              break;
            }
          }
        }
        else
        {
          retVal = FileModifiedType.MD5Hash;
          TraceTopics.Session.warning("MD5 hash value lengths are different and cannot be compared!  Client MD5 hash is {} bytes, and the Server MD5 hash is {} bytes.",
            clientMd5Hash.Length, serverMd5Hash.Length);
        }
      }
      else if (!createDateTimesAreDifferent)
      {
        if ((serverMd5Hash == null) || (serverMd5Hash.Length == 0))
        {
          TraceTopics.Session.verbose("File doesn't appear to be modified based on DateTime.  No file MD5 hash was provided, so not checking.");
        }
      }
      return retVal;
    }

    /// <summary>
    /// Core download loop shared by every entry point. callbackCreator decides where the bytes go:
    /// a file, a caller stream or a memory stream. fileDownloaded is false when the cache was used,
    /// the request could not be built, a WebException occurred or an error was recorded. It starts
    /// as true and is cleared on each of those paths.
    /// </summary>
    private DownloadResults DownloadImpl(FileTransferSettings settings, string filePath, FileTransferCallbackCreator callbackCreator, out bool fileDownloaded)
    {
      DownloadResults result = null;
      FileTransferCallback callback = null;
      var attempts = 0;
      Exception exception = null;
      fileDownloaded = true;

      try
      {
        if (settings.IgnoreETagCheck)
        {
          TraceTopics.Session.verbose("File download was requested to ignore the eTag value.  This will prevent the NotModified exception from occurring.");
        }

        var retrievedFromCacheDateTime = DateTime.MinValue;
        // The local creation time is the cache's stamp of the server date. It is read only for an
        // existing file when the eTag check is on. An empty filePath, used by the stream callers,
        // always leaves it at MinValue.
        if (!settings.IgnoreETagCheck && !string.IsNullOrEmpty(filePath) && File.Exists(filePath))
        {
          retrievedFromCacheDateTime = File.GetCreationTimeUtc(filePath);
        }

        // Up to _DownloadAttempts (3) passes. Each pass builds a fresh callback, so an
        // ErrorEncountered flag from a failed attempt does not carry over. Only a callback error
        // loops; an exception jumps straight to the catch blocks.
        do
        {
          callback = callbackCreator();
          callback.WaitState = new IntermediateWaitState(null, null);
          callback.Progress = settings.Progress;
          callback.Complete = settings.TransferComplete;
          callback.FileName = filePath;
          callback.Owner = this;

          // The server eTag is compared in UTC because the local time is read with
          // GetCreationTimeUtc.
          var fileModifiedType = FileModifiedSinceDownload(retrievedFromCacheDateTime, settings.ETag.ToUniversalTime(), filePath, settings.Md5Hash);
          if (!settings.IgnoreETagCheck && fileModifiedType == FileModifiedType.NotModified)
          {
            TraceTopics.Session.verbose("File has not been modified since last download.  File retrieved from cache '{}'.", settings.Key);

            // Since the files aren't downloaded, signal that the transfer is complete to the app, even though the transfer
            // isn't really complete, but is because the data is already in the system.
            if (settings.TransferComplete != null)
            {
              settings.TransferComplete(this, EventArgs.Empty);
            }
            fileDownloaded = false;
            // Serves the cached file without a request. RetrieveStream may return null if the file
            // vanished in the meantime.
            return new DownloadResults(callback.RetrieveStream(), filePath);
          }

          // Create the request from the file path.
          IDownloadRequest request;
          try
          {
            TraceTopics.Session.verbose("Building download request for file at URI '{}'.", settings.FilePath);
            request = _FileTransferProvider.BuildDownloadRequest(settings.FilePath, _Session.Endpoint.ProtocolType);
          }
          catch (Exception e)
          {
            TraceTopics.Session.exception(e, "Failed to download file.");
            fileDownloaded = false;
            return DownloadResults.FailedResults;
          }

          // Datestamps that are different cause issues when checking the file out of certain systems.  If the md5 has
          // indicates the file needs to be downloaded even though the datestamps are the same, set the date stamp to
          // minvalue to cause the server to provide the file regardless of file md5 check.
          if ((retrievedFromCacheDateTime != DateTime.MinValue) && (fileModifiedType != FileModifiedType.MD5Hash))
          {
            request.IfModifiedSince = retrievedFromCacheDateTime;
          }

          // A 304 Not Modified reaches here as a WebException and is handled in the catch below,
          // not as a normal response.
          var response = request.GetResponse();
          if (response != null)
          {
            var responseStream = response.GetResponseStream();
            if (responseStream != null)
            {
              callback.Response = response;
              callback.TotalDownloadSize = response.ContentLength;
              callback.ResponseStream = responseStream;

              // Make sure the file is empty, otherwise if we are re-downloading a file (that may be locked because it is cached)
              // we might download weird data.  This ensure we always get a fresh file.
              if (!string.IsNullOrEmpty(filePath))
              {
                try
                {
                  using (File.Open(filePath, FileMode.Create))
                  { }
                }
                catch (Exception e)
                {
                  TraceTopics.Session.exception(e, "Failed to create download file '{}'.", filePath);
                }
              }

              // The read chain is asynchronous. WaitForCompletion blocks until ReadCallback
              // signals, which happens on the zero-byte end-of-stream read or after a read error.
              callback.DoAsyncRead();
              callback.WaitState.WaitForCompletion();
            }
          }

          attempts++;
        } while (attempts < _DownloadAttempts && callback.ErrorEncountered);    // Always try a couple of times if a failure occurs
      }
      catch (WebException wx)
      {
        var response = wx.Response as HttpWebResponse;
        fileDownloaded = false;

        if (response != null)
        {
          // 304 means the cached file is still current. callback is the one built in the loop, so
          // RetrieveStream reopens filePath.
          if (response.StatusCode == HttpStatusCode.NotModified)
          {
            TraceTopics.Session.verbose("File retrieved from cache because it has not been modified '{}'.", settings.Key);

            // Since the files aren't downloaded, signal that the transfer is complete to the app, even though the transfer
            // isn't really complete, but is because the data is already in the system.
            if (settings.TransferComplete != null)
            {
              settings.TransferComplete(this, EventArgs.Empty);
            }

            return new DownloadResults(callback.RetrieveStream(), filePath);
          }

          // A 404 leaves exception null. When the callback also has no error, neither the fallback
          // nor the stale-data branch below runs, and the result is FailedResults.
          if (response.StatusCode == HttpStatusCode.NotFound)
          {
            // The file doesn't exist, so we need to clear the error encountered so the fallback mechanism is not used.
            TraceTopics.Session.verbose("Failed to download file from server, file was not found, not using fallback mechanism.");
          }
          else
          {
            TraceTopics.Session.verbose("Failed to download file from server.");
            exception = wx;
          }
        }
        else
        {
          exception = wx;
        }
      }
      catch (Exception e)
      {
        exception = e;
      }

      // callback is null only if the first callbackCreator call threw, and then the method returns
      // FailedResults.
      if (callback != null)
      {
        if ((callback.ErrorEncountered) || (exception != null))
        {
          var throwException = true;
          fileDownloaded = false;
          if (exception != null)
          {
            TraceTopics.Session.exception(exception);
          }

          // The fallback is used only if the provider allows it, the caller asked for it, and a
          // server-side path is known. It downloads to a new temp file that the caller owns;
          // IsTemporaryFile marks it as such.
          if (!_FileTransferProvider.DisableFallbackMechanism && (settings.UseFallbackMethod && (!string.IsNullOrEmpty(settings.ServerFilePath))))
          {
            TraceTopics.Session.verbose("Failed to download file from server, using fallback mechanism.");

            var fileHelper = new RemoteFileHelper(_Session);
            var tempFileName = RemoteFileHelper.NewLocalCacheFileName(_Session);
            var destinationOk = fileHelper.DownloadFile(settings.ServerFilePath, tempFileName, null);
            if (destinationOk && File.Exists(tempFileName))
            {
              var fileInfo = new FileInfo(tempFileName);
              // A zero-length file from the fallback is treated as a failure and removed, so an
              // empty file is never returned as content.
              if (fileInfo.Length > 0)
              {
                TraceTopics.Session.verbose("Successfully downloaded '{}' using the fallback mechanism.", tempFileName);
                throwException = false;
                // The stream is left open for the caller. FileShare.Read lets others read, but not
                // delete, the file while it is in use.
                result = new DownloadResults(File.Open(tempFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read), tempFileName, true);
              }
              else
              {
                TraceTopics.Session.warning("The file at the download location used by the fallback mechanism was 0-length, deleting it.");
                DeleteFileIfExists(tempFileName);
              }
            }
          }
          else
          {
            TraceTopics.Session.verbose("Failed to download file from server, not using fallback mechanism.");

            // Previous way stale cache data was handled was that if a file failed to download, but it existed
            // in the cache, then return the stale data from the cache.  This allows the client to work even
            // if they are disconnected from SS.
            if (settings.AllowStaleData)
            {
              throwException = false;
            }
          }

          // If the exception was originally a WebException, then don't throw it, since it might be a 404 ignore it
          // and return file not found.
          if (throwException && (exception != null) && !(exception is WebException))
          {
            throw exception;
          }
        }
        else if (fileDownloaded || settings.AllowStaleData)
        {
          result = new DownloadResults(callback.RetrieveStream(), filePath);
        }
      }

      // Last resort. Whatever is at filePath is returned even when the download failed, which
      // keeps the client working while offline.
      if ((result == null) && (callback != null) && settings.AllowStaleData)
      {
        TraceTopics.Session.verbose("Using stale data, file retrieved from cache '{}'.", settings.Key);

        result = new DownloadResults(callback.RetrieveStream(), filePath);
      }
      return result ?? DownloadResults.FailedResults;
    }

    #region MD5 code

    internal static byte[] GetFileMd5Hash(string filename)
    {
      byte[] computedHash;
      using (var stream = File.OpenRead(filename))
      {
        computedHash = GetMd5Hash(stream);
      }

      return computedHash;
    }

    internal static byte[] GetMd5Hash(Stream stream)
    {
      byte[] computedHash;
      if (IceLib.Internal.EnvironmentUtilities.IsFipsEnabled)
      {
        computedHash = MD5Provider.ComputeHash(stream);
      }
      else
      {
        using (var md5 = MD5.Create())
        {
          computedHash = md5.ComputeHash(stream);
        }
      }
      return computedHash;
    }
    #endregion

    /// <summary>
    /// Takes effect only at the next chunk boundary of a running UploadFileImpl for the same
    /// FilePath.
    /// </summary>
    public void CancelTransfer(string filePath)
    {
      lock (_CancelList)
      {
        _CancelList[filePath] = true;
      }
    }

    private delegate FileTransferCallback FileTransferCallbackCreator();

    /// <summary>
    /// Streams fileStream to serverName with an HTTP PUT in 16 KB chunks. Progress is reported
    /// after each chunk. Cancellation is checked between chunks against entries in _CancelList
    /// keyed by settings.FilePath. The input stream is closed on every path, including success.
    /// </summary>
    private UploadResults UploadFileImpl(FileTransferSettings settings, string serverName, Stream fileStream)
    {
      var fileDate = DateTime.MinValue;
      var tempRemoteFileName = string.Empty;
      Stream stream = null;
      try
      {
        var request = _FileTransferProvider.BuildDownloadRequest(serverName, _Session.Endpoint.ProtocolType);
        request.Method = "PUT";
        request.ContentLength = fileStream.Length;
        request.ContentType = "application/octet-stream";
        stream = request.GetRequestStream();

        var fileName = settings.FilePath;
        var cancelled = false;
        const int bufferSize = 16384; // 16k
        var data = new byte[bufferSize];
        // The stop test uses Position and Length, so fileStream must be seekable. UploadFile
        // already requires a positive Length.
        while (fileStream.Position != fileStream.Length && !cancelled)
        {
          var read = fileStream.Read(data, 0, bufferSize);
          stream.Write(data, 0, read);
          if (settings.Progress != null)
          {
            var transferArgs = new FileTransferProgressEventArgs(fileStream.Position, fileStream.Length);
            settings.Progress(this, transferArgs);
          }
          lock (_CancelList)
          {
            // A cancel request is consumed when seen. A request made when no upload is running
            // stays in the list and cancels the next upload of that path.
            if (_CancelList.ContainsKey(fileName))
            {
              _CancelList.Remove(fileName);
              cancelled = true;
            }
          }
        }
        stream.Close();
        fileStream.Close();

        // The response is still fetched after a cancel, so that the connection finishes before
        // FailedResults is returned.
        var response = request.GetResponse();
        response.Close();

        if (cancelled)
        {
          TraceTopics.Session.error("Upload Canceled, File={}", settings.FilePath);
          return UploadResults.FailedResults;
        }

        if (response.StatusCode != HttpStatusCode.Accepted &&
          response.StatusCode != HttpStatusCode.Created &&
          response.StatusCode != HttpStatusCode.OK)
        {
          throw new Exception(string.Format("Upload Failed, File={0}, Error={1}", settings.FilePath, response.StatusCode));
        }

        fileDate = response.LastModified;

        // Now that the file has been uploaded, set the cache and upload date
        var key = string.IsNullOrEmpty(settings.Key) ? Path.GetFileName(settings.FilePath) : settings.Key;
        // Uploads with CacheFileType.None are not copied into the cache, so temporary files never count
        // against disk space.
        if (settings.CacheFileType != FileCacheHelper.CacheFileType.None && !string.IsNullOrEmpty(key))   // Do not add temporary folders to the cache manager, they will automatically fill up the hard drive
        {
          var fileCacheLocation = FileCacheHelper.GetFileCacheLocation(_Session, settings.CacheFileType, key);
          FileCacheHelper.CopyToFileCache(fileName, fileCacheLocation, fileDate);
        }
      }
      catch (Exception e)
      {
        try
        {
          fileStream.Close();
          if (stream != null)
            stream.Close();
        }
        catch (Exception ex)
        {
          TraceTopics.Session.exception(ex, "An error occurred while attempting to clean up a stream.");
        }

        if (!_FileTransferProvider.DisableFallbackMechanism && settings.UseFallbackMethod)
        {
          var iceEx = e as IceLibException;
          // An access-denied error would fail on the fallback route too, so it is rethrown at
          // once.
          if (iceEx != null && iceEx.ErrorCode == InternalHRESULTs.E_I3ERR_NO_RIGHTS)
          {
            DeleteFileIfNecessary(settings);
            TraceTopics.Session.exception(e, "Https upload failed due to insufficient rights, not using fallback method.");
            throw;
          }
          TraceTopics.Session.exception(e, "Https upload failed, using fallback method.");
          try 
          {
            var fileHelper = new RemoteFileHelper(_Session);
            tempRemoteFileName = RemoteFileHelper.NewRemoteFileName(settings.FileType, settings.Key);
            if (!fileHelper.UploadFile(settings.FilePath, tempRemoteFileName)) 
            {
              DeleteFileIfNecessary(settings);
              throw new IceLibException(Localization.LoadStringWithThreadCulture("FILE_UPLOAD_ERROR"));
            }
          }
          catch
          {
            DeleteFileIfNecessary(settings);
            TraceTopics.Session.exception(e, "Fallback upload method failed.");
            throw;
          }
        }
        else
        {
          DeleteFileIfNecessary(settings);
          TraceTopics.Session.exception(e, "Upload Failed, fallback mechanism not requested.  File=\"{}\".", settings.FilePath);
          throw;
        }
      }

      DeleteFileIfNecessary(settings);
      return new UploadResults(fileDate, tempRemoteFileName);
    }

    private void DeleteFileIfNecessary(FileTransferSettings settings)
    {
      if (settings == null)
      {
        return;
      }

      if (!settings.DeleteTemporaryFileOnUpload)
      {
        return;
      }

      DeleteFileIfExists(settings.FilePath);
    }

    /// <summary>
    /// Delete failures are swallowed, so cleanup never hides the original error.
    /// </summary>
    private void DeleteFileIfExists(string filename)
    {
      if (!File.Exists(filename))
      {
        return;
      }
      try
      {
        File.Delete(filename);
      }
      catch
      { }
    }

    public UploadResults UploadFile(FileTransferSettings settings, Stream fileStream)
    {
      try
      {
        Guard.ArgumentNotNull(settings, "settings");
        Guard.ArgumentNotNull(fileStream, "fileStream");
        Guard.ArgumentNotNullOrEmptyString(settings.FilePath, "settings.FilePath");

        // An empty upload is rejected before the server is asked for a URL.
        if (fileStream.Length <= 0)
        {
          // Empty file not allowed.
          throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("EMPTY_FILE_ERROR"));
        }

        // The server picks the URL and the final file name. The name is stored in
        // settings.ServerFilePath for the fallback paths.
        var serverFilePath = GetUploadFilePath(settings);
        settings.ServerFilePath = serverFilePath.ServerFileName;

        var uploadResults = UploadFileImpl(settings, serverFilePath.ServerUrl, fileStream);
        uploadResults.SetServerFilePath(serverFilePath);
        return uploadResults;
      }
      catch (Exception e)
      {
        TraceTopics.Session.exception(e);
        throw;
      }
    }

    public UploadResults UploadFile(FileTransferSettings settings)
    {
      try
      {
        Guard.ArgumentNotNull(settings, "settings");
        Guard.ArgumentNotNullOrEmptyString(settings.FilePath, "settings.FilePath");

        var results = UploadResults.FailedResults;

        // Call the UploadFile with the file stream.
        using (var fileStream = File.OpenRead(settings.FilePath))
        {
          results = UploadFile(settings, fileStream);
        }
        return results;
      }
      catch (Exception e)
      {
        TraceTopics.Session.exception(e);
        throw;
      }
    }

    private ServerFilePath GetUploadFilePath(FileTransferSettings settings)
    {
      _Session.CheckSession();
      var response = _Session.SendMessageAndThrowIfError<PrepareFileTransferURLRequest, PrepareFileTransferURLResponse>(
        new PrepareFileTransferURLRequest
        {
          IsDownload = false,
          BareName = (!string.IsNullOrEmpty(settings.Key)) ? settings.Key : Path.GetFileName(settings.FilePath),
          FileType = ToWireFileType(settings.FileType)
        });

      return new ServerFilePath(response.ServerUrl, response.ServerFileName);
    }

    private static HttpFileType ToWireFileType(ServerFileType fileType)
    {
      switch (fileType)
      {
        case ServerFileType.Email:
          return HttpFileType.EmailAttachment;
        case ServerFileType.ResponseManagementDocument:
          return HttpFileType.ResponseManagementDocument;
        case ServerFileType.ApplicationSettings:
          return HttpFileType.ApplicationSettings;
        case ServerFileType.ImageResource:
          return HttpFileType.ImageResource;
        case ServerFileType.ProblemReport:
          return HttpFileType.ProblemReport;
        case ServerFileType.ClientTemplate:
          return HttpFileType.ClientTemplate;
        case ServerFileType.CrystalReportTemplate:
          return HttpFileType.CrystalReportTemplate;
        default:
          return HttpFileType.Unknown;
      }
    }

    internal ServerFilePath GetDownloadFilePath(string fileName, ServerFileType serverFileType, bool useFullPath)
    {
      _Session.CheckSession();
      string requestFileName;
      if (useFullPath)
      {
        requestFileName = fileName;
      }
      else
      {
        requestFileName = Path.GetFileName(fileName);
      }
      var response = _Session.SendMessageAndThrowIfError<PrepareFileTransferURLRequest, PrepareFileTransferURLResponse>(
                       new PrepareFileTransferURLRequest {IsDownload = true, BareName = requestFileName, FileType = ToWireFileType(serverFileType)});

      return new ServerFilePath(response.ServerUrl, response.ServerFileName,
                                response.ETag, response.FileMD5Hash);
    }

    #region IDisposable Members

    public void Dispose()
    {
      ServicePointManager.ServerCertificateValidationCallback -= CertificateCallback;
    }

    #endregion

    #region FileTransferCallback Class

    private class FileTransferCallback
    {
      private const int _BufferSize = 16384;

      public IntermediateWaitState WaitState { get; set; }

      public EventHandler<FileTransferProgressEventArgs> Progress { get; set; }

      public EventHandler Complete { get; set; }

      public IDownloadResponse Response { get; set; }

      public Stream ResponseStream { get; set; }

      public long TotalDownloadSize { get; set; }

      public string FileName { get; set; }

      public FileTransfer Owner { get; set; }

      public bool ErrorEncountered { get; set; }

      protected byte[] Buffer { get; set; }

      protected int CurrentBufferLength { get; set; }

      private long BytesRead { get; set; }

      public virtual void CommitBuffer()
      {
        try
        {
          using (FileStream fs = File.Open(FileName, FileMode.Append, FileAccess.Write))
          {
            fs.Write(Buffer, 0, CurrentBufferLength);
            fs.Close();
          }
        }
        catch (Exception e)
        {
          TraceTopics.Session.exception(e, "Failed to commit download to disk '{}'", FileName);
          ErrorEncountered = true;
        }
      }

      public FileTransferCallback()
      {
        Buffer = new byte[_BufferSize];
        ErrorEncountered = false;
      }

      /// <summary>
      /// Asks for at most one buffer. When ContentLength is known and smaller, it asks for exactly
      /// that. For example, ContentLength 5000 reads 5000 rather than 16384. A negative
      /// ContentLength means the length is unknown and is not used to clamp.
      /// </summary>
      public void DoAsyncRead()
      {
        var read = _BufferSize;
        if (TotalDownloadSize >= 0 && read > TotalDownloadSize)
        {
          read = (int)TotalDownloadSize;
        }

        ResponseStream.BeginRead(Buffer, 0, read, ReadCallback, this);
      }

      /// <summary>
      /// Runs on an I/O thread and keeps reading until EndRead returns 0. An exception here is
      /// logged, marks the transfer as failed and signals completion.
      /// </summary>
      private static void ReadCallback(IAsyncResult result)
      {
        var transferCallback = (FileTransferCallback)result.AsyncState;

        try
        {
          transferCallback.CurrentBufferLength = transferCallback.ResponseStream.EndRead(result);
          if (transferCallback.CurrentBufferLength > 0)
          {
            // Store what we have just read.
            transferCallback.CommitBuffer();

            transferCallback.BytesRead += transferCallback.CurrentBufferLength;
            if (transferCallback.Progress != null)
            {
              var transferArgs = new FileTransferProgressEventArgs(transferCallback.BytesRead, transferCallback.TotalDownloadSize);
              transferCallback.Progress(transferCallback.Owner, transferArgs);
            }

            // Read the next data.
            transferCallback.DoAsyncRead();
          }
          else
          {
            // Go ahead and kill this stream now - finished reading.
            try
            {
              if (string.IsNullOrEmpty(transferCallback.FileName))
              {
                TraceTopics.Session.note("No file name provided for this download; not setting creation time.");
              }
              else if (transferCallback.ErrorEncountered)
              {
                // If the file couldn't be committed to disk, force a re-download by setting the creation time to a date earlier
                // than the last modified date of the file.
                TraceTopics.Session.note("File '{}' failed to commit to disk, setting date to a day earlier than LastModified to force a re-download", transferCallback.FileName);
                // A creation time one day before LastModified makes the next date comparison fail,
                // so the broken file is downloaded again.
                File.SetCreationTime(transferCallback.FileName, transferCallback.Response.LastModified.AddDays(-1.0));
              }
              else
              {
                // Stamping the server's LastModified is what lets FileModifiedSinceDownload match
                // the next eTag and skip the download.
                File.SetCreationTime(transferCallback.FileName, transferCallback.Response.LastModified);
              }
            }
            catch (Exception e2)
            {
              TraceTopics.Session.exception(e2, "Failed to set the file date '{}'", transferCallback.FileName);
            }
            finally
            {
              // Completion is signalled only after the streams close and Complete runs, so
              // DownloadImpl never resumes with the response still open.
              transferCallback.ResponseStream.Close();
              transferCallback.Response.Close();

              if (transferCallback.Complete != null)
              {
                transferCallback.Complete(transferCallback.Owner, EventArgs.Empty);
              }

              transferCallback.WaitState.SignalCompletion();
            }
          }
        }
        catch (Exception e)
        {
          TraceTopics.Session.exception(e,"Failed to read the file '{}'", transferCallback.FileName);
          transferCallback.ErrorEncountered = true;
          try
          {
            transferCallback.ResponseStream.Close();
            transferCallback.Response.Close();
          }
          catch (Exception e3)
          {
            TraceTopics.Session.exception(e3, "Failed to close the response for '{}'", transferCallback.FileName);
          }
          transferCallback.WaitState.SignalCompletion();
        }
      }

      public virtual Stream RetrieveStream()
      {
        try
        {
          if (File.Exists(FileName))
          {
            return File.Open(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
          }
        }
        catch (Exception e)
        {
          TraceTopics.Session.exception(e, "Failed to retrieve stream for '{}'", FileName);
        }
        return null;
      }
    }

    /// <summary>
    /// FileTransferCallback used when the downloaded data is stored in a Stream
    /// (instead of the file path changing data).
    /// </summary>
    private class StreamFileTransferCallback : FileTransferCallback
    {
      private Stream ResultStream { get; set; }

      public StreamFileTransferCallback(Stream resultStream)
      {
        ResultStream = resultStream;
        ErrorEncountered = false;
      }

      /// <summary>
      /// Writes straight to the caller's stream, with no file and no error capture. An exception
      /// here reaches ReadCallback's outer catch.
      /// </summary>
      public override void CommitBuffer()
      {
        ResultStream.Write(Buffer, 0, CurrentBufferLength);
      }

      public override Stream RetrieveStream()
      {
        return ResultStream;
      }
    }

    /// <summary>
    /// FileTransferCallback that returns a memory stream as the result of the transfer
    /// (as opposed to getting the info from the cache)
    /// </summary>
    private class MemoryFileTransferCallback : StreamFileTransferCallback
    {
      public MemoryFileTransferCallback() : base(new MemoryStream())
      {
      }
    }

    #endregion

    #region DownloadResults Class

    internal class DownloadResults
    {
      #region Properties

      public Stream DownloadStream { get; private set; }

      public string FileName { get; private set; }

      public bool IsTemporaryFile { get; private set; }

      #endregion

      #region Public/Protected Methods

      public DownloadResults(Stream fileStream) : this(fileStream, string.Empty, false)
      {
      }

      public DownloadResults(Stream fileStream, string fileName) : this(fileStream, fileName, false)
      {
      }

      public DownloadResults(Stream fileStream, string fileName, bool isTemporaryFile)
      {
        DownloadStream = fileStream;
        FileName = fileName;
        IsTemporaryFile = isTemporaryFile;
      }

      #endregion

      #region Static Fields

      /// <summary>
      /// A single shared instance. Callers test DownloadStream for null rather than comparing
      /// references to a new object.
      /// </summary>
      public static DownloadResults FailedResults = new DownloadResults(null);

      #endregion
    }

    #endregion

    #region UploadResults Class

    internal class UploadResults
    {
      public bool Successful { get; private set; }

      public ServerFilePath ServerFilePath { get; private set; }

      public DateTime FileDateTimeLastModified { get; private set; }

      public string RemoteFilename { get; private set; }

      public UploadResults(DateTime fileDateTimeLastModified, string remoteFilename)
      {
        Successful = true;
        FileDateTimeLastModified = fileDateTimeLastModified;
        RemoteFilename = remoteFilename;
      }

      private UploadResults(bool successful)
      {
        Successful = successful;
      }

      public void SetServerFilePath(ServerFilePath serverFilePath)
      {
        ServerFilePath = serverFilePath;
      }

      /// <summary>
      /// Shared instance with Successful false and every other property unset.
      /// </summary>
      public static UploadResults FailedResults = new UploadResults(false);
    }

    #endregion

    #region ServerFilePath Class

    internal class ServerFilePath
    {
      public string ServerUrl { get; private set; }

      public string ServerFileName { get; private set; }

      public DateTime ETag { get; private set; }

      public byte[] Md5Hash { get; private set; }

      /// <summary>
      /// MinValue eTag and a null hash make later comparisons always download.
      /// </summary>
      public ServerFilePath(string serverUrl, string serverFileName)
        : this(serverUrl, serverFileName, DateTime.MinValue, null)
      {
      }

      public ServerFilePath(string serverUrl, string serverFileName, DateTime eTag, byte[] md5Hash)
      {
        ServerUrl = serverUrl;
        ServerFileName = serverFileName;
        ETag = eTag;
        Md5Hash = md5Hash;
      }
    }

    #endregion
  }
}
