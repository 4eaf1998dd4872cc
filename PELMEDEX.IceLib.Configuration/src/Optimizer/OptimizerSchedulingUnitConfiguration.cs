namespace PELMEDEX.IceLib.Configuration.Optimizer
{
    /// <summary>
    /// Represents a 'cic_scheduling-unit' configuration object.
    /// Required Rights: View-ModifyOptimizerAll
    /// </summary>
    public class OptimizerSchedulingUnitConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// Replaced wholesale by the CacheData setter; the object's Id is fixed from the cache data
        /// given at construction.
        /// </summary>
        private OptimizerSchedulingUnitConfigurationCacheData _CacheData;

        /// <summary>
        /// The Id is read from the cache data before the body runs, so a null cacheData fails in
        /// the base call.
        /// </summary>
        internal OptimizerSchedulingUnitConfiguration(OptimizerSchedulingUnitConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            _CacheData = cacheData;
        }

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            set
            {
                // The lock is taken on the instance being replaced, so two setters racing may each
                // lock a different object.
                lock (_CacheData)
                {
                    // The cast throws InvalidCastException if given cache data of another type.
                    _CacheData = (OptimizerSchedulingUnitConfigurationCacheData) value;
                }
            }
        }

        /// <summary>
        /// Rights related to the configuration object.
        /// See the help topic "IceLib Required Rights" for more information concerning rights.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// View rights used to query only configuration objects that the connected
            /// session's user has View-ModifyOptimizerAll privileges.
            /// Use SearchConfigurationObjects to query only objects of this type.
            /// </summary>
            public static RightsQueryFilter<OptimizerSchedulingUnitConfiguration> View { get; private set; }

            /// <summary>
            /// Admin rights used to query only configuration objects for which the connected
            /// session's user has admin privileges.  Use SearchConfigurationObjects to query
            /// only objects of this type.
            /// </summary>
            public static RightsQueryFilter<OptimizerSchedulingUnitConfiguration> Admin { get; private set; }

            /// <summary>
            /// ViewModifyOptimizerAll rights used to query only configuration objects that the connected
            /// session's user has Admin privileges.
            /// Use SearchConfigurationObjects to query only objects of this type.
            /// </summary>
            public static RightsQueryFilter<OptimizerSchedulingUnitConfiguration> ViewModifyOptimizerAll { get; private set; }

            /// <summary>
            /// Each filter carries only the rights name sent to the server; View and
            /// ViewModifyOptimizerAll send different names.
            /// </summary>
            static Rights()
            {
                View = new RightsQueryFilter<OptimizerSchedulingUnitConfiguration> { Xml = "ViewSchedulingUnitList" };
                Admin = new RightsQueryFilter<OptimizerSchedulingUnitConfiguration> { Xml = "AdminRight" };
                ViewModifyOptimizerAll = new RightsQueryFilter<OptimizerSchedulingUnitConfiguration> { Xml = "View-ModifyOptimizerAll" };
            }
        }

        /// <summary>
        /// Used to identify properties for 'cic_scheduling-unit' objects.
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
