/*
 * Defines the cached record for a wrap-up category: a table of named properties, each with a
 * factory that builds its property object and a flag saying whether it may be changed. The
 * parameterless constructor seeds CacheData with a new table from
 * LazyInitializePropertyCollection. Clone reuses the copy constructor, and GetWrapperObject puts a
 * WrapUpCategoryConfiguration in front of the record. Besides its own category fields, the record
 * carries the same four standard entries as the voice module and web services parameter records.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Cache data item for the Wrap Up Category set in the Interactions Configuration Manager.  Describes the properties in a wrap up category
	///  configuration object within the cache.
	/// </summary>
	internal class WrapUpCategoryConfigurationCacheData : CacheData<WrapUpCategoryConfiguration, WrapUpCategoryConfiguration.Property>
	{
        /// <summary>
        /// Declared static new so that the base class member of the same name is hidden and the
        /// constructor's unqualified call lands here; without this method the constructor would get
        /// the base table. The method returns a new dictionary with new definition objects inside
        /// it each time, so two records never share a table. A key added twice would make the
        /// collection initializer throw ArgumentException the first time a record is built with the
        /// parameterless constructor.
        /// </summary>
        internal static new Dictionary<string, ConfigurationPropertyDefinition<WrapUpCategoryConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // Keys do not always match their enum member: "acg_assignment" maps to
            // AccessControlGroupAssignment with a ConfigurationId value, and "System" maps to
            // IsPermanent. Lookups are case sensitive, so "system" would not find that entry. The
            // twelve entries split into three ReadOnly (System, DateCreated, DateLastModified) and
            // nine None. Label holds a MultiLanguageString, PhoneNumberStatus, RecordStatus and
            // Notes hold strings, ShouldIncrementAttempts, IsActualContact and
            // IsSuccessfulInteraction hold Boolean values, and custom holds a string-to-string
            // dictionary. Each key is repeated as the definition name and the property name, so a
            // rename touches three strings.
            return new Dictionary<string, ConfigurationPropertyDefinition<WrapUpCategoryConfiguration.Property>>
                       {
                           {
                               "acg_assignment", new ConfigurationPropertyDefinition<WrapUpCategoryConfiguration.Property>(
                                                  WrapUpCategoryConfiguration.Property.AccessControlGroupAssignment,
                                                  "acg_assignment",
                                                  () => new GeneralConfigurationProperty<WrapUpCategoryConfiguration.Property, ConfigurationId>(
                                                      WrapUpCategoryConfiguration.Property.AccessControlGroupAssignment,
                                                      "acg_assignment"), PropertyModifyRestrictionType.None)
                               },
                           {
                               "ShouldIncrementAttempts", new ConfigurationPropertyDefinition<WrapUpCategoryConfiguration.Property>(
                                                  WrapUpCategoryConfiguration.Property.ShouldIncrementAttempts,
                                                  "ShouldIncrementAttempts",
                                                  () => new GeneralConfigurationProperty<WrapUpCategoryConfiguration.Property, Boolean>(
                                                      WrapUpCategoryConfiguration.Property.ShouldIncrementAttempts,
                                                      "ShouldIncrementAttempts"), PropertyModifyRestrictionType.None)
                               },
                           {
                               "IsActualContact", new ConfigurationPropertyDefinition<WrapUpCategoryConfiguration.Property>(
                                                  WrapUpCategoryConfiguration.Property.IsActualContact,
                                                  "IsActualContact",
                                                  () => new GeneralConfigurationProperty<WrapUpCategoryConfiguration.Property, Boolean>(
                                                      WrapUpCategoryConfiguration.Property.IsActualContact,
                                                      "IsActualContact"), PropertyModifyRestrictionType.None)
                               },
                           {
                               "IsSuccessfulInteraction", new ConfigurationPropertyDefinition<WrapUpCategoryConfiguration.Property>(
                                                  WrapUpCategoryConfiguration.Property.IsSuccessfulInteraction,
                                                  "IsSuccessfulInteraction",
                                                  () => new GeneralConfigurationProperty<WrapUpCategoryConfiguration.Property, Boolean>(
                                                      WrapUpCategoryConfiguration.Property.IsSuccessfulInteraction,
                                                      "IsSuccessfulInteraction"), PropertyModifyRestrictionType.None)
                               },
                           {
                               "Label", new ConfigurationPropertyDefinition<WrapUpCategoryConfiguration.Property>(
                                                  WrapUpCategoryConfiguration.Property.Label,
                                                  "Label",
                                                  () => new GeneralConfigurationProperty<WrapUpCategoryConfiguration.Property, MultiLanguageString>(
                                                      WrapUpCategoryConfiguration.Property.Label,
                                                      "Label"), PropertyModifyRestrictionType.None)
                               },
                           {
                               "PhoneNumberStatus", new ConfigurationPropertyDefinition<WrapUpCategoryConfiguration.Property>(
                                                  WrapUpCategoryConfiguration.Property.PhoneNumberStatus,
                                                  "PhoneNumberStatus",
                                                  () => new GeneralConfigurationProperty<WrapUpCategoryConfiguration.Property, String>(
                                                      WrapUpCategoryConfiguration.Property.PhoneNumberStatus,
                                                      "PhoneNumberStatus"), PropertyModifyRestrictionType.None)
                               },
                           {
                               "RecordStatus", new ConfigurationPropertyDefinition<WrapUpCategoryConfiguration.Property>(
                                                  WrapUpCategoryConfiguration.Property.RecordStatus,
                                                  "RecordStatus",
                                                  () => new GeneralConfigurationProperty<WrapUpCategoryConfiguration.Property, String>(
                                                      WrapUpCategoryConfiguration.Property.RecordStatus,
                                                      "RecordStatus"), PropertyModifyRestrictionType.None)
                               },
                           {
                               "System", new ConfigurationPropertyDefinition<WrapUpCategoryConfiguration.Property>(
                                                  WrapUpCategoryConfiguration.Property.IsPermanent,
                                                  "System",
                                                  () => new GeneralConfigurationProperty<WrapUpCategoryConfiguration.Property, Boolean>(
                                                      WrapUpCategoryConfiguration.Property.IsPermanent,
                                                      "System"), PropertyModifyRestrictionType.ReadOnly)
                               },
                           {
                               "DateCreated", new ConfigurationPropertyDefinition<WrapUpCategoryConfiguration.Property>(
                                                  WrapUpCategoryConfiguration.Property.StandardProperties_DateCreated,
                                                  "DateCreated",
                                                  () => new GeneralConfigurationProperty<WrapUpCategoryConfiguration.Property, DateTime>(
                                                      WrapUpCategoryConfiguration.Property.StandardProperties_DateCreated,
                                                      "DateCreated"), PropertyModifyRestrictionType.ReadOnly)
                               },
                           {
                               "DateLastModified", new ConfigurationPropertyDefinition<WrapUpCategoryConfiguration.Property>(
                                                  WrapUpCategoryConfiguration.Property.StandardProperties_DateLastModified,
                                                  "DateLastModified",
                                                  () => new GeneralConfigurationProperty<WrapUpCategoryConfiguration.Property, DateTime>(
                                                      WrapUpCategoryConfiguration.Property.StandardProperties_DateLastModified,
                                                      "DateLastModified"), PropertyModifyRestrictionType.ReadOnly)
                               },
                           {
                               "Notes", new ConfigurationPropertyDefinition<WrapUpCategoryConfiguration.Property>(
                                                  WrapUpCategoryConfiguration.Property.StandardProperties_Notes,
                                                  "Notes",
                                                  () => new GeneralConfigurationProperty<WrapUpCategoryConfiguration.Property, string>(
                                                      WrapUpCategoryConfiguration.Property.StandardProperties_Notes,
                                                      "Notes"), PropertyModifyRestrictionType.None)
                               },
                           {
                               "custom", new ConfigurationPropertyDefinition<WrapUpCategoryConfiguration.Property>(
                                                  WrapUpCategoryConfiguration.Property.StandardProperties_CustomAttributes,
                                                  "custom",
                                                  () => new GeneralConfigurationProperty<WrapUpCategoryConfiguration.Property, IDictionary<string, string>>(
                                                      WrapUpCategoryConfiguration.Property.StandardProperties_CustomAttributes,
                                                      "custom"), PropertyModifyRestrictionType.None)
                               }
                       };
        }

		/// <summary>
		/// Every record built here owns a separate twelve-entry table from the method above, so
		/// editing one record's table does not change another record's table.
		/// </summary>
		public WrapUpCategoryConfigurationCacheData() : base(LazyInitializePropertyCollection())
		{
		}

		/// <summary>
		/// Backs Clone. The class declares no fields of its own, so the base copy constructor does
		/// the full copy. A field added here would also need copying in this body, as the mailbox
		/// cache data does for ParentConfigurationId.
		/// </summary>
		public WrapUpCategoryConfigurationCacheData(WrapUpCategoryConfigurationCacheData copy) : base(copy)
		{
		}

		/// <summary>
		/// Each call returns a separate WrapUpCategoryConfiguration built around this record, so
		/// two calls never give the same object reference.
		/// </summary>
		public override WrapUpCategoryConfiguration GetWrapperObject()
		{
			return new WrapUpCategoryConfiguration(this);
		}
		
		/// <summary>
		/// Returns object, so callers cast the result to WrapUpCategoryConfigurationCacheData. The
		/// copy itself comes from the copy constructor, which hands all the work to the base class.
		/// </summary>
		public override object Clone()
		{
			return new WrapUpCategoryConfigurationCacheData(this);
		}
	}
}
