using System;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Recorder
{
    /// <summary>
    /// Represents a RecorderQuestionnaireConfiguration object in Interaction Administrator. Use this object to manipulate 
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
    public class RecorderQuestionnaireConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// Replaced through the CacheData setter; the wrapper reads whatever instance is current.
        /// </summary>
        private RecorderQuestionnaireConfigurationCacheData _CacheData;

        /// <summary>
        /// Only the Id goes to the base; this list object takes no configuration manager, unlike
        /// the editable types.
        /// </summary>
        internal RecorderQuestionnaireConfiguration(RecorderQuestionnaireConfigurationCacheData cacheData) 
            : base(cacheData.Id)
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
            // Locks on the outgoing instance; a value of another cache data type fails the cast
            // with InvalidCastException.
            set
            {
                lock (_CacheData)
                {
                    _CacheData = (RecorderQuestionnaireConfigurationCacheData) value;
                }
            }
        }

        #endregion

        /// <summary>
        /// The valid rights queries for an instance of RecorderQuestionnaireConfiguration.
        /// </summary>
        public new static class Rights
        {
            /// <summary>
            /// Returns the RightsQueryFilter that can be used to filter a rights query.
            /// </summary>
            public static RightsQueryFilter<RecorderQuestionnaireConfiguration> Admin { get; private set; }
            /// <summary>
            /// Returns the RightsQueryFilter that can be used to filter a rights query.
            /// </summary>
            public static RightsQueryFilter<RecorderQuestionnaireConfiguration> View { get; private set; }
            /// <summary>
            /// Returns the RightsQueryFilter that can be used to filter a rights query.
            /// </summary>
            public static RightsQueryFilter<RecorderQuestionnaireConfiguration> Modify { get; private set; }
            /// <summary>
            /// Unlike RecorderConfiguration, this type has a separate Modify right in addition to
            /// Admin and View.
            /// </summary>
            static Rights()
            {
                // These Xml strings are the right names sent in rights queries and must match the
                // server's names exactly.
                Admin = new RightsQueryFilter<RecorderQuestionnaireConfiguration>() { Xml = "AdminRight" };
                View = new RightsQueryFilter<RecorderQuestionnaireConfiguration>() { Xml = "ViewRecorderQuestionnairesList" };
                Modify = new RightsQueryFilter<RecorderQuestionnaireConfiguration>() { Xml = "ModifyRecorderQuestionnairesList" };
            }
        }
        /// <summary>
        /// Properties for a RecorderQuestionnaireConfiguration object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// The Name of the Configuration Manager Object.
            /// </summary>
            DisplayName,
            /// <summary>
            /// Identifies the object independently of the DisplayName.
            /// </summary>
            Id
        }
    }
}
