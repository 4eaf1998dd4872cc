/*
 * Holds an IMAP server's name and whether it supports proxy authentication. Both values are fixed
 * when the object is built, and only code inside this assembly can build one.
 */
namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
    public class ImapServerDefinition
    {
        #region Private fields

        private readonly string _ServerName;
        private readonly bool _SupportsProxyAuthentication;

        #endregion

        public string ServerName
        {
            get { return _ServerName; }
        }

        public bool SupportsProxyAuthentication
        {
            get { return _SupportsProxyAuthentication; }
        }

        #region Constructors

        internal ImapServerDefinition(string serverName, bool supportsProxyAuthentication)
        {
            // The name is checked before anything is stored, so an argument the guard rejects
            // leaves no object behind.
            Guard.ArgumentNotNullOrEmptyString(serverName, "serverName");

            _ServerName = serverName;
            _SupportsProxyAuthentication = supportsProxyAuthentication;
        }

        #endregion
    }
}
