/*
 * Identifies a cached token by host endpoint, auth provider context and user name. It implements
 * value equality so that separately built, equal contexts hit the same dictionary entry. Endpoint
 * and provider context are required, and a null user name becomes empty.
 */
namespace PELMEDEX.IceLib.Connection.Internal
{
    internal class SecurityTokenContext
    {
        public SecurityTokenContext(HostEndpoint endpoint, AuthProviderContext providerContext, string userName)
        {
            Guard.ArgumentNotNull(endpoint, "endpoint");
            Guard.ArgumentNotNull(providerContext, "providerContext");

            Endpoint = endpoint;
            ProviderContext = providerContext;
            UserName = userName ?? string.Empty;
        }

        public HostEndpoint Endpoint { get; private set; }
        public AuthProviderContext ProviderContext { get; private set; }
        public string UserName { get; private set; }

        /// <summary>
        /// Requires an exact type match, so an instance of a derived type never equals an instance
        /// of this type.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (GetType() != obj.GetType())
            {
                return false;
            }
            return Equals((SecurityTokenContext) obj);
        }

        private bool Equals(SecurityTokenContext other)
        {
            // The user name is compared ordinally and case-sensitively, unlike the ids in the
            // location types. Endpoint and provider context rely on their own Equals.
            return Equals(Endpoint, other.Endpoint) && Equals(ProviderContext, other.ProviderContext) && string.Equals(UserName, other.UserName);
        }

        public override int GetHashCode()
        {
            // Combines the three member hashes by multiplying by 397 and XOR-ing, unchecked so
            // overflow wraps instead of throwing. It uses the same members as Equals, so equal
            // keys hash alike.
            unchecked
            {
                var hashCode = Endpoint != null ? Endpoint.GetHashCode() : 0;
                hashCode = (hashCode*397) ^ (ProviderContext != null ? ProviderContext.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (UserName != null ? UserName.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
