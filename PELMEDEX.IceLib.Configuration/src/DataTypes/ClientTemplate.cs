using System;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Represents a client template defined in config service.
    /// </summary>
    public class ClientTemplate : IDeepCloneable
    {
        /// <summary>
        /// Gets the ConfigurationId for this ClientTemplate.
        /// </summary>
        public ConfigurationId ConfigurationId { get; private set; }

        /// <summary>
        /// Gets the ApplicationId for this ClientTemplate.
        /// </summary>
        public string ApplicationId { get; private set; }

        /// <summary>
        /// Gets the publish date for this ClientTemplate.
        /// </summary>
        public DateTime DatePublished { get; private set; }

        /// <summary>
        /// Internal only; no arguments are checked, so the id and application id may be null.
        /// </summary>
        internal ClientTemplate(ConfigurationId configurationId, string applicationId, DateTime datePublished)
        {
            ConfigurationId = configurationId;
            ApplicationId = applicationId;
            DatePublished = datePublished;
        }

        private ClientTemplate(ClientTemplate copy)
        {
            // Rebuilds the id with or without a display name to match how the original was
            // defined; a null ConfigurationId here throws even though Equals allows null.
            ConfigurationId = copy.ConfigurationId.IsDisplayNameDefined ? new ConfigurationId(copy.ConfigurationId.Id, copy.ConfigurationId.DisplayName) : new ConfigurationId(copy.ConfigurationId.Id);
            ApplicationId = copy.ApplicationId;
            DatePublished = copy.DatePublished;
        }

        /// <summary>
        /// Overridden for diagnostics purposes.
        /// </summary>
        /// <returns>A string representation of this ClientTemplate.</returns>
        public override string ToString()
        {
            return string.Format("ConfigurationId: '{0}'; ApplicationId: '{1}'; Published: '{2}'",
                ConfigurationId.Id, ApplicationId, DatePublished);
        }

        /// <summary>
        /// Function to check if this and the given objects are equal.
        /// </summary>
        /// <param name="obj">The object to compare against.</param>
        /// <returns>True if they are the same, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var candidate = obj as ClientTemplate;
            if (candidate == null)
            {
                return false;
            }

            // Exactly one side having a null id means unequal; both null falls through to compare
            // the other fields.
            if ((ConfigurationId == null && candidate.ConfigurationId != null) ||
                (ConfigurationId != null && candidate.ConfigurationId == null))
            {
                return false;
            }

            if (ConfigurationId == null ||
                ConfigurationId.Equals(candidate.ConfigurationId))
            {
                // CompareOrdinal treats two null application ids as equal.
                if (string.CompareOrdinal(ApplicationId, candidate.ApplicationId) == 0)
                {
                    return DatePublished.Equals(candidate.DatePublished);
                }
            }

            return false;
        }

        /// <summary>
        /// Function to get the hash code for this object.
        /// </summary>
        /// <returns>The hashcode.</returns>
        public override int GetHashCode()
        {
            // Null or empty application ids add nothing, so "" and null give the same hash, which
            // is consistent because they are unequal anyway.
            var hashCode = DatePublished.GetHashCode();

            if (!string.IsNullOrEmpty(ApplicationId))
            {
                hashCode ^= ApplicationId.GetHashCode();
            }

            if (ConfigurationId != null)
            {
                hashCode ^= ConfigurationId.GetHashCode();
            }

            return hashCode;
        }

        /// <summary>
        /// Function for internal use.
        /// </summary>
        /// <returns>A new object copied from this one.</returns>
        public object Clone()
        {
            return new ClientTemplate(this);
        }
    }
}
