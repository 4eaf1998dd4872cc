using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections.Generic;

using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// A helper object that allows files to be uploaded or downloaded from the server. 
    /// </summary>
    /// <remarks>
    /// <para>
    /// Files uploaded to the server are used to set greeting recordings for personal Interaction Mailbox. 
    /// Files downloaded from the server are typically Chat or Email transcripts. 
    /// </para>
    /// </remarks>
    /// <example>This example demonstrates how to upload a file. 
    /// <code lang="C#">
    ///public class UploadProgressChangedSample
    ///{
    /// public void Run()
    /// {
    ///     // Setup the connection and login.
    ///     Session session = new Session();
    ///     HostSettings hostSettings = new HostSettings("IC server host name");
    ///     AuthSettings authSettings = new ICAuthSettings("user name", "password");
    ///     session.Connect(hostSettings, authSettings);
    ///     
    ///
    ///     // Create the helper and register for the progress changed event.
    ///     RemoteFileHelper helper = new RemoteFileHelper(session);
    ///     helper.UploadProgressChanged += new EventHandler&lt;TransferProgressChangedEventArgs&gt;(OnUploadProgress);
    ///
    ///     // Here we just upload the same file.
    ///     helper.UploadFile("c:\\hostage.txt", "PersonalStorage\\U_" + DateTime.UtcNow.Format("yyyyMMdd_HHmmss") + ".tmp");
    /// }
    /// 
    ///  protected void OnUploadProgress(object sender, TransferProgressChangedEventArgs e)
    /// {
    ///     // Just output some info from each upload progress event.
    ///     Console.WriteLine("Bytes Transferred: {0}", e.BytesTransferred);
    ///     Console.WriteLine("Progress Percentage: {0}", e.ProgressPercentage);
    ///     Console.WriteLine("Total Bytes To Transfer: {0}", e.TotalBytesToTransfer);
    /// }
    /// }
    /// </code>
    /// </example>
    /// <example>This example demonstrates how to download a file.
    /// <code lang="C#">
    ///public class DownloadProgressChangedSample
    ///{
    /// public void Run()
    /// {
    ///     // Setup the connection and login.
    ///     Session session = new Session();
    ///     HostSettings hostSettings = new HostSettings("IC server host name");
    ///     AuthSettings authSettings = new ICAuthSettings("user name", "password");
    ///     session.Connect(hostSettings, authSettings);
    ///     
    ///
    ///     // Create the helper and register for the progress changed event.
    ///     RemoteFileHelper helper = new RemoteFileHelper(session);
    ///     helper.DownloadProgressChanged += new EventHandler&lt;TransferProgressChangedEventArgs&gt;(OnDownloadProgress);
    ///
    ///     // Here we just download a known file or a file of the form "Email$\E_" + DateTime.UtcNow.Format("yyyyMMdd_HHmmss") + ".tmp";.
    ///     helper.DownloadFile("Email$\\E_20050801_154256.tmp", "c:\\transcript.txt");
    /// }
    /// 
    ///  protected void OnDownloadProgress(object sender, TransferProgressChangedEventArgs e)
    /// {
    ///     // Just output some info from each download progress event.
    ///     Console.WriteLine("Bytes Transferred: {0}", e.BytesTransferred);
    ///     Console.WriteLine("Progress Percentage: {0}", e.ProgressPercentage);
    ///     Console.WriteLine("Total Bytes To Transfer: {0}", e.TotalBytesToTransfer);
    /// }
    /// }
    /// </code>
    /// </example>
    public class RemoteFileHelper
    {
        #region Constructor
        /// <summary>
        /// Creates a new instance of the <see cref="RemoteFileHelper"/> class.
        /// </summary>
        /// <param name="session">The <see cref="Session"/> this helper uses when communicating with Interaction Center.</param>
        /// <exception cref="ArgumentNullException">session must not be null.</exception>
        public RemoteFileHelper(Session session)
        {
            // Fail before storing, so every later call can use _Session without a null check.
            Guard.ArgumentNotNull(session, "session");
            _Session = session;
        }
        #endregion

        #region Public static methods
        /// <summary>
        /// Returns a name for a local file that meets the Interaction Center standards.
        /// </summary>
        /// <remarks>
        /// This method does not actually create a file, but rather returns a unique name.
        /// </remarks>
        /// <returns>A unique name for a file.</returns>
        /// <exception cref="IOException">Thrown if the method is unable to create a unique file name.</exception>
        public static string NewLocalFileName()
        {
            try
            {
                string fileName;
                // A false result becomes a bare IOException, which the catch below logs with the
                // localized message and then rethrows.
                if (PathUtilities.TryGetSafeTempFileName(out fileName) == false) { throw new IOException(); }
                
                TraceTopics.Session.verbose("Temporary file created: {}", fileName);

                return fileName;
            }
            catch (Exception e)
            {
                // The failure is logged here and rethrown unchanged, so callers still see the
                // original exception type.
                TraceTopics.Session.exception(e, Localization.LoadStringWithThreadCulture("TEMPFILE_CREATE_FAILED"));
                throw;
            }
        }

        /// <summary>
        /// Returns a temporary file name tied to the given session; a null session throws
        /// ArgumentNullException, which is logged and rethrown like any other failure.
        /// </summary>
        public static string NewLocalCacheFileName(Session session)
        {
            try
            {
                Guard.ArgumentNotNull(session, "session");
                string fileName = PathUtilities.GetCacheTempFileName(session);
               
                TraceTopics.Session.verbose("Temporary file created: {}", fileName);

                return fileName;
            }
            catch (Exception e)
            {
                TraceTopics.Session.exception(e, Localization.LoadStringWithThreadCulture("TEMPFILE_CREATE_FAILED"));
                throw;
            }
        }

        /// <summary>
        /// Returns a remote file name for the <see cref="ServerFileType"/>.
        /// </summary>
        /// <param name="serverFileType">The file type to be used to create the remote file name.</param>
        /// <returns>A remote file name.</returns>
        /// <remarks>
        /// <para>You do not need to use this method when uploading interaction mailbox greeting recordings with the <see cref="PersonalCommunications"/> interface. The upload functions on that
        /// interface will automatically create file names.</para>
        /// <para><see cref="ServerFileType.Fax"/> and <see cref="ServerFileType.Email"/> file types 
        /// are downloaded from the server and used to play the appropriate media type.</para>
        /// </remarks>
        public static string NewRemoteFileName(ServerFileType serverFileType)
        {
            // An empty base name only matters for ApplicationSettings, whose name would then be
            // just the folder path.
            return NewRemoteFileName(serverFileType, string.Empty);
        }

        /// <summary>
        /// Builds "PersonalStorage\" plus the type's folder, then either the caller's base name
        /// (ApplicationSettings only) or a timestamped name. For example, Email at 2005-08-01
        /// 15:42:56 UTC with counter 7 gives "PersonalStorage\Email$\U_20050801_154256_0007.tmp".
        /// </summary>
        internal static string NewRemoteFileName(ServerFileType serverFileType, string baseFileName)
        {
            var fileName = new StringBuilder(@"PersonalStorage\");

            fileName.Append(GetFolderForServerFileType(serverFileType));
            
            if (serverFileType == ServerFileType.ApplicationSettings)
            {
                // For ApplicationSettings the base name is appended as given, with no prefix,
                // timestamp or extension, so repeated calls with the same name yield the same
                // path.
                fileName.Append(baseFileName);
            }
            else
            {
                fileName.Append("U_");

                var utcNow = DateTime.UtcNow;
                // The timestamp has one-second resolution; the counter suffix below is what keeps
                // names made within the same second apart.
                fileName.Append(utcNow.ToString("yyyyMMdd_HHmmss_"));

                // Once the counter reaches 9999 it is put back to 0, so the increment below yields
                // 1 and the suffix always stays four digits. Two threads can still both increment
                // past 9999 before either reset, so a suffix of 10000 or more is possible in a
                // race.
                Interlocked.CompareExchange(ref _RemoteFileNameSuffix, _MinRemoteFileNameSuffix, _MaxRemoteFileNameSuffix);
                var suffix = Interlocked.Increment(ref _RemoteFileNameSuffix);
                // D4 zero-pads to four digits, so 7 becomes "0007"; invariant culture keeps the
                // digits independent of the thread's culture.
                fileName.Append(suffix.ToString("D4", CultureInfo.InvariantCulture));

                fileName.Append(".tmp");
            }

            return fileName.ToString();
        }

        private static string GetFolderForServerFileType(ServerFileType serverFileType)
        {
            switch (serverFileType)
            {
                case ServerFileType.Fax:
                    return @"Fax$\";
                case ServerFileType.Voicemail:
                    return @"Vox$\";
                case ServerFileType.Email:
                    return @"Email$\";
                case ServerFileType.Chat:
                    return @"Chat$\";
                case ServerFileType.ApplicationSettings:
                    return @"ApplicationSettings$\";
                default:
                    // Unknown types get no folder, so the name sits directly under
                    // "PersonalStorage\".
                    return string.Empty;
            }
        }
        #endregion

        #region Cancel
        /// <summary>
        /// Attempts to cancel a previous call to <see cref="UploadFile(string, BinaryReader, object)"/>.
        /// </summary>
        /// <param name="remoteFileName">The remote file name to cancel.
        /// This should be the same string that was passed to <see cref="UploadFile(string, BinaryReader, object)"/>.</param>
        public void CancelUpload(string remoteFileName)
        {
            // Marks the name for cancellation. The upload loop checks the flag only after each
            // block is sent, so the block in flight still completes.
            using (TraceContext.SessionIdFromSession(_Session))
            {
                TraceTopics.Session.status("Invoked.");

                Guard.ArgumentNotNullOrEmptyString(remoteFileName, "remoteFileName");

                lock (_LockObject)
                {
                    // Upload and download share this dictionary, so cancelling an upload also
                    // stops a download of the same remote name, and the reverse. An entry stays
                    // until a transfer of that name reads and removes it, so a cancel that arrives
                    // when no transfer is running stops the next transfer with that name.
                    _CancelList[remoteFileName] = true;
                }
            }
        }

        /// <summary>
        /// Attempts to cancel a previous call to <see cref="DownloadFile(string, string, object)">DownloadFile</see>.
        /// </summary>
        /// <param name="remoteFileName">The remote file name to cancel.
        /// This should be the same string that was passed to <see cref="DownloadFile(string, string, object)">DownloadFile</see>.</param>
        public void CancelDownload(string remoteFileName)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                TraceTopics.Session.status("Invoked.");

                Guard.ArgumentNotNullOrEmptyString(remoteFileName, "remoteFileName");

                lock (_LockObject)
                {
                    // Same shared dictionary as CancelUpload. The download loop checks it only
                    // after fetching each full block.
                    _CancelList[remoteFileName] = true;
                }
            }
        }

        // Amount of data send at one time
        private const int _DownloadBlockSize = 50000;  
        /// <summary>
        /// Shared by all instances and changed only through Interlocked calls in NewRemoteFileName.
        /// </summary>
        private static int _RemoteFileNameSuffix;
        private const int _MinRemoteFileNameSuffix = 0;
        private const int _MaxRemoteFileNameSuffix = 9999;

        /// <summary>
        /// Upload chunk size: a 5,000-byte file is sent as 2048, 2048 and 904 bytes, in three
        /// PutFile messages.
        /// </summary>
        private const int _DefaultReadSize = 2048;
        /// <summary>
        /// First and last chunk markers are ORed into the flags word. A file of 2048 bytes or less
        /// is sent in one message carrying both (0x3).
        /// </summary>
        private const int _PutFileFirstFlag = 0x1;
        private const int _PutFileLastFlag = 0x2;

        /// <summary>
        /// Message type codes passed to Session.CreateMessage.
        /// </summary>
        private const long GetMoreFileData = 154;
        private const long GetFile = 170;
        private const long PutFile = 171;

        private readonly Session _Session;
        private readonly Dictionary<string, bool> _CancelList = new Dictionary<string, bool>();
        /// <summary>
        /// Lock for _CancelList. It is a private per-instance field, so no other object locks on
        /// it.
        /// </summary>
        private readonly string _LockObject = string.Empty;
        #endregion

        #region Upload
        /// <summary>
        /// Occurs when the amount of data that has been uploaded to the server has changed.
        /// </summary>
        public event EventHandler<TransferProgressChangedEventArgs> UploadProgressChanged;

        /// <summary>
        /// Uploads the contents of a local file to a remote file on the server.
        /// </summary>
        /// <param name="localFileName">The name of the local file to read.</param>
        /// <param name="remoteFileName">The name of the remote file to write.</param>
        /// <returns><see langword="true"/> if the file is successfully sent to the server, otherwise <see langword="false"/>.</returns>
        /// <seealso cref="NewRemoteFileName"/>
        /// <seealso cref="CancelUpload"/>
        /// <seealso cref="UploadProgressChanged"/>
        /// <exception cref="ArgumentNullException">One (or all) of localFileName and remoteFileName are null.</exception>
        public bool UploadFile(string localFileName, string remoteFileName)
        {
            // Opens the local file and uploads it with audio conversion off; a missing file throws
            // from the FileStream constructor.
            return UploadFile(localFileName, remoteFileName, false);
        }


        /// <summary>
        /// Uploads the contents of a local file to a remote file on the server.
        /// </summary>
        /// <param name="remoteFileName">The name of the remote file to write.</param>
        /// <param name="reader">A <see cref="BinaryReader"/> which is the reader on the file to send.</param>
        /// <param name="userState">A user-defined object passed to the method.</param>
        /// <returns><see langword="true"/> if the file is successfully sent to the server, otherwise <see langword="false"/>.</returns>
        /// <seealso cref="NewRemoteFileName"/>
        /// <seealso cref="CancelUpload"/>
        /// <seealso cref="UploadProgressChanged"/>
        /// <exception cref="ArgumentNullException">One (or all) of localFileName and remoteFileName are null.</exception>
        public bool UploadFile(string remoteFileName, BinaryReader reader, object userState)
        {
            // Forwards with convertAudio false. The caller owns the reader, but it is closed here
            // once the last chunk has been read.
            return UploadFile(remoteFileName, reader, false, userState);
        }

        /// <summary>
        /// Uploads the contents of a local file to a remote file on the server.
        /// </summary>
        /// <param name="localFileName">The name of the local file to read.</param>
        /// <param name="remoteFileName">The name of the remote file to write.</param>
        /// <param name="convertAudio">If true the remote file is assumed to be an audio file and will be optimized for quicker transfer.</param>
        /// <returns><see langword="true"/> if the file is successfully sent to the server, otherwise <see langword="false"/>.</returns>
        /// <seealso cref="NewRemoteFileName"/>
        /// <seealso cref="CancelUpload"/>
        /// <seealso cref="UploadProgressChanged"/>
        /// <exception cref="ArgumentNullException">One (or all) of localFileName and remoteFileName are null.</exception>
        public bool UploadFile(string localFileName, string remoteFileName, bool convertAudio)
        {
            try
            {
                using (TraceContext.SessionIdFromSession(_Session))
                {
                    TraceTopics.Session.status("remoteFileNAme={}, localFileName={}, convertAudio={}", remoteFileName, localFileName, convertAudio);

                    Guard.ArgumentNotNullOrEmptyString(localFileName, "localFileName");
                    Guard.ArgumentNotNullOrEmptyString(remoteFileName, "remoteFileName");

                    // The streams are disposed even if the upload throws, so the local file is
                    // released either way.
                    using (FileStream sourceStream = new FileStream(localFileName, FileMode.Open, FileAccess.Read))
                    {
                        using (BinaryReader reader = new BinaryReader(sourceStream))
                        {
                            // The local file name becomes the userState reported in progress
                            // events.
                            return UploadFile(remoteFileName, reader, convertAudio, localFileName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceTopics.Session.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Sends the stream from position 0 in chunks of up to 2048 bytes, raising a progress event
        /// first with 0 bytes and then after each chunk. Returns false if a cancel was seen after
        /// any chunk, including the last. Send errors are logged and rethrown.
        /// </summary>
        public bool UploadFile(string remoteFileName, BinaryReader reader, bool convertAudio, object userState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                bool cancel = false;

                try
                {
                    TraceTopics.Session.status("remoteFileName={}, convertAudio={}", remoteFileName, convertAudio);

                    Guard.ArgumentNotNullOrEmptyString(remoteFileName, "remoteFileName");
                    Guard.ArgumentNotNull(reader, "reader");

                    // An empty stream is refused because the loop below relies on remainingBytes
                    // reaching 0 to set the last flag.
                    if (reader.BaseStream.Length <= 0)
                    {
                        throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("EMPTY_FILE_ERROR"));
                    }

                    int flags = _PutFileFirstFlag;
                    if (convertAudio)
                    {
                        // Set only on the first message; clearing the first flag later leaves this
                        // bit on every chunk.
                        flags |= 0x1000;
                    }

                    byte[] buffer = new byte[_DefaultReadSize];
                    // The total is taken from Length, so the stream must be seekable; a stream
                    // whose length changes during the upload breaks the remainingBytes count.
                    long remainingBytes = reader.BaseStream.Length;

                    // Rewinds so a reader that has already been partly read still sends the whole
                    // file.
                    reader.BaseStream.Position = 0;

                    TransferProgressChangedEventArgs args = new TransferProgressChangedEventArgs(0, remainingBytes, userState);
                    OnUploadProgressChanged(args);

                    do
                    {
                        // Read can return fewer bytes than asked for; only bytesRead bytes are
                        // sent and counted.
                        int bytesRead = reader.Read(buffer, 0, buffer.Length);
                        remainingBytes -= bytesRead;

                        if (remainingBytes == 0)
                        {
                            flags |= _PutFileLastFlag;
                            // Closed as soon as the last bytes are read, before the final send.
                            // Callers must not use the reader after a complete upload.
                            reader.Close();
                        }

                        Message putFileMessage = _Session.CreateMessage(PutFile);
                        putFileMessage.Payload.Writer.Write(remoteFileName).Write(flags).Write(bytesRead).PutData(buffer, bytesRead);
                        _Session.SendMessageAndThrowIfError(putFileMessage);

                        // Only the first message carries the first flag; later chunks keep the
                        // audio bit and, on the last one, the last flag.
                        flags &= ~_PutFileFirstFlag;

                        args = args.IncrementBytesTransferred(bytesRead);
                        OnUploadProgressChanged(args);

                        // A cancel found here stops further chunks, but the server keeps what was
                        // already sent without a last flag.
                        lock (_LockObject)
                        {
                            if (_CancelList.ContainsKey(remoteFileName) && _CancelList[remoteFileName])
                            {
                                cancel = true;
                                // The entry is removed so a later upload of the same name is not
                                // cancelled by it.
                                _CancelList.Remove(remoteFileName);
                            }
                        }
                    } while (remainingBytes > 0 && cancel == false);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }

                // A cancel seen after the final chunk still returns false, even though the whole
                // file was sent.
                return (cancel == false);
            }
        }

        private void OnUploadProgressChanged(TransferProgressChangedEventArgs e)
        {
            TraceTopics.Session.status("BytesTransferred={}, ProgressPercentage={}, TotalBytesToTransfer={}, UserState={}",
                e.BytesTransferred , e.ProgressPercentage , e.TotalBytesToTransfer , e.UserState);

            // Copy the delegate first so a handler removed on another thread between the check and
            // the call cannot cause a null call.
            EventHandler<TransferProgressChangedEventArgs> handler = UploadProgressChanged;
            if (handler != null)
            {
                try
                {
                    handler(this, e);
                }
                catch (Exception ex)
                {
                    // Handler exceptions are logged and dropped, so a faulty subscriber cannot
                    // stop a transfer.
                    TraceTopics.Session.exception(ex);
                }
            }
        }
        #endregion

        #region Download

        /// <summary>
        /// Occurs when data has been transferred from the server.
        /// </summary>
        public event EventHandler<TransferProgressChangedEventArgs> DownloadProgressChanged;

        /// <summary>
        /// Downloads the contents of a remote file from the server to the local file system.
        /// </summary>
        /// <param name="remoteFileName">A file name on the Interaction Center machine. This is typically the value of <see cref="ICQuery.TranscriptFileName">TranscriptFileName</see> for email interactions or the value of <see cref="FaxResult.RemoteFileName">RemoteFileName</see> for fax interactions.</param>
        /// <param name="localFileName">The file name on the local machine that will hold the data from the host.</param>
        /// <param name="userState">A user-defined object that is passed to the method invoked when the asynchronous operation completes.</param>
        /// <returns><see langword="true"/> if the download completed, <see langword="false"/> if the download was cancelled.</returns>
        /// <seealso cref="NewLocalFileName"/>
        /// <seealso cref="CancelDownload"/>
        /// <seealso cref="DownloadProgressChanged"/>
        /// <exception cref="ArgumentNullException">One, or both of localFileName and remoteFileName are null.</exception>
        public bool DownloadFile(string remoteFileName, string localFileName, object userState)
        {
            // Creates or truncates the local file, downloads into it, and deletes it when the
            // download returns false. The file is left in place if the download throws.
            using (TraceContext.SessionIdFromSession(_Session))
            {
                try
                {
                    TraceTopics.Session.status("remoteFileName={}, localFileName={}", remoteFileName, localFileName);

                    Guard.ArgumentNotNullOrEmptyString(localFileName, "localFileName");
                    Guard.ArgumentNotNullOrEmptyString(remoteFileName, "remoteFileName");

                    bool fileDownloaded;
                    // FileShare.Read lets other readers open the file while it is being written.
                    using (FileStream destinationStream = File.Open(localFileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                    {
                        using (BinaryWriter writer = new BinaryWriter(destinationStream))
                        {
                            fileDownloaded = DownloadFile(remoteFileName, writer, userState);
                        }
                    }

                    if (!fileDownloaded)
                    {
                        try
                        {
                            // Runs after the using blocks, so the file is closed before it is
                            // deleted.
                            if (File.Exists(localFileName))
                            {
                                File.Delete(localFileName);
                            }
                        }
                        catch
                        {
                            // A failed delete is only logged; the return value is still false.
                            TraceTopics.Session.warning("Could not delete failed downloaded file \"{}\".", localFileName);
                        }
                    }

                    return fileDownloaded;
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }


        /// <summary>
        /// Downloads the contents of a remote file from the server to the local file system.
        /// </summary>
        /// <param name="remoteFileName">A file name on the Interaction Center machine. This is typically the value of <see cref="ICQuery.TranscriptFileName">TranscriptFileName</see> for email interactions or the value of <see cref="FaxResult.RemoteFileName">RemoteFileName</see> for fax interactions.</param>
        /// <param name="writer">A <see cref="BinaryWriter"/> that will be used to write the data to the local destination. This can be a <see cref="Stream"/>, <see cref="StringWriter"/>, etc.</param>
        /// <param name="userState">A user-defined object that is passed to the method invoked when the asynchronous operation completes.</param>
        /// <returns><see langword="true"/> if the download completed, <see langword="false"/> if the download was cancelled.</returns>
        /// <seealso cref="CancelDownload"/>
        /// <seealso cref="DownloadProgressChanged"/>
        /// <exception cref="ArgumentNullException">One, or both of writer and remoteFileName are null.</exception>
        public bool DownloadFile(string remoteFileName, BinaryWriter writer, object userState)
        {
            // Writes the remote file's contents through writer in 50,000-byte blocks. Returns
            // false if the file is empty, missing, or cancelled. A cancel stops the loop but the
            // block already fetched is still written.
            using (TraceContext.SessionIdFromSession(_Session))
            {
                bool cancel = false;
                try
                {
                    TraceTopics.Session.status("remoteFileName={}", remoteFileName);

                    Guard.ArgumentNotNullOrEmptyString(remoteFileName, "remoteFileName");

                    uint continueFlag;
                    uint readyFlag;
                    uint fileSize;
                    // A missing file does not throw here; it comes back as size 0 with zero flags.
                    InitiateGetFileRequest(remoteFileName, out continueFlag, out readyFlag, out fileSize);

                    TransferProgressChangedEventArgs args = new TransferProgressChangedEventArgs(0, fileSize, userState);

                    // The reported size only decides whether to download. Blocks are then read
                    // until one comes back shorter than 50,000 bytes.
                    if (fileSize > 0)
                    {
                        byte[] data = DownloadBlock(continueFlag, readyFlag);

                        args = args.IncrementBytesTransferred(data.Length);
                        // Progress is raised when a block is received, before it is written, so
                        // BytesTransferred can run ahead of what is on disk.
                        OnDownloadProgressChanged(args);

                        // A full block means more may follow. A file of exactly 100,000 bytes
                        // needs a third request that returns 0 bytes to end the loop.
                        while (data.Length == _DownloadBlockSize && cancel == false)
                        {
                            writer.Write(data);

                            data = DownloadBlock(continueFlag, readyFlag);

                            args = args.IncrementBytesTransferred(data.Length);
                            OnDownloadProgressChanged(args);

                            // Cancel is checked only after a following block has been fetched, so
                            // one extra block is downloaded and then written below.
                            lock (_LockObject)
                            {
                                if (_CancelList.ContainsKey(remoteFileName) && _CancelList[remoteFileName])
                                {
                                    cancel = true;
                                    _CancelList.Remove(remoteFileName);
                                }
                            }
                        }

                        // Write the last block of data
                        if (data.Length > 0)
                        {
                            // Skipped only for an empty final block; after a cancel this writes
                            // the block already fetched.
                            writer.Write(data);
                        }
                    }
                    else
                    {
                        // Zero size, including a missing file, raises one 0-byte progress event
                        // and returns false, so the caller's local file gets deleted.
                        OnDownloadProgressChanged(args);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }

                return (cancel == false);
            }
        }

        private void OnDownloadProgressChanged(TransferProgressChangedEventArgs e)
        {
            TraceTopics.Session.status("BytesTransferred={}, ProgressPercentage={}, TotalBytesToTransfer={}, UserState={}",
                e.BytesTransferred , e.ProgressPercentage , e.TotalBytesToTransfer , e.UserState);

            EventHandler<TransferProgressChangedEventArgs> handler = DownloadProgressChanged;
            if (handler != null)
            {
                try
                {
                    handler(this, e);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                }
            }
        }

        #endregion

        #region Private Download Functions
        /// <summary>
        /// Opens the server-side transfer and returns the continue and ready values to echo in
        /// every GetMoreFileData request, plus the size if the server sent one.
        /// </summary>
        private void InitiateGetFileRequest(string remoteFileName, out uint continueFlag, out uint readyFlag, out uint fileSize)
        {
            Message request = _Session.CreateMessage(GetFile);
            request.Payload.Writer.Write(remoteFileName);
            // The block size goes to the server as a request field; the full-block test in
            // DownloadFile compares against the same constant, so the two must always match.
            request.Payload.Writer.Write(_DownloadBlockSize);

            try
            {
                Message response = _Session.SendMessageAndThrowIfError(request);
                continueFlag = response.Payload.Reader.ReadUInt32();
                readyFlag = response.Payload.Reader.ReadUInt32();
                fileSize = 0;

                // Read the file size only if the remaining response length is non-zero i.e. the file size was sent in the response.
                if (response.Payload.Reader.BaseStream.Position != response.Payload.Reader.BaseStream.Length)
                {
                    fileSize = response.Payload.Reader.ReadUInt32();
                }            
            }
            catch (Exception e)
            {
                // Only this server error code is turned into an empty result; every other error is
                // rethrown.
                if (e is IceLibException && ((IceLibException)e).ErrorCode == InternalHRESULTs.E_I3ERR_FILE_NOT_FOUND)
                {
                    TraceTopics.Session.warning("Retuning 0 bytes to download since the file was not found on the IC Server.");
                    continueFlag = 0;
                    readyFlag = 0;
                    fileSize = 0;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Fetches one block. The response holds a 32-bit length and then that many data bytes.
        /// </summary>
        private byte[] DownloadBlock(uint continueFlag, uint readyFlag)
        {
            // Send the continueFlag and readyFlag along to get the next block of data.
            Message request = _Session.CreateMessage(GetMoreFileData);
            request.Payload.Writer.Write(continueFlag);
            request.Payload.Writer.Write(readyFlag);

            Message response = _Session.SendMessageAndThrowIfError(request);
            uint dataLength = response.Payload.Reader.ReadUInt32();

            // Read the data from the response into a separate byte[].
            if (dataLength != 0)
            {
                // The data bytes start right after the length field, at the reader's current
                // offset in the payload.
                long currentPosition = response.Payload.Reader.BaseStream.Position;
                byte[] data = new byte[dataLength];
                byte[] messageBytes = response.Payload.GetBytes();
                // Copies from the payload's full byte array at that offset; a length larger than
                // the bytes actually present throws ArgumentException.
                Array.Copy(messageBytes, currentPosition, data, 0, dataLength);

                return data;
            }
            else
            {
                // A zero-length block ends the download loop and writes nothing.
                return new byte[0];
            }
        }
        #endregion
    }
}
