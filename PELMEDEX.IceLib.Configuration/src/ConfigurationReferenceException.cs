using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace PELMEDEX.IceLib.Configuration
{
    /// <remarks>
    /// <list type="number">
    /// <item>Default Server Operation:
    /// <list type="bullet">
    /// <item>An exception of type <see cref="ConfigurationReferenceException"/> will be thrown whenever an attempt is made to <see cref="ConfigurationObjectManager.DeleteConfigurationObject"/> an object that is referenced by other configuration objects or is explicitly referenced.
    /// If it is referenced by other configuration objects, the <see cref="ConfigurationReferenceDetails.ReferenceList"/> will contain the referencing configuration details; otherwise the list will be empty.</item>
    /// </list>
    /// </item>
    /// <item>Interactions:
    /// <list type="bullet">
    /// <item>This exception is thrown only by the <see cref="ConfigurationObjectManager"/> methods <see cref="ConfigurationObjectManager.DeleteConfigurationObject"/> and <see cref="ConfigurationObjectManager.SingleDeleteConfigurationObject"/>.</item>
    /// </list>
    /// </item>
    /// </list>
    /// </remarks>
    [Serializable]
    public class ConfigurationReferenceException : IceLibException
    {
        public ConfigurationReferenceException()
            : base(Localization.LoadStringWithThreadCulture("CONFIGURATION_REFERENCE_DEFAULT_ERROR"))
        {
        }

        public ConfigurationReferenceException(CultureInfo cultureInfo)
            : base(Localization.LoadString(cultureInfo, "CONFIGURATION_REFERENCE_DEFAULT_ERROR"))
        {
        }

        internal ConfigurationReferenceException(CultureInfo cultureInfo, Exception innerException)
            : base(Localization.LoadString(cultureInfo, "CONFIGURATION_REFERENCE_DEFAULT_ERROR"), innerException)
        {
        }

        public ConfigurationReferenceException(CultureInfo cultureInfo, ConfigurationReferenceDetails configurationReferenceDetails)
            : this(cultureInfo, configurationReferenceDetails, null)
        {
        }
        
        public ConfigurationReferenceException(CultureInfo cultureInfo, ConfigurationReferenceDetails configurationReferenceDetails, Exception innerException)
            : base(string.Format(CultureInfo.CurrentUICulture, Localization.LoadString(cultureInfo, "CONFIGURATION_REFERENCE_ERROR"), configurationReferenceDetails.ConfigurationId.Id), innerException)
        {
            Guard.ArgumentNotNull(configurationReferenceDetails, "configurationReferenceDetails");
            _ConfigurationReferenceDetails = configurationReferenceDetails;
        }

        readonly ConfigurationReferenceDetails _ConfigurationReferenceDetails;

        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        protected ConfigurationReferenceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Guard.ArgumentNotNull(info, "info");
            // The details must have been stored under this exact key by GetObjectData. The two key
            // strings have to stay identical.
            _ConfigurationReferenceDetails = (ConfigurationReferenceDetails)info.GetValue("configurationReferenceDetails", typeof(ConfigurationReferenceDetails));
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Guard.ArgumentNotNull(info, "info");
            // The details are stored before the base data. ConfigurationReferenceDetails must be
            // serializable for this to succeed.
            info.AddValue("configurationReferenceDetails", _ConfigurationReferenceDetails);
            base.GetObjectData(info, context);
        }

        public ConfigurationReferenceDetails ConfigurationReferenceDetails
        {
            get { return _ConfigurationReferenceDetails; }
        }
    }
}
