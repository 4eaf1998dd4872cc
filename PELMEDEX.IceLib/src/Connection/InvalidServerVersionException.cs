using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace PELMEDEX.IceLib.Connection
{
	/// <summary>
	/// Exception that indicates the server version does not support passing
	/// in all selected session parameters.
	/// </summary>
	[Serializable]
	public class InvalidServerVersionException : IceLibException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidServerVersionException"/> class.
		/// </summary>
		public InvalidServerVersionException()
			: base(Localization.LoadStringWithThreadCulture("INVALID_SERVER_VERSION"))
		{
		}

        /// <summary>
        /// Initializes a new instance of the InvalidServerVersionException class.
        /// </summary>
        /// <param name="cultureInfo">Culture info to use for the message</param>
        public InvalidServerVersionException(CultureInfo cultureInfo) 
            : base(Localization.LoadString(cultureInfo, "INVALID_SERVER_VERSION"))
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidServerVersionException"/> class.
		/// </summary>
		/// <param name="innerException">The inner exception.</param>
		public InvalidServerVersionException(Exception innerException)
			: base(Localization.LoadStringWithThreadCulture("INVALID_SERVER_VERSION"), innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidServerVersionException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		public InvalidServerVersionException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidServerVersionException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		public InvalidServerVersionException(string message, Exception innerException)
			: base(message, innerException)
		{			
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidServerVersionException"/> class.
        /// </summary>
        /// <param name="cultureInfo">Culture info to use for the message</param>
        /// <param name="innerException">The inner exception.</param>
        public InvalidServerVersionException(CultureInfo cultureInfo, Exception innerException)
            : base(Localization.LoadString(cultureInfo, "INVALID_SERVER_VERSION"), innerException)
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidServerVersionException"/> class.
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
		/// <exception cref="T:PELMEDEX.IceLib.ArgumentNullException"><paramref name="info"/> is null.</exception>        
		protected InvalidServerVersionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The base constructor runs first and reads from info before this check, so a null
			// info fails there and this guard only documents the rule.
			Guard.ArgumentNotNull(info, "info");
		}

		/// <summary>
		/// Get the serialization data.
		/// </summary>
		/// <param name="info"><see cref="SerializationInfo"/> used to hold data.</param>
		/// <param name="context">A <see cref="StreamingContext"/> that contains contextual information.</param>
		/// <exception cref="T:PELMEDEX.IceLib.ArgumentNullException"><paramref name="info"/> is null.</exception>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Checked before delegating so a null info is reported under this parameter name
			// rather than from inside the base call.
			Guard.ArgumentNotNull(info, "info");

			// This type adds no fields, so the base data is all there is to serialize; a field
			// added later must be written here and read back in the protected constructor.
			base.GetObjectData(info, context);
		}
    }
}
