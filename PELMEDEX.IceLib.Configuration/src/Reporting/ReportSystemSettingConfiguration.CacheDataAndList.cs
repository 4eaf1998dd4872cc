using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PELMEDEX.IceLib.Configuration.Reporting {
	/// <summary>
	/// Provides cache data access to IceLib.
	/// </summary>
	internal class ReportSystemSettingConfigurationCacheData : CacheData<ReportSystemSettingConfiguration, ReportSystemSettingConfiguration.Property> {
		private IConfigurationProvider _Provider;

		/// <summary>
		/// Retrieve the object that can handle communications with the server.
		/// </summary>
		public override IConfigurationProvider ConfigurationProvider {
			// The provider is built on first use and then reused, so it binds to whatever session
			// the configuration manager holds at that moment; a later session change is not picked
			// up.
			get { return _Provider ?? (_Provider = new ReportSystemSettingConfigurationProvider(ConfigurationManager.Session)); }
		}

		/// <summary>
		/// Builds a fresh dictionary on every call, so each cache data instance gets its own
		/// property definitions. Keys must match the element names the provider writes, such as
		/// "SystemLogoFile" and "TimeoutPeriod".
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<ReportSystemSettingConfiguration.Property>> LazyInitializePropertyCollection() {
			// Each factory lambda fixes the value type that a property is parsed into: DayOfWeek
			// for FirstDayOfWeek, int for TimeoutPeriod and Version, DateTime for
			// LastModifiedDateTime. Changing a type here must match the wrapper's typed getters.
			return new Dictionary<string, ConfigurationPropertyDefinition<ReportSystemSettingConfiguration.Property>> {
				{ "Id", new ConfigurationPropertyDefinition<ReportSystemSettingConfiguration.Property>(ReportSystemSettingConfiguration.Property.Id, "Id", () => new GeneralConfigurationProperty<ReportSystemSettingConfiguration.Property, string>(ReportSystemSettingConfiguration.Property.Id, "Id"), PropertyModifyRestrictionType.None) }, { "SystemLogoFile", new ConfigurationPropertyDefinition<ReportSystemSettingConfiguration.Property>(ReportSystemSettingConfiguration.Property.SystemLogoFile, "SystemLogoFile", () => new GeneralConfigurationProperty<ReportSystemSettingConfiguration.Property, string>(ReportSystemSettingConfiguration.Property.SystemLogoFile, "SystemLogoFile"), PropertyModifyRestrictionType.None) }, { "FirstDayOfWeek", new ConfigurationPropertyDefinition<ReportSystemSettingConfiguration.Property>(ReportSystemSettingConfiguration.Property.FirstDayOfWeek, "FirstDayOfWeek", () => new GeneralConfigurationProperty<ReportSystemSettingConfiguration.Property, DayOfWeek>(ReportSystemSettingConfiguration.Property.FirstDayOfWeek, "FirstDayOfWeek"), PropertyModifyRestrictionType.None) }, { "TimeoutPeriod", new ConfigurationPropertyDefinition<ReportSystemSettingConfiguration.Property>(ReportSystemSettingConfiguration.Property.TimeoutPeriod, "TimeoutPeriod", () => new GeneralConfigurationProperty<ReportSystemSettingConfiguration.Property, int>(ReportSystemSettingConfiguration.Property.TimeoutPeriod, "TimeoutPeriod"), PropertyModifyRestrictionType.None) }, { "LastModifiedUser", new ConfigurationPropertyDefinition<ReportSystemSettingConfiguration.Property>(ReportSystemSettingConfiguration.Property.LastModifiedUser, "LastModifiedUser", () => new GeneralConfigurationProperty<ReportSystemSettingConfiguration.Property, string>(ReportSystemSettingConfiguration.Property.LastModifiedUser, "LastModifiedUser"), PropertyModifyRestrictionType.None) }, { "LastModifiedDateTime", new ConfigurationPropertyDefinition<ReportSystemSettingConfiguration.Property>(ReportSystemSettingConfiguration.Property.LastModifiedDateTime, "LastModifiedDateTime", () => new GeneralConfigurationProperty<ReportSystemSettingConfiguration.Property, DateTime>(ReportSystemSettingConfiguration.Property.LastModifiedDateTime, "LastModifiedDateTime"), PropertyModifyRestrictionType.None) }, { "Version", new ConfigurationPropertyDefinition<ReportSystemSettingConfiguration.Property>(ReportSystemSettingConfiguration.Property.Version, "Version", () => new GeneralConfigurationProperty<ReportSystemSettingConfiguration.Property, int>(ReportSystemSettingConfiguration.Property.Version, "Version"), PropertyModifyRestrictionType.None) }, { "ReadOnly", new ConfigurationPropertyDefinition<ReportSystemSettingConfiguration.Property>(ReportSystemSettingConfiguration.Property.ReadOnly, "ReadOnly", () => new GeneralConfigurationProperty<ReportSystemSettingConfiguration.Property, bool>(ReportSystemSettingConfiguration.Property.ReadOnly, "ReadOnly"), PropertyModifyRestrictionType.None) }
			};
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CacheData"/> class.
		/// </summary>
		public ReportSystemSettingConfigurationCacheData() : base(LazyInitializePropertyCollection()) {
		}

		/// <summary>
		/// Initializes a new instance of the CacheData class.
		/// </summary>
		/// <param name="copy">The CacheData to copy.</param>
		public ReportSystemSettingConfigurationCacheData(ReportSystemSettingConfigurationCacheData copy)
			: base(copy) {
		}

		/// <summary>
		/// Gets a strongly typed object wrapper of this cache data class.
		/// </summary>
		/// <returns>A new strongly typed object wrapper of this cache data class.</returns>
		public override ReportSystemSettingConfiguration GetWrapperObject() {
			// Every call returns a new wrapper over this same cache data, so wrappers share state
			// rather than copy it.
			return new ReportSystemSettingConfiguration(this);
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>A new strongly typed object of this cache data class.</returns>
		public override object Clone() {
			// The copy constructor passes the source to the base class, which decides how deep the
			// copy goes.
			return new ReportSystemSettingConfigurationCacheData(this);
		}
	}


	/// <summary>
	/// Contains a list of <see cref="ReportSystemSettingConfiguration"/> objects.
	/// </summary>
	public class ReportSystemSettingConfigurationList : EditableConfigurationList<ReportSystemSettingConfiguration, ReportSystemSettingConfiguration.Property> {
		private ReportSystemSettingConfigurationProvider _Provider;

		internal override IConfigurationProvider ConfigurationProvider {
			// This is the same lazy creation as in the cache data, but this field is typed to the
			// concrete provider.
			get { return _Provider ?? (_Provider = new ReportSystemSettingConfigurationProvider(ConfigurationManager.Session)); }
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="Configuration.ReportSystemSettingConfigurationList"/> class.
		/// </summary>
		/// <param name="configurationManager"><see cref="Configuration.ConfigurationManager"/> object for this system.</param>
		public ReportSystemSettingConfigurationList(ConfigurationManager configurationManager) : base(configurationManager) { }

		/// <summary>
		/// Create the <see cref="ReportSystemSettingConfiguration"/> object and return.  The object will have all properties
		/// intialized.
		/// </summary>
		/// <returns>A new <see cref="ReportSystemSettingConfiguration"/> object to be added to the list.</returns>
		internal override ReportSystemSettingConfiguration CreateObjectImpl() {
			// The generic Create call decides which cache data type backs new list entries; it
			// must stay the settings cache data type.
			return Create<ReportSystemSettingConfigurationCacheData>();
		}
	}
}
