using System;
using PELMEDEX.IceLib.Configuration.DataTypes;


namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// This class is used to access Configuration Manager's License Allocation data.
    /// </summary>
    /// <example>
    /// <code title="Example 1">
    /// LicenseAllocationConfigurationList licenseAllocationConfigurationList = new LicenseAllocationConfigurationList(configurationManager);
    /// licenseAllocationConfigurationList.SetLicenseAppliesToForQuery(LicenseAppliesToType.Stations);
    /// licenseAllocationConfigurationList.StartCaching();
    /// foreach(LicenseAllocationConfiguration licenseAllocationConfiguration in licenseAllocationConfigurationList)
    /// {
    ///     Console.WriteLine("License Allocation: " + licenseAllocationConfiguration.DisplayName);
    /// }
    /// </code>
    /// </example>
    /// <remarks>
    /// All changes are not automatically propagated to the server. Commit changes using the Commit method. 
    /// To eliminate network traffic, batch commits using the CommitMultiple method of the ConfigurationManager class.
    /// </remarks>
    /// <threadsafety static="true" instance="true" />    
    public class LicenseAllocationConfiguration : ListConfigurationObject
    {

        #region Constructor

        /// <summary>
        /// LicenseAllocationConfiguration constructor
        /// </summary>
        /// <param name="cacheData">Configuration data used to create the object</param>
        internal LicenseAllocationConfiguration(LicenseAllocationConfigurationCacheData cacheData) : base(cacheData.Id)
        {
            // The cache data is stored, not copied, so property reads always reflect whatever
            // cache object is currently assigned.
            _CacheData = cacheData;
        }

        #endregion

        private LicenseAllocationConfigurationCacheData _CacheData;

        #region Overrides of ConfigurationObject

        /// <summary>
        /// Gets or sets the cache data.
        /// </summary>
        /// <threadsafety static="true" instance="true" />
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // The lock is taken on the old cache object, so a concurrent setter that already
                // swapped it locks a different object; the getter never locks.
                lock (_CacheData)
                {
					// The cast throws InvalidCastException if a cache data object of another type
					// is assigned.
					_CacheData = (LicenseAllocationConfigurationCacheData)value;
                }
            }
        }

        #endregion
       
        
        #region Integer Properties

        /// <summary>
        /// Gets the maximum number of licenses allowed for the selected type (use FileGenerator object).
        /// </summary>
        public GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, Int32> TotalCount
        {
            get
            {
                // Each count is read from the cache data on every access; the property object is
                // looked up by its enum key rather than held in a field.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Int32>>(Property.TotalCount);
            }
        }

        /// <summary>
        /// Gets the total number of licenses assignable by users and stations (Assignable Configured Count + Concurrent Configured Count).
        /// </summary>
        public GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, Int32> TotalAppliedCount
        {
            get
            {
                // Per the summary, this is the sum of the assignable and concurrent configured
                // counts, e.g. 10 assignable plus 5 concurrent gives 15.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Int32>>(Property.TotalAppliedCount);
            }
        }

        /// <summary>
        /// Gets the total number of Interaction Administrator user licenses allocated (always zero).
        /// </summary>
        public GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, Int32> AppliedUserCount
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Int32>>(Property.AppliedUserCount);
            }
        }

        /// <summary>
        /// Gets the total number of Interaction Station licenses allocated (always zero).
        /// </summary>
        public GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, Int32> AppliedStationCount
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Int32>>(Property.AppliedStationCount);
            }
        }

        /// <summary>
        /// Gets the total number of licenses that can be assigned to users (Assignable Allowed Count - Assignable Configured Count).
        /// </summary>
        public GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, Int32> AssignableAllowedCount
        {
            get
            {
                // Per the summary, this is remaining capacity, e.g. 20 allowed minus 12 configured
                // leaves 8.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Int32>>(Property.AssignableAllowedCount);
            }
        }

        /// <summary>
        /// Gets the total number of licenses that are currently assigned to users. All assignable licenses that are allocated to a station configured for concurrent use are not counted (zero).
        /// </summary>
        public GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, Int32> AssignableConfiguredCount
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Int32>>(Property.AssignableConfiguredCount);
            }
        }

        /// <summary>
        /// Gets the total number of licenses that can be assigned to stations or users configured for concurrent use (Concurrent Allowed Count - Concurrent Configured Count).
        /// </summary>
        public GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, Int32> ConcurrentAllowedCount
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Int32>>(Property.ConcurrentAllowedCount);
            }
        }

        /// <summary>
        /// Gets the total number of licenses allocated to stations configured for concurrent use.
        /// </summary>
        /// <returns>An integer representing the total number of licenses allocated to stations configured for concurrent use.</returns>
        public GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, Int32> ConcurrentConfiguredCount
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Int32>>(Property.ConcurrentConfiguredCount);
            }
        }

        /// <summary>
        /// Gets the total number of licenses that are currently logged in (total of the Total Applied Count values for all connections). This is not a configuration setting.
        /// </summary>
        public GeneralConfigurationProperty<LicenseAllocationConfiguration.Property, Int32> ConcurrentInUseCount
        {
            get
            {
                // This value reflects live logins rather than configuration, so it can change
                // without any commit.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Int32>>(Property.ConcurrentInUseCount);
            }
        }

        #endregion

        /// <summary>
        /// Definition of all the properties available in this object.
        /// </summary>
        public enum Property
        {
            TotalCount,
            TotalAppliedCount,
            AppliedUserCount,
            AppliedStationCount,
            AssignableAllowedCount,
            AssignableConfiguredCount,
            ConcurrentAllowedCount,
            ConcurrentConfiguredCount,
            ConcurrentInUseCount,
            /// <summary>
            /// DisplayName and Id follow the count members, so reordering the members above changes
            /// their underlying numeric values.
            /// </summary>
            DisplayName,
            Id
        }

        /// <summary>
        /// Rights that can be applied to services in the Configuration Manager.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Rights required to perform administrative functions. 
            /// </summary>
            public static RightsQueryFilter<LicenseAllocationConfiguration> Admin { get; private set; }

            /// <summary>
            /// Rights required to view items. 
            /// </summary>
            public static RightsQueryFilter<LicenseAllocationConfiguration> View { get; private set; }


            /// <summary>
            /// The filters are created once per type, on first access to any member of Rights.
            /// </summary>
            static Rights()
            {
                // The Xml string names the right on the server and must match it exactly.
                Admin = new RightsQueryFilter<LicenseAllocationConfiguration> { Xml = "AdminRightLicenseAllocation" };
                // View uses the generic right name shared with other configuration types, unlike
                // the type-specific Admin right.
                View = new RightsQueryFilter<LicenseAllocationConfiguration> { Xml = "ViewRight" };
            }
        }
    }
}
