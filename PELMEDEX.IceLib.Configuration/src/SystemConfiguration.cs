namespace PELMEDEX.IceLib.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using PELMEDEX.IceLib.Configuration.Internal.Messages;
    using PELMEDEX.IceLib.Internal;
    using PELMEDEX.IceLib.Configuration.DataTypes;

    /// <summary>
    /// Container for System-level settings for supported languages and the default language.
    /// </summary>
    public class SystemConfiguration : EditableContainerConfigurationObject<SystemConfiguration.Property>
    {
        #region Constants

        /// <summary>
        /// Function name sent to the server to list the system languages.
        /// </summary>
        private const string _GetAllSystemLanguagesFunctionName = "GetAllSystemLanguages";
        /// <summary>
        /// Parameter key that carries the display name type to the server as an integer string.
        /// </summary>
        private const string _GetTimeZonesParameterName = "type";

        /// <summary>
        /// When using the GetTimeZones configuration function, the name of method to execute.
        /// </summary>
        private const string _GetTimeZonesMethodName = "GetTimeZones";

        #endregion

        #region Private Fields

        /// <summary>
        /// This is swapped through the CacheData setter, so the getters read the current instance.
        /// </summary>
        private SystemConfigurationCacheData _CacheData;
        private readonly StandardProperties<SystemConfiguration, SystemConfiguration.Property> _StandardProperties;

        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance of the SystemConfiguration object. This constructor is used by the cache.
        /// </summary>
        /// <param name="cacheData">Configuration CacheData for this SystemConfiguration object.</param>
        internal SystemConfiguration(SystemConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            // The cache data is stored before the wrapper that takes this object is built.
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<SystemConfiguration, Property>(this);
        }
        #endregion

        /// <summary>
        /// Property Matrix for <see cref="PELMEDEX.IceLib.Configuration.SystemConfiguration"/>.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// [Required]
            /// The default language for the configuration data.
            /// </summary>
            DefaultLanguage = 0,
            /// <summary>
            /// [Required]
            /// The languages supported by the configuration data.
            /// </summary>
            Languages = 1,
            /// <summary>
            /// This type has no DisplayName or Id values. Only the standard properties in the 3000
            /// range follow.
            /// </summary>
            StandardProperties_DateCreated = 3000,
            StandardProperties_DateLastModified = 3001,
            StandardProperties_Notes = 3002,
            StandardProperties_CustomAttributes = 3003,
        };
        #region Statics

        /// <summary>
        /// Rights for <see cref="PELMEDEX.IceLib.Configuration.SystemConfiguration"/>.
        /// </summary>
        public static class Rights
        {
            public static RightsQueryFilter<SystemConfiguration> Admin { get; private set; }
            public static RightsQueryFilter<SystemConfiguration> View { get; private set; }

            static Rights()
            {
                Admin = new RightsQueryFilter<SystemConfiguration>()
                {
                    Xml = "AdminRightSystemConfiguration"
                };
                View = new RightsQueryFilter<SystemConfiguration>()
                {
                    Xml = "ViewRight"
                };
            }
        }


        #endregion

        /// <summary>
        /// [Required]
        /// The default language for the configuration data.
        /// </summary>
        public GeneralConfigurationProperty<SystemConfiguration.Property, CultureInfo> DefaultLanguage { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, CultureInfo>>(Property.DefaultLanguage); } }

        /// <summary>
        /// [Required]
        /// The languages supported by the configuration data.
        /// </summary>
        public GeneralConfigurationProperty<SystemConfiguration.Property, Collection<CultureInfo>> Languages { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<CultureInfo>>>(Property.Languages); } }

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            // The lock is on the old instance, and the cast throws for any other cache data type.
            set { lock (_CacheData) _CacheData = (SystemConfigurationCacheData)value; }
        }

        /// <summary>
        /// The standard properties wrapper for this configuration object instance.
        /// </summary>
        public StandardProperties<SystemConfiguration, SystemConfiguration.Property> StandardProperties { get { return _StandardProperties; } }

        #region Public Methods

        /// <summary>
        /// Get all of the supported languages.
        /// </summary>
        /// <param name="configurationManager"><see cref="ConfigurationManager"/></param>
        /// <returns><see cref="ReadOnlyCollection{T}"/></returns>
        public static ReadOnlyCollection<SystemLanguage> GetSupportedLanguages(ConfigurationManager configurationManager)
        {
            PELMEDEX.Guard.ArgumentNotNull(configurationManager, "configurationManager");

            // Protocol version "1", results not grouped by an attribute. GetTimeZonesImpl passes
            // the same values.
            ExecuteFunctionHelper<Property> executor = new ExecuteFunctionHelper<Property>(
                configurationManager, _GetAllSystemLanguagesFunctionName, "1", null);

            IDictionary<string, ExecuteFunctionResult> results = executor.Execute(new ExecuteFunctionParameters());

            List<SystemLanguage> retVal = new List<SystemLanguage>();
            // Each key is a default language name, and its values are the languages supported
            // under it.
            foreach (KeyValuePair<string, ExecuteFunctionResult> entry in results)
            {
                try
                {
                    // If the key cannot be parsed, the whole entry is skipped with a warning, so
                    // the result can have fewer entries than the reply.
                    CultureInfo defaultLanguage = new CultureInfo(entry.Key);
                    SystemLanguage systemLanguage = new SystemLanguage(defaultLanguage);
                    foreach (string languageStr in entry.Value.Values)
                    {
                        try
                        {
                            // A value that cannot be parsed is only logged, and the remaining
                            // languages are still added.
                            CultureInfo language = new CultureInfo(languageStr);
                            systemLanguage.AddLanguage(language);
                        }
                        catch
                        {
                            TraceTopics.Configuration.warning("Could not parse language '{}' into a CultureInfo.", languageStr);
                        }
                    }

                    retVal.Add(systemLanguage);
                }
                catch
                {
                    TraceTopics.Configuration.warning("Could not parse default language '{}' into a CultureInfo.", entry.Key);
                }
            }

            return new ReadOnlyCollection<SystemLanguage>(retVal);
        }
        #endregion

        ///<summary>
        ///Gets the current list of properties that have been changed on this configuration object instance (through property assignment).                                                            
        ///</summary>                            
        public ReadOnlyCollection<SystemConfiguration.Property> PropertiesChanged { get { return _CacheData.PropertiesChanged.AsReadOnly(); } }

        #region Helper methods

        /// <summary>
        /// Gets the time zones parameters.
        /// </summary>
        /// <param name="displayNameType">The time zone type.</param>
        /// <returns><see cref="ExecuteFunctionParameters"/></returns>
        private static ExecuteFunctionParameters GetTimeZonesParameters(TimeZoneDisplayNameType displayNameType)
        {
            var parameters = new ExecuteFunctionParameters();
            // The enum is sent as its integer value, for example a value of 1 becomes "1".
            // ToString here uses the current culture.
            parameters.AddParameterValues(_GetTimeZonesParameterName, new[] { ((int)displayNameType).ToString() });

            return parameters;
        }

        /// <summary>
        /// Gets the time zones.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        /// <param name="displayNameType">The time zone type <see cref="TimeZoneDisplayNameType"/></param>
        /// <returns><see cref="ReadOnlyCollection{T}"/></returns>
        private static ReadOnlyCollection<ConfigurationId> GetTimeZonesImpl(ConfigurationManager configurationManager, TimeZoneDisplayNameType displayNameType)
        {
            ExecuteFunctionHelper<Property> timeZoneExecuteFunction = new ExecuteFunctionHelper<Property>(
                configurationManager, _GetTimeZonesMethodName, "1", null);

            // Get the time zones from the server.
            IDictionary<string, ExecuteFunctionResult> timeZoneResults = timeZoneExecuteFunction.Execute(GetTimeZonesParameters(displayNameType));

            List<ConfigurationId> timeZoneIds = new List<ConfigurationId>();

            // Entries that fail or have an empty display name are left out, so a reply with no
            // usable entries gives an empty collection, not null.
            foreach (KeyValuePair<string, ExecuteFunctionResult> entry in timeZoneResults)
            {
                try
                {
                    // Since we're always requesting a single property from a single file, we can just get the value of the first result
                    string displayName = entry.Value.Values
                        .Select(value => value)
                        .FirstOrDefault();

                    if (string.IsNullOrEmpty(displayName))
                    {
                        TraceTopics.Configuration.warning("DisplayName for time zone '{}' was null or empty.", entry.Key);
                    }
                    else
                    {
                        timeZoneIds.Add(new ConfigurationId(entry.Key, displayName));
                    }
                }
                catch (Exception e)
                {
                    // A failure is logged for this time zone and the loop continues with the next
                    // one.
                    TraceTopics.Configuration.exception(e, "Exception while parsing time zone '{}' into a ConfigurationId.", entry.Key);
                }
            }

            return new ReadOnlyCollection<ConfigurationId>(timeZoneIds);
        }

        /// <summary>
        /// Gets the time zones.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        /// <param name="displayNameType">The type of time zone <see cref="TimeZoneDisplayNameType"/>.</param>
        /// <returns>The <see cref="ConfigurationId"/> for all of the time zones.</returns>
        public static ReadOnlyCollection<ConfigurationId> GetTimeZones(ConfigurationManager configurationManager, TimeZoneDisplayNameType displayNameType)
        {
            PELMEDEX.Guard.ArgumentNotNull(configurationManager, "configurationManager");
            // An undefined enum value is rejected here, before any request reaches the server.
            PELMEDEX.Guard.ArgumentIsValidNonFlagsEnumValue<TimeZoneDisplayNameType>(displayNameType, "displayNameType");

            try
            {
                return GetTimeZonesImpl(configurationManager, displayNameType);
            }
            catch (Exception e)
            {
                TraceTopics.Configuration.exception(e);
                // The exception is logged and rethrown with its stack trace kept.
                throw;
            }
        }
        #endregion
    }
}
