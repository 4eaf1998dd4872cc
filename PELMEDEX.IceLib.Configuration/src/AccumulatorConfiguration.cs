using System.Collections.ObjectModel;
using System.Xml;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Reporting;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes accumulator data configuration.
    /// </summary>
    public class AccumulatorConfiguration :
        ListConfigurationObject
    {
        /// <summary>
        /// Replaced whole by the CacheData setter; the reference is swapped, never mutated in place
        /// here.
        /// </summary>
        AccumulatorConfigurationCacheData _CacheData;
        readonly StandardProperties <AccumulatorConfiguration, Property> _StandardProperties;

        /// <summary>
        /// The base receives only the id, so cacheData must be non-null or this line throws before
        /// any field is set.
        /// </summary>
        internal AccumulatorConfiguration(AccumulatorConfigurationCacheData cacheData) : base(cacheData.Id)
        {
            _CacheData = cacheData;
            // Built once per object and handed this, so it reads through whatever cache data is
            // current rather than a snapshot.
            _StandardProperties = new StandardProperties <AccumulatorConfiguration, Property>(this);
        }

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            // The lock is taken on the old cache data object, so a caller locking the new one is
            // not excluded; the cast throws InvalidCastException for any other cache data type.
            set { lock (_CacheData) { _CacheData = (AccumulatorConfigurationCacheData)value; } }
        }

        /// <summary>
        /// Gets the standard properties for the configuration.
        /// </summary>
        public StandardProperties <AccumulatorConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        /// <summary>
        /// Configuration properties for accumulator data.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// System internal name of the configuration object.
            /// </summary>
            DisplayName,

            /// <summary>
            /// ID of the object.
            /// </summary>
            Id,
            
            /// <summary>
            /// First creation of the object.
            /// </summary>
            StandardProperties_DateCreated = 3000,

            /// <summary>
            /// Time of the last modification.
            /// </summary>
            StandardProperties_DateLastModified = 3001,

            /// <summary>
            /// User's notes.
            /// </summary>
            StandardProperties_Notes = 3002,

            /// <summary>
            /// User's custom attributes.
            /// </summary>
            StandardProperties_CustomAttributes = 3003,
        }

        /// <summary>
        /// Collection of configuration access rights.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Gets the rights object for the Accumulator configuration.
            /// </summary>
            public static RightsQueryFilter<AccumulatorConfiguration> Admin { get; private set; }

            /// <summary>
            /// Gets the rights object for the Accumulator configuration.
            /// </summary>
            public static RightsQueryFilter<AccumulatorConfiguration> View { get; private set; }
            
            static Rights()
            {
                // The admin filter names an accumulator-specific right while View uses the shared
                // generic one; both are built once when Rights is first touched.
                Admin = new RightsQueryFilter<AccumulatorConfiguration> { Xml = "AdminRightAccumulatorList"};
                View = new RightsQueryFilter<AccumulatorConfiguration> { Xml = "ViewRight" };
            } // static Rights
        } // class Rights
    } // class AccumulatorConfiguration
} // namespace PELMEDEX.IceLib.Configuration
