using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Provides the ability to view and modify properties of a 
    /// <see cref="WorkgroupConfiguration">Workgroup</see>'s MonitoredMailbox.
    /// </summary>
    public class WorkgroupMonitoredMailboxConfiguration : EditableListConfigurationObject<WorkgroupMonitoredMailboxConfiguration.Property>
    {
        /// <summary>
        /// API users can use the constants in these classes to abstract away Right strings
		/// and simplify working with Right properties.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Admin Rights for the WorkgroupMonitoredMailboxConfiguration.
            /// </summary>
            public static RightsQueryFilter<WorkgroupMonitoredMailboxConfiguration> Admin { get; private set; }

            /// <summary>
            /// View Rights for the WorkgroupMonitoredMailboxConfiguration.
            /// </summary>
            public static RightsQueryFilter<WorkgroupMonitoredMailboxConfiguration> View { get; private set; }

            /// <summary>
            /// Rights filters are built once per type; Admin and View map to the right names sent
            /// in queries.
            /// </summary>
            static Rights()
            {
                Admin = new RightsQueryFilter<WorkgroupMonitoredMailboxConfiguration> { Xml = "AdminRight" };
                View = new RightsQueryFilter<WorkgroupMonitoredMailboxConfiguration> { Xml = "ViewRight" };
            }
        }

        #region Internal-only dependencies

        private WorkgroupMonitoredMailboxConfigurationCacheData _CacheData;

        #endregion

        #region Constructors

        /// <summary>
        /// The id and manager come from the cache data, so the cache data must not be null.
        /// </summary>
        internal WorkgroupMonitoredMailboxConfiguration(WorkgroupMonitoredMailboxConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
        }

        #endregion

        internal WorkgroupMonitoredMailboxConfigurationCacheData WorkgroupMonitoredMailboxConfigurationCacheData
        {
            get { return _CacheData; }
        }

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            // The lock is taken on the old cache data object, so readers that lock the same
            // instance see the swap in order; the cast throws for any other cache data type.
            set
            {
                lock (_CacheData)
                {
                    _CacheData = (WorkgroupMonitoredMailboxConfigurationCacheData)value;
                }
            }
        }

        #region Enumerations

        /// <summary>
        /// The WorkgroupMonitoredMailboxConfiguration property values.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Whether the monitored mailbox can receive encrypted email.
            /// </summary>
            CanReceiveEncryptedEmail,
            /// <summary>
            /// The email address portion of a Monitored Mailbox's moniker, which identifies the Email account.
            /// </summary>
            EmailAddress,
            /// <summary>
            /// The Folder that the monitor should take work from.
            /// </summary>
            InboundFolder,
            /// <summary>
            /// A unique identifier for the mailbox to monitor.
            /// </summary>
            MailboxMoniker,
            /// <summary>
            /// Specifies the Mailbox's mailbox type.
            /// </summary>
            MailboxType,
            /// <summary>
            /// Has no public accessor in this class and is not part of IsValid.
            /// </summary>
            DisplayName,
#pragma warning disable 1591
            Id,
#pragma warning restore 1591
        }

        #endregion

        #region Properties

        /// <summary>
        /// Checks to see if the user can receive Encrypted material.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> CanReceiveEncryptedEmail
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.CanReceiveEncryptedEmail); }
        }

        /// <summary>
        /// Represents the email address portion of a Monitored Mailbox's moniker, which identifies the Email account.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> EmailAddress
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.EmailAddress); }
        }

        /// <summary>
        /// Specifies the folder where the monitor should take work from.  This value is the complete path to the folder.  If this value is empty, then the monitor will take work from the Inbox folder.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> InboundFolder
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.InboundFolder); }
        }

        /// <summary>
        /// Uniquely identifies the Mailbox to monitor.  The moniker includes the EmailAddress and the optional InboundFolder.
        /// 
        /// This value can be used with PELMEDEX iServer to get more information and monitor the Mailbox.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> MailboxMoniker
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.MailboxMoniker); }
        }

        /// <summary>
        /// Specifies the Mailbox's MailboxType.
        /// </summary>
        public GeneralConfigurationProperty<Property, MonitoredMailboxType> MailboxType
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, MonitoredMailboxType>>(Property.MailboxType); }
        }

        /// <summary>
        /// A list of all of the <see cref="Property">Properties</see> that have changed values since the object was last saved or refreshed.
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged
        {
            get { return _CacheData.PropertiesChanged.AsReadOnly(); }
        }
        #endregion

        #region Validate method

        /// <summary>
        /// Determines if the values in the object are valid according to the metadata.
        /// </summary>
        /// <param name="validationIssue">An instance of the internal Validator class that describes the validation issue.</param>
        /// <returns><b>true</b> if the object is valid; otherwise, <b>false</b>.</returns>
        internal override bool IsValid(out Validators.Validator validationIssue)
        {
            // Short-circuits at the first failing check, so validationIssue describes only the
            // first invalid property.
            if (base.IsValid(out validationIssue) &&
                CanReceiveEncryptedEmail.IsValidImpl(out validationIssue) &&
                EmailAddress.IsValidImpl(out validationIssue) &&
                InboundFolder.IsValidImpl(out validationIssue) &&
                MailboxMoniker.IsValidImpl(out validationIssue) &&
                MailboxType.IsValidImpl(out validationIssue))
                return true;

            return false;
        }

        #endregion

        /// <summary>
        /// Not supported for a monitored mailbox; always throws a <see cref="NotSupportedException"/>.
        /// </summary>
        public override void Commit()
        {
            // Monitored mailboxes are saved through their parent workgroup, so committing one
            // alone always throws.
            throw new NotSupportedException(Localization.LoadString(CacheData.ConfigurationManager.Session, "SUB_ENTRY_COMMIT_NOT_SUPPORTED"));
        }
    }
}
