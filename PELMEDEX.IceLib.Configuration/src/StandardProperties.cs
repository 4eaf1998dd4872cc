using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a container class for common standard instance level properties.
    /// </summary>
    /// <typeparam name="TConfigurationObject">The configuration object that this standard properties instance is relative to.</typeparam>
    /// <typeparam name="TPropertyEnum">The type of the property enum.</typeparam>
    public class StandardProperties<TConfigurationObject, TPropertyEnum>
        where TConfigurationObject : ConfigurationObject
        where TPropertyEnum : struct
    {
        /// <summary>
        /// The configuration object this StandardProperties instance is respective of.
        /// </summary>
        private readonly TConfigurationObject _ConfigurationObject;

        /// <summary>
        /// Initializes a new instance of the StandardProperties class.
        /// </summary>
        /// <param name="configurationObject">Configuration object that the properties exist for.</param>
        internal StandardProperties(TConfigurationObject configurationObject)
        {
            // Save the configuration object instance
            _ConfigurationObject = configurationObject;
        }

        //
        // Instance Standard Properties
        //

        /// <summary>
        /// Gets the custom attributes.
        /// </summary>
        /// <value>The custom attributes.</value>
        public GeneralConfigurationProperty<TPropertyEnum, IDictionary<string, string>> CustomAttributes
        {
            // The value lives in the owning object's cache under the matching StandardProperties_*
            // member of TPropertyEnum, here 3003.
            get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, IDictionary<string, string>>>(Property.StandardProperties_CustomAttributes); }
        }

        /// <summary>
        /// Gets the last modified date/time
        /// </summary>
        /// <value>The last modified date/time.</value>
        public GeneralConfigurationProperty<TPropertyEnum, DateTime> DateLastModified
        {
            // Read from the owner's cache under value 3001 of TPropertyEnum.
            get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, DateTime>>(Property.StandardProperties_DateLastModified); }
        }

        /// <summary>
        /// Gets the date/time that this object was created.
        /// </summary>
        /// <remarks>Note: This property is supported in PELMEDEX EIC Server 4.0.2 SU4 and CIC Server 4.0 SU6. Attempting to access this property on a configuration server that does not support it will throw an exception.</remarks>
        /// <value>The date created.</value>
        public GeneralConfigurationProperty<TPropertyEnum, DateTime> DateCreated
        {
            // Read from the owner's cache under value 3000 of TPropertyEnum.
            get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, DateTime>>(Property.StandardProperties_DateCreated); }
        }

        /// <summary>
        /// Gets the notes.
        /// </summary>
        /// <value>The notes.</value>
        public GeneralConfigurationProperty<TPropertyEnum, string> Notes
        {
            // Read from the owner's cache under value 3002 of TPropertyEnum.
            get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, string>>(Property.StandardProperties_Notes); }
        }

        //
        // Helper methods.
        //

        /// <summary>
        /// Gets the value of the specified standard property from the configuration object's cache data.
        /// </summary>
        /// <typeparam name="TConfigurationProperty">The type of the T configuration property.</typeparam>
        /// <param name="property">The property.</param>
        /// <returns>The TConfigurationProperty.</returns>
        private TConfigurationProperty GetPropertyValue<TConfigurationProperty>(Property property)
            where TConfigurationProperty : ConfigurationProperty<TPropertyEnum>
        {
            // Convert property into the expected property type
            TPropertyEnum specificProperty = (TPropertyEnum)Enum.ToObject(typeof(TPropertyEnum), (int)property);

            // The mapping above works only by number. Each owner enum must give its
            // StandardProperties_* members the same values as the Property enum below, 3000 to
            // 3003. For example, Notes is 3002 here and must also be 3002 in
            // StationConfiguration.Property. Enum.ToObject does not check that the number is
            // defined in TPropertyEnum.
            CacheData<TConfigurationObject, TPropertyEnum> configurationObjectCacheData;
            TConfigurationObject configurationObject = _ConfigurationObject;
            // The "as" cast gives null when the owner's cache data is not a CacheData of these two
            // type arguments. The call below would then throw a NullReferenceException.
            configurationObjectCacheData = configurationObject.CacheData as CacheData<TConfigurationObject, TPropertyEnum>;

            // The cache data decides how a property the server does not support is reported. The
            // DateCreated remarks say such access throws.
            return configurationObjectCacheData.GetPropertyValue<TConfigurationProperty>(specificProperty);
        }

        /// <summary>
        /// Represents a standard property. Note that this enum never gets serialized.
        /// </summary>
        internal enum Property
        {
            /// <summary>
            /// The date/time that this object was created.
            /// </summary>
            StandardProperties_DateCreated = 3000,

            /// <summary>
            /// Last modified
            /// </summary>
            StandardProperties_DateLastModified,

            /// <summary>
            /// Notes
            /// </summary>
            StandardProperties_Notes,

            /// <summary>
            /// Custom attributes
            /// </summary>
            StandardProperties_CustomAttributes,
        } // enum Property
    }
}
