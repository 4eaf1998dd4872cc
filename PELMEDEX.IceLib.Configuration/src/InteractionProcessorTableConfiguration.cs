using System;
using System.Linq;
using System.Xml;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Reporting;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a Interaction Processor Table
    /// IceLib will be provided a <see cref="PELMEDEX.IceLib.Internal.Session"/> by <see cref="PELMEDEX.IceLib.Configuration.ConfigurationManager"/> during the constructor.
    /// Access to the <see cref="PELMEDEX.IceLib.Configuration.ConfigurationManager"/> or <see cref="PELMEDEX.IceLib.Configuration.ConfigurationManager.Session"/> can be done by accessing the public properties of this class.
    /// </summary>
    public class InteractionProcessorTableConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// Replaced wholesale by the CacheData setter; every property getter reads through
        /// whichever instance this field holds at the time of the call.
        /// </summary>
        private InteractionProcessorTableConfigurationCacheData _CacheData;

        #region Constructor(s)
        /// <summary>
        /// The identity passed to the base class is taken from the cache data once, so a later
        /// CacheData swap does not change the object's Id.
        /// </summary>
        internal InteractionProcessorTableConfiguration(InteractionProcessorTableConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            _CacheData = cacheData;
        }
        #endregion

        #region Helper Methods & Properties

        #region CacheData
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }

            set
            {
                // The lock is taken on the instance being replaced, so two setters that run after
                // a swap may lock different objects; readers take no lock at all.
                lock (_CacheData)
                {
                    // The cast throws InvalidCastException if cache data of another configuration
                    // type is assigned, and the field is left unchanged.
                    _CacheData = (InteractionProcessorTableConfigurationCacheData)value;
                }
            }
        }
        #endregion

        #endregion
        #region Properties

        #region AccessControlGroupAssignment
        /// <summary>
        /// AccessControlGroupAssignment
        /// </summary>
        public GeneralConfigurationProperty<InteractionProcessorTableConfiguration.Property, ConfigurationId> AccessControlGroupAssignment
        {
            // Reads the current cache snapshot on every call, so a caller holding the returned
            // property may keep a value from before a CacheData swap.
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<InteractionProcessorTableConfiguration.Property, ConfigurationId>>(Property.AccessControlGroupAssignment); }
        }
        #endregion


        #endregion
        #region Rights

        /// <summary>
        /// This class contains all rights used to filter the contents of a query.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Admin rights are required to get, set, add and delete Interaction Processor Table objects.
            /// </summary>
            public static RightsQueryFilter<InteractionProcessorTableConfiguration> Admin { get; private set; }

            /// <summary>
            /// View rights only allow getting the items from the current configuration.
            /// </summary>
            public static RightsQueryFilter<InteractionProcessorTableConfiguration> View { get; private set; }


            /// <summary>
            /// Runs once per process before first use of Admin or View; the Xml strings name the
            /// server rights these filters request.
            /// </summary>
            static Rights()
            {
                Admin = new RightsQueryFilter<InteractionProcessorTableConfiguration>()
                {
                    Xml = "AdminRightTablesList"
                };

                View = new RightsQueryFilter<InteractionProcessorTableConfiguration>()
                {
                    Xml = "ViewRight"
                };
            }
        }
        #endregion

        #region Property Enum
        /// <summary>
        /// This enum contains those properties which can have their Value retrieved/set from the <see cref="PELMEDEX.IceLib.Configuration.DataFilter.ConfigurationProperty<T>" />.
        /// More properties are available in <see cref="PELMEDEX.IceLib.Configuration.ConfigurationObject"/>
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// The Default Properties below follow this member and take the next implicit values,
            /// so inserting a member here renumbers DisplayName and Id.
            /// </summary>
            AccessControlGroupAssignment,

            #region Default Properties
            /// <summary>
            /// Abstraction of the property DisplayName from the base class <see cref="PELMEDEX.IceLib.Configuration.ListConfigurationObject"/>
            /// </summary>
            DisplayName,
            /// <summary>
            /// Abstraction of the property Id from the base class <see cref="PELMEDEX.IceLib.Configuration.ListConfigurationObject"/>
            /// </summary>
            Id,
            #endregion
        }
        #endregion
    }
}
