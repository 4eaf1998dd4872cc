using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Contains properties of a Voice configuration.
    /// </summary>
    public class VoiceModuleConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// Not readonly, because the CacheData setter replaces it with a newer snapshot.
        /// </summary>
        private VoiceModuleConfigurationCacheData _CacheData;
        private readonly StandardProperties<VoiceModuleConfiguration, Property> _StandardProperties;

        internal VoiceModuleConfiguration(VoiceModuleConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            // Base is given cacheData.Id, so cacheData must not be null or the constructor throws
            // before this line runs.
            _CacheData = cacheData;
            _StandardProperties =
                new StandardProperties<VoiceModuleConfiguration, Property>(this);
        }

        /// <summary>
        /// Gets or sets the cache data.
        /// </summary>
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }

            set
            {
                // The lock is taken on the snapshot being replaced, so two setters lock different
                // objects once the first swap has happened; a null current snapshot makes lock
                // throw.
                lock (_CacheData)
                {
                    // Only a VoiceModuleConfigurationCacheData is accepted here; any other
                    // ICacheData makes the cast throw InvalidCastException.
                    _CacheData = (VoiceModuleConfigurationCacheData)value;
                }
            }
        }

        #region Public methods

        /// <summary>
        /// Gets the standard properties.
        /// </summary>
        public StandardProperties<VoiceModuleConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        #endregion

        #region Enumerations

        /// <summary>
        /// Enumeration of voice module configuration properties.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Gets the display name of the voice module.
            /// </summary>
            DisplayName = 0,

            /// <summary>
            /// Gets the voice module ID.
            /// </summary>
            Id = 1,

            // StandardProperties
            StandardProperties_DateCreated = 3000,
            /// <summary>
            /// The StandardProperties values are numbered from 3000 on, apart from the
            /// object-specific values starting at 0.
            /// </summary>
            StandardProperties_DateLastModified = 3001,
            StandardProperties_Notes = 3002,
            StandardProperties_CustomAttributes = 3003
        }

        #endregion

        /// <summary>
        /// Support for rights query filters on <see cref="VoiceModuleConfiguration"/> objects.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Gets the <see cref="RightsQueryFilter{TConfigurationObject}" /> for filtering
            /// on <see cref="VoiceModuleConfiguration" /> objects that the current user has Administrative right to.
            /// </summary>
            public static RightsQueryFilter<VoiceModuleConfiguration> Admin { get; private set; }

            /// <summary>
            /// Gets the <see cref="RightsQueryFilter{TConfigurationObject}" /> for filtering
            /// on <see cref="VoiceModuleConfiguration" /> objects that the current user has View right to.
            /// </summary>
            public static RightsQueryFilter<VoiceModuleConfiguration> View { get; private set; }

            /// <summary>
            /// Runs once, before the first use of Admin or View, so both filters exist by the time
            /// they are read.
            /// </summary>
            static Rights()
            {
                // This XML string names the admin right list for voice modules and differs from
                // type to type, while View uses the shared ViewRight string.
                Admin = new RightsQueryFilter<VoiceModuleConfiguration>
                {
                    Xml = "AdminRightVoiceModuleList"
                };

                View = new RightsQueryFilter<VoiceModuleConfiguration>
                {
                    Xml = "ViewRight"
                };
            }
        }
    }
}
