using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.Reporting;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    /// <summary>
    /// Represents the remote configuration object ReportCustomData.
    /// </summary>
	public class ReportCustomDataConfiguration : EditableListConfigurationObject<ReportCustomDataConfiguration.Property> 
	{
		private ReportCustomDataConfigurationCacheData _CacheData;

		#region ConfigurationObject Overrides

		/// <summary>
		/// The id is fixed from the cache data at construction, so replacing CacheData later does
		/// not change the base id.
		/// </summary>
		internal ReportCustomDataConfiguration(ReportCustomDataConfigurationCacheData cacheData) : base(cacheData.ConfigurationManager, cacheData.Id)
		{
			_CacheData = cacheData;
		}

		internal override ICacheData CacheData
		{
            get { return _CacheData; }
		    set
		    {
                // The lock is taken on the instance being replaced, so two setters racing on one
                // object may each lock a different one.
                lock(_CacheData)
                {
                    _CacheData = (ReportCustomDataConfigurationCacheData)value;
                }
		    }
		}

		#endregion

		#region Configuration Operations

        /// <summary>
        /// Attempts to delete the object represented by this configuration object
        /// from the server, if it exists there.
        /// </summary>
        /// <exception cref="ConfigurationReferenceException">The reference or a dependent reference was missing.</exception>
        internal override void DeleteImpl()
        {
            // Uses the plain provider when there is one, and the parameterized one otherwise. With
            // neither, nothing is deleted and no error is raised.
            try
            {
                if (CacheData.ConfigurationProvider != null)
                {
	                CacheData.ConfigurationProvider.DeleteObjects(CacheData.AdminObjectType, ConfigurationId);
                }
                else if (CacheData.ParameterizedConfigurationProvider != null)
                {
                    CacheData.ParameterizedConfigurationProvider.DeleteObjects<ReportCustomDataConfiguration.Property>(
                        new DeleteObjectsConfigurationParameters(CacheData.ConfigurationManager,
                            CacheData.AdminObjectType, ConfigurationId));
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing session, is rethrown as a reference error in
                // the session's culture, with the original exception as its inner exception.
                throw new ConfigurationReferenceException(CacheData.ConfigurationManager.Session.CultureInfo, ex);
            }
        }

		#endregion

		#region Rights Filters

		public static class Rights
		{
			public static RightsQueryFilter<ReportCustomDataConfiguration> Admin { get; private set; }

			public static RightsQueryFilter<ReportCustomDataConfiguration> View { get; private set; }

			/// <summary>
			/// Initializes the <see cref="Admin"/>, and <see cref="View"/> rights filters with their Xml representations.
			/// </summary>
			static Rights()
			{
				// These strings are the Xml sent for each rights filter, so they must match the
				// rights names the server knows.
				Admin = new RightsQueryFilter<ReportCustomDataConfiguration> {Xml = "AdminReportCustomData"};
				View = new RightsQueryFilter<ReportCustomDataConfiguration> {Xml = "ViewReportCustomData"};
			}
		}

		#endregion

        /// <summary>
        /// A list of all configuration properties on a ReportCustomData that can have their value retrieved.
        /// </summary>
        public enum Property
        {
            Id,
            ReportId,
            Name,
            Description,
            IsEncrypted,
            Data,
            LastModifiedUser,
            LastModifiedDateTimeUtc,
            Version,
            ReadOnly,
            /// <summary>
            /// DisplayName has no convenience getter below, unlike the other members.
            /// </summary>
            DisplayName
        };

		#region Convenient Properties

        public GeneralConfigurationProperty<Property, string> Id
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Id); }
		}

        public GeneralConfigurationProperty<Property, string> ReportId
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.ReportId); }
		}

		public GeneralConfigurationProperty<Property, string> Name
		{
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Name); }
		}

		public GeneralConfigurationProperty<Property, string> Description
		{
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Description); }
		}

		public GeneralConfigurationProperty<Property, bool> IsEncrypted
		{
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsEncrypted); }
		}

		public GeneralConfigurationProperty<Property, string> Data
		{
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Data); }
		}

		public GeneralConfigurationProperty<Property, string> LastModifiedUser
		{
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.LastModifiedUser); }
		}

		public GeneralConfigurationProperty<Property, DateTime> LastModifiedDateTimeUtc
		{
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, DateTime>>(Property.LastModifiedDateTimeUtc); }
		}

		public GeneralConfigurationProperty<Property, int> Version
		{
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.Version); }
		}

		public GeneralConfigurationProperty<Property, bool> ReadOnly
		{
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.ReadOnly); }
		}

        /// <summary>
        /// Gets a list of properties which have been changed since the configuration object was last saved.
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged
        {
            get
            {
                // Returns a read-only view of the live list, so it reflects later changes until
                // the cache data is replaced.
                return _CacheData.PropertiesChanged.AsReadOnly();
            }
        }

		#endregion
	}
}
