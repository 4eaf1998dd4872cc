namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// The values of <see cref="IceLibException.ErrorType"/>.
    /// </summary>
    public enum ErrorType
    {
        /// <summary>A general error.</summary>
        General = 0,
        /// <summary>A connection error.</summary>
        Connection = 1,
        /// <summary>A message could not be sent.</summary>
        sendMessageFailed = 2,
        /// <summary>The request may be tried again.</summary>
        Retryable = 3
    }
}
