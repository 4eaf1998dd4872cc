using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using System.Security.Permissions;

#pragma warning disable 1591      // Ignore documentation comments for now...
namespace PELMEDEX.IceLib
{
	/// <summary>
	/// Exception object for these exceptions.
	/// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Need to put the connection exception in here because its used by this class.")]
	[Serializable]
	public class IceLibException : Exception
	{
		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public IceLibException()
		{
            // 0 marks a general error; connection exceptions set 1.
            ErrorType = (int)Connection.ErrorType.General;
		}

		/// <summary>
		/// Custom message version.
		/// </summary>
		/// <param name="message">The custom message.</param>
		public IceLibException(string message)
			: base(message)
		{
            ErrorType = (int)Connection.ErrorType.General;
		}

		/// <summary>
		/// Constructor for when the Exception is being utilized by another Exception.
		/// </summary>
		/// <param name="message">The custom message.</param>
		/// <param name="innerException">The contained Exception.</param>
		public IceLibException(string message, Exception innerException)
			: base(message, innerException)
		{
            ErrorType = (int)Connection.ErrorType.General;
		}

		/// <summary>
		/// Constructor for serialization.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The streaming context.</param>
		protected IceLibException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
            ErrorType = (int)Connection.ErrorType.General;
		}

		#endregion

		#region Properties

        /// <summary>
        /// Gets the error type.
        /// </summary>
        /// <value>The error type.</value>
        public int ErrorType
        {
            get
            {
                return _ErrorType;
            }

            internal set
            {
                _ErrorType = value;
            }
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>The error code.</value>
        public int ErrorCode
        {
            get
            {
                // The error code is stored in the exception HResult, not in a separate field.
                return HResult;
            }

            internal set
            {
                HResult = value;
            }
        }
		#endregion

		#region Variables

        private int _ErrorType;

		#endregion
	}
}

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Exception object for Session level errors.
    /// </summary>
    [Serializable]
    public class IceLibConnectionException : IceLibException
    {
        #region Constructors

        /// <summary>
        /// Base constructor.
        /// </summary>
        /// <param name="icelibConnectionExceptionType">IceLibConnectionExceptionType to use for Exception.</param>
        public IceLibConnectionException(int icelibConnectionExceptionType)
            : base(Localization.LoadStringWithThreadCulture("CONNECTION_ATTEMPT_ERROR"))
        {
            // Negative connection error types are rejected; every constructor sets ErrorType to 1.
            Guard.ArgumentAtLeast(icelibConnectionExceptionType, "icelibConnectionExceptionType", 0);
            _ConnectionErrorType = icelibConnectionExceptionType;
            ErrorType = (int)Connection.ErrorType.Connection;
        }

        /// <summary>
        /// CultureInfo based constructor.
        /// </summary>
        /// <param name="icelibConnectionExceptionType">IceLibConnectionExceptionType to use for Exception.</param>
        /// <param name="cultureInfo"><see cref="System.Globalization.CultureInfo"/> for localized content.</param>
        public IceLibConnectionException(int icelibConnectionExceptionType, System.Globalization.CultureInfo cultureInfo)
            : base(Localization.LoadString(cultureInfo, "CONNECTION_ATTEMPT_ERROR"))
        {
            Guard.ArgumentAtLeast(icelibConnectionExceptionType, "icelibConnectionExceptionType", 0);
            _ConnectionErrorType = icelibConnectionExceptionType;
            ErrorType = (int)Connection.ErrorType.Connection;
        }

        /// <summary>
        /// Base constructor which can pass down an inner exception
        /// </summary>
        /// <param name="icelibConnectionExceptionType">IceLibConnectionExceptionType to use for Exception.</param>
        /// <param name="innerException">The inner exception.</param>
        public IceLibConnectionException(int icelibConnectionExceptionType, Exception innerException)
            : base(Localization.LoadStringWithThreadCulture("CONNECTION_ATTEMPT_ERROR"), innerException)
        {
            Guard.ArgumentAtLeast(icelibConnectionExceptionType, "icelibConnectionExceptionType", 0);
            _ConnectionErrorType = icelibConnectionExceptionType;
            ErrorType = (int)Connection.ErrorType.Connection;
        }

        /// <summary>
        /// Method which accepts a string for the connectionerrortype, and a specific message
        /// </summary>
        /// <param name="icelibConnectionExceptionType">IceLibConnectionExceptionType to use for Exception.</param>
        /// <param name="message">The custom message.</param>
        public IceLibConnectionException(int icelibConnectionExceptionType, string message)
            : base(message)
        {
            Guard.ArgumentAtLeast(icelibConnectionExceptionType, "icelibConnectionExceptionType", 0);
            _ConnectionErrorType = icelibConnectionExceptionType;
            ErrorType = (int)Connection.ErrorType.Connection;
        }

        /// <summary>
        /// Constructor which accepts a string along with another exception
        /// </summary>
        /// <param name="icelibConnectionExceptionType">IceLibConnectionExceptionType to use for Exception.</param>
        /// <param name="message">The custom message.</param>
        /// <param name="innerException">The inner exception.</param>
        public IceLibConnectionException(int icelibConnectionExceptionType, string message, Exception innerException)
            : base(message, innerException)
        {
            Guard.ArgumentAtLeast(icelibConnectionExceptionType, "icelibConnectionExceptionType", 0);
            _ConnectionErrorType = icelibConnectionExceptionType;
            ErrorType = (int)Connection.ErrorType.Connection;
        }

        /// <summary>
        /// CultureInfo based constructor which can pass down an inner exception.
        /// </summary>
        /// <param name="icelibConnectionExceptionType">IceLibConnectionExceptionType to use for Exception.</param>
        /// <param name="cultureInfo"><see cref="System.Globalization.CultureInfo"/> for localized content and for the exception.</param>
        /// <param name="innerException">The inner exception.</param>
        public IceLibConnectionException(int icelibConnectionExceptionType, System.Globalization.CultureInfo cultureInfo, Exception innerException)
            : base(Localization.LoadString(cultureInfo, "CONNECTION_ATTEMPT_ERROR"), innerException)
        {
            Guard.ArgumentAtLeast(icelibConnectionExceptionType, "icelibConnectionExceptionType", 0);
            _ConnectionErrorType = icelibConnectionExceptionType;
            ErrorType = (int)Connection.ErrorType.Connection;
        }

        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        /// <param name="icelibConnectionExceptionType">IceLibConnectionExceptionType to use for Exception.</param>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected IceLibConnectionException(int icelibConnectionExceptionType, SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Guard.ArgumentAtLeast(icelibConnectionExceptionType, "icelibConnectionExceptionType", 0);
            Guard.ArgumentNotNull(info, "info");

            _ConnectionErrorType = icelibConnectionExceptionType;
            ErrorType = (int)Connection.ErrorType.Connection;
        }
        #endregion

        #region Methods

        /// <summary>
        /// When overridden in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="COMPUTERNAME" PathDiscovery="COMPUTERNAME"/>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="SerializationFormatter"/>
        /// </PermissionSet>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Guard.ArgumentNotNull(info, "info");
            // Only base data is serialized; ConnectionErrorType is not written.
            base.GetObjectData(info, context);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the connection's specific errortype
        /// </summary>
        public int ConnectionErrorType
        {
            get
            {
                return _ConnectionErrorType;
            }

            internal set
            {
                _ConnectionErrorType = value;
            }
        }

        #endregion

        #region Variables

        private int _ConnectionErrorType;

        #endregion

    }
}
