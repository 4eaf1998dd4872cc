using System;

namespace PELMEDEX.ThinBridge
{
	/// <summary>
	/// EncryptionKeyFileException is thrown when Thin infrastructure fails to read the ini encryption key file.
	/// </summary>
	public class EncryptionKeyFileException : BridgeClientException
	{
		/// <summary>
		/// Creates a new <see cref="EncryptionKeyFileException"/>.
		/// </summary>
		public EncryptionKeyFileException(string message, Exception innerException)
			: base(message, innerException) { }
	}
}
