using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;


namespace PELMEDEX.IceLib.Configuration.Reporting {
	/// <summary>
	/// Provides access to server reporting table configuration in IceLib.
	/// </summary>
	public class ReportTableConfiguration : EditableListConfigurationObject<ReportTableConfiguration.Property> {
		private ReportTableConfigurationCacheData _CacheData;

		/// <summary>
		/// Report table properties.
		/// </summary>
		public enum Property {
			/// <summary>
			/// Id property.
			/// </summary>
			[KeyIndex(0)]
			[Key]
			Id,

			/// <summary>
			/// ReportId property.
			/// </summary>
			ReportId,

			/// <summary>
			/// TableName property.
			/// </summary>
			TableName,

			/// <summary>
			/// IcDataSource property.
			/// </summary>
			IcDataSource,

			/// <summary>
			/// Report table server ViewSequence propery.
			/// </summary>
			Sequence,

			/// <summary>
			/// Last modified user property.
			/// </summary>
	   		LastModifiedUser,

			/// <summary>
			/// Last modified date property.
			/// </summary>
			LastModifiedDateTimeUtc,

			/// <summary>
			/// Version property
			/// </summary>
			Version,

			/// <summary>
			/// Read only property.
			/// </summary>
			ReadOnly,

			/// <summary>
			/// The alias lets the value also be looked up under "ReportName". No cache definition
			/// is registered for this property below.
			/// </summary>
			[Alias("ReportName")]
			DisplayName,
		}

		public static class Rights {
			/// <summary>
			/// Both filters are set once in the static constructor. Their Xml strings are the right
			/// names passed to rights queries.
			/// </summary>
			public static RightsQueryFilter<ReportTableConfiguration> Admin { get; private set; }
			public static RightsQueryFilter<ReportTableConfiguration> View { get; private set; }

			static Rights() {
				Admin = new RightsQueryFilter<ReportTableConfiguration> { Xml = "AdminReportTable" };
				View = new RightsQueryFilter<ReportTableConfiguration> { Xml = "ViewReportTable" };
			}
		}

		/// <summary>
		/// The base class takes the manager and id from the cache data, so the cache data must
		/// already hold both.
		/// </summary>
		internal ReportTableConfiguration(ReportTableConfigurationCacheData cacheData) : base(cacheData.ConfigurationManager, cacheData.Id) {
			_CacheData = cacheData;
		}

		internal override ICacheData CacheData {
			get { return _CacheData; }
			set {
				// The lock is taken on the old instance, so a reader holding the new one is not
				// serialised against this swap.
				lock (_CacheData) {
					_CacheData = (ReportTableConfigurationCacheData)value;
				}
			}
		}

