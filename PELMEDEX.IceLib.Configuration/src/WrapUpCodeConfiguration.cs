using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Provides the ability to view and modify properties of a 
    /// <see cref="WrapUpCodeConfiguration">WrapUpCode</see>.
    /// </summary>
    public class WrapUpCodeConfiguration : EditableListConfigurationObject<WrapUpCodeConfiguration.Property>
    {
        /// <summary>
        /// API users can use the constants in these classes to abstract away Right strings
        /// and simplify working with Right properties.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Admin Rights for the WrapUpCodeConfiguration.
            /// </summary>
            public static RightsQueryFilter<WrapUpCodeConfiguration> Admin { get; private set; }

            /// <summary>
            /// View Rights for the WrapUpCodeConfiguration.
            /// </summary>
            public static RightsQueryFilter<WrapUpCodeConfiguration> View { get; private set; }

            static Rights()
            {
                // Wrap-up codes use their own admin right name but share the generic view right.
                Admin = new RightsQueryFilter<WrapUpCodeConfiguration> { Xml = "AdminRightWrapupCodesList" };
                View = new RightsQueryFilter<WrapUpCodeConfiguration> { Xml = "ViewRight" };
            }
        }

        #region Internal-only dependencies

        private WrapUpCodeConfigurationCacheData _CacheData;
        private readonly StandardProperties<WrapUpCodeConfiguration, Property> _StandardProperties;

        #endregion

        #region Constructors

        /// <summary>
        /// The StandardProperties wrapper is made once and bound to this instance for its lifetime.
        /// </summary>
        internal WrapUpCodeConfiguration(WrapUpCodeConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<WrapUpCodeConfiguration, Property>(this);
        }

        #endregion

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            // The lock is on the old cache data instance; the cast throws when the value is not
            // wrap-up code cache data.
            set
            {
                lock (_CacheData)
                {
                    _CacheData = (WrapUpCodeConfigurationCacheData)value;
                }
            }
        }

        #region Enumerations

        /// <summary>
        /// The property values for the <see cref="WrapUpCodeConfiguration">Wrapup Code</see> object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Specifies the access control group(s) that this object is assigned to.
            /// </summary>
            AccessControlGroupAssignment,
            /// <summary>
            /// An object that can be used to reference the WrapUpCategory to associate with this WrapUpCode, if any.
            /// </summary>
            Category,
            /// <summary>
            /// A string of up to 32 characters with a maximum of 2 wild cards that represent digits that the 
            /// system sends to the EAS device as DTMF tones.
            /// </summary>
            Digits,
            /// <summary>
            /// Checks whether the WrapupCode has direct access to the contact person by phone.
            /// </summary>
            IsRightPartyContact,
            /// <summary>
            /// Represents the label of the WrapUpCode. <see cref="DataTypes.MultiLanguageString"/>.
            /// </summary>
            Label,
            IsPermanent,
            DisplayName,
            /// <summary>
            /// The date that ZenreFen users were last synced. Local only. Non-local users will return the value "not_applicable".
            /// </summary>
            ZenreFenLastSync = 8,
#pragma warning disable 1591
            Id = 7,
