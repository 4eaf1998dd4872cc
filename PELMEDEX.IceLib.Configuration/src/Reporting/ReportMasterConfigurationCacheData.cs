/*
 * Describes the settings of a report master configuration and supplies the objects that read and
 * store them. A table of property definitions is built by name, each with a factory that creates a
 * typed property object, and is passed to the base cache through the constructor. The
 * configuration provider is created on first use from the configuration manager's session and is
 * then kept for this instance. Copies go through the copy constructor, so Clone and copying follow
 * one path, and GetWrapperObject hands this cache data to a new ReportMasterConfiguration.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
	/// <summary>
	/// Cache data typed on ReportMasterConfiguration and its Property enumeration. That pairing
	/// ties the definition table's enumeration values to the wrapper object that GetWrapperObject
	/// returns.
	/// </summary>
	internal class ReportMasterConfigurationCacheData : CacheData<ReportMasterConfiguration, ReportMasterConfiguration.Property> 
	{
		/// <summary>
		/// Holds the provider once it has been created. It stays null until ConfigurationProvider
		/// is first read. The copy constructor does not set it, so a copy made by Clone starts
		/// without a provider and creates its own on first access.
		/// </summary>
		private IConfigurationProvider _Provider;
		/// <summary>
		/// Returns the provider for this instance, creating it on the first call and reusing it
		/// after that.
		/// </summary>
		public override IConfigurationProvider ConfigurationProvider
		{
			// The null-coalescing assignment means only the first read constructs a
			// ReportMasterConfigurationProvider, using the Session that ConfigurationManager
			// exposes at that moment. Later reads return the same object, even if the manager's
			// session changes afterwards. ConfigurationManager must therefore be set before the
			// first read.
			get { return _Provider ?? (_Provider = new ReportMasterConfigurationProvider(this.ConfigurationManager.Session)); }
		}

		/// <summary>
		/// Builds a new property-definition table on every call rather than returning a shared one.
		/// Each caller gets its own dictionary and can change it without affecting other instances.
		/// Despite the name, the table itself is filled eagerly. Only the property objects inside
		/// it are deferred, each behind a factory lambda.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>> LazyInitializePropertyCollection()
		{
			return new Dictionary<string, ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>>
			{
				{ "Id",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.Id, "Id", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.Id, "Id"), PropertyModifyRestrictionType.None) },
				{ "CategoryId",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.CategoryId, "CategoryId", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.CategoryId, "CategoryId"), PropertyModifyRestrictionType.None) },
				{ "DSKey",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.DSKey, "DSKey", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, int> ( ReportMasterConfiguration.Property.DSKey, "DSKey"), PropertyModifyRestrictionType.None) },
				{ "FriendlyKey",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.FriendlyKey, "FriendlyKey", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.FriendlyKey, "FriendlyKey"), PropertyModifyRestrictionType.None) },
				{ "LinkedReportFriendlyKey",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.LinkedReportFriendlyKey, "LinkedReportFriendlyKey", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.LinkedReportFriendlyKey, "LinkedReportFriendlyKey"), PropertyModifyRestrictionType.None) },
				{ "Name",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.Name, "Name", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.Name, "Name"), PropertyModifyRestrictionType.None) },
				{ "NameResource",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.NameResource, "NameResource", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.NameResource, "NameResource"), PropertyModifyRestrictionType.None) },
				{ "Description",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.Description, "Description", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.Description, "Description"), PropertyModifyRestrictionType.None) },
				{ "DescriptionResource",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.DescriptionResource, "DescriptionResource", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.DescriptionResource, "DescriptionResource"), PropertyModifyRestrictionType.None) },
				{ "IsVisible",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.IsVisible, "IsVisible", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool> ( ReportMasterConfiguration.Property.IsVisible, "IsVisible"), PropertyModifyRestrictionType.None) },
				{ "SubTitle",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.SubTitle, "SubTitle", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.SubTitle, "SubTitle"), PropertyModifyRestrictionType.None) },
				{ "SubTitleResource",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.SubTitleResource, "SubTitleResource", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.SubTitleResource, "SubTitleResource"), PropertyModifyRestrictionType.None) },
				{ "AssemblyName",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.AssemblyName, "AssemblyName", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.AssemblyName, "AssemblyName"), PropertyModifyRestrictionType.None) },
				{ "ClassName",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.ClassName, "ClassName", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.ClassName, "ClassName"), PropertyModifyRestrictionType.None) },
				{ "Orientation",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.Orientation, "Orientation", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, PELMEDEX.IceLib.Configuration.DataTypes.Orientation> ( ReportMasterConfiguration.Property.Orientation, "Orientation"), PropertyModifyRestrictionType.None) },
				{ "ReportXml",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.ReportXml, "ReportXml", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.ReportXml, "ReportXml"), PropertyModifyRestrictionType.None) },
				{ "LogoFile",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.LogoFile, "LogoFile", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.LogoFile, "LogoFile"), PropertyModifyRestrictionType.None) },
				{ "MaxRows",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.MaxRows, "MaxRows", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, int> ( ReportMasterConfiguration.Property.MaxRows, "MaxRows"), PropertyModifyRestrictionType.None) },
				{ "LastRunDateTimeUtc",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.LastRunDateTimeUtc, "LastRunDateTimeUtc", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, DateTime> ( ReportMasterConfiguration.Property.LastRunDateTimeUtc, "LastRunDateTimeUtc"), PropertyModifyRestrictionType.None) },
				{ "LastRunUserId",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.LastRunUserId, "LastRunUserId", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.LastRunUserId, "LastRunUserId"), PropertyModifyRestrictionType.None) },
				{ "RunCount",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.RunCount, "RunCount", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, int> ( ReportMasterConfiguration.Property.RunCount, "RunCount"), PropertyModifyRestrictionType.None) },
				{ "IsLocked",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.IsLocked, "IsLocked", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool> ( ReportMasterConfiguration.Property.IsLocked, "IsLocked"), PropertyModifyRestrictionType.None) },
				{ "ICDataSource",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.ICDataSource, "ICDataSource", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.ICDataSource, "ICDataSource"), PropertyModifyRestrictionType.None) },
				{ "StoredProcedure",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.StoredProcedure, "StoredProcedure", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.StoredProcedure, "StoredProcedure"), PropertyModifyRestrictionType.None) },
				{ "StoredProcedureCount",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.StoredProcedureCount, "StoredProcedureCount", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.StoredProcedureCount, "StoredProcedureCount"), PropertyModifyRestrictionType.None) },
				{ "StoredProcedureSample",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.StoredProcedureSample, "StoredProcedureSample", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.StoredProcedureSample, "StoredProcedureSample"), PropertyModifyRestrictionType.None) },
				{ "ParameterPageHelpId",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.ParameterPageHelpId, "ParameterPageHelpId", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.ParameterPageHelpId, "ParameterPageHelpId"), PropertyModifyRestrictionType.None) },
				{ "ReportPageHelpId",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.ReportPageHelpId, "ReportPageHelpId", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.ReportPageHelpId, "ReportPageHelpId"), PropertyModifyRestrictionType.None) },
				{ "AllowParameterEdit",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.AllowParameterEdit, "AllowParameterEdit", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool> ( ReportMasterConfiguration.Property.AllowParameterEdit, "AllowParameterEdit"), PropertyModifyRestrictionType.None) },
				{ "AllowCount",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.AllowCount, "AllowCount", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool> ( ReportMasterConfiguration.Property.AllowCount, "AllowCount"), PropertyModifyRestrictionType.None) },
				{ "RequireAcl",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.RequireAcl, "RequireAcl", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool> ( ReportMasterConfiguration.Property.RequireAcl, "RequireAcl"), PropertyModifyRestrictionType.None) },
				{ "Notes",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.Notes, "Notes", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.Notes, "Notes"), PropertyModifyRestrictionType.None) },
				{ "ReportType",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.ReportType, "ReportType", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, PELMEDEX.IceLib.Configuration.DataTypes.ReportType> ( ReportMasterConfiguration.Property.ReportType, "ReportType"), PropertyModifyRestrictionType.None) },
				{ "Sequence",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.Sequence, "Sequence", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, int> ( ReportMasterConfiguration.Property.Sequence, "Sequence"), PropertyModifyRestrictionType.None) },
				{ "License",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.License, "License", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.License, "License"), PropertyModifyRestrictionType.None) },
				{ "CopyGuid",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.CopyGuid, "CopyGuid", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.CopyGuid, "CopyGuid"), PropertyModifyRestrictionType.None) },
				{ "CopyReportGuid",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.CopyReportGuid, "CopyReportGuid", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.CopyReportGuid, "CopyReportGuid"), PropertyModifyRestrictionType.None) },
				{ "LastModifiedUser",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.LastModifiedUser, "LastModifiedUser", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.LastModifiedUser, "LastModifiedUser"), PropertyModifyRestrictionType.None) },
				{ "LastModifiedDateTimeUtc",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.LastModifiedDateTimeUtc, "LastModifiedDateTimeUtc", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, DateTime> ( ReportMasterConfiguration.Property.LastModifiedDateTimeUtc, "LastModifiedDateTimeUtc"), PropertyModifyRestrictionType.None) },
				{ "IsReleased",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.IsReleased, "IsReleased", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool> ( ReportMasterConfiguration.Property.IsReleased, "IsReleased"), PropertyModifyRestrictionType.None) },
				{ "Version",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.Version, "Version", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, int> ( ReportMasterConfiguration.Property.Version, "Version"), PropertyModifyRestrictionType.None) },
				{ "TimeoutPeriod",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.TimeoutPeriod, "TimeoutPeriod", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, int> ( ReportMasterConfiguration.Property.TimeoutPeriod, "TimeoutPeriod"), PropertyModifyRestrictionType.None) },
				{ "ReadOnly",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.ReadOnly, "ReadOnly", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool> ( ReportMasterConfiguration.Property.ReadOnly, "ReadOnly"), PropertyModifyRestrictionType.None) },
				{ "FileName",  new ConfigurationPropertyDefinition<ReportMasterConfiguration.Property>(ReportMasterConfiguration.Property.FileName, "FileName", () => new GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ( ReportMasterConfiguration.Property.FileName, "FileName"), PropertyModifyRestrictionType.None) }	};
		}

		/// <summary>
		/// Gives every new instance its own freshly built definition table from
		/// LazyInitializePropertyCollection. This constructor is the path CreateObjectImpl in
		/// ReportMasterConfigurationList reaches through Create.
		/// </summary>
		public ReportMasterConfigurationCacheData() : base(LazyInitializePropertyCollection()) {}

		/// <summary>
		/// Passes the source instance to the base copy constructor, which decides what is copied.
		/// This class's own _Provider field is not carried over, so the copy resolves its provider
		/// again from its own ConfigurationManager on first access.
		/// </summary>
		public ReportMasterConfigurationCacheData(ReportMasterConfigurationCacheData copy) : base(copy)	{}

		/// <summary>
		/// Produces the public configuration object that callers work with in place of this cache
		/// data.
		/// </summary>
		public override ReportMasterConfiguration GetWrapperObject()
		{
			// Each call builds a new wrapper and passes this instance to it. Two calls therefore
			// return two distinct ReportMasterConfiguration objects, both constructed from the
			// same cache data.
			return new ReportMasterConfiguration(this);
		}

		/// <summary>
		/// Implements cloning through the copy constructor, so anything the base copy constructor
		/// copies is what the clone receives.
		/// </summary>
		public override object Clone()
		{
			// The result is typed as object, as the Clone signature requires, so callers cast it
			// back to ReportMasterConfigurationCacheData. Its provider field starts null, as
			// explained for the copy constructor.
			return new ReportMasterConfigurationCacheData(this);
		}
	}
}
