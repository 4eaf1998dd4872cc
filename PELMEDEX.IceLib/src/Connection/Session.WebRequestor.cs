namespace PELMEDEX.IceLib.Connection
{
    public partial class Session
    {
        /// <summary>
        /// Gets or sets the web requestor that this session acts for; null when it acts for its own user.
        /// Transactions made while the requestor has an access token carry the session's IC authentication token.
        /// </summary>
        public IWebRequestorCallback WebRequestorCallback { get; set; }
    }
}