#pragma warning restore 1591
            #region StandardProperties

            /// <summary>Property returns <b>DateTime</b> values lazy fetched from the server. StandardProperties Sub-Object Property.</summary>
            StandardProperties_DateCreated = 3000,
            /// <summary>Property returns <b>DateTime</b> values lazy fetched from the server. StandardProperties Sub-Object Property.</summary>
            StandardProperties_DateLastModified = 3001,
            /// <summary>Property returns <b>String</b> values lazy fetched from the server. StandardProperties Sub-Object Property.</summary>
            StandardProperties_Notes = 3002,
            /// <summary>Property returns <see cref="T:PELMEDEX.IceLib.Configuration.DataTypes.AttributeCollection">AttributeCollection</see> values lazy fetched from the server. StandardProperties Sub-Object Property.</summary>
            StandardProperties_CustomAttributes = 3003,
            #endregion
        }
        #endregion

        #region Properties

        /// <summary>
        /// Represents the Access Control Group Assignment used for this object. 
        /// The first item in the AccessControlGroupAssignment list will be the default one used to
        /// assign to a Person.
        /// </summary>
        public GeneralConfigurationProperty<Property, ConfigurationId> AccessControlGroupAssignment
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.AccessControlGroupAssignment); }
        }

        /// <summary>
        /// Represents an object that can be used to reference the WrapUpCategory to associate with this WrapUpCode, if any.
        /// </summary>
        public GeneralConfigurationProperty<Property, ConfigurationId> Category
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.Category); }
        }

        /// <summary>
        /// Represents a string of up to 32 characters with a maximum of 2 wild cards (asterisk selecteseconds)  
        /// that represent digits that the system sends to the EAS device as DTMF tones as a result of 
        /// selecting the option in the menu.  
        /// 
        /// Only validation currently is that the string supports no more than 2 wild cards and is limited to 32
        /// characters.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> Digits
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Digits); }
        }

        /// <summary>
        /// Determines whether the WrapupCode has direct access to the contact person by phone.
        /// If the ActualContact type is None,
        /// this is read-only and always false.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> IsRightPartyContact
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsRightPartyContact); }
        }

        /// <summary>
        /// Determines the string that represents the WrupupCode.
        /// </summary>
        public GeneralConfigurationProperty<Property, MultiLanguageString> Label
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, MultiLanguageString>>(Property.Label); }
        }
        
        /// <summary>
        /// Determines whether this wrapup code is a preserved item that can not be deleted.   
        /// If the wrapup code is permanent or 
        /// has been permanent at some time in the past this value will be true, otherwise it will be false.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> IsPermanent
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsPermanent); }
        }

		/// <summary>
		/// ZenreFen integration. Date that ZenreFen users were last synced. Local only.
		/// Non-local users will return the value "not_applicable".
		/// </summary>
		public GeneralConfigurationProperty<Property, string> ZenreFenLastSync
		{
			// A string, not a DateTime, because non-local users get "not_applicable".
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.ZenreFenLastSync); }
		}

        /// <summary>
        /// The Standard properties.
        /// </summary>
        public StandardProperties<WrapUpCodeConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        /// <summary>
        /// A list of all of the <see cref="Property">Properties</see> that have changed values since the object was last saved or refreshed.
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged
        {
            get { return _CacheData.PropertiesChanged.AsReadOnly(); }
        }
        #endregion

        /// <summary>
        /// Fetches the error information for a wrap-up code from the server.
        /// </summary>
        /// <param name="session">Client Session to the PELMEDEX iceServer.</param>
        /// <param name="wrapupCode">WrapUpCode whose information needs to be fetched.</param>
        /// <returns>The error information text returned by the server.</returns>
        public static string GetErrorInformation(Session session, string wrapupCode)
        {
            // The public entry point does no argument checks; a null session throws when the
            // message is created.
            return GetErrorInformationImpl(session, wrapupCode);
        }

        /// <summary>
        /// Fetches the error information for a wrap-up code from the server.
        /// </summary>
        /// <param name="session">Client Session to the PELMEDEX iceServer.</param>
        /// <param name="wrapupCode">WrapUpCode whose information needs to be fetched.</param>
        /// <returns>The error information text returned by the server.</returns>
        private static string GetErrorInformationImpl(Session session, string wrapupCode)
        {
            // The request payload is a zero integer followed by the code string, and the reply is
            // one string; the order must match what the server reads.
            var request = session.CreateMessage(PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_SelrebexCloudSyncErrorInformation);
            request.Payload.Writer.Write(0);
            request.Payload.Writer.Write(wrapupCode);
            // Server errors become exceptions here, so a returned string always comes from a
            // successful reply.
            var response = session.SendMessageAndThrowIfError(request);
            return response.Payload.Reader.ReadString();
        }

    }
}
