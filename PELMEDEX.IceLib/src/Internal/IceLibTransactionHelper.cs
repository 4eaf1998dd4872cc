using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Gives a transaction made for a web requestor what it carries to the server.
    /// </summary>
    internal class IceLibTransactionHelper
    {
        private readonly Session _Session;

        public IceLibTransactionHelper(Session session)
        {
            _Session = session;
        }

        /// <summary>
        /// Gets an IC authentication token that the server issues to this session (encrypted by the server, which
        /// alone reads it back).
        /// </summary>
        public string EncryptedICAuthToken
        {
            get { return _Session.GetAuthenticationToken().AuthenticationToken; }
        }
    }
}
