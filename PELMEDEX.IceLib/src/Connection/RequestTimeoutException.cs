using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// The exception thrown when a request times out.
    /// </summary>
    [Serializable]
    public class RequestTimeoutException : IceLibException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestTimeoutException"/> class with a specified error message.
        /// </summary>
        public RequestTimeoutException()
            : base(Localization.LoadStringWithThreadCulture("REQUEST_TIMEOUT_ERROR"))
        {
            // Every constructor marks the error retryable, so callers can tell a timeout apart
            // from a hard failure.
            ErrorType = (int)Connection.ErrorType.Retryable;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestTimeoutException"/> class with a specified error message.
        /// </summary>
        public RequestTimeoutException(CultureInfo cultureInfo)
            : base(Localization.LoadString(cultureInfo, "REQUEST_TIMEOUT_ERROR"))
        {
            ErrorType = (int)Connection.ErrorType.Retryable;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestTimeoutException"/> class with a specified error message and a
        /// reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="innerException">The exception that is the cause of the current exception. If the <paramref name="innerException"/> parameter
        /// is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
        public RequestTimeoutException(Exception innerException)
            : base(Localization.LoadStringWithThreadCulture("REQUEST_TIMEOUT_ERROR"), innerException)
        {
            ErrorType = (int)Connection.ErrorType.Retryable;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestTimeoutException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public RequestTimeoutException(string message)
            : base(message)
        {
            ErrorType = (int)Connection.ErrorType.Retryable;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestTimeoutException"/> class with a specified error message and a
        /// reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If the <paramref name="innerException"/> parameter
        /// is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
        public RequestTimeoutException(string message, Exception innerException)
            : base(message, innerException)
        {
            ErrorType = (int)Connection.ErrorType.Retryable;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestTimeoutException"/> class with a specified error message.
        /// </summary>
        /// <param name="cultureInfo">The culture to use when getting the error description.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If the <paramref name="innerException"/> parameter
        /// is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
        public RequestTimeoutException(CultureInfo cultureInfo, Exception innerException)
            : base(Localization.LoadString(cultureInfo, "REQUEST_TIMEOUT_ERROR"), innerException)
        {
            ErrorType = (int)Connection.ErrorType.Retryable;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestTimeoutException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">info is null.</exception>
        protected RequestTimeoutException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The base constructor has already run by this point.
            Guard.ArgumentNotNull(info, "info");
            ErrorType = (int)Connection.ErrorType.Retryable;
        }

        /// <summary>
        /// When overridden in a derived class, sets the <see cref="SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">info is null.</exception>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Demanding the serialization permission limits which callers can pull out the
            // exception's state.
            Guard.ArgumentNotNull(info, "info");
            base.GetObjectData(info, context);
        }
    }
}
