using System;
using System.Collections.Generic;
using System.Linq;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Configuration.ResponseManagement;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a Response Management Document configuration object that allows read/write access.
    /// </summary>
    public class ResponseManagementDocumentConfiguration : EditableListConfigurationObject<ResponseManagementDocumentConfiguration.Property>
    {
        #region Constants
        /// <summary>
        /// Name of the result set that the server functions for rename and delete return their
        /// status code in.
        /// </summary>
        private const string _ErrorCodeResultName = "error_code";
        /// <summary>
        /// Status codes from the server functions, compared as strings. The delete path reuses
        /// these same values, and it has no separate case for the rights code.
        /// </summary>
        private const string _RenameResultSuccessValue = "0";
        private const string _RenameResultNoServerParameterValue = "1";
        private const string _RenameResultNoRightsValue = "3";
        #endregion

        /// <summary>
        /// Represents rights for the ResponseManagementDocumentConfiguration object.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Provides the query filter required to retrieve all of the ResponseManagementDocumentConfiguration objects that
            /// the current user can view.
            /// </summary>
            public static RightsQueryFilter<ResponseManagementDocumentConfiguration> View { get; private set; }

            /// <summary>
            /// Provides the query filter required to retrieve all of the ResponseManagementDocumentConfiguration objects that
            /// the current user can retrieve with administrator privileges.
            /// </summary>
            public static RightsQueryFilter<ResponseManagementDocumentConfiguration> Admin { get; private set; }

            /// <summary>
            /// The filters are built once per process and shared by every caller. The Xml value
            /// names the server-side rights list that the query uses.
            /// </summary>
            static Rights()
            {
                View = new RightsQueryFilter<ResponseManagementDocumentConfiguration> {Xml = "ResponseManagementList"};
                Admin = new RightsQueryFilter<ResponseManagementDocumentConfiguration> { Xml = "AdminRightResponseManagementList" };
            }
        }

        /// <summary>
        /// Lists the properties contained in the ResponseManagementDocumentConfiguration object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Description of the ResponseManagementDocumentConfiguration object.
            /// </summary>
            Description,

            /// <summary>
            /// Last modified date of the Response Management Document.
            /// </summary> 
            DocumentDateLastModified,

            /// <summary>
            /// Display Name of the ResponseManagementDocumentConfiguration object.
            /// </summary>
            DisplayName,

            /// <summary>
            /// Id of the ResponseManagementDocumentConfiguration object.
            /// </summary>
            Id,

            /// <log type="changelog">
            /// Date the Response Management Document was created.
            /// </log>
            StandardProperties_DateCreated = 3000,

            /// <log type="changelog">
            /// Date the Response Management Document was last modified.
            /// </log>
            StandardProperties_DateLastModified = 3001,

            /// <log type="changelog">
            /// Notes about the Response Management Document.
            /// </log>
            StandardProperties_Notes = 3002,

            /// <log type="changelog">
            /// Custom attributes for the Response Management Document.
            /// </log>
            StandardProperties_CustomAttributes = 3003,
        };

        /// <summary>
        /// _Document is the working copy. _OriginalDocument is the snapshot taken when editing
        /// starts, and CancelEditImpl restores it. It is null whenever there is no pending edit.
        /// </summary>
        private ResponseManagementDocument _Document;
        private ResponseManagementDocument _OriginalDocument;
        private ResponseManagementDocumentConfigurationCacheData _CacheData;
        private readonly StandardProperties<ResponseManagementDocumentConfiguration, Property> _StandardProperties;

        /// <summary>
        /// This tracker runs background downloads on the session, so DownloadDocumentAsync can
        /// return before the document arrives.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncResponseManagementDocumentState> _AsyncTaskTracker;

        /// <summary>
        /// This state carries the caller's completion callback through the tracker to
        /// DownloadDocumentAsyncTaskCompleted.
        /// </summary>
        private class AsyncResponseManagementDocumentState : AsyncTaskState
        {
            public readonly EventHandler<System.ComponentModel.AsyncCompletedEventArgs> _CompletedCallback;

            public AsyncResponseManagementDocumentState(long taskId, EventHandler<System.ComponentModel.AsyncCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }
        }

        #region Constructors

        internal ResponseManagementDocumentConfiguration(ResponseManagementDocumentConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<ResponseManagementDocumentConfiguration, Property>(this);
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncResponseManagementDocumentState>(_CacheData.ConfigurationManager.Session);
        }

        #endregion

        #region Properties

        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // The lock is taken on the old cache-data instance, so a reader that already holds
                // that instance is not swapped out mid-update.
                lock (_CacheData)
                {
                    _CacheData = (ResponseManagementDocumentConfigurationCacheData) value;
                }
            }
        }

        /// <summary>
        /// Gets the description for the ResponseManagementDocumentConfiguration.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> Description
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(ResponseManagementDocumentConfiguration.Property.Description); }
        }

        /// <summary>
        /// Last modified date for the response management document.
        /// </summary>
        public GeneralConfigurationProperty<Property, System.DateTime> DocumentDateLastModified
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, System.DateTime>>(ResponseManagementDocumentConfiguration.Property.DocumentDateLastModified); }
        }

        /// <summary>
        /// Gets a reference to the Document associated with the configuration object.
        /// </summary>
        public ResponseManagementDocument Document
        {
            get { return _Document; }
        }

        /// <summary>
        /// This only affects documents that implement IEditableProvider. Any other document, or a
        /// null one, is left unchanged.
        /// </summary>
        private void FlagEditable(bool isEditable)
        {
            var editableProvider = Document as IEditableProvider;
            if (editableProvider != null)
            {
                editableProvider.FlagEditable(isEditable);
            }
        }

        #endregion

        /// <summary>
        /// Sets the id for this configuration object.  This is only valid for newly created objects and will fail if
        /// the item has already been committed to the server.
        /// </summary>
        /// <param name="id">Id to give this configuration item</param>
        /// <exception cref="InvalidOperationException">Thrown if the method is called when the object is getting or has already been committed</exception>
        /// <exception cref="ArgumentException">Argument exception if the id contains invalid file name characters.</exception>
        /// <seealso cref="ConfigurationManager.CreateObject"/>
        public override void SetConfigurationId(string id)
        {
            // The id is checked against file-name characters because the document is stored on the
            // server as a file keyed by this id. For example, an id containing '/' or ':' is
            // rejected here, before the base class records it.
            if (System.IO.Path.GetInvalidFileNameChars().Any(invalidFileChar => id.Contains(invalidFileChar.ToString())))
            {
                throw new ArgumentException(id, "id");
            }

            base.SetConfigurationId(id);

            // Only a new object gets its document created or retitled from the id. For a committed
            // object the base call is expected to throw before this point.
            if (CacheData.IsNewObject)
            {
                if (_Document == null)
                {
                    _Document = new ResponseManagementDocument(id);
                    // The snapshot is taken right after creation, so a cancel on a brand-new
                    // object restores this empty document.
                    _OriginalDocument = _Document.Clone() as ResponseManagementDocument;
                }
                else
                {
                    _Document.SetTitle(id);
                }
            }

            FlagEditable(_CacheData.IsEditable);
        }

        /// <summary>
        /// The base edit preparation runs first. The snapshot is then cloned, so later changes to
        /// _Document do not alter what a cancel would restore.
        /// </summary>
        internal override void PrepareForEditImpl()
        {
            base.PrepareForEditImpl();

            if (_Document != null)
            {
                _OriginalDocument = _Document.Clone() as ResponseManagementDocument;
            }

            FlagEditable(true);
        }

        /// <summary>
        /// A cancel with no snapshot keeps the current document and only clears the editable flag.
        /// </summary>
        internal override void CancelEditImpl()
        {
            base.CancelEditImpl();

            if (_OriginalDocument != null)
            {
                _Document = _OriginalDocument;
                _OriginalDocument = null;
            }

            FlagEditable(false);
        }

        /// <summary>
        /// Order matters here. The content is uploaded before the base commit, so a failed upload
        /// throws and nothing is committed. The server-side rename runs after the commit, once the
        /// record exists.
        /// </summary>
        internal override void CommitImpl()
        {
            //Save the document before committing it to the server
            bool doUpload = (Document != null && Document.HasChanged);
            // This stays empty when nothing was uploaded. In that case the rename step is skipped.
            string remoteFilename = string.Empty;
            if (doUpload)
            {
                //Write the xml to file (I know it creates more IO operations, but I think the implementation 
                //is cleaner and less error-prone)
                var localFile = RemoteFileHelper.NewLocalCacheFileName(CacheData.ConfigurationManager.Session);
                // The XML is written to a local cache file because the upload works from a file
                // path. The transfer settings ask for the temporary file to be deleted after
                // upload.
                var resourceXml = Document.ExportImpl(false);
                using (var sw = System.IO.File.CreateText(localFile))
                {
                    sw.Write(resourceXml);
                    sw.Flush();
                }

                // Any exception from the transfer is folded into result = false, so callers always
                // see the same localized upload error, never the underlying cause.
                using (var fileTransfer = new FileTransfer(_CacheData.ConfigurationManager.Session))
                {
                    bool result;
                    try
                    {
                        var uploadSettings = new FileTransferSettings
                        {
                            FileType = ServerFileType.ResponseDoc,
                            FilePath = localFile,
                            Key = ConfigurationId.Id,
                            CacheFileType = FileCacheHelper.CacheFileType.ResponseManagementDocument,
                            UseFallbackMethod = true,
                            DeleteTemporaryFileOnUpload = true
                        };
                        FileTransfer.UploadResults results = fileTransfer.UploadFile(uploadSettings);
                        result = results.Successful;
                        if (result)
                        {
                            // The server may leave RemoteFilename empty. In that case the name is
                            // taken from ServerFilePath instead.
                            remoteFilename = !string.IsNullOrEmpty(results.RemoteFilename) ? results.RemoteFilename : results.ServerFilePath.ServerFileName;
                        }
                    }
                    catch
                    {
                        result = false;
                    }

                    if (!result)
                    {
                        throw new IceLibException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "RESPONSE_MANAGEMENT_DOCUMENT_FILE_UPLOAD_ERROR"));
                    }
                }            
            }

            base.CommitImpl();
            // After a successful commit there is nothing left to cancel back to, so the snapshot
            // is dropped.
            _OriginalDocument = null;

            if (Document != null)
            {
                Document.FlagAsUnchanged();
                FlagEditable(false);

                if (doUpload)
                {
                    // Only the file-name part of the remote path is passed, because the server
                    // function takes a bare source file name.
                    RenameDocumentFileAndUpdateDs(ConfigurationId.Id, System.IO.Path.GetFileName(remoteFilename));
                }
            }
        }

        /// <summary>
        /// The configuration record is deleted before its stored file. If the file delete then
        /// fails, the record is already gone.
        /// </summary>
        internal override void DeleteImpl()
        {
            base.DeleteImpl();
            DeleteDocumentFile(ConfigurationId.Id);
        }

        /// <summary>
        /// This asks the server to rename the uploaded file to match the document id. If either
        /// argument is empty, nothing is done. A missing error_code result counts as success.
        /// </summary>
        private void RenameDocumentFileAndUpdateDs(string documentId, string remoteFilename)
        {
            if (!string.IsNullOrEmpty(documentId) && !string.IsNullOrEmpty(remoteFilename))
            {
                const string functionName = "RenameResponseManagementDocument";
                var helper = new ExecuteFunctionHelper<Property>(_CacheData.ConfigurationManager, functionName, "1", null);
                var functionParameters = new ExecuteFunctionParameters();
                functionParameters.AddParameterValues("document_id", documentId);
                functionParameters.AddParameterValues("source_filename", remoteFilename);
                var results = helper.Execute(functionParameters);

                ExecuteFunctionResult result;

                if (results.TryGetValue(_ErrorCodeResultName, out result))
                {
                    // Only the first returned value is examined, because the trailing break leaves
                    // the loop after one pass.
                    foreach (var val in result.Values)
                    {
                        IceLibException exceptionToThrow = null;
                        switch (val)
                        {
                            case _RenameResultSuccessValue:
                                break;
                            case _RenameResultNoServerParameterValue:
                                exceptionToThrow = new IceLibException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "RESPONSE_MANAGEMENT_DOCUMENT_SERVER_PARAMETER_NOT_FOUND"));
                                break;
                            case _RenameResultNoRightsValue:
                                exceptionToThrow = new InsufficientRightsException(_CacheData.ConfigurationManager.Session.CultureInfo);
                                break;
                            // Any code that is not recognized is reported as an upload failure,
                            // since the rename is the final step of the upload.
                            default:
                                exceptionToThrow = new IceLibException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "RESPONSE_MANAGEMENT_DOCUMENT_FILE_UPLOAD_ERROR"));
                                break;
                        }

                        if (exceptionToThrow != null)
                        {
                            throw exceptionToThrow;
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// This removes the stored document file on the server. An empty id does nothing, and a
        /// missing error_code result counts as success.
        /// </summary>
        private void DeleteDocumentFile(string documentId)
        {
            if (string.IsNullOrEmpty(documentId))
            {
                return;
            }

            const string functionName = "DeleteResponseManagementDocument";
            var helper = new ExecuteFunctionHelper<Property>(_CacheData.ConfigurationManager, functionName, "1", null);
            var functionParameters = new ExecuteFunctionParameters();
            functionParameters.AddParameterValues("document_id", documentId);
            var results = helper.Execute(functionParameters);

            ExecuteFunctionResult result;

            if (results.TryGetValue(_ErrorCodeResultName, out result))
            {
                // Only the first value is examined. The rights code has no case here, so it falls
                // through to the generic delete error.
                foreach (var val in result.Values)
                {
                    IceLibException exceptionToThrow = null;
                    switch (val)
                    {
                        case _RenameResultSuccessValue:
                            break;
                        case _RenameResultNoServerParameterValue:
                            exceptionToThrow = new IceLibException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "RESPONSE_MANAGEMENT_DOCUMENT_SERVER_PARAMETER_NOT_FOUND"));
                            break;
                        default:
                            exceptionToThrow = new IceLibException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "RESPONSE_MANAGEMENT_DOCUMENT_DELETE_DOCUMENT_ERROR"));
                            break;
                    }

                    if (exceptionToThrow != null)
                    {
                        throw exceptionToThrow;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// This is shared by the blocking and background download paths. It returns null when the
        /// download produced no content, and a caller that dereferences the result must allow for
        /// that.
        /// </summary>
        internal static ResponseManagementDocument DownloadDocument(ConfigurationManager configurationManager, string resourceId)
        {
            ResponseManagementDocument responseManagementDocument = null;

            // Just in case they call this before managed is initialized
            configurationManager.Session.CheckSession();

            using (var fileTransfer = new FileTransfer(configurationManager.Session))
            {
                // The file location, ETag and MD5 come from the server first, so the shared cache
                // can serve or check a stored copy.
                var downloadFilePath = fileTransfer.GetDownloadFilePath(resourceId, ServerFileType.ResponseDoc, false);
                var fileSettings = new FileTransferSettings
                {
                    FilePath = downloadFilePath.ServerUrl,
                    ServerFilePath = downloadFilePath.ServerFileName,
                    ETag = downloadFilePath.ETag,
                    Md5Hash = downloadFilePath.Md5Hash,
                    CacheFileType = FileCacheHelper.CacheFileType.ResponseManagementDocument,
                    FileType = ServerFileType.ResponseDoc,
                    Key = resourceId,
                    AllowStaleData = true,
                    UseFallbackMethod = true
                };
                
                FileTransfer.DownloadResults results;

                try
                {
                    results = fileTransfer.DownloadSharedFile(fileSettings);
                }
                catch (Exception ex)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Configuration.exception(ex);
                    throw;
                }

                // Check to see if we successfully downloaded the file
                if (results.DownloadStream != null && results.DownloadStream.Length > 0)
                {
                    // The stream is read to the end and parsed as XML. A parse failure propagates
                    // to the caller.
                    using (var streamReader = new System.IO.StreamReader(results.DownloadStream))
                    {
                        var resourceXml = streamReader.ReadToEnd();
                        responseManagementDocument = ResponseManagementDocument.ReadFromXml(resourceXml);
                    }
                }
                else
                {
                    // Trace that we have an empty file
                    PELMEDEX.IceLib.Internal.TraceTopics.Configuration.warning("Could not download '{}' response management document.", resourceId);
                }

                // Cleanup failure is ignored so that a locked or already-removed temporary file
                // does not discard a document that downloaded successfully.
                try
                {
                    if (results.IsTemporaryFile && System.IO.File.Exists(results.FileName))
                    {
                        System.IO.File.Delete(results.FileName);
                    }
                }
                // ReSharper disable EmptyGeneralCatchClause
                catch
                // ReSharper restore EmptyGeneralCatchClause
                {
                }
            }

            return responseManagementDocument;
        }

        /// <summary>
        /// This replaces any existing document, including unsaved edits, with the server copy. The
        /// new document is then linked back to this configuration.
        /// </summary>
        private void DownloadDocumentImpl()
        {
            TraceTopics.Configuration.status("Invoked. InstanceId={}", _InstanceId);
            var document = DownloadDocument(_CacheData.ConfigurationManager, ConfigurationId.Id);
            if (document != null)
            {
                _Document = document;
                _Document.SetParentResponseManagementDocument(this);
            }
        }

        /// <summary>
        /// If this response management document only contains meta-data, this method will retrieve the underlying
        /// XML.  If the member has already been downloaded, it will redownload the member.
        /// This method blocks until the action is done.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown when the action is attempted on an object in
        /// the new or sparse state.</exception>
        /// <seealso cref="DownloadDocumentAsync"/>
        /// <seealso cref="ResponseManagementDocument"/>
        public void DownloadDocument()
        {
            using (ContextAttributeTracer scopedId = TraceContext.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    // A new object has no stored file on the server yet, so it cannot be
                    // downloaded.
                    if (CacheData.IsNewObject)
                    {
                        throw new InvalidOperationException();
                    }

                    DownloadDocumentImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// If this response management document only contains meta-data, this method will retrieve the underlying
        /// XML.  If the member has already been downloaded, it will redownload the member.
        /// This method returns immediately; the callback is raised when the action is done.
        /// </summary>
        /// <param name="completedCallback">Callback of when the download has completed.</param>
        /// <param name="userState">User state to pass in with the asynchronous method.</param>
        /// <exception cref="InvalidOperationException">Thrown when the action is attempted on an object in
        /// the new or sparse state.</exception>
        /// <seealso cref="DownloadDocument()"/>
        /// <seealso cref="ResponseManagementDocument"/>
        public void DownloadDocumentAsync(EventHandler<System.ComponentModel.AsyncCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace scope, so every trace line from this call
            // and its background work shares one id.
            var taskId = _AsyncTaskTracker.CreateTaskId();

            using (ContextAttributeTracer scopedId = TraceContext.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
            using (ContextAttributeTracer scopedTaskId = TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    // This check runs on the caller's thread, so the InvalidOperationException is
                    // thrown synchronously rather than delivered through the callback.
                    if (CacheData.IsNewObject)
                    {
                        throw new InvalidOperationException();
                    }

                    var asyncState = new AsyncResponseManagementDocumentState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, DownloadDocumentAsyncPerformTask, DownloadDocumentAsyncTaskCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// This runs on the tracker's worker. An exception is traced and rethrown so the tracker
        /// can record it in the state passed to the completion handler.
        /// </summary>
        private void DownloadDocumentAsyncPerformTask(AsyncResponseManagementDocumentState asyncState)
        {
            using (ContextAttributeTracer scopedId = TraceContext.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
            using (ContextAttributeTracer scopedTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("Invoked.");

                try
                {
                    DownloadDocumentImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The callback receives the recorded exception or cancellation in the event arguments.
        /// SafeRaise traces any exception the handler throws.
        /// </summary>
        private void DownloadDocumentAsyncTaskCompleted(AsyncResponseManagementDocumentState asyncState)
        {
            var callback = asyncState._CompletedCallback;
            if (callback != null)
            {
                var args = new System.ComponentModel.AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(callback, this, args, TraceTopics.Configuration, _InstanceId);
            }
        }

        /// <summary>
        /// Sets the Document associated with the configuration object.
        /// </summary>
        /// <param name="document">Document to associate with this configuration object.</param>
        public void SetDocument(ResponseManagementDocument document)
        {
            using (ContextAttributeTracer scopedId = TraceContext.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    // A null argument throws before _Document is touched, so the previous document
                    // stays in place.
                    Guard.ArgumentNotNull(document, "document");
                    _Document = document;
                    _Document.SetParentResponseManagementDocument(this);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex);
                    throw;
                }
            }            
        }

        /// <summary>
        /// Contains standard properties common to this configuration object.
        /// </summary>
        public StandardProperties<ResponseManagementDocumentConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        /// <summary>
        /// Contains a read only collection of the dirty ResponseManagementDocumentConfiguration properties.  If none of the properties are
        /// dirty this is an empty collection.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<Property> PropertiesChanged
        {
            get { return _CacheData.PropertiesChanged.AsReadOnly(); }
        }
    }
}
