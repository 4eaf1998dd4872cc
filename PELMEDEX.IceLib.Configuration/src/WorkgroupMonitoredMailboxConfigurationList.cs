namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    ///	Provides the ability to view, but not add, update, or remove 
	///	<see cref="WorkgroupConfiguration">Workgroup</see>'s MonitoredMailbox objects.
    /// </summary>
    internal class WorkgroupMonitoredMailboxConfigurationList : EditableConfigurationList<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property>
    {
        /// <summary>
        /// Constructor for WorkgroupMonitoredMailboxConfigurationList
        /// </summary>
		public WorkgroupMonitoredMailboxConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Creates an unsaved monitored mailbox through the base class.
        /// </summary>
        internal override WorkgroupMonitoredMailboxConfiguration CreateObjectImpl()
        {
            return Create<WorkgroupMonitoredMailboxConfigurationCacheData>();
        }
    }
}
