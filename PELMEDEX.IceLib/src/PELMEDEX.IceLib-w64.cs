/*
 * Supporting types for file transfer, error reporting, change notification, tracing and password
 * notices. HTTP transfers go through a provider that builds request wrappers, and each request
 * hands back a response wrapper behind the download interfaces. Progress is reported through
 * event-args objects that work out a percentage from byte counts. Serializable exceptions and
 * their messages draw on one shared, lazily created resource lookup, and the exceptions add a
 * detail value and an error-type code. A reader and writer pair turns password notifications into
 * and out of a `PasswordNotify` XML element.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib
{
    /// <summary>
    /// A progress snapshot whose percentage is worked out once in the constructor; the setters are
    /// private, so the three values never change afterwards.
    /// </summary>
    internal class FileTransferProgressEventArgs : System.EventArgs
    {
        public int CompletedPercent { get; private set; }

        public long CompletedBytes { get; private set; }

        public long TotalBytes { get; private set; }

        internal FileTransferProgressEventArgs(long completedBytes, long totalBytes)
        {
            CompletedBytes = completedBytes;
            TotalBytes = totalBytes;
            // Zero or negative counts on either side give 0 percent, which also keeps the division
            // below from dividing by zero.
            if (CompletedBytes > 0L && TotalBytes > 0L)
            {
                // The code multiplies by 100 before dividing, in long arithmetic, and the division
                // truncates: 1 of 3 bytes gives 100/3 = 33, and 2 of 3 gives 200/3 = 66, not 67.
                CompletedPercent = (int) (100L*CompletedBytes/TotalBytes);
            }
            else
            {
                CompletedPercent = 0;
            }
        }
    }

    /// <summary>
    /// A property bag that callers fill before a transfer; nothing here validates or ties the
    /// values together.
    /// </summary>
    internal class FileTransferSettings
    {
        public string FilePath { get; set; }
        public string ServerFilePath { get; set; }
        public bool UseFallbackMethod { get; set; }
        public bool DeleteTemporaryFileOnUpload { get; set; }

        /// <summary>
        /// These callbacks are delegate properties, not events, so assigning one with = replaces
        /// any handler that was there; += still combines them through the getter and setter.
        /// </summary>
        public EventHandler<FileTransferProgressEventArgs> Progress { get; set; }
        public EventHandler TransferComplete { get; set; }

        public string Key { get; set; }
        public Connection.ServerFileType FileType { get; set; }
        public bool AllowStaleData { get; set; }
        public FileCacheHelper.CacheFileType CacheFileType { get; set; }
        public DateTime ETag { get; set; }
        public byte[] Md5Hash { get; set; }
        public bool IgnoreETagCheck { get; set; }
        internal bool AppendIcUsernameToIconCachePath { get; set; }
    }

    /// <summary>
    /// Adapts `HttpWebRequest` to `IDownloadRequest`. Each property reads and writes the wrapped
    /// request directly, so nothing is cached in this wrapper.
    /// </summary>
    internal class HttpFileDownloadRequest : IDownloadRequest
    {
        private readonly System.Net.HttpWebRequest _HttpWebRequest;

        public string Method
        {
            get { return _HttpWebRequest.Method; }
            set { _HttpWebRequest.Method = value; }
        }

        public long ContentLength
        {
            get { return _HttpWebRequest.ContentLength; }
            set { _HttpWebRequest.ContentLength = value; }
        }

        public string ContentType
        {
            get { return _HttpWebRequest.ContentType; }
            set { _HttpWebRequest.ContentType = value; }
        }

        public DateTime IfModifiedSince
        {
            get { return _HttpWebRequest.IfModifiedSince; }
            set { _HttpWebRequest.IfModifiedSince = value; }
        }

        public HttpFileDownloadRequest(string uri, int protocolType)
        {
            // `WebRequest.Create` picks the request type from the URI scheme, so a URI that does
            // not yield an `HttpWebRequest` makes this cast throw `InvalidCastException`.
            _HttpWebRequest = (System.Net.HttpWebRequest) System.Net.WebRequest.Create(uri);
            _HttpWebRequest.UserAgent = "IceLib";
            // Only a `protocolType` of exactly 1 adds the client-type header and turns off
            // response caching; every other value leaves the request's defaults in place.
            if (protocolType == 1)
            {
                // PELMEDEX-Client-Type required on iCWS HTTPS session requests by non-browser clients
                _HttpWebRequest.Headers["PELMEDEX-Client-Type"] = "Internet";

                // Prevent response caching from .NET's CacheManager for encrypted connections
                _HttpWebRequest.CachePolicy =
                    new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
            }
        }

        /// <summary>
        /// Set `Method`, `ContentLength` and `ContentType` before calling this, because
        /// `HttpWebRequest` refuses header changes once its request stream has been obtained.
        /// </summary>
        public System.IO.Stream GetRequestStream()
        {
            return _HttpWebRequest.GetRequestStream();
        }

        public IDownloadResponse GetResponse()
        {
            // The request is sent here. `HttpWebRequest` throws `WebException` for protocol errors
            // instead of returning a response, and the caller owns the returned wrapper and must
            // `Close` it.
            return new HttpFileDownloadResponse((System.Net.HttpWebResponse) _HttpWebRequest.GetResponse());
        }
    }

    /// <summary>
    /// A read-only view over one `HttpWebResponse`; it holds the response until `Close` is called.
    /// </summary>
    internal class HttpFileDownloadResponse : IDownloadResponse
    {
        private readonly System.Net.HttpWebResponse _HttpWebResponse;

        public System.Net.HttpStatusCode StatusCode
        {
            get { return _HttpWebResponse.StatusCode; }
        }

        public DateTime LastModified
        {
            // `HttpWebResponse` reports the current time when the server sent no Last-Modified
            // header, so a missing header looks like a fresh file.
            get { return _HttpWebResponse.LastModified; }
        }

        public long ContentLength
        {
            // This is -1 when the server sent no content length, so callers should not treat it as
            // a byte count without checking.
            get { return _HttpWebResponse.ContentLength; }
        }

        public HttpFileDownloadResponse(System.Net.HttpWebResponse httpWebResponse)
        {
            _HttpWebResponse = httpWebResponse;
        }

        public System.IO.Stream GetResponseStream()
        {
            return _HttpWebResponse.GetResponseStream();
        }

        /// <summary>
        /// Closing releases the underlying connection and its response stream; a stream read after
        /// this fails.
        /// </summary>
        public void Close()
        {
            _HttpWebResponse.Close();
        }
    }

    internal class HttpFileTransferProvider : IFileTransferProvider
    {
        public bool DisableFallbackMechanism { get; set; }

        /// <summary>
        /// Each call builds a new request, because an `HttpWebRequest` can be sent only once.
        /// </summary>
        public IDownloadRequest BuildDownloadRequest(string uri, int protocolType)
        {
            return new HttpFileDownloadRequest(uri, protocolType);
        }
    }

    /// <summary>
    /// A licensing failure whose message and error type are set in every constructor. It also
    /// carries a detail string and a list of failed licenses, and both survive serialization.
    /// </summary>
    [Serializable]
    public class IceLibLicenseException : IceLibException
    {
        private readonly string _ExceptionDetail;
        /// <summary>
        /// This starts as an empty array, so `FailedLicenses` is not null before it is set and
        /// `GetObjectData` can call `GetType` on it.
        /// </summary>
        private string[] _FailedLicenses = new string[0];

        public IceLibLicenseException()
            : base(Localization.LoadStringWithThreadCulture("LICENSE_DEFAULT_ERROR"))
        {
            ErrorType = (int) EicException.Types.eServerLicensingException;
        }

        public IceLibLicenseException(System.Globalization.CultureInfo cultureInfo)
            : base(Localization.LoadString(cultureInfo, "LICENSE_DEFAULT_ERROR"))
        {
            ErrorType = (int) EicException.Types.eServerLicensingException;
        }

        /// <summary>
        /// This chains to the (detail, null) overload, which already sets `ErrorType`; setting it
        /// again here writes the same value.
        /// </summary>
        public IceLibLicenseException(string exceptionDetail)
            : this(exceptionDetail, null)
        {
            ErrorType = (int) EicException.Types.eServerLicensingException;
        }

        public IceLibLicenseException(System.Globalization.CultureInfo cultureInfo, string exceptionDetail)
            : this(cultureInfo, exceptionDetail, null)
        {
            ErrorType = (int) EicException.Types.eServerLicensingException;
        }

        /// <summary>
        /// The localized LICENSE_ERROR text is the format string and the detail is its single
        /// argument, formatted with the current UI culture.
        /// </summary>
        public IceLibLicenseException(string exceptionDetail, Exception innerException)
            : base(String.Format(System.Globalization.CultureInfo.CurrentUICulture,
                                 Localization.LoadStringWithThreadCulture("LICENSE_ERROR"), exceptionDetail),
                innerException)
        {
            _ExceptionDetail = exceptionDetail;
            ErrorType = (int) EicException.Types.eServerLicensingException;
        }

        public IceLibLicenseException(System.Globalization.CultureInfo cultureInfo, string exceptionDetail,
            Exception innerException)
            : base(String.Format(cultureInfo, Localization.LoadString(cultureInfo, "LICENSE_ERROR"), exceptionDetail),
                innerException)
        {
            _ExceptionDetail = exceptionDetail;
            ErrorType = (int) EicException.Types.eServerLicensingException;
        }

        /// <summary>
        /// The keys read here, "exceptionDetail" and "failedLicenses", must match the ones
        /// `GetObjectData` writes, or deserialization throws for the missing entry.
        /// </summary>
        protected IceLibLicenseException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            Guard.ArgumentNotNull(info, "info");
            _ExceptionDetail = info.GetString("exceptionDetail");
            // The type passed to `GetValue` is `string[]`, the same type `GetObjectData` writes
            // under this key.
            _FailedLicenses = info.GetValue("failedLicenses", _FailedLicenses.GetType()) as string[];
            ErrorType = (int) EicException.Types.eServerLicensingException;
        }

        [System.Security.Permissions.SecurityPermissionAttribute(
            System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            Guard.ArgumentNotNull(info, "info");

            info.AddValue("exceptionDetail", _ExceptionDetail);
            // The type is written explicitly so that the reading constructor can ask for the same
            // `string[]` type.
            info.AddValue("failedLicenses", _FailedLicenses, _FailedLicenses.GetType());

            base.GetObjectData(info, context);
        }

        public string ExceptionDetail
        {
            get { return _ExceptionDetail; }
        }

        /// <summary>
        /// The setter rejects null through `Guard`, so "no failed licenses" has to be given as an
        /// empty array.
        /// </summary>
        public string[] FailedLicenses
        {
            get { return _FailedLicenses; }
            set
            {
                Guard.ArgumentNotNull(value, "value");
                _FailedLicenses = value;
            }
        }
    }

    [Serializable]
    public class IceLibPasswordPolicyViolationException : IceLibException
    {
        /// <summary>
        /// A non-empty `policyError` becomes the message as given; null or an empty string falls
        /// back to the localized default text.
        /// </summary>
        public IceLibPasswordPolicyViolationException(string policyError)
            : base((!string.IsNullOrEmpty(policyError)) ? policyError : Localization.LoadStringWithThreadCulture("PASSWORD_POLICY_VIOLATION_ERROR"))
        {
            ErrorType = (int) EicException.Types.ePasswordPolicyViolationException;
        }

        public IceLibPasswordPolicyViolationException(System.Globalization.CultureInfo cultureInfo, string policyError)
            : base((!string.IsNullOrEmpty(policyError)) ? policyError : Localization.LoadString(cultureInfo, "PASSWORD_POLICY_VIOLATION_ERROR"))
        {
            ErrorType = (int) EicException.Types.ePasswordPolicyViolationException;
        }
    }

    /// <summary>
    /// Unlike its neighbours, this exception never assigns `ErrorType`, so it keeps whatever the
    /// base class sets.
    /// </summary>
    [Serializable]
    public class InsufficientRightsException : IceLibException
    {
        public InsufficientRightsException()
            : base(Localization.LoadStringWithThreadCulture("INSUFFICIENT_RIGHTS_DEFAULT_ERROR"))
        {
        }

        public InsufficientRightsException(System.Globalization.CultureInfo cultureInfo)
            : base(Localization.LoadString(cultureInfo, "INSUFFICIENT_RIGHTS_DEFAULT_ERROR"))
        {
        }

        public InsufficientRightsException(string message)
            : this(message, null)
        {
        }

        public InsufficientRightsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// It has no fields of its own, so serialization only checks `info` and defers to the base
        /// class in both directions.
        /// </summary>
        protected InsufficientRightsException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            Guard.ArgumentNotNull(info, "info");
        }

        [System.Security.Permissions.SecurityPermissionAttribute(
            System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            Guard.ArgumentNotNull(info, "info");

            base.GetObjectData(info, context);
        }
    }

    /// <summary>
    ///     Represents changes that have occured in a collection of objects organized by a
    ///     key-based system.
    /// </summary>
    /// <typeparam name="TKeyType">The type of keys used to access the objects.</typeparam>
    /// <typeparam name="TPropertyEnum">A enumerated type containing all possible properties an object may contain.</typeparam>
    /// <seealso cref="System.EventArgs" />
    public class KeyedObjectsChangedEventArgs<TKeyType, TPropertyEnum> : EventArgs
    {
        #region Private Members

        /// <summary>
        /// The constructor stores all three references as passed, without copying them, so later
        /// changes a caller makes to the dictionary show through `Changed`.
        /// </summary>
        private readonly IDictionary<TKeyType, ReadOnlyCollection<TPropertyEnum>> _ObjectsChanged;
        private readonly ReadOnlyCollection<TKeyType> _ObjectsAdded;
        private readonly ReadOnlyCollection<TKeyType> _ObjectsRemoved;

        #endregion

        /// <summary>
        /// Null arguments are accepted, and the matching property then returns null.
        /// </summary>
        internal KeyedObjectsChangedEventArgs(IDictionary<TKeyType, ReadOnlyCollection<TPropertyEnum>> changed,
            ReadOnlyCollection<TKeyType> added,
            ReadOnlyCollection<TKeyType> removed)
        {
            try
            {
                _ObjectsChanged = changed;
                _ObjectsAdded = added;
                _ObjectsRemoved = removed;
            }
            catch (Exception e)
            {
                Internal.TraceTopics.People.exception(e);
                throw;
            }
        }

        #region Public Members

        /// <summary>
        ///     Gets the information about which objects were changed and which properties were available
        ///     to be changed.
        /// </summary>
        /// <value>
        ///     The changes.
        /// </value>
        public IDictionary<TKeyType, ReadOnlyCollection<TPropertyEnum>> Changed
        {
            get { return _ObjectsChanged; }
        }

        /// <summary>
        ///     List of objects that were added.
        /// </summary>
        public ReadOnlyCollection<TKeyType> Added
        {
            get { return _ObjectsAdded; }
        }

        /// <summary>
        ///     List of objects that were removed.
        /// </summary>
        public ReadOnlyCollection<TKeyType> Removed
        {
            get { return _ObjectsRemoved; }
        }

        #endregion
    }

    /// <summary>
    /// A process-wide singleton around one `ResourceManager`, created on the first lookup and
    /// shared by every exception message in this file.
    /// </summary>
    internal class Localization
    {
        private static readonly object _SyncRoot = new Object();
        private static Localization _Instance;
        private readonly System.Resources.ResourceManager _ResourceManager;

        private Localization()
        {
            // The resources are looked up by base name in the assembly that holds this class.
            _ResourceManager = new System.Resources.ResourceManager("PELMEDEX.IceLib.Strings", GetType().Assembly);
        }

        /// <summary>
        /// A null session maps to a null culture, which falls through to the thread's current UI
        /// culture.
        /// </summary>
        public static string LoadString(Connection.Session session, string resourceId)
        {
            return LoadString(session != null ? session.CultureInfo : null, resourceId);
        }

        public static string LoadString(System.Globalization.CultureInfo cultureInfo, string resourceId)
        {
            // Double-checked creation: the outer test avoids taking the lock once the instance
            // exists, and the inner test stops two threads that raced past the first test from
            // both creating one.
            if (_Instance == null)
            {
                lock (_SyncRoot)
                {
                    if (_Instance == null)
                    {
                        _Instance = new Localization();
                    }
                }
            }

            try
            {
                // With a null culture, `ResourceManager.GetString` uses the thread's
                // `CurrentUICulture` and falls back toward neutral resources when a
                // culture-specific string is absent.
                string localizedString = _Instance._ResourceManager.GetString(resourceId, cultureInfo);
                // A missing or empty string is only traced; the null or empty value is still
                // returned to the caller.
                if (String.IsNullOrEmpty(localizedString))
                {
                    Internal.TraceTopics.Session.warning("Error loading string {}::{}", _Instance._ResourceManager.BaseName, resourceId);
                }
                return localizedString;
            }
            catch (System.Resources.MissingManifestResourceException)
            {
            }
            // When the resource set itself cannot be found, null comes back without a trace; any
            // other exception propagates.
            return null;
        }

        /// <summary>
        /// The cast to `CultureInfo` is needed because a bare null would be ambiguous between the
        /// `Session` and `CultureInfo` overloads.
        /// </summary>
        public static string LoadStringWithThreadCulture(string resourceId)
        {
            return LoadString((System.Globalization.CultureInfo) null, resourceId);
        }
    }

    internal sealed class NamespaceDoc
    {
    }

    [Serializable]
    public class NotCachedException : IceLibException
    {
        #region Private Members

        /// <summary>
        /// Holds the name passed to the detail constructors; it is serialized under
        /// "cacheValueName" and stays null for the default-message constructors.
        /// </summary>
        private readonly string _CacheValueName;

        #endregion

        #region Construction

        public NotCachedException()
            : base(Localization.LoadStringWithThreadCulture("NOT_CACHED_DEFAULT_ERROR"))
        {
        }

        public NotCachedException(System.Globalization.CultureInfo cultureInfo)
            : base(Localization.LoadString(cultureInfo, "NOT_CACHED_DEFAULT_ERROR"))
        {
        }

        public NotCachedException(string cacheValueName)
            : this(cacheValueName, null)
        {
        }

        public NotCachedException(System.Globalization.CultureInfo cultureInfo, string cacheValueName)
            : this(cultureInfo, cacheValueName, null)
        {
        }

        /// <summary>
        /// The localized NOT_CACHED_ERROR text is formatted with the cache value name as its
        /// argument, using the current UI culture.
        /// </summary>
        public NotCachedException(string cacheValueName, Exception innerException)
            : base(String.Format(System.Globalization.CultureInfo.CurrentUICulture, Localization.LoadStringWithThreadCulture("NOT_CACHED_ERROR"), cacheValueName),
                innerException)
        {
            _CacheValueName = cacheValueName;
        }

        public NotCachedException(System.Globalization.CultureInfo cultureInfo, string cacheValueName,
            Exception innerException)
            : base(
                String.Format(cultureInfo, Localization.LoadString(cultureInfo, "NOT_CACHED_ERROR"), cacheValueName),
                innerException)
        {
            _CacheValueName = cacheValueName;
        }

        /// <summary>
        /// This reads the "cacheValueName" key that `GetObjectData` writes; the two must stay in
        /// step.
        /// </summary>
        protected NotCachedException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            Guard.ArgumentNotNull(info, "info");
            _CacheValueName = info.GetString("cacheValueName");
        }

        [System.Security.Permissions.SecurityPermissionAttribute(
            System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            Guard.ArgumentNotNull(info, "info");

            info.AddValue("cacheValueName", _CacheValueName);

            base.GetObjectData(info, context);
        }

        #endregion

        #region Public Members

        public string CacheValueName
        {
            get { return _CacheValueName; }
        }

        #endregion
    }

    /// <summary>
    ///     Represents changes that have occured in a collection of objects organized by a
    ///     key-based system.
    /// </summary>
    /// <typeparam name="TPropertyEnum">A enumerated type containing all possible properties an object may contain.</typeparam>
    /// <seealso cref="System.EventArgs" />
    public class ObjectsChangedEventArgs<TPropertyEnum> : EventArgs
    {
        #region Private Members

        /// <summary>
        /// Same shape as the keyed variant, but keys are strings; the three collections are stored
        /// by reference as passed.
        /// </summary>
        private readonly IDictionary<string, ReadOnlyCollection<TPropertyEnum>> _ObjectsChanged;
        private readonly ReadOnlyCollection<string> _ObjectsAdded;
        private readonly ReadOnlyCollection<string> _ObjectsRemoved;

        #endregion

        /// <summary>
        /// The constructor only stores the references, so null collections come back as null from
        /// the properties.
        /// </summary>
        internal ObjectsChangedEventArgs(IDictionary<string, ReadOnlyCollection<TPropertyEnum>> changed,
            ReadOnlyCollection<string> added,
            ReadOnlyCollection<string> removed)
        {
            try
            {
                _ObjectsChanged = changed;
                _ObjectsAdded = added;
                _ObjectsRemoved = removed;
            }
            catch (Exception e)
            {
                Internal.TraceTopics.People.exception(e);
                throw;
            }
        }

        #region Public Members

        /// <summary>
        ///     Gets the information about which objects were changed and which properties were available
        ///     to be changed.
        /// </summary>
        /// <value>
        ///     The changes.
        /// </value>
        public IDictionary<string, ReadOnlyCollection<TPropertyEnum>> Changed
        {
            get { return _ObjectsChanged; }
        }

        /// <summary>
        ///     List of objects that were added.
        /// </summary>
        public ReadOnlyCollection<string> Added
        {
            get { return _ObjectsAdded; }
        }

        /// <summary>
        ///     List of objects that were removed.
        /// </summary>
        public ReadOnlyCollection<string> Removed
        {
            get { return _ObjectsRemoved; }
        }

        #endregion
    }

    /// <summary>
    /// This sets `ErrorType` from `Connection.ErrorType` rather than `EicException.Types`, the enum
    /// the license and server-operation exceptions use.
    /// </summary>
    [Serializable]
    public class ResourceInUseException : IceLibException
    {
        #region Private Members

        private readonly string _ResourceName;

        #endregion

        #region Construction

        public ResourceInUseException()
            : base(Localization.LoadStringWithThreadCulture("RESOURCE_IN_USE_DEFAULT_ERROR"))
        {
            ErrorType = (int) Connection.ErrorType.sendMessageFailed;
        }

        public ResourceInUseException(System.Globalization.CultureInfo cultureInfo)
            : base(Localization.LoadString(cultureInfo, "RESOURCE_IN_USE_DEFAULT_ERROR"))
        {
            ErrorType = (int) Connection.ErrorType.sendMessageFailed;
        }

        /// <summary>
        /// This chains to the (name, null) overload, which already sets `ErrorType` to the same
        /// value.
        /// </summary>
        public ResourceInUseException(string resourceName)
            : this(resourceName, null)
        {
            ErrorType = (int) Connection.ErrorType.sendMessageFailed;
        }

        public ResourceInUseException(System.Globalization.CultureInfo cultureInfo, string resourceName)
            : this(cultureInfo, resourceName, null)
        {
            ErrorType = (int) Connection.ErrorType.sendMessageFailed;
        }

        public ResourceInUseException(string resourceName, Exception innerException)
            : base(
                String.Format(System.Globalization.CultureInfo.CurrentUICulture,
                    Localization.LoadStringWithThreadCulture("RESOURCE_IN_USE_ERROR"), resourceName), innerException)
        {
            _ResourceName = resourceName;
            ErrorType = (int) Connection.ErrorType.sendMessageFailed;
        }

        public ResourceInUseException(System.Globalization.CultureInfo cultureInfo, string resourceName,
            Exception innerException)
            : base(
                String.Format(cultureInfo, Localization.LoadString(cultureInfo, "RESOURCE_IN_USE_ERROR"), resourceName),
                innerException)
        {
            _ResourceName = resourceName;
            ErrorType = (int) Connection.ErrorType.sendMessageFailed;
        }

        /// <summary>
        /// This reads the "resourceName" key written by `GetObjectData`; the error type is not
        /// stored, so it is set again here.
        /// </summary>
        protected ResourceInUseException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            Guard.ArgumentNotNull(info, "info");
            _ResourceName = info.GetString("resourceName");
            ErrorType = (int) Connection.ErrorType.sendMessageFailed;
        }

        [System.Security.Permissions.SecurityPermissionAttribute(
            System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            Guard.ArgumentNotNull(info, "info");

            info.AddValue("resourceName", _ResourceName);

            base.GetObjectData(info, context);
        }

        #endregion

        #region Public Members

        public string ResourceName
        {
            get { return _ResourceName; }
        }

        #endregion
    }

    /// <summary>
    /// Carries only a localized message, in either the given culture or the thread's culture, and
    /// adds no fields of its own.
    /// </summary>
    [Serializable]
    public class ResultLimitExceededException : IceLibException
    {
        #region Construction

        public ResultLimitExceededException(System.Globalization.CultureInfo cultureInfo)
            : base(Localization.LoadString(cultureInfo, "RESULT_LIMIT_EXCEEDED_ERROR"))
        {
        }

        public ResultLimitExceededException()
            : base(Localization.LoadStringWithThreadCulture("RESULT_LIMIT_EXCEEDED_ERROR"))
        {
        }

        #endregion
    }

    /// <summary>
    /// Every constructor, including the serialization one, gives this exception the same
    /// `ErrorType`, so it holds after a round trip too.
    /// </summary>
    [Serializable]
    public class ServerOperationNotSupportedException : IceLibException
    {
        public ServerOperationNotSupportedException()
            : base(Localization.LoadStringWithThreadCulture("SERVER_OPERATION_NOT_SUPPORTED_ERROR"))
        {
            ErrorType = (int) EicException.Types.eServerOperationNotSupportedException;
        }

        public ServerOperationNotSupportedException(System.Globalization.CultureInfo cultureInfo)
            : base(Localization.LoadString(cultureInfo, "SERVER_OPERATION_NOT_SUPPORTED_ERROR"))
        {
            ErrorType = (int) EicException.Types.eServerOperationNotSupportedException;
        }

        /// <summary>
        /// Wrapping an inner exception keeps the default localized message; the inner exception's
        /// text is not merged into it.
        /// </summary>
        public ServerOperationNotSupportedException(Exception innerException)
            : base(Localization.LoadStringWithThreadCulture("SERVER_OPERATION_NOT_SUPPORTED_ERROR"), innerException)
        {
            ErrorType = (int) EicException.Types.eServerOperationNotSupportedException;
        }

        public ServerOperationNotSupportedException(System.Globalization.CultureInfo cultureInfo,
            Exception innerException)
            : base(Localization.LoadString(cultureInfo, "SERVER_OPERATION_NOT_SUPPORTED_ERROR"), innerException)
        {
            ErrorType = (int) EicException.Types.eServerOperationNotSupportedException;
        }

        protected ServerOperationNotSupportedException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            Guard.ArgumentNotNull(info, "info");
            ErrorType = (int) EicException.Types.eServerOperationNotSupportedException;
        }

        [System.Security.Permissions.SecurityPermissionAttribute(
            System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            Guard.ArgumentNotNull(info, "info");

            base.GetObjectData(info, context);
        }
    }
}

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Answers whether the process runs in a remote session by asking the Windows system-metrics
    /// API.
    /// </summary>
    internal static class SystemMetrics
    {
        #region Public Members

        public static bool IsRemoteSession
        {
            // Each read calls into native code again; the result is not cached.
            get { return IsEnabled(NativeMethods.SystemMetric.SM_REMOTESESSION); }
        }

        #endregion

        #region Private Members

        private static bool IsEnabled(NativeMethods.SystemMetric metric)
        {
            // The compiler needs `exception` definitely assigned before the trace call below; that
            // code is reached only through a catch block, so it is always set there.
            Exception exception;
            try
            {
                int enabled = NativeMethods.GetSystemMetrics(metric);
                // Any nonzero metric value counts as enabled.
                return (enabled != 0);
            }
                // Ignore exceptions that may be thrown if the system metric count changes between releases or if we can't get the system metrics.
            catch (DllNotFoundException e)
            {
                exception = e;
            }
            catch (MissingMethodException e)
            {
                exception = e;
            }
            catch (EntryPointNotFoundException e)
            {
                exception = e;
            }

            // This runs only after one of the caught exceptions. The result defaults to not
            // remote, so callers keep working without the metric.
            Internal.TraceTopics.Session.exception(exception, "System metrics DLL not found, assuming not remote session.");
            return false;
        }

        #endregion
    }
}

namespace PELMEDEX.IceLib
{
    /// <summary>
    /// Provides the ability to add events to trace logs at different levels.  Events in trace logs
    /// can give insight when troubleshooting issues that may arise.
    /// </summary>
    public static class Tracing
    {
        /// <summary>
        /// Add an event to the trace log at the error level.
        /// </summary>
        /// <param name="message">
        /// The phrase that appears in the trace log as a descriptor of the event.
        /// </param>
        public static void TraceError(string message)
        {
            // The message is passed as an argument to "{}" rather than as the format itself, so
            // braces inside the caller's text are not read as placeholders; the other methods here
            // follow the same pattern.
            Internal.TraceTopics.Custom.error("{}", message);
        }

        /// <summary>
        /// Add an event to the trace log at the warning level.
        /// </summary>
        /// <param name="message">
        /// The phrase that appears in the trace log as a descriptor of the event.
        /// </param>
        public static void TraceWarning(string message)
        {
            Internal.TraceTopics.Custom.warning("{}", message);
        }

        /// <summary>
        /// Add an event to the trace log at the status level.
        /// </summary>
        /// <param name="message">
        /// The phrase that appears in the trace log as a descriptor of the event.
        /// </param>
        public static void TraceStatus(string message)
        {
            Internal.TraceTopics.Custom.status("{}", message);
        }

        /// <summary>
        /// Add an event to the trace log at the note level.
        /// </summary>
        /// <param name="message">
        /// The phrase that appears in the trace log as a descriptor of the event.
        /// </param>
        public static void TraceNote(string message)
        {
            Internal.TraceTopics.Custom.note("{}", message);
        }

        /// <summary>
        /// Add an event to the trace log at the verbose level.
        /// </summary>
        /// <param name="message">
        /// The phrase that appears in the trace log as a descriptor of the event.
        /// </param>
        public static void TraceVerbose(string message)
        {
            Internal.TraceTopics.Custom.verbose("{}", message);
        }

        /// <summary>
        /// Add an event to the trace log at the always level.
        /// </summary>
        /// <param name="message">
        /// The phrase that appears in the trace log as a descriptor of the event.
        /// </param>
        public static void TraceAlways(string message)
        {
            Internal.TraceTopics.Custom.always("{}", message);
        }

        /// <summary>
        /// Add an event to the trace log at the error level.
        /// </summary>
        /// <param name="exception">
        /// The exception that occurred to add to the trace log.
        /// </param>
        /// <param name="message">
        /// The phrase that appears in the trace log as a descriptor of the event.
        /// </param>
        public static void TraceException(Exception exception, string message)
        {
            // The exception goes to the trace call alongside the message, which again goes through
            // "{}" so its braces stay literal.
            Internal.TraceTopics.Custom.exception(exception, "{}", message);
        }
    }

    /// <summary>
    /// An immutable progress snapshot. Its percentage is computed before the base constructor runs
    /// and is handed to `ProgressChangedEventArgs`, which exposes it as `ProgressPercentage`.
    /// </summary>
    public class TransferProgressChangedEventArgs : System.ComponentModel.ProgressChangedEventArgs
    {
        #region Private Members
        private readonly long _BytesTransferred;
        private readonly long _TotalBytesToTransfer;
        #endregion

        /// <summary>
        /// Returns a new snapshot rather than changing this one; the delta is added while the total
        /// and `UserState` carry over. Example: 400 of 1000 incremented by 100 gives 500 of 1000,
        /// which is 50 percent.
        /// </summary>
        internal TransferProgressChangedEventArgs IncrementBytesTransferred(long bytesTransferred)
        {
            return new TransferProgressChangedEventArgs(
                _BytesTransferred + bytesTransferred,
                _TotalBytesToTransfer,
                UserState);
        }

        #region Public Members
        public long BytesTransferred { get { return _BytesTransferred; } }
        public long TotalBytesToTransfer { get { return _TotalBytesToTransfer; } }

        /// <summary>
        /// With both counts at 0, the default snapshot reports 100 percent, because the first test
        /// below treats 0 &gt;= 0 as complete.
        /// </summary>
        public TransferProgressChangedEventArgs() : this(0, 0, null) { }
        public TransferProgressChangedEventArgs(long bytesTransferred, long totalBytesToTransfer) : this(bytesTransferred, totalBytesToTransfer, null) { }
        public TransferProgressChangedEventArgs(long bytesTransferred, long totalBytesToTransfer, object userState) : base(CalculateProgressPercentage(bytesTransferred, totalBytesToTransfer), userState)
        {
            _BytesTransferred = bytesTransferred;
            _TotalBytesToTransfer = totalBytesToTransfer;
        }
        #endregion

        #region Helper Methods

        private static int CalculateProgressPercentage(long bytesTransferred, long totalBytesToTransfer)
        {
            int result = 0;

            // Reaching or passing the total always gives 100, which includes a zero total and
            // transfers that overshoot it.
            if(bytesTransferred >= totalBytesToTransfer)
            {
                result = 100;
            }
            else
            {
                // Here `bytesTransferred` is below the total. A zero byte count gives 0, and the
                // zero-total check avoids dividing by zero in the branch below.
                if(bytesTransferred == 0 || totalBytesToTransfer == 0)
                {
                    result = 0;
                }
                else
                {
                    // `Convert.ToInt32` rounds to the nearest integer, with ties going to even,
                    // instead of truncating: 2 of 3 gives 66.67, which becomes 67, and 999 of 1000
                    // gives 99.9, which becomes 100 before the transfer is done. `Math.Min` caps
                    // the result at 100.
                    result = Math.Min(100, Convert.ToInt32((((double)bytesTransferred / (double)totalBytesToTransfer) * 100)));
                }
            }
            return result;
        }
        #endregion
    }
}

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Fixed product and file version strings, exposed read-only through properties and set at
    /// build time.
    /// </summary>
    internal static class VersionInformation
    {
        #region Releases
        private const string _ProductRelease = "CIC 2021 R2";
        #endregion

        #region Patches
        private const string _ProductPatch = "CIC 2021 R2";
        #endregion

        #region Common ThinBridge Versioning

        private const string _FileVersion = "21.2.0.218";

        #endregion

        #region Public Members

        public static string ProductRelease
        {
            get { return _ProductRelease; }
        }

        public static string ProductPatch
        {
            get { return _ProductPatch; }
        }

        public static string FileVersion
        {
            get { return VersionInformation._FileVersion; }
        }

        #endregion
    }
}
namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Writes a `PasswordEventArgs` as a `PasswordNotify` element in the empty namespace. The names
    /// it uses must match the ones the reader below registers.
    /// </summary>
    internal class XmlSerializationWriterPasswordEventArgs431528291:System.Xml.Serialization.XmlSerializationWriter {
        
        /// <summary>
        /// A null object becomes a nil `PasswordNotify` element and nothing else. Otherwise the
        /// body is written as nullable, without an xsi:type.
        /// </summary>
        public void Write4_PasswordNotify(object o) {
            this.WriteStartDocument();
            if ((o == null)) {
                this.WriteNullTagLiteral(@"PasswordNotify", @"");
                return;
            }
            this.TopLevelElement();
            this.Write3_PasswordEventArgs(@"PasswordNotify", @"", ((PasswordEventArgs)(o)), true, false);
        }
        
        private void Write3_PasswordEventArgs(string n, string ns, PasswordEventArgs o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) {
                    this.WriteNullTagLiteral(n, ns);
                }
                return;
            }
            // When no xsi:type is written, only the exact `PasswordEventArgs` type is accepted; a
            // subclass throws instead of being written with missing data.
            if ((needType == false)) {
                System.Type t = o.GetType();
                if ((t != typeof(PasswordEventArgs))) {
                    throw this.CreateUnknownTypeException(o);
                }
            }
            this.WriteStartElement(n, ns, o, false, null);
            if (needType) {
                this.WriteXsiType(@"PasswordEventArgs", @"");
            }
            // `Event` and `UserId` go out as attributes, with `UserId` under the name "User"; the
            // reader maps "User" back to `UserId`.
            this.WriteAttribute(@"Event", @"", o.Event);
            this.WriteAttribute(@"User", @"", o.UserId);
            this.WriteElementString(@"Text", @"", o.Text);
            // Each age is cast to int and written with `XmlConvert`, which gives culture-invariant
            // digits the reader parses back with `XmlConvert.ToInt32`.
            this.WriteElementStringRaw(@"PasswordAge", @"", System.Xml.XmlConvert.ToString(((int)(o.PasswordAge))));
            this.WriteElementStringRaw(@"PasswordMaxAge", @"", System.Xml.XmlConvert.ToString(((int)(o.PasswordMaxAge))));
            this.WriteElementStringRaw(@"PasswordNagAge", @"", System.Xml.XmlConvert.ToString(((int)(o.PasswordNagAge))));
            this.WriteEndElement(o);
        }
        
        /// <summary>
        /// No callbacks are needed, so the override is empty.
        /// </summary>
        protected override void InitCallbacks() {
        }
    }

    /// <summary>
    /// Reads a `PasswordNotify` element back into a `PasswordEventArgs`. Names are compared as
    /// atomized strings from the reader's name table.
    /// </summary>
    internal class XmlSerializationReaderPasswordEventArgs431528291:System.Xml.Serialization.XmlSerializationReader {
        
        /// <summary>
        /// These fields hold the name-table copies of each element and attribute name; `InitIDs`
        /// fills them before any read.
        /// </summary>
        private string id4_Event;
        
        private string id9_PasswordNagAge;
        
        private string id3_PasswordEventArgs;
        
        private string id6_Text;
        
        private string id8_PasswordMaxAge;
        
        private string id2_Item;
        
        private string id5_User;
        
        private string id1_PasswordNotify;
        
        private string id7_PasswordAge;
        
        /// <summary>
        /// The root must be an element named `PasswordNotify` in the empty namespace, and any other
        /// element throws. A non-element node is passed to `UnknownNode`, and null is returned.
        /// </summary>
        public object Read4_PasswordNotify() {
            object o = null;
            this.Reader.MoveToContent();
            if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                // Reference equality is enough here: `InitIDs` added these names to the same
                // `NameTable` the reader uses, so a matching name comes back as the identical
                // string instance.
                if (((object)(this.Reader.LocalName) == (object)(this.id1_PasswordNotify) && (object)(this.Reader.NamespaceURI) == (object)(this.id2_Item))) {
                    o = this.Read3_PasswordEventArgs(true, true);
                }
                else {
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                this.UnknownNode(null, @":PasswordNotify");
            }
            return ((object)(o));
        }
        
        private PasswordEventArgs Read3_PasswordEventArgs(bool isNullable, bool checkType) {
            // When type checking is on, an xsi:type, if present, must name `PasswordEventArgs` in
            // the empty namespace, or the read throws.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                // An xsi:nil of true makes this return null after the type check.
                isNull = this.ReadNull();
            }
            if ((checkType && (!((object)(xsiType) == (object)(null))))) {
                if (((object)(xsiType.Name) != (object)(this.id3_PasswordEventArgs) || (object)(xsiType.Namespace) != (object)(this.id2_Item))) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) return null;
            PasswordEventArgs o;
            o = new PasswordEventArgs();
            // The six flags track `Event`, `User`, `Text` and the three ages. The first occurrence
            // of each wins, and a repeat goes to `UnknownNode`, as do unexpected attributes,
            // though xmlns declarations are skipped.
            bool[] paramsRead = new bool[6];
            while (this.Reader.MoveToNextAttribute()) {
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)(this.id4_Event) && (object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.Event = this.Reader.Value;
                    paramsRead[0] = true;
                }
                else if ((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)(this.id5_User) && (object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.UserId = this.Reader.Value;
                    paramsRead[1] = true;
                }
                else if ((this.IsXmlnsAttribute(this.Reader.Name) == false)) {
                    this.UnknownNode(((object)(o)), @":Event, :User");
                }
            }
            this.Reader.MoveToElement();
            // An empty element carries only its attributes, so `Text` and the ages keep whatever
            // values the new object's constructor gave them.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return ((PasswordEventArgs)(o));
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            // `CheckReaderCount` watches whether the reader advances on each pass, which keeps
            // this loop from spinning on input it cannot consume.
            int readerCount0 = this.ReaderCount;
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if ((!paramsRead[2] && ((object)(this.Reader.LocalName) == (object)(this.id6_Text) && (object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                        o.Text = this.Reader.ReadElementString();
                        paramsRead[2] = true;
                    }
                    else if ((!paramsRead[3] && ((object)(this.Reader.LocalName) == (object)(this.id7_PasswordAge) && (object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                        // `XmlConvert.ToInt32` throws on text that is not a valid int, such as an
                        // empty value or a number out of range, and that stops the whole read.
                        o.PasswordAge = System.Xml.XmlConvert.ToInt32(this.Reader.ReadElementString());
                        paramsRead[3] = true;
                    }
                    else if ((!paramsRead[4] && ((object)(this.Reader.LocalName) == (object)(this.id8_PasswordMaxAge) && (object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                        o.PasswordMaxAge = System.Xml.XmlConvert.ToInt32(this.Reader.ReadElementString());
                        paramsRead[4] = true;
                    }
                    else if ((!paramsRead[5] && ((object)(this.Reader.LocalName) == (object)(this.id9_PasswordNagAge) && (object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                        o.PasswordNagAge = System.Xml.XmlConvert.ToInt32(this.Reader.ReadElementString());
                        paramsRead[5] = true;
                    }
                    else {
                        this.UnknownNode(((object)(o)), @":Text, :PasswordAge, :PasswordMaxAge, :PasswordNagAge");
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), @":Text, :PasswordAge, :PasswordMaxAge, :PasswordNagAge");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            this.ReadEndElement();
            return ((PasswordEventArgs)(o));
        }
        
        protected override void InitCallbacks() {
        }
        
        /// <summary>
        /// Each name is added to the reader's `NameTable` so the reference comparisons above match;
        /// these strings must agree with those the writer emits.
        /// </summary>
        protected override void InitIDs() {
            this.id4_Event = this.Reader.NameTable.Add(@"Event");
            this.id9_PasswordNagAge = this.Reader.NameTable.Add(@"PasswordNagAge");
            this.id3_PasswordEventArgs = this.Reader.NameTable.Add(@"PasswordEventArgs");
            this.id6_Text = this.Reader.NameTable.Add(@"Text");
            this.id8_PasswordMaxAge = this.Reader.NameTable.Add(@"PasswordMaxAge");
            this.id2_Item = this.Reader.NameTable.Add(@"");
            this.id5_User = this.Reader.NameTable.Add(@"User");
            this.id1_PasswordNotify = this.Reader.NameTable.Add(@"PasswordNotify");
            this.id7_PasswordAge = this.Reader.NameTable.Add(@"PasswordAge");
        }
    }

    /// <summary>
    /// Supplies the reader and writer pair that the serializer subclass below casts back to when it
    /// works.
    /// </summary>
    internal abstract class XmlSerializer1431528291:System.Xml.Serialization.XmlSerializer {
        
        protected override System.Xml.Serialization.XmlSerializationReader CreateReader() {
            return new XmlSerializationReaderPasswordEventArgs431528291();
        }
        
        protected override System.Xml.Serialization.XmlSerializationWriter CreateWriter() {
            return new XmlSerializationWriterPasswordEventArgs431528291();
        }
    }

    internal sealed class PasswordEventArgsSerializer : XmlSerializer1431528291 {
        
        /// <summary>
        /// Only the name and namespace of the start element are checked; malformed content is found
        /// later, during `Deserialize`.
        /// </summary>
        public override bool CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement(@"PasswordNotify", @"");
        }
        
        /// <summary>
        /// The cast succeeds because `CreateWriter` in the base class returns this writer type.
        /// </summary>
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriterPasswordEventArgs431528291)(writer)).Write4_PasswordNotify(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReaderPasswordEventArgs431528291)(reader)).Read4_PasswordNotify();
        }
    }
}
