/*
 * Holds the cached data for one monitored mailbox configuration: a fixed table of five mailbox
 * properties plus ParentConfigurationId, the id of the owning record. The parameterless
 * constructor starts a record with a new property table and no parent id.
 * SetParentConfigurationIdForChildObject fills the id in later. The copy constructor, reached
 * through Clone, carries the id over, so clones keep their parent link.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// WorkgroupMonitoredMailboxConfiguration CacheData
	/// </summary>
	internal class WorkgroupMonitoredMailboxConfigurationCacheData : CacheData<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property>
	{
		/// <summary>
		/// The configuration Id of the Workgroup record to which this record belongs
		/// </summary>
		internal string ParentConfigurationId
		{
			// Only SetParentConfigurationIdForChildObject and the copy constructor set this,
			// because the setter is private. It stays null until a parent id is supplied.
			get;
			private set;
		}

        /// <summary>
        /// Hides the base member through static new, so the constructor below gets this mailbox
        /// table rather than the base one. Unlike the voice module, web services parameter and
        /// wrap-up category tables, this one has no DateCreated, DateLastModified, Notes or custom
        /// entries.
        /// </summary>
        internal static new Dictionary<string, ConfigurationPropertyDefinition<WorkgroupMonitoredMailboxConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // All five definitions use PropertyModifyRestrictionType.None, so none is read-only.
            // CanReceiveEncryptedEmail holds a Boolean, MailboxType holds a MonitoredMailboxType,
            // and EmailAddress, InboundFolder and MailboxMoniker hold strings. Each key is also
            // passed as the definition's name and as the property's name, so renaming one key
            // means changing all three strings in its entry.
            return new Dictionary<string, ConfigurationPropertyDefinition<WorkgroupMonitoredMailboxConfiguration.Property>>
                       {
                           {
                               "CanReceiveEncryptedEmail", new ConfigurationPropertyDefinition<WorkgroupMonitoredMailboxConfiguration.Property>(
                                                  WorkgroupMonitoredMailboxConfiguration.Property.CanReceiveEncryptedEmail,
                                                  "CanReceiveEncryptedEmail",
                                                  () => new GeneralConfigurationProperty<WorkgroupMonitoredMailboxConfiguration.Property, Boolean>(
                                                      WorkgroupMonitoredMailboxConfiguration.Property.CanReceiveEncryptedEmail,
                                                      "CanReceiveEncryptedEmail"), PropertyModifyRestrictionType.None)
                               },
                           {
                               "EmailAddress", new ConfigurationPropertyDefinition<WorkgroupMonitoredMailboxConfiguration.Property>(
                                                  WorkgroupMonitoredMailboxConfiguration.Property.EmailAddress,
                                                  "EmailAddress",
                                                  () => new GeneralConfigurationProperty<WorkgroupMonitoredMailboxConfiguration.Property, string>(
                                                      WorkgroupMonitoredMailboxConfiguration.Property.EmailAddress,
                                                      "EmailAddress"), PropertyModifyRestrictionType.None)
                               },
                           {
                               "InboundFolder", new ConfigurationPropertyDefinition<WorkgroupMonitoredMailboxConfiguration.Property>(
                                                  WorkgroupMonitoredMailboxConfiguration.Property.InboundFolder,
                                                  "InboundFolder",
                                                  () => new GeneralConfigurationProperty<WorkgroupMonitoredMailboxConfiguration.Property, string>(
                                                      WorkgroupMonitoredMailboxConfiguration.Property.InboundFolder,
                                                      "InboundFolder"), PropertyModifyRestrictionType.None)
                               },
                           {
                               "MailboxMoniker", new ConfigurationPropertyDefinition<WorkgroupMonitoredMailboxConfiguration.Property>(
                                                  WorkgroupMonitoredMailboxConfiguration.Property.MailboxMoniker,
                                                  "MailboxMoniker",
                                                  () => new GeneralConfigurationProperty<WorkgroupMonitoredMailboxConfiguration.Property, string>(
                                                      WorkgroupMonitoredMailboxConfiguration.Property.MailboxMoniker,
                                                      "MailboxMoniker"), PropertyModifyRestrictionType.None)
                               },
                           {
                               "MailboxType", new ConfigurationPropertyDefinition<WorkgroupMonitoredMailboxConfiguration.Property>(
                                                  WorkgroupMonitoredMailboxConfiguration.Property.MailboxType,
                                                  "MailboxType",
                                                  () => new GeneralConfigurationProperty<WorkgroupMonitoredMailboxConfiguration.Property, MonitoredMailboxType>(
                                                      WorkgroupMonitoredMailboxConfiguration.Property.MailboxType,
                                                      "MailboxType"), PropertyModifyRestrictionType.None)
                               }
                       };
        }

		/// <summary>
		/// A record made here has no parent id until the hook below sets one, so code that reads
		/// ParentConfigurationId first must allow for null.
		/// </summary>
		public WorkgroupMonitoredMailboxConfigurationCacheData() : base(LazyInitializePropertyCollection())
		{
		}

		/// <summary>
		/// This relies on the base copy constructor and then copies ParentConfigurationId.
		/// </summary>
		public WorkgroupMonitoredMailboxConfigurationCacheData(WorkgroupMonitoredMailboxConfigurationCacheData copy) : base(copy)
		{
			// The base copy constructor cannot set ParentConfigurationId, because it is declared
			// only in this class. Without this assignment every clone would carry a null parent
			// id.
			ParentConfigurationId = copy.ParentConfigurationId;
		}

		/// <summary>
		/// Each call creates a distinct WorkgroupMonitoredMailboxConfiguration over this record.
		/// </summary>
		public override WorkgroupMonitoredMailboxConfiguration GetWrapperObject()
		{
			return new WorkgroupMonitoredMailboxConfiguration(this);
		}
		
		/// <summary>
		/// Goes through the copy constructor above, so the result keeps both the copied properties
		/// and ParentConfigurationId. Callers cast the returned object back to this type.
		/// </summary>
		public override object Clone()
		{
			return new WorkgroupMonitoredMailboxConfigurationCacheData(this);
		}

		/// <summary>
		/// Sets the parent configurationId.
		/// </summary>
		/// <param name="parentConfigurationId">The configuration Id of the Workgroup record to which this record belongs.</param>
		internal override void SetParentConfigurationIdForChildObject(string parentConfigurationId)
		{
			// Overrides the base hook. Any earlier id is overwritten, and a null argument is
			// stored as given because no check is made.
			ParentConfigurationId = parentConfigurationId;
		}
	}
}
