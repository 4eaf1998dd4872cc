/*
 * Defines the property table for access control group data kept in a cache, and how such data is
 * created, copied and wrapped. A static method builds a dictionary from property name to property
 * definition. The default constructor passes a fresh dictionary to the CacheData base. The copy
 * constructor passes an existing instance to the base instead, and Clone goes through that copy
 * path. GetWrapperObject puts an AccessControlGroupConfiguration around the instance. The table
 * alone decides which names exist, which enum member each maps to, what value type each holds and
 * whether it may be modified.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// The two type arguments bind this data to its wrapper type, which GetWrapperObject returns,
	/// and to the Property enum that every definition below is keyed on.
	/// </summary>
	internal class AccessControlGroupConfigurationCacheData : CacheData<AccessControlGroupConfiguration, AccessControlGroupConfiguration.Property>
	{		
		/// <summary>
		/// The static "new" modifier hides an inherited static member with the same name, so a call
		/// through the base type does not reach this table; the constructor reaches it by naming it
		/// on this class. Every call allocates a new dictionary and new definition objects, and
		/// nothing in the method stores or reuses them.
		/// </summary>
		internal static new Dictionary<string,ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// The initializer adds through Add, so a repeated key throws ArgumentException each
			// time this runs, which is during construction. Keys use the default case-sensitive
			// string comparer, so "custom" and "Custom" are different keys. Keys need not match
			// enum member names: "Tables" maps to Property.InteractionProcessorTables. Each entry
			// repeats the same enum value and name in the definition and again in its factory, so
			// a new entry must agree in all three places. The factories are lambdas that are not
			// invoked here. Of the 28 entries, 23 hold ConfigurationId collections, Parent holds a
			// single id, and only the two dates are ReadOnly.
			return new Dictionary<string,ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>>
					{
						{"Children", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.Children, "Children", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.Children, "Children"), PropertyModifyRestrictionType.None)},
						{"AccountCodes", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.AccountCodes, "AccountCodes", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.AccountCodes, "AccountCodes"), PropertyModifyRestrictionType.None)},
						{"ClientConfigurationTemplates", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.ClientConfigurationTemplates, "ClientConfigurationTemplates", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.ClientConfigurationTemplates, "ClientConfigurationTemplates"), PropertyModifyRestrictionType.None)},
						{"ImageResources", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.ImageResources, "ImageResources", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.ImageResources, "ImageResources"), PropertyModifyRestrictionType.None)},
						{"IpPhones", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.IpPhones, "IpPhones", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.IpPhones, "IpPhones"), PropertyModifyRestrictionType.None)},
						{"IpPhoneProxyGroups", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.IpPhoneProxyGroups, "IpPhoneProxyGroups", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.IpPhoneProxyGroups, "IpPhoneProxyGroups"), PropertyModifyRestrictionType.None)},
						{"IpPhoneRingSets", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.IpPhoneRingSets, "IpPhoneRingSets", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.IpPhoneRingSets, "IpPhoneRingSets"), PropertyModifyRestrictionType.None)},
						{"IpPhoneTemplates", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.IpPhoneTemplates, "IpPhoneTemplates", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.IpPhoneTemplates, "IpPhoneTemplates"), PropertyModifyRestrictionType.None)},
						{"KeywordSets", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.KeywordSets, "KeywordSets", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.KeywordSets, "KeywordSets"), PropertyModifyRestrictionType.None)},
						{"Layouts", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.Layouts, "Layouts", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.Layouts, "Layouts"), PropertyModifyRestrictionType.None)},
						{"Locations", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.Locations, "Locations", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.Locations, "Locations"), PropertyModifyRestrictionType.None)},
						{"PasswordPolicies", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.PasswordPolicies, "PasswordPolicies", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.PasswordPolicies, "PasswordPolicies"), PropertyModifyRestrictionType.None)},
						{"Roles", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.Roles, "Roles", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.Roles, "Roles"), PropertyModifyRestrictionType.None)},
						{"Schedules", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.Schedules, "Schedules", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.Schedules, "Schedules"), PropertyModifyRestrictionType.None)},
						{"Skills", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.Skills, "Skills", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.Skills, "Skills"), PropertyModifyRestrictionType.None)},
						{"Stations", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.Stations, "Stations", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.Stations, "Stations"), PropertyModifyRestrictionType.None)},
						{"StationGroups", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.StationGroups, "StationGroups", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.StationGroups, "StationGroups"), PropertyModifyRestrictionType.None)},
						{"StationTemplates", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.StationTemplates, "StationTemplates", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.StationTemplates, "StationTemplates"), PropertyModifyRestrictionType.None)},
						{"Tables", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.InteractionProcessorTables, "Tables", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.InteractionProcessorTables, "Tables"), PropertyModifyRestrictionType.None)},
						{"Users", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.Users, "Users", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.Users, "Users"), PropertyModifyRestrictionType.None)},
						{"Workgroups", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.Workgroups, "Workgroups", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.Workgroups, "Workgroups"), PropertyModifyRestrictionType.None)},
						{"WrapUpCodes", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.WrapUpCodes, "WrapUpCodes", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.WrapUpCodes, "WrapUpCodes"), PropertyModifyRestrictionType.None)},
						{"WrapUpCategories", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.WrapUpCategories, "WrapUpCategories", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.Collections.ObjectModel.Collection<ConfigurationId>>(AccessControlGroupConfiguration.Property.WrapUpCategories, "WrapUpCategories"), PropertyModifyRestrictionType.None)},
						{"Parent", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.Parent, "Parent", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, ConfigurationId>(AccessControlGroupConfiguration.Property.Parent, "Parent"), PropertyModifyRestrictionType.None)},
						{"DateCreated", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.DateTime>(AccessControlGroupConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly)},
						{"DateLastModified", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, System.DateTime>(AccessControlGroupConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly)},
						{"Notes", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.StandardProperties_Notes, "Notes", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, string>(AccessControlGroupConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None)},
						{"custom", new ConfigurationPropertyDefinition<AccessControlGroupConfiguration.Property>(AccessControlGroupConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => new GeneralConfigurationProperty<AccessControlGroupConfiguration.Property, IDictionary<string,string>>(AccessControlGroupConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None)},
					};
		}

    	/// <summary>
    	/// Every instance built this way gets its own newly built table of 28 definitions, so that
    	/// cost is paid on each construction.
    	/// </summary>
    	public AccessControlGroupConfigurationCacheData () : base (LazyInitializePropertyCollection()) {}
		/// <summary>
		/// Builds no table. What the new instance holds is whatever the base constructor takes from
		/// the copy, and Clone depends on this path.
		/// </summary>
		public AccessControlGroupConfigurationCacheData(AccessControlGroupConfigurationCacheData copy) : base(copy) {}

		/// <summary>
		/// Each call returns a new wrapper around this same instance rather than around a clone, so
		/// two calls give two distinct wrapper objects over one set of data.
		/// </summary>
		public override AccessControlGroupConfiguration GetWrapperObject()
		{
			return new AccessControlGroupConfiguration(this);
		}

        /// <summary>
        /// The return type is object, so callers must cast the result back to
        /// AccessControlGroupConfigurationCacheData. The copy constructor is used here, so no
        /// property table is rebuilt.
        /// </summary>
        public override object Clone()
        {
            return new AccessControlGroupConfigurationCacheData(this);
        }
	}
}
