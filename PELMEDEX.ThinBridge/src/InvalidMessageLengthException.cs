namespace PELMEDEX.ThinBridge
{
	/// <summary>
	/// InvalidMessageLengthException is thrown when an invalid length is recieved.
	/// </summary>
	public class InvalidMessageLengthException : BridgeClientException
	{
		/// <summary>
		/// Creates a new <see cref="InvalidMessageLengthException"/>.
		/// </summary>
		public InvalidMessageLengthException(int expectedMaxSize, int reportedSize)
			: base(string.Format("The received message must be between 0 and {0} bytes in length, however a size of {1} was reported", expectedMaxSize, reportedSize))
		{}
	}
}
