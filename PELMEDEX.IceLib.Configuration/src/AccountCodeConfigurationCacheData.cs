/*
 * Lists the six properties of an account code configuration held in a cache, and creates, copies
 * and wraps that data. The construction, copy and wrapping pattern is the same as for other cache
 * data types: a fresh table per default construction, the base copy path for Clone, and a new
 * wrapper per request.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	internal class AccountCodeConfigurationCacheData : CacheData<AccountCodeConfiguration, AccountCodeConfiguration.Property>
	{
		/// <summary>
		/// The static "new" hides the base's static member of the same name, and each call returns
		/// a new dictionary.
		/// </summary>
		internal static new Dictionary<string,ConfigurationPropertyDefinition<AccountCodeConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// The key "acg_assignment" maps to AccessControlGroupAssignment, which holds a single
			// ConfigurationId. Keys are case-sensitive, and repeating a key throws when this runs.
			// Only DateCreated and DateLastModified are ReadOnly.
			return new Dictionary<string,ConfigurationPropertyDefinition<AccountCodeConfiguration.Property>>
					{
						{"acg_assignment", new ConfigurationPropertyDefinition<AccountCodeConfiguration.Property>(AccountCodeConfiguration.Property.AccessControlGroupAssignment, "acg_assignment", () => new GeneralConfigurationProperty<AccountCodeConfiguration.Property, ConfigurationId>(AccountCodeConfiguration.Property.AccessControlGroupAssignment, "acg_assignment"), PropertyModifyRestrictionType.None)},
						{"Description", new ConfigurationPropertyDefinition<AccountCodeConfiguration.Property>(AccountCodeConfiguration.Property.Description, "Description", () => new GeneralConfigurationProperty<AccountCodeConfiguration.Property, string>(AccountCodeConfiguration.Property.Description, "Description"), PropertyModifyRestrictionType.None)},
						{"DateCreated", new ConfigurationPropertyDefinition<AccountCodeConfiguration.Property>(AccountCodeConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => new GeneralConfigurationProperty<AccountCodeConfiguration.Property, System.DateTime>(AccountCodeConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly)},
						{"DateLastModified", new ConfigurationPropertyDefinition<AccountCodeConfiguration.Property>(AccountCodeConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => new GeneralConfigurationProperty<AccountCodeConfiguration.Property, System.DateTime>(AccountCodeConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly)},
						{"Notes", new ConfigurationPropertyDefinition<AccountCodeConfiguration.Property>(AccountCodeConfiguration.Property.StandardProperties_Notes, "Notes", () => new GeneralConfigurationProperty<AccountCodeConfiguration.Property, string>(AccountCodeConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None)},
						{"custom", new ConfigurationPropertyDefinition<AccountCodeConfiguration.Property>(AccountCodeConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => new GeneralConfigurationProperty<AccountCodeConfiguration.Property, IDictionary<string,string>>(AccountCodeConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None)},
					};
		}

    	/// <summary>
    	/// Builds a new six-entry table for each instance.
    	/// </summary>
    	public AccountCodeConfigurationCacheData () : base (LazyInitializePropertyCollection()) {}
		public AccountCodeConfigurationCacheData(AccountCodeConfigurationCacheData copy) : base(copy) {}

		/// <summary>
		/// Returns a new wrapper around this instance, not around a copy.
		/// </summary>
		public override AccountCodeConfiguration GetWrapperObject()
		{
			return new AccountCodeConfiguration(this);
		}

        /// <summary>
        /// Goes through the copy constructor, so no table is rebuilt; callers cast the object
        /// result back.
        /// </summary>
        public override object Clone()
        {
            return new AccountCodeConfigurationCacheData(this);
        }
	}
}
