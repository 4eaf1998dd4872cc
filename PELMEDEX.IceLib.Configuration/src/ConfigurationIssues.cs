using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// A problem the server reports with a configuration request as a whole (not with one
    /// property), such as missing rights.
    /// </summary>
    internal class ConfigurationGeneralIssue
    {
        private readonly ConfigurationGeneralIssueType _IssueType;

        internal ConfigurationGeneralIssue(ConfigurationGeneralIssueType issueType)
        {
            _IssueType = issueType;
        }

        public ConfigurationGeneralIssueType IssueType
        {
            get { return _IssueType; }
        }
    }

    /// <summary>
    /// A license that a configuration change would take beyond what is available.
    /// </summary>
    public class ConfigurationLicenseIssue
    {
        private readonly ConfigurationLicenseIssueType _IssueType;
        private readonly ConfigurationId _License;

        internal ConfigurationLicenseIssue(ConfigurationLicenseIssueType issueType, ConfigurationId license)
        {
            _IssueType = issueType;
            _License = license;
        }

        /// <summary>
        /// Gets what is wrong with the license.
        /// </summary>
        public ConfigurationLicenseIssueType IssueType
        {
            get { return _IssueType; }
        }

        /// <summary>
        /// Gets the license concerned.
        /// </summary>
        public ConfigurationId License
        {
            get { return _License; }
        }
    }

    /// <summary>
    /// Thrown when a configuration change cannot be made for lack of licenses.
    /// </summary>
    [Serializable]
    public class ConfigurationLicenseException : IceLibException
    {
        private readonly List<ConfigurationLicenseIssue> _LicenseIssues = new List<ConfigurationLicenseIssue>();

        public ConfigurationLicenseException(CultureInfo cultureInfo, IEnumerable<ConfigurationLicenseIssue> licenseIssues)
            : base(Localization.LoadString(cultureInfo, "CONFIGURATION_LICENSE_DEFAULT_ERROR"))
        {
            if (licenseIssues != null)
            {
                _LicenseIssues.AddRange(licenseIssues);
            }
        }

        protected ConfigurationLicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Guard.ArgumentNotNull(info, "info");
            _LicenseIssues = (List<ConfigurationLicenseIssue>)info.GetValue("licenseIssues", typeof(List<ConfigurationLicenseIssue>));
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Guard.ArgumentNotNull(info, "info");
            info.AddValue("licenseIssues", _LicenseIssues);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Gets the licenses that stopped the change.
        /// </summary>
        public ReadOnlyCollection<ConfigurationLicenseIssue> LicenseIssues
        {
            get { return _LicenseIssues.AsReadOnly(); }
        }
    }

    /// <summary>
    /// Thrown when a configuration object cannot be deleted, because it no longer exists or is
    /// permanent.
    /// </summary>
    [Serializable]
    public class ConfigurationDeleteException : IceLibException
    {
        public ConfigurationDeleteException(string message)
            : base(message)
        {
        }

        protected ConfigurationDeleteException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
