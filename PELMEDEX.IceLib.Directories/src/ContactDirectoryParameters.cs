
namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Internal class that encapsulates the parameters required to obtain ContactDirectory instances from the ContactDirectoryManager.
    /// </summary>
    internal class ContactDirectoryParameters
    {
        /// <summary>
        /// Gets the logged in user.
        /// </summary>
        internal string User { get; private set; }

        /// <summary>
        /// Gets the ic server name.
        /// </summary>
        internal string Server { get; private set; }

        /// <summary>
        /// Gets the directory id. Common ids are "user" and "CustomerInteractionIL3Shared#OrganizationDirectory".
        /// </summary>
        /// <value>
        /// The directory id.
        /// </value>
        internal string DirectoryId { get; private set; }

        /// <summary>
        /// Gets whether or not we are using the directories cache.
        /// </summary>
        internal bool CachingEnabled { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="cachingEnabled">Directory caching flag.</param>
        /// <param name="metadataId">The metadata id.</param>
        internal ContactDirectoryParameters(PELMEDEX.IceLib.Connection.Session session, bool cachingEnabled, string metadataId)
        {
            // Copies only the user id and server name from the session, so later changes to the
            // session are not seen by this instance.
            this.User = session.UserId;
            this.Server = session.ICServer;
            // The metadata id is stored as the directory id; the two names refer to the same
            // value.
            this.DirectoryId = metadataId;
            this.CachingEnabled = cachingEnabled;
        }

        /// <summary>
        /// Constructor for the class.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="server">The server.</param>
        /// <param name="metadataId">The metadataid.</param>
        /// <param name="cachingEnabled">if set to <c>true</c> [caching enabled].</param>
        internal ContactDirectoryParameters(string user, string server, string metadataId, bool cachingEnabled)
        {
            // No argument is checked here, so any of the three strings may be null and ToString
            // will print an empty part for it.
            this.User = user;
            this.Server = server;
            this.DirectoryId = metadataId;
            this.CachingEnabled = cachingEnabled;
        }

        /// <summary>
        /// Returns a string that represents the current class.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The order Server, DirectoryId, User is fixed; anything that parses or compares this
            // string depends on it.
            return string.Format("Server={0};DirectoryId={1};User={2}", this.Server, this.DirectoryId, this.User);
        }
    }
}
