using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents an image resource in the configuration interface.
    /// This class can also be used to modify associated properties in the interface.
    /// </summary>
    public class ImageResourceConfiguration
        : EditableListConfigurationObject<ImageResourceConfiguration.Property>
    {
        #region Constants and private variables

        /// <summary>
        /// Name of the result column that the rename function returns its status code in;
        /// ThrowRenameExceptionIfNecessary maps only the first value of it.
        /// </summary>
        private const string _ErrorCodeResultName = "error_code";
        private const string _RenameImageResourceFunctionName = "RenameImageResource";
        private const string _ResourceIdParameterName = "id";
        private const string _CategoryIdParameterName = "category_id";
        private const string _MimeTypeParameterName = "mime_type";
        private const string _SourceFileNameParameterName = "source_filename";

        /// <summary>
        /// Status codes returned by the rename function, compared as strings. "2" has no constant
        /// and falls into the default branch along with any unknown code.
        /// </summary>
        private const string _RenameResultSuccess = "0";
        private const string _RenameResultServerParameterNotFound = "1";
        private const string _RenameResultFileSizeExceeded = "3";
        private const string _RenameResultCategoryNotSpecified = "4";
        private const string _RenameResultInvalidMimeType = "5";
        private const string _RenameResultIncorrectMinimumHorizontalImageResolution = "6";
        private const string _RenameResultIncorrectMinimumVerticalImageResolution = "7";
        private const string _RenameResultIncorrectMaximumHorizontalImageResolution = "8";
        private const string _RenameResultIncorrectMaximumVerticalImageResolution = "9";
        private const string _RenameResultInvalidFile = "10";
        private const string _RenameResultNoRights = "11";

        /// <summary>
        /// Chunk size for reading a downloaded image, 5 * 1024 = 5120 bytes per read.
        /// </summary>
        private const int _ReadBuffer = 5 * 1024;

        private ImageResourceConfigurationCacheData _CacheData = null;

        //properties container for standard properties
        private readonly StandardProperties<ImageResourceConfiguration, Property> _StandardProperties = null;

        /// <summary>
        /// Starts as ImageResource.Empty and is replaced only by a download or by a cancel
        /// restoring the captured copy.
        /// </summary>
        private ImageResource _ImageResource = null;

        //Holds the original image resource, in-case we cancel or revert
        private ImageResource _OriginalImageResource = null;

        /// <summary>
        /// Runs background downloads on the session and hands each one a task id that is also used
        /// for tracing.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncImageResourceState> _AsyncTaskTracker;
        
        #endregion

        #region Constructors

        internal ImageResourceConfiguration(ImageResourceConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;

            _StandardProperties = new StandardProperties<ImageResourceConfiguration, Property>(this);

            // The tracker is bound to the session of the cache data given here; replacing
            // CacheData later does not rebind it.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncImageResourceState>(_CacheData.ConfigurationManager.Session);

            //Always reset the image resource: an empty one of its own, since SetImage changes it
            _ImageResource = ImageResource.FromBytes(new byte[0]);
        }

        #endregion

        #region Base Configuration Object overrides

        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }

            set
            {
                // Locks the outgoing cache data instance, so a caller holding the new instance is
                // not serialised against this swap.
                lock (_CacheData)
                {
                    _CacheData = (ImageResourceConfigurationCacheData) value;
                }
            }
        }

        #endregion

        #region Public configuration object properties

        /// <summary>
        /// Gets the category for this image resource.
        /// </summary>
        public GeneralConfigurationProperty<ImageResourceConfiguration.Property, ConfigurationId> Category
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ImageResourceConfiguration.Property, ConfigurationId>>(ImageResourceConfiguration.Property.Category);
            }
        }

        /// <summary>
        /// Gets the description for this image resource.
        /// </summary>
        public GeneralConfigurationProperty<ImageResourceConfiguration.Property, string> Description
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ImageResourceConfiguration.Property, string>>(ImageResourceConfiguration.Property.Description);
            }
        }

        /// <summary>
        /// Gets the mime type for this image resource.
        /// </summary>
        public GeneralConfigurationProperty<ImageResourceConfiguration.Property, ImageMimeType> MimeType
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ImageResourceConfiguration.Property, ImageMimeType>>(ImageResourceConfiguration.Property.MimeType);
            }
        }

        /// <summary>
        /// Gets the list of user-defined tags for this image resource.
        /// </summary>
        public GeneralConfigurationProperty<ImageResourceConfiguration.Property, Collection<string>> Tags
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ImageResourceConfiguration.Property, Collection<string>>>(ImageResourceConfiguration.Property.Tags);
            }
        }

        /// <summary>
        /// Gets the last modified date for the media file associated with this image resource.
        /// </summary>
        public GeneralConfigurationProperty<ImageResourceConfiguration.Property, DateTime> FileDateLastModified
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ImageResourceConfiguration.Property, DateTime>>(ImageResourceConfiguration.Property.FileDateLastModified);
            }
        }

        /// <summary>
        /// Gets the horizontal resolution for the media file associated with this image resource.
        /// </summary>
        public GeneralConfigurationProperty<ImageResourceConfiguration.Property, int> HorizontalResolution
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ImageResourceConfiguration.Property, int>>(ImageResourceConfiguration.Property.HorizontalResolution);
            }
        }

        /// <summary>
        /// Gets the vertical resolution for the media file associated with this image resource.
        /// </summary>
        public GeneralConfigurationProperty<ImageResourceConfiguration.Property, int> VerticalResolution
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ImageResourceConfiguration.Property, int>>(ImageResourceConfiguration.Property.VerticalResolution);
            }
        }

        #endregion

        #region Image Resource
        
        public ImageResource ImageResource
        {
            get { return _ImageResource; }
        }

        #endregion
        
        #region PropertiesChanged property

        /// <summary>
        /// Holds a collection of properties that have been changed, but not committed.
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged
        {
            get
            {
                // Returns a read-only wrapper over the cache data list, so later edits to that
                // list show through it.
                return _CacheData.PropertiesChanged.AsReadOnly();
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Helper method to flag whether or not the image resource is editable or not
        /// </summary>
        private void FlagEditable(bool isEditable)
        {
            // Only an image resource that implements IEditableProvider can be flagged; other
            // values, including null, are left alone.
            var settable = ImageResource as IEditableProvider;
            if (settable != null)
            {
                settable.FlagEditable(isEditable);
            }
        }

        #endregion

        #region Method overrides

        /// <summary>
        /// Sets the configuration id for this object if the object is a new object in an editing state.
        /// </summary>
        /// <param name="id">
        /// The string id of the object.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// An exception will be thrown when a null id is passed in.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// An exception will be thrown when trying to set the Id on an object
        /// that is already committed.
        /// </exception>
        public override void SetConfigurationId(string id)
        {
            base.SetConfigurationId(id);
            // Re-applies the editable flag after the id changes so the image resource matches the
            // cache data state.
            FlagEditable(_CacheData.IsEditable);
        }

        /// <summary>
        /// A method that can be used to prepare a list for edit. Use this
        /// function if preparing for edit should not cause any round trips
        /// to the server. If preparing for edit requires a round trip to
        /// the server, use Prepare For Edit Immediate instead. Hint: use
        /// ConfigurationManager.PrepareForEdit(configurationList) to perform
        /// a prepare for edit on a set of lists.
        /// </summary>
        internal override void PrepareForEditImpl()
        {
            base.PrepareForEditImpl();

            // A clone is kept so that changes to the working image can be undone by
            // CancelEditImpl.
            if (_ImageResource != null)
            {
                // Capture the current value for canceling later, if necessary.
                _OriginalImageResource = _ImageResource.Clone() as ImageResource;
            }

            FlagEditable(true);
        }

        internal override void CancelEditImpl()
        {
            base.CancelEditImpl();
            // Restores the captured copy. If PrepareForEditImpl never ran, this can be null or
            // Empty rather than the value before the edit.
            _ImageResource = _OriginalImageResource;
            _OriginalImageResource = ImageResource.Empty;
            FlagEditable(false);
        }

        /// <summary>
        /// Commits the values stored in this object.
        /// This function should be overridden by any child classes.
        /// </summary>
        /// <exception cref="IceLibException">An unspecified error occured while committing the object.</exception>
        /// <exception cref="InvalidOperationException">No values have been set for one or more require properties.</exception>
        public override void Commit()
        {
            // A new object always uploads its image, even when the image itself reports no change.
            bool resourceChange = _CacheData.IsNewObject || (ImageResource != null && ImageResource.HasChanged);

            // An empty image that must be uploaded is rejected before any upload or base commit,
            // so nothing is sent to the server.
            if (resourceChange && (ImageResource == null || ImageResource.ImageBytes.Length == 0))
            {
                throw new InvalidOperationException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "IMAGE_RESOURCE_INVALID_FILE_ERROR"));
            }
            var fileServerFileName = System.String.Empty;
            
            if (resourceChange)
            {
                // The bytes are written to a local cache file first because the transfer works on
                // a file path. DeleteTemporaryFileOnUpload removes that file after upload.
                var uploadFilePath = RemoteFileHelper.NewLocalCacheFileName(CacheData.ConfigurationManager.Session);
                
                using (var fileStream = File.Create(uploadFilePath))
                {
                    fileStream.Write(_ImageResource.ImageBytes, 0, _ImageResource.ImageBytes.Length);
                    fileStream.Flush();
                }

                using (var uploadHelper = new FileTransfer(_CacheData.ConfigurationManager.Session))
                {
                    bool uploadResult;

                    try
                    {
                        var settings = new FileTransferSettings
                                           {
                                               FileType = ServerFileType.Image, 
                                               FilePath = uploadFilePath,
                                               Key = ConfigurationId.Id,
                                               CacheFileType = FileCacheHelper.CacheFileType.Image,
                                               UseFallbackMethod = true,
                                               DeleteTemporaryFileOnUpload = true
                                           };

                        var uploadResults = uploadHelper.UploadFile(settings);
                        uploadResult = uploadResults.Successful;

                        if (uploadResult == true)
                        {
                            // Uses the remote file name when the server reports one, and otherwise
                            // falls back to the server file path name.
                            fileServerFileName = System.String.IsNullOrEmpty(uploadResults.RemoteFilename) ? uploadResults.ServerFilePath.ServerFileName : uploadResults.RemoteFilename;
                        }
                    }
                    catch
                    {
                        // Any exception from the upload is turned into the single upload-failed
                        // error below, and the original exception is dropped.
                        uploadResult = false;
                    }

                    if (uploadResult == false)
                    {
                        throw new IceLibException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "IMAGE_RESOURCE_FILE_UPLOAD_ERROR"));
                    }
                }
            }

            // The configuration object is committed before the rename. A rename failure therefore
            // throws after the properties are already saved and the edit state is cleared.
            base.Commit();
            
            _OriginalImageResource = ImageResource.Empty;
            if (ImageResource != null)
            {
                ImageResource.FlagAsUnchanged();
            }
            FlagEditable(false);

            if (resourceChange)
            {
                //Need to rename the resource and strip off "##-" prepending the remote file name
                RenameResourceFile(ConfigurationId.Id, Category.Value.Id, MimeType.Value, Path.GetFileName(fileServerFileName));
            }
        }

        /// <summary>
        ///     Sets the name of the resource to the server file name, with the correct mime type.
        /// </summary>
        /// <param name="resourceId">The resource ID of the image resource.</param>
        /// <param name="categoryId">The category ID of the resource.</param>
        /// <param name="imageMimeType">The mime type of the resource.</param>
        /// <param name="remoteFilename">The name of the file written on the server and in the database.</param>
        private void RenameResourceFile(string resourceId, string categoryId, ImageMimeType imageMimeType, string remoteFilename)
        {
            // Skips the server call silently when there is no id or no uploaded file name.
            if (string.IsNullOrEmpty(resourceId) || string.IsNullOrEmpty(remoteFilename))
            {
                return;
            }

            var callHelper =
                new ExecuteFunctionHelper<Property>(
                    _CacheData.ConfigurationManager, _RenameImageResourceFunctionName, _RenameResultServerParameterNotFound, null);

            var parameters = new ExecuteFunctionParameters();
            var mimeTypeConverter = new ImageMimeTypePropertyConverter();
            var mimeTypeArg = mimeTypeConverter.ItemToFilterValue(imageMimeType);
            parameters.AddParameterValues(_ResourceIdParameterName, new[] { resourceId });
            parameters.AddParameterValues(_CategoryIdParameterName, new[] { categoryId });
            parameters.AddParameterValues(_MimeTypeParameterName, new[] { mimeTypeArg });
            parameters.AddParameterValues(_SourceFileNameParameterName, new[] { remoteFilename });

            var returnResults = callHelper.Execute(parameters);
            ExecuteFunctionResult errorCodeResult;
            if (returnResults.TryGetValue(_ErrorCodeResultName, out errorCodeResult))
            {
                // Only the first error code value is checked; the loop breaks after one pass, and
                // an empty result list throws nothing.
                foreach (var result in errorCodeResult.Values)
                {
                    ThrowRenameExceptionIfNecessary(result);
                    break;
                }
            }
        }

        private void ThrowRenameExceptionIfNecessary(string errorCodeString)
        {
            IceLibException exceptionToThrow = null;
            
            switch (errorCodeString)
            {
                case _RenameResultServerParameterNotFound:
                    exceptionToThrow = new IceLibException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "IMAGE_RESOURCE_SERVER_PARAMETER_NOT_FOUND"));
                    break;
                case _RenameResultFileSizeExceeded:
                    exceptionToThrow = new IceLibException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "IMAGE_RESOURCE_FILE_SIZE_EXCEEDED_ERROR"));
                    break;
                case _RenameResultCategoryNotSpecified:
                    exceptionToThrow = new IceLibException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "IMAGE_RESOURCE_CATEGORY_NOT_SPECIFIED_ERROR"));
                    break;
                case _RenameResultInvalidMimeType:
                    exceptionToThrow = new IceLibException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "IMAGE_RESOURCE_INVALID_MIME_TYPE_ERROR"));
                    break;
                case _RenameResultIncorrectMinimumHorizontalImageResolution:
                    exceptionToThrow = new IceLibException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "IMAGE_RESOURCE_MINIMUM_HORIZONTAL_RESOLUTION_ERROR"));
                    break;
                case _RenameResultIncorrectMinimumVerticalImageResolution:
                    exceptionToThrow = new IceLibException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "IMAGE_RESOURCE_MINIMUM_VERTICAL_RESOLUTION_ERROR"));
                    break;
                case _RenameResultIncorrectMaximumHorizontalImageResolution:
                    exceptionToThrow = new IceLibException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "IMAGE_RESOURCE_MAXIMUM_HORIZONTAL_RESOLUTION_ERROR"));
                    break;
                case _RenameResultIncorrectMaximumVerticalImageResolution:
                    exceptionToThrow = new IceLibException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "IMAGE_RESOURCE_MAXIMUM_VERTICAL_RESOLUTION_ERROR"));
                    break;
                case _RenameResultInvalidFile:
                    exceptionToThrow = new IceLibException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "IMAGE_RESOURCE_INVALID_FILE_ERROR"));
                    break;
                case _RenameResultNoRights:
                    exceptionToThrow = new InsufficientRightsException(_CacheData.ConfigurationManager.Session.CultureInfo);
                    break;
                case _RenameResultSuccess:
                    break;
                // Any code not listed here, such as "2", is reported as a generic upload error.
                default: //Error 2 and any other unknown error code
                    exceptionToThrow = new IceLibException(Localization.LoadString(_CacheData.ConfigurationManager.Session.CultureInfo, "IMAGE_RESOURCE_FILE_UPLOAD_ERROR"));
                    break;
            }

            if (exceptionToThrow != null)
            {
                throw exceptionToThrow;
            }
        }

        /// <summary>
        /// Downloads the resource corresponding to this object.
        /// ConfigurationObjects already store their corresponding resource, so this method is not necessary for those.
        /// </summary>
        /// <param name="configurationManager">The <see cref="ConfigurationManager"/> object to be used.</param>
        /// <param name="resourceId">The <see cref="ConfigurationId"/> of the resource.</param>
        /// <exception cref="IceLibException">The resource was not downloaded.</exception>
        private static ImageResource DownloadResource(ConfigurationManager configurationManager, string resourceId)
        {
            ImageResource resource = null;

            // Fails early if the session is not usable, before any transfer is set up.
            configurationManager.Session.CheckSession();
            
            using (var fileTransfer = new FileTransfer(configurationManager.Session))
            {
                // The server path, ETag and MD5 are looked up first so the shared-file download
                // can use the local cache. AllowStaleData lets a cached copy be returned.
                var filePath = fileTransfer.GetDownloadFilePath(resourceId, ServerFileType.Image, false);

                var settings = new FileTransferSettings
                                   {
                                       FilePath = filePath.ServerUrl, 
                                       ServerFilePath = filePath.ServerFileName, 
                                       ETag = filePath.ETag, 
                                       Md5Hash = filePath.Md5Hash, 
                                       CacheFileType = FileCacheHelper.CacheFileType.Image, 
                                       FileType = ServerFileType.Image, 
                                       Key = resourceId,
                                       AllowStaleData = true,
                                       UseFallbackMethod = true
                                   };

                FileTransfer.DownloadResults results;

                try
                {
                    results = fileTransfer.DownloadSharedFile(settings);
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e);
                    throw;
                }

                // Convert the results into an image resource.
                if (results.DownloadStream != null && results.DownloadStream.Length > 0)
                {
                    using (var reader = new BinaryReader(results.DownloadStream))
                    {
                        // Allocate a list that will resize as necessary.
                        var resultBytes = new List<byte>();

                        // Read the bytes and store to the list
                        var bytes = reader.ReadBytes(_ReadBuffer);
                        // ReadBytes returns an empty array at end of stream, which ends the loop.
                        // The last chunk may be shorter than 5120 bytes.
                        while (bytes.Length > 0)
                        {
                            resultBytes.AddRange(bytes);
                            bytes = reader.ReadBytes(_ReadBuffer);
                        }

                        resource = ImageResource.FromBytes(resultBytes.ToArray());
                    }
                }
                else
                {
                    TraceTopics.Configuration.warning("Could not download '{}' image resource.", resourceId);
                }

                try
                {
                    // Removes the temporary download file. Errors while deleting are ignored so
                    // they do not hide the downloaded result.
                    if (results.IsTemporaryFile && File.Exists(results.FileName))
                    {
                        File.Delete(results.FileName);
                    }
                }
                catch
                {
                }
            }
            return resource;
        }

        private void DownloadResourceImpl()
        {
            TraceTopics.Configuration.status("Invoked. InstanceId={}", _InstanceId);
            // Overwrites the working image with the download result, which may be null, and does
            // not touch the cancel copy.
            _ImageResource = DownloadResource(_CacheData.ConfigurationManager, ConfigurationId.Id);
        }

        /// <summary>
        ///     Downloads the image resource associated with this configuration object.
        /// </summary>
        public void DownloadResource()
        {
            using (TraceContext.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    // A new object has nothing on the server yet, so downloading is refused.
                    if (_CacheData.IsNewObject)
                    {
                        throw new InvalidOperationException();
                    }
                    
                    DownloadResourceImpl();
                }
                catch (Exception exception)
                {
                    TraceTopics.Configuration.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Downloads the resource corresponding to this object.
        /// </summary>
        /// <param name="completedCallback">The <see cref="EventHandler"/> to be called when the asynchronous download completes.</param>
        /// <param name="userState">An object to identify the current download or operation.</param>
        /// <exception cref="IceLibException">The resource was not downloaded.</exception>
        public void DownloadResourceAsync(EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before validation so the trace context and the async state
            // share it.
            var taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    if (_CacheData.IsNewObject)
                    {
                        throw new InvalidOperationException();
                    }

                    var stateObject = new AsyncImageResourceState(taskId, completedCallback, userState);

                    // Returns at once; the download runs through the tracker, and the completion
                    // handler reports any error through the callback arguments.
                    _AsyncTaskTracker.PerformTask(stateObject,
                        DownloadResourceAsyncPerformTask,
                        DownloadResourceAsyncTaskCompleted);
                    return;
                }
                catch (Exception exception)
                {
                    TraceTopics.Configuration.exception(exception);
                    throw;
                }
            }
        }

        private void DownloadResourceAsyncPerformTask(AsyncImageResourceState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("Invoked.");

                try
                {
                    DownloadResourceImpl();
                }
                catch (Exception exception)
                {
                    TraceTopics.Configuration.exception(exception);
                    // The rethrow lets the tracker record the exception on the state, which
                    // DownloadResourceAsyncTaskCompleted passes on in the event arguments.
                    throw;
                }
            }
        }

        private void DownloadResourceAsyncTaskCompleted(AsyncImageResourceState asyncState)
        {
            // No callback means the completion is silently dropped.
            var completedCallback = asyncState._CompletedCallback;
            if (completedCallback != null)
            {
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // Raised through SafeRaise so that a throwing handler is routed through the helper
                // with the trace topic and instance id.
                EventHelper.SafeRaise(completedCallback, this, eventArgs, TraceTopics.Configuration, _InstanceId);
            }
        }
                
        #endregion

        #region Private variables and classes

        /// <summary>
        /// Async state that also carries the caller's completion callback.
        /// </summary>
        private class AsyncImageResourceState : AsyncTaskState
        {
            public readonly EventHandler<AsyncCompletedEventArgs> _CompletedCallback;

            public AsyncImageResourceState(long taskId, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }
        }

        #endregion

        #region Standard properties

        /// <summary>
        /// Provides access to the InformationProperties container.
        /// </summary>
        public StandardProperties<ImageResourceConfiguration, Property> StandardProperties
        {
            get
            {
                return _StandardProperties;
            }
        }

        #endregion
        
        #region Rights

        public static class Rights
        {
            public static RightsQueryFilter<ImageResourceConfiguration> Admin { get; private set; }

            public static RightsQueryFilter<ImageResourceConfiguration> View { get; private set; }

            static Rights()
            {
                // Admin uses a right specific to image resources, while View uses the generic view
                // right.
                Admin = new RightsQueryFilter<ImageResourceConfiguration> { Xml = "AdminRightImageResource" };

                View = new RightsQueryFilter<ImageResourceConfiguration> { Xml = "ViewRight" };
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Specifies properties that can be used when doing filtering, sorting and searching for the object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Category property. (Maps to the Category property on the Configuration object.)
            /// </summary>
            Category,

            /// <summary>
            /// Description property. (Maps to the Description property on the Configuration object.)
            /// </summary>
            Description,

            /// <summary>
            /// MimeType property. (Maps to the MimeType property on the Configuration object.)
            /// </summary>
            MimeType,

            /// <summary>
            /// Tags property. (Maps to the Tags property on the Configuration object.)
            /// </summary>
            Tags,

            /// <summary>
            /// FileDateLastModified property. (Maps to the FileDateLastModified property on the Configuration object.)
            /// </summary>
            FileDateLastModified,

            /// <summary>
            /// HorizontalResolution property. (Maps to the HorizontalResolution property on the Configuration object.)
            /// </summary>
            HorizontalResolution,

            /// <summary>
            /// VerticalResolution property. (Maps to the VerticalResolution property on the Configuration object.)
            /// </summary>
            VerticalResolution,

            /// <summary>
            /// DisplayName property. (Maps to the DisplayName column in the database.)
            /// </summary>
            [BackedByXmlConfiguration]
            DisplayName,

            /// <summary>
            /// Maps to the Id column in the database.
            /// </summary>
            [BackedByXmlConfiguration]
            Id,

            #region Standard properties

            /// <summary>
            /// Maps to the DateCreated column in the database.
            /// </summary>
            [BackedByXmlConfiguration]
            StandardProperties_DateCreated = 3000,

            /// <summary>
            /// Maps to the DateModified column in the database.
            /// </summary>
            [BackedByXmlConfiguration]
            StandardProperties_DateLastModified,

            /// <summary>
            /// Maps to the Notes column in the database.
            /// </summary>
            [BackedByXmlConfiguration]
            StandardProperties_Notes,

            /// <summary>
            /// Maps to the Attributes column in the database.
            /// </summary>
            [BackedByXmlConfiguration]
            StandardProperties_CustomAttributes

            #endregion
        }

        #endregion
    }
}
