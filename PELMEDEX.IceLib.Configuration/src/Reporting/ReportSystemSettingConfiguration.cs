using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;

using PELMEDEX.IceLib.Configuration.Reporting;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Configuration;
using PELMEDEX.IceLib.Configuration.Validators;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    /// <summary>
    /// Report System Settings object.
    /// </summary>
    public class ReportSystemSettingConfiguration : EditableListConfigurationObject<ReportSystemSettingConfiguration.Property>
    {
        /// <summary>
        /// Replaced under a lock on the old instance when the cache is refreshed; readers do not
        /// take this lock.
        /// </summary>
        private ReportSystemSettingConfigurationCacheData _CacheData;
        internal ReportSystemSettingConfiguration(ReportSystemSettingConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
        }
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                lock (_CacheData)
                {
                    _CacheData = (ReportSystemSettingConfigurationCacheData)value;
                }
            }
        }
        /// <summary>
        /// read only object flag
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> ReadOnly
        {
            get
            {
                // Each property reads the current cache data, so a value fetched before a cache
                // swap can differ from one fetched after it.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Boolean>>(Property.ReadOnly);
            }
        }

        /// <summary>
        /// The id of the object.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> Id
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.Id);
            }
        }

        /// <summary>
        /// SystemLogoFile
        /// </summary>
        public GeneralConfigurationProperty<Property, string> SystemLogoFile
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.SystemLogoFile);
            }
        }

        /// <summary>
        /// FirstDayOfWeek
        /// </summary>
        public GeneralConfigurationProperty<Property, System.DayOfWeek> FirstDayOfWeek
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, System.DayOfWeek>>(Property.FirstDayOfWeek);
            }
        }

        /// <summary>
        /// TimeoutPeriod
        /// </summary>
        public GeneralConfigurationProperty<Property, int> TimeoutPeriod
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Int32>>(Property.TimeoutPeriod);
            }
        }

        /// <summary>
        /// Gets the LastModifiedUser property of this object.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> LastModifiedUser
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.LastModifiedUser);
            }
        }
        /// <summary>
        /// Gets the LastModifiedDateTime property of this object.
        /// </summary>
        public GeneralConfigurationProperty<Property, DateTime> LastModifiedDateTime
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, DateTime>>(Property.LastModifiedDateTime);
            }
        }
        /// <summary>
        /// The version of the config object.
        /// </summary>
        public GeneralConfigurationProperty<Property, int> Version
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Int32>>(Property.Version);
            }
        }
        /// <summary>
        /// The list of properties that have changed since the object was last read, added or updated
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged
        {
            get
            {
                return _CacheData.PropertiesChanged.AsReadOnly();
            }
        }

        /// <summary>
        /// The direct provider is tried first and the parameterized provider only when there is no
        /// direct one; with neither, nothing happens.
        /// </summary>
        internal override void DeleteImpl()
        {
            try
            {
                if (CacheData.ConfigurationProvider != null)
                {
                    CacheData.ConfigurationProvider.DeleteObjects(CacheData.AdminObjectType, ConfigurationId);
                }
                else if (CacheData.ParameterizedConfigurationProvider != null)
                {
                    CacheData.ParameterizedConfigurationProvider.DeleteObjects<Property>(new DeleteObjectsConfigurationParameters(CacheData.ConfigurationManager, CacheData.AdminObjectType, ConfigurationId));
                }
            }
            catch (Exception ex)
            {
               // Every failure, including the provider's own exceptions, is rethrown as a
               // ConfigurationReferenceException in the session culture, with the original exception
               // as its inner exception.
               throw new ConfigurationReferenceException(CacheData.ConfigurationManager.Session.CultureInfo, ex);
            }
        }
        /// <summary>
        /// Adds no rules of its own; the result is the base validation's.
        /// </summary>
        internal override bool IsValid(out Validator validationIssue)
        {
            // Check base validation rules
            if (base.IsValid(out validationIssue))
            {
                return true;
            }

            return false;
        }

        public static class Rights
        {
            /// <summary>
            /// These right names are sent as the rights query XML and must match the names the
            /// server knows.
            /// </summary>
            static Rights()
            {
                Admin = new RightsQueryFilter<ReportSystemSettingConfiguration>() {Xml = @"AdminReportSystemSetting"};
                View = new RightsQueryFilter<ReportSystemSettingConfiguration>() {Xml = @"ViewReportSystemSetting"};
            }

            public static RightsQueryFilter<ReportSystemSettingConfiguration> Admin { get; private set; }

            public static RightsQueryFilter<ReportSystemSettingConfiguration> View { get; private set; }
        }

        /// <summary>
        /// Possible settable and gettable properties for Report System Setting Configurations
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Report system setting property
            /// </summary>
            Id,
            /// <summary>
            /// Report system setting property
            /// </summary>
            SystemLogoFile,
            /// <summary>
            /// Report system setting property
            /// </summary>
            FirstDayOfWeek,
            /// <summary>
            /// Report system setting property
            /// </summary>
            TimeoutPeriod,
            /// <summary>
            /// Object metadata of this object
            /// </summary>
            LastModifiedUser,
            /// <summary>
            /// Object metadata of this object
            /// </summary>
            LastModifiedDateTime,
            /// <summary>
            /// Object metadata of this object
            /// </summary>
            Version,
            /// <summary>
            /// Read only boolean.
            /// </summary>
            ReadOnly,
            /// <summary>
            /// Display name of this object
            /// </summary>
            DisplayName,
        };
    }
}