		/// <summary>
		/// Gets the Id property.
		/// </summary>
		public GeneralConfigurationProperty<Property, string> Id { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Id); } }

		/// <summary>
		/// Gets the report id property.
		/// </summary>
		public GeneralConfigurationProperty<Property, string> ReportId { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.ReportId); } }

		/// <summary>
		/// Gets the table name property.
		/// </summary>
		public GeneralConfigurationProperty<Property, string> TableName { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.TableName); } }

		/// <summary>
		/// Gets the IC data source property.
		/// </summary>
		public GeneralConfigurationProperty<Property, string> IcDataSource { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.IcDataSource); } }

		/// <summary>
		/// Gets the view sequence property of this report table.
		/// </summary>
		public GeneralConfigurationProperty<Property, int> Sequence { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.Sequence); } }

		/// <summary>
		/// Gets the last modified user of this report table.  Not editable.
		/// </summary>
		public GeneralConfigurationProperty<Property, string> LastModifiedUser { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.LastModifiedUser); } }

		/// <summary>
		/// Gets the last modified date property of this report table.  Not editable.
		/// </summary>
		public GeneralConfigurationProperty<Property, DateTime> LastModifiedDateTimeUtc { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, DateTime>>(Property.LastModifiedDateTimeUtc); } }

		/// <summary>
		/// Gets the Version property of this report table.  Not editable.
		/// </summary>
		public GeneralConfigurationProperty<Property, int> Version { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.Version); } }

		/// <summary>
		/// Gets the read only property of this report table.  Not editable.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> ReadOnly { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.ReadOnly); } }

		/// <summary>
		/// Gets a list of modified properties.
		/// </summary>
		public ReadOnlyCollection<Property> PropertiesChanged { get { return _CacheData.PropertiesChanged.AsReadOnly(); } }

		/// <summary>
		/// Handles deleting this report table.
		/// </summary>
		internal override void DeleteImpl() {
			// Any failure from either provider path is reported as a reference error, with its real
			// cause as the inner exception.
			try {
				// Try and delete this Report Table
				if (CacheData.ConfigurationProvider != null) {
					// The plain provider takes precedence; the parameterized provider is only used
					// when no plain provider exists.
					CacheData.ConfigurationProvider.DeleteObjects(CacheData.AdminObjectType, ConfigurationId);
				} else if (CacheData.ParameterizedConfigurationProvider != null) {
					CacheData.ParameterizedConfigurationProvider.DeleteObjects<Property>(new DeleteObjectsConfigurationParameters(CacheData.ConfigurationManager, CacheData.AdminObjectType, ConfigurationId));
				}
			} catch (Exception ex) {
				// A report table that is still in use cannot be deleted.
				throw new ConfigurationReferenceException(CacheData.ConfigurationManager.Session.CultureInfo, ex);
			}
		}
	}

	/// <summary>
	/// Provides cache data access to IceLib for report tables.
	/// </summary>
	internal class ReportTableConfigurationCacheData : CacheData<ReportTableConfiguration, ReportTableConfiguration.Property> {
		private IConfigurationProvider _Provider;

		/// <summary>
		/// Retrieve the object that can handle communications with the server.
		/// </summary>
		public override IConfigurationProvider ConfigurationProvider {
			// Report tables use their own provider type, created once per cache data on first
			// access.
			get { return _Provider ?? (_Provider = new ReportTableConfigurationProvider(ConfigurationManager.Session)); }
		}

		/// <summary>
		/// DisplayName has no entry here, so it has no cache definition even though the enum
		/// declares it.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<ReportTableConfiguration.Property>>
		LazyInitializePropertyCollection() {
			return new Dictionary<string, ConfigurationPropertyDefinition<ReportTableConfiguration.Property>> {
				{ "Id", new ConfigurationPropertyDefinition<ReportTableConfiguration.Property>(ReportTableConfiguration.Property.Id, "Id", () => new GeneralConfigurationProperty<ReportTableConfiguration.Property, string>(ReportTableConfiguration.Property.Id, "Id"), PropertyModifyRestrictionType.None) }, { "ReportId", new ConfigurationPropertyDefinition<ReportTableConfiguration.Property>(ReportTableConfiguration.Property.ReportId, "ReportId", () => new GeneralConfigurationProperty<ReportTableConfiguration.Property, string>(ReportTableConfiguration.Property.ReportId, "ReportId"), PropertyModifyRestrictionType.None) }, { "TableName", new ConfigurationPropertyDefinition<ReportTableConfiguration.Property>(ReportTableConfiguration.Property.TableName, "TableName", () => new GeneralConfigurationProperty<ReportTableConfiguration.Property, string>(ReportTableConfiguration.Property.TableName, "TableName"), PropertyModifyRestrictionType.None) }, { "IcDataSource", new ConfigurationPropertyDefinition<ReportTableConfiguration.Property>(ReportTableConfiguration.Property.IcDataSource, "IcDataSource", () => new GeneralConfigurationProperty<ReportTableConfiguration.Property, string>(ReportTableConfiguration.Property.IcDataSource, "IcDataSource"), PropertyModifyRestrictionType.None) }, { "Sequence", new ConfigurationPropertyDefinition<ReportTableConfiguration.Property>(ReportTableConfiguration.Property.Sequence, "Sequence", () => new GeneralConfigurationProperty<ReportTableConfiguration.Property, int>(ReportTableConfiguration.Property.Sequence, "Sequence"), PropertyModifyRestrictionType.None) }, { "LastModifiedUser", new ConfigurationPropertyDefinition<ReportTableConfiguration.Property>(ReportTableConfiguration.Property.LastModifiedUser, "LastModifiedUser", () => new GeneralConfigurationProperty<ReportTableConfiguration.Property, string>(ReportTableConfiguration.Property.LastModifiedUser, "LastModifiedUser"), PropertyModifyRestrictionType.None) }, { "LastModifiedDateTimeUtc", new ConfigurationPropertyDefinition<ReportTableConfiguration.Property>(ReportTableConfiguration.Property.LastModifiedDateTimeUtc, "LastModifiedDateTimeUtc", () => new GeneralConfigurationProperty<ReportTableConfiguration.Property, DateTime>(ReportTableConfiguration.Property.LastModifiedDateTimeUtc, "LastModifiedDateTimeUtc"), PropertyModifyRestrictionType.None) }, { "Version", new ConfigurationPropertyDefinition<ReportTableConfiguration.Property>(ReportTableConfiguration.Property.Version, "Version", () => new GeneralConfigurationProperty<ReportTableConfiguration.Property, int>(ReportTableConfiguration.Property.Version, "Version"), PropertyModifyRestrictionType.None) }, { "ReadOnly", new ConfigurationPropertyDefinition<ReportTableConfiguration.Property>(ReportTableConfiguration.Property.ReadOnly, "ReadOnly", () => new GeneralConfigurationProperty<ReportTableConfiguration.Property, bool>(ReportTableConfiguration.Property.ReadOnly, "ReadOnly"), PropertyModifyRestrictionType.None) }
			};
	}

		/// <summary>
		/// Initializes a new instance of the <see cref="CacheData"/> class.
		/// </summary>
		public ReportTableConfigurationCacheData() : base(LazyInitializePropertyCollection()) {
		}

		/// <summary>
		/// Initializes a new instance of the CacheData class.
		/// </summary>
		/// <param name="copy">The CacheData to copy.</param>
		public ReportTableConfigurationCacheData(ReportTableConfigurationCacheData copy)
			: base(copy) {
		}

		/// <summary>
		/// Gets a strongly typed object wrapper of this cache data class.
		/// </summary>
		/// <returns>A new strongly typed object wrapper of this cache data class.</returns>
		public override ReportTableConfiguration GetWrapperObject() {
			// Every call returns a new wrapper over this cache data, so all wrappers see the same
			// values.
			return new ReportTableConfiguration(this);
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>A new strongly typed object of this cache data class.</returns>
		public override object Clone() {
			return new ReportTableConfigurationCacheData(this);
		}
	}


	/// <summary>
	/// Contains a list of <see cref="ReportTableConfiguration"/> objects.
	/// </summary>
	public class ReportTableConfigurationList : EditableConfigurationList<ReportTableConfiguration, ReportTableConfiguration.Property> {
		private ReportTableConfigurationProvider _Provider;

		internal override IConfigurationProvider ConfigurationProvider {
			// The list creates its own provider instance, separate from any provider held by
			// individual items.
			get { return _Provider ?? (_Provider = new ReportTableConfigurationProvider(ConfigurationManager.Session)); }
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="Configuration.ReportTableConfigurationList"/> class.
		/// </summary>
		/// <param name="configurationManager"><see cref="Configuration.ConfigurationManager"/> object for this system.</param>
		public ReportTableConfigurationList(ConfigurationManager configurationManager) : base(configurationManager) { }

		/// <summary>
		/// Create the <see cref="ReportTableConfiguration "/> object and return.  The object will have all properties
		/// intialized.
		/// </summary>
		/// <returns>A new <see cref="ReportTableConfiguration"/> object to be added to the list.</returns>
		internal override ReportTableConfiguration CreateObjectImpl() {
			// New entries are backed by report table cache data created through the list's
			// manager.
			return Create<ReportTableConfigurationCacheData>();
		}
	}
}
