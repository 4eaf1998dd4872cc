namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// The kind of a custom message; the value travels on the wire.
    /// </summary>
    public enum CustomMessageType
    {
        /// <summary>Not a known kind.</summary>
        None = 0,
        /// <summary>A notification from the server.</summary>
        ServerNotification = 1,
        /// <summary>A request from an application.</summary>
        ApplicationRequest = 2,
        /// <summary>A response to an application.</summary>
        ApplicationResponse = 4
    }
}
