using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// The exception that is thrown when a rate limited error has been received
    /// from either the Interaction Center or the client. 
    /// </summary>
    [Serializable()]
    public class RateLimitedException : IceLibException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RateLimitedException"/> class
        /// with a default error message.
        /// </summary>
        public RateLimitedException()
            : base(Localization.LoadStringWithThreadCulture("RATE_LIMITED_ERROR"))
        {
            // Every constructor sets this same ErrorType, including the deserializing one, so it
            // holds whichever way the exception was built.
            ErrorType = ERRORTYPE.ERRORTYPE_MaxRetriesReceived;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RateLimitedException"/> class
        /// with a default resource based error message set to the language appropriate 
        /// to the culture supplied.
        /// </summary>
        /// <param name="cultureInfo">The culture that determines what language the error messages
        ///     are in.</param>
        public RateLimitedException(CultureInfo cultureInfo)
            : base(Localization.LoadString(cultureInfo, "RATE_LIMITED_ERROR"))
        {
            ErrorType = ERRORTYPE.ERRORTYPE_MaxRetriesReceived;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RateLimitedException"/> class
        /// with a default error message, and an inner exception object that is the cause 
        /// of this exception.
        /// </summary>
        /// <param name="innerException">The exception that is the cause
        ///     of the rate lmited exception.</param> 
        public RateLimitedException(Exception innerException)
            : base(Localization.LoadStringWithThreadCulture("RATE_LIMITED_ERROR"), innerException)
        {
            ErrorType = ERRORTYPE.ERRORTYPE_MaxRetriesReceived;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="RateLimitedException"/> class
        /// with the specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public RateLimitedException(string message)
            : base(message)
        {
            ErrorType = ERRORTYPE.ERRORTYPE_MaxRetriesReceived;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RateLimitedException"/> class
        /// with the specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause
        ///     of the rate limited exception.</param> 
        public RateLimitedException(string message, Exception innerException)
            : base(message, innerException)
        {
            ErrorType = ERRORTYPE.ERRORTYPE_MaxRetriesReceived;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RateLimitedException"/> class
        /// with a default error message, and an inner exception object that is the cause 
        /// of this exception.
        /// </summary>
        /// <param name="cultureInfo">A <see cref="CultureInfo"/> object that
        ///     determines the language of the error message.</param>
        /// <param name="innerException">The exception that is the cause
        ///     of the rate lmited exception and still in the scope of the current 
        ///     function.</param> 
        public RateLimitedException(CultureInfo cultureInfo, Exception innerException)
            : base(Localization.LoadString(cultureInfo, "RATE_LIMITED_ERROR"), innerException)
        {
            ErrorType = ERRORTYPE.ERRORTYPE_MaxRetriesReceived;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RateLimitedException"/> class with 
        /// serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> object that holds the serialized object data about 
        ///		the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> object that 
        ///		contains contextual information on the source or destination.</param>
        /// <exception cref="ArgumentNullException">The 
        ///     <paramref name="info"/> parameter is null.</exception>
        protected RateLimitedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Guard.ArgumentNotNull(info, "info");
            // ErrorType is set again rather than read from the serialized data, since
            // GetObjectData writes nothing extra.
            ErrorType = ERRORTYPE.ERRORTYPE_MaxRetriesReceived;
        }

        /// <summary>
        /// When overridden in a derived class, sets the <see cref="SerializationInfo"/> 
        ///		with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about 
		///		the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the 
		///		<paramref name="info"/> source or destination.</param>
        /// <exception cref="ArgumentNullException">The <paramref name="info"/> parameter is a null reference.</exception>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Guard.ArgumentNotNull(info, "info");
            base.GetObjectData(info, context);
        }
    }
}
