namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Implemented by a host that runs a <see cref="Session"/> on behalf of a web requestor, and handed to the
    /// session through <see cref="Session.WebRequestorCallback"/>.
    /// </summary>
    public interface IWebRequestorCallback
    {
        /// <summary>
        /// Gets the web requestor's access token; null or empty while the requestor has none.
        /// </summary>
        string AccessToken { get; }
    }
}
