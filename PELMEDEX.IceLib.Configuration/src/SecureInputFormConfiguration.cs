using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using PELMEDEX.IceLib.Configuration.DataTypes;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a Secure Input Form.
    /// </summary>
    public class SecureInputFormConfiguration : EditableListConfigurationObject<SecureInputFormConfiguration.Property>
    {
        private SecureInputFormConfigurationCacheData _CacheData;
        private readonly StandardProperties<SecureInputFormConfiguration, Property> _StandardProperties;

        internal SecureInputFormConfiguration(SecureInputFormConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;

            _StandardProperties = new StandardProperties<SecureInputFormConfiguration, Property>(this);
        }

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            set
            {
                // Locks the previous cache data instance while swapping; a null value would make
                // the next set throw.
                lock (_CacheData)
                {
                    _CacheData = (SecureInputFormConfigurationCacheData)value;
                }
            }
        }

        /// <summary>
        /// A list of name-value pairs that will be available to an IVR handler associated with this object.
        /// </summary>
        public GeneralConfigurationProperty<Property, IDictionary<string, string>> CustomParameters
        {
            // Each property getter reads the current cache data, so values follow any cache data
            // swap made by the setter.
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, IDictionary<string, string>>>(Property.CustomParameters); }
        }

        /// <summary>
        /// The description of the object.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> Description
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Description); }
        }

        /// <summary>
        /// The IVR fields associated with this object.
        /// </summary>
        public GeneralConfigurationProperty<Property, Collection<SecureInputFormFieldDefinition>> FormFields
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<SecureInputFormFieldDefinition>>>(Property.FormFields); }
        }

        /// <summary>
        /// The name of an IVR prompt form. The form name will be paired with a “handler” file for the locale
        /// associate with an external call, to allow for localized lengths of prompts sent to telephony customers.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> FormName
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.FormName); }

        }

        /// <summary>
        /// The type of the input form.
        /// </summary>
        public GeneralConfigurationProperty<Property, SecureInputFormType> FormType
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, SecureInputFormType>>(Property.FormType); }
        }

        /// <summary>
        /// The name of the IVR handler, paired with the “form” that collects secure information from an external customer.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> IvrHandlerName
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.IvrHandlerName); }
        }

        #region GetIvrHandlers

        /// <summary>
        /// The server function and result key names must match the server exactly; "1" below is
        /// passed through unchanged as the helper's third argument.
        /// </summary>
        private const string _GetIvrHandlersExecuteFunctionName = "GetIvrHandlerIds";
        private const string _GetIvrHandlersResultName = "handlers";

        private static ReadOnlyCollection<string> GetIvrHandlersImpl(ConfigurationManager configurationManager)
        {
            var handlers = new List<string>();

            var executer = new ExecuteFunctionHelper<Property>(configurationManager, 
                _GetIvrHandlersExecuteFunctionName, "1", null);

            var results = executer.Execute();

            ExecuteFunctionResult result;
            // When the result has no "handlers" entry, an empty collection is returned instead of
            // null.
            if (results.TryGetValue(_GetIvrHandlersResultName, out result))
            {
                handlers.AddRange(result.Values);
                // Sorted ordinally by the default string comparer, so the order does not depend on
                // how the server returns the handlers.
                handlers.Sort();
            }

            return handlers.AsReadOnly();
        }

        /// <summary>
        /// Gets the sorted identifiers of the available IVR handlers.
        /// </summary>
        /// <param name="configurationManager">The session's ConfigurationManager.</param>
        /// <returns>A read-only collection of IVR handler IDs.</returns>
        public static ReadOnlyCollection<string> GetIvrHandlers(ConfigurationManager configurationManager)
        {
            // Checked before the trace scope is opened because the scope reads
            // configurationManager.Session.
            PELMEDEX.Guard.ArgumentNotNull(configurationManager, "configurationManager");

            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(configurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                try
                {
                    return GetIvrHandlersImpl(configurationManager);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex);
                    // The exception is logged inside the session trace scope, then rethrown with
                    // its original stack trace.
                    throw;
                }
            }
        }
        #endregion

        /// <summary>
        /// Provides access to the StandardProperties object.
        /// </summary>
        public StandardProperties<SecureInputFormConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        /// <summary>
        /// The properties that have changed.
        /// </summary>
		public ReadOnlyCollection<Property> PropertiesChanged
        {
            // Returns a read-only wrapper over the cache data's live list, so the view follows
            // later changes to the list.
            get { return _CacheData.PropertiesChanged.AsReadOnly(); }
        }

        #region Supporting Classes

        /// <summary>
        /// Defines right filters for Secure Input Form objects.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Determines a user's ability to administrate the Secure Input Form.
            /// </summary>
            public static RightsQueryFilter<SecureInputFormConfiguration> Admin { get; private set; }

            /// <summary>
            /// Determines a user's ability to view the Secure Input Form.
            /// </summary>
            public static RightsQueryFilter<SecureInputFormConfiguration> View { get; private set; }

            static Rights()
            {
                Admin = new RightsQueryFilter<SecureInputFormConfiguration>
                {
                    Xml = "AdminRightSecureInputFormConfiguration"
                };

                View = new RightsQueryFilter<SecureInputFormConfiguration>
                {
                    Xml = "ViewRight"
                };
            }
        }

        /// <summary>
        /// Defines properties for a Secure Input Form object.
        /// </summary>
        public enum Property
        {

            /// <summary>A list of name-value pairs that will be available to an IVR handler associated with this object.</summary>
            CustomParameters,

            /// <summary>The description of the object.</summary>
            Description,

            /// <summary>The IVR fields associated with this object.</summary>
            FormFields,

            /// <summary>The name of an IVR prompt form. The form name will be paired with a “handler” file for the locale
            /// associate with an external call, to allow for localized lengths of prompts sent to telephony customers.</summary>
            FormName,

            /// <summary>The type of the input form.</summary>
            FormType,

            /// <summary>The name of the IVR handler, paired with the “form” that collects secure information from an external customer.</summary>
            IvrHandlerName,

            /// <summary>Display name of the object.</summary>
            DisplayName,

            /// <summary>The identifier for the object.</summary>
            Id,

            #region Standard Properties

            /// <summary>Indicates the object's creation date.</summary>
            [EnumMember]
            StandardProperties_DateCreated = 3000,

            /// <summary>Indicates the object's last modified date.</summary>
            [EnumMember]
            StandardProperties_DateLastModified = 3001,

            /// <summary>Designates the object's notes.</summary>
            [EnumMember]
            StandardProperties_Notes = 3002,

            /// <summary>Provides access to the custom attributes.</summary>
            [EnumMember]
            StandardProperties_CustomAttributes = 3003

            #endregion
        }

        #endregion
    }
}
