namespace PELMEDEX.IceLib.Configuration.ProcessAutomation
{
    /// <summary>
    /// Represents a 'cic_processes' configuration object.
    /// Required Rights: View-LaunchableProcessList
    /// </summary>
    public class ProcessConfiguration : ListConfigurationObject
    {
        private ProcessConfigurationCacheData _CacheData;

        internal ProcessConfiguration(ProcessConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            _CacheData = cacheData;
        }

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            set
            {
                // The lock is taken on the instance being replaced, not on a fixed object, so it
                // does not serialize competing setters.
                lock (_CacheData)
                {
                    // Throws InvalidCastException if given cache data of another type.
                    _CacheData = (ProcessConfigurationCacheData) value;
                }
            }
        }

        /// <summary>
        /// Rights related to the configuration file.
        /// See the help topic "IceLib Required Rights" for more information concerning rights.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// View rights used to query only configuration objects that the connected
            /// session's user has View-LaunchableProcessList privileges.
            /// Use SearchConfigurationObjects to query only objects of this type.
            /// </summary>
            public static RightsQueryFilter<ProcessConfiguration> View { get; private set; }

            /// <summary>
            /// The rights required to launch a process.
            /// </summary>
            public static RightsQueryFilter<ProcessConfiguration> Admin { get; private set; }

            /// <summary>
            /// ManageProcessList rights used to query only configuration objects that the connected
            /// session's user has Manage-ProcessList privileges.
            /// Use SearchConfigurationObjects to query only objects of this type.
            /// </summary>
            public static RightsQueryFilter<ProcessConfiguration> ManageProcessList { get; private set; }

            /// <summary>
            /// LaunchableProcessList rights used to query only configuration objects that the connected
            /// session's user has LaunchableProcessList privileges.
            /// Use SearchConfigurationObjects to query only objects of this type.
            /// </summary>
            public static RightsQueryFilter<ProcessConfiguration> LaunchableProcessList { get; private set; }

            static Rights()
            {
                // Admin is the right needed to launch a process; the other three filters each send
                // their own rights name.
                Admin = new RightsQueryFilter<ProcessConfiguration> { Xml = "AdminIPA" };
                View = new RightsQueryFilter<ProcessConfiguration> { Xml = "ViewProcessList" };
                ManageProcessList = new RightsQueryFilter<ProcessConfiguration> { Xml = "ManageProcessList" };
                LaunchableProcessList = new RightsQueryFilter<ProcessConfiguration> { Xml = "LaunchableProcessList"};
            }
        }

        /// <summary>
        /// Used to identify properties for 'cic_processes' objects.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Gets the display name of the object.
            /// </summary>
            DisplayName,
            /// <summary>
            /// Gets the ID of the object.
            /// </summary>
            Id,
        }
    }
}
