using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Recorder
{
    /// <summary>
    /// Represents a RecorderConfiguration object in Interaction Administrator. Use this object to manipulate 
    /// properties on an object in the configuration database.
    /// <para>To create a new instance, get a new <see cref="IInteractionConfigurationManagerObject{T}"/> through <see cref="PELMEDEX.IceLib.Configuration.Config">Config's</see> ObjectCreate function..</para>
    /// <para>To modify an instance, get it through <see cref="PELMEDEX.IceLib.Configuration.Config">Config's</see> ObjectFactory and then <see cref="IConfigurationObject.StartEdit()">StartEdit</see>.</para>
    /// <para>Call <see cref="IConfigurationObject.Save()">Save</see> to save the object. If the object was not checked out then you are done.</para>
    /// <para>Call <see cref="IConfigurationObject.EndEdit()">EndEdit</see> if you were done editing the configuration object. The configuration object will be checked in.</para>
    /// </summary>
    /// <remarks>
    /// The Configuration Subsystem will automatically start an edit operation if a property
    /// change is detected.
    /// </remarks>
    public class RecorderConfiguration : EditableContainerConfigurationObject<RecorderConfiguration.Property>
    {
        /// <summary>
        /// Replaced wholesale through the CacheData setter; every property getter reads from
        /// whichever instance is current.
        /// </summary>
        private RecorderConfigurationCacheData _CacheData;

        /// <summary>
        /// The cache data is used as given, not copied, so edits through this wrapper change the
        /// shared cache entry.
        /// </summary>
        internal RecorderConfiguration(RecorderConfigurationCacheData cacheData) 
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
        }

        #region ConfigurationObject Overrides

        /// <summary>
        /// Object cache data associated with this configuration object.
        /// </summary>
        internal override ICacheData CacheData
        {
            [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "C# supports this correctly")]
            get
            {
                return _CacheData;
            }
            // The lock is taken on the old instance, so it only serializes with code locking that
            // same instance; the new value must be a RecorderConfigurationCacheData or the cast
            // throws InvalidCastException.
            set
            {
                lock (_CacheData)
                {
                    _CacheData = (RecorderConfigurationCacheData) value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Property that indicates whether the Recorder should ignore a client request to play a recording
        /// back through the computer audio device.  Instead, the Recorder will use the handset.
        /// Recording playback can only use the handset device if the client has the client-side setting
        /// specifying that it is using the computer for its audio.
        /// </summary>
        public GeneralConfigurationProperty<RecorderConfiguration.Property, bool> ForceHandsetPlayback
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<RecorderConfiguration.Property, bool>>(RecorderConfiguration.Property.ForceHandsetPlayback);
            }
        }

        /// <summary>
        /// Boolean recorder setting read from the cache data under its own Property key; it has no
        /// summary of its own.
        /// </summary>
        public GeneralConfigurationProperty<RecorderConfiguration.Property, bool> EnableSnippetRecordings
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<RecorderConfiguration.Property, bool>>(RecorderConfiguration.Property.EnableSnippetRecordings);
            }
        }

        /// <summary>
        /// The properties that have been changed.
        /// </summary>
        public ReadOnlyCollection<RecorderConfiguration.Property> PropertiesChanged 
        {
            get
            {
                // Returns a read-only view over the live changed-properties list, so it reflects
                // later edits to the same cache data.
                return _CacheData.PropertiesChanged.AsReadOnly();
            }
        }

        /// <summary>
        /// The valid rights queries for an instance of RecorderConfiguration.
        /// </summary>
        public new static class Rights
        {
            /// <summary>
            /// Returns the RightsQueryFilter that can be used to filter a rights query.
            /// </summary>
            public static RightsQueryFilter<RecorderConfiguration> Admin { get; private set; }
            /// <summary>
            /// Returns the RightsQueryFilter that can be used to filter a rights query.
            /// </summary>
            public static RightsQueryFilter<RecorderConfiguration> View { get; private set; }
            /// <summary>
            /// The Xml strings are the right names sent to the server in rights queries and must
            /// match its names exactly.
            /// </summary>
            static Rights()
            {
                Admin = new RightsQueryFilter<RecorderConfiguration>() { Xml = "AdminRightInteractionRecorderList" };
                View = new RightsQueryFilter<RecorderConfiguration>() { Xml = "ViewRight" };
            }
        }
        /// <summary>
        /// Properties for a RecorderConfiguration object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Property that indicates whether the Recorder should ignore a client request to play a recording
            /// back through the computer audio device.  Instead, the Recorder will use the handset.
            /// Recording playback can only use the handset device if the client has the client-side setting
            /// specifying that it is using the computer for its audio.
            /// </summary>
            ForceHandsetPlayback,
            /// <summary>
            /// New members must be added after existing ones, since the enum values are positional.
            /// </summary>
            EnableSnippetRecordings
        }
    }
}
