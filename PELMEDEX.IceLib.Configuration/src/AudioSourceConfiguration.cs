using System.Collections.ObjectModel;
using System.Xml;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Reporting;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes audioSource data configuration.
    /// </summary>
    public class AudioSourceConfiguration :
        ListConfigurationObject
    {
        /// <summary>
        /// Swapped whole by the CacheData setter, never mutated in place here.
        /// </summary>
        AudioSourceConfigurationCacheData _CacheData;
        readonly StandardProperties <AudioSourceConfiguration, Property> _StandardProperties;

        /// <summary>
        /// The base receives only the id, so cacheData must be non-null or this line throws before
        /// any field is set.
        /// </summary>
        internal AudioSourceConfiguration(AudioSourceConfigurationCacheData cacheData) : base(cacheData.Id)
        {
            _CacheData = cacheData;
            // Built once and handed this, so it reads through whatever cache data is current
            // rather than a snapshot.
            _StandardProperties = new StandardProperties <AudioSourceConfiguration, Property>(this);
        }

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            // The lock is taken on the old cache data object, so a caller locking the new one is
            // not excluded; the cast throws for any other type.
            set { lock (_CacheData) { _CacheData = (AudioSourceConfigurationCacheData)value; } }
        }

        /// <summary>
        /// Gets the standard properties for the configuration.
        /// </summary>
        public StandardProperties <AudioSourceConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        /// <summary>
        /// Configuration properties for AudioSource data.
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
            /// Gets the rights object for the AudioSource configuration.
            /// </summary>
            public static RightsQueryFilter<AudioSourceConfiguration> Admin { get; private set; }

            /// <summary>
            /// Gets the rights object for the AudioSource configuration.
            /// </summary>
            public static RightsQueryFilter<AudioSourceConfiguration> View { get; private set; }
            
            static Rights()
            {
                // Admin names an audio-source-specific right while View uses the shared generic
                // one; both are built once when Rights is first touched.
                Admin = new RightsQueryFilter<AudioSourceConfiguration> { Xml = "AdminRightAudioSourcesList"};
                View = new RightsQueryFilter<AudioSourceConfiguration> { Xml = "ViewRight" };
            } // static Rights
        } // class Rights
    } // class AudioSourceConfiguration
} // namespace PELMEDEX.IceLib.Configuration
