namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// The values of <see cref="IceLibConnectionException.ConnectionErrorType"/>.
    /// </summary>
    public static class ConnectionErrorTypeCode
    {
        /// <summary>The credentials could not be set up or were refused.</summary>
        public const int AuthenticationSetupError = 6;
    }
}
