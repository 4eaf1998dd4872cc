/*
 * Lists the properties a cached wrap-up code has and produces the WrapUpCodeConfiguration wrapper
 * for that data. The default constructor starts from the table built by
 * LazyInitializePropertyCollection, while the copy constructor and Clone start from another
 * instance. GetWrapperObject shares this instance with the wrapper, while Clone returns a separate
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Contains specific cache data and properties for the WrapUpCodeConfiguration cache and wrapper object.
	/// </summary>
	internal class WrapUpCodeConfigurationCacheData : CacheData<WrapUpCodeConfiguration, WrapUpCodeConfiguration.Property>
	{
		#region Public Functions

		/// <summary>
		/// Creates a new eleven-entry dictionary on every call. Each entry maps a string key to a
		/// definition carrying the Property enum member, that same string, a delegate that
		/// constructs a GeneralConfigurationProperty of the listed value type only when invoked,
		/// and a modify restriction. The value types are ConfigurationId for acg_assignment and
		/// Category, String for Digits, ZenreFenLastSync and Notes, Boolean for IsRightPartyContact
		/// and System, MultiLanguageString for Label, DateTime for the two dates, and a string
		/// dictionary for custom.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<WrapUpCodeConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// Several keys differ from their enum member: acg_assignment maps to
			// Property.AccessControlGroupAssignment, System to Property.IsPermanent, and custom to
			// Property.StandardProperties_CustomAttributes. As a traced example, the key System
			// yields a Boolean property for IsPermanent that is marked ReadOnly. Four entries are
			// ReadOnly, namely System, ZenreFenLastSync, DateCreated and DateLastModified, and the
			// other seven use PropertyModifyRestrictionType.None. Keys built with nameof follow
			// the wrapper member names, so renaming such a member also changes its key.
			return new Dictionary<string, ConfigurationPropertyDefinition<WrapUpCodeConfiguration.Property>>()
			{
				{ "acg_assignment", new ConfigurationPropertyDefinition<WrapUpCodeConfiguration.Property>(WrapUpCodeConfiguration.Property.AccessControlGroupAssignment, "acg_assignment", delegate { return new GeneralConfigurationProperty<WrapUpCodeConfiguration.Property,ConfigurationId>(WrapUpCodeConfiguration.Property.AccessControlGroupAssignment, "acg_assignment"); }, PropertyModifyRestrictionType.None) },
				{ nameof(WrapUpCodeConfiguration.Category), new ConfigurationPropertyDefinition<WrapUpCodeConfiguration.Property>(WrapUpCodeConfiguration.Property.Category, nameof(WrapUpCodeConfiguration.Category), delegate { return new GeneralConfigurationProperty<WrapUpCodeConfiguration.Property,ConfigurationId>(WrapUpCodeConfiguration.Property.Category, nameof(WrapUpCodeConfiguration.Category)); }, PropertyModifyRestrictionType.None) },
				{ nameof(WrapUpCodeConfiguration.Digits), new ConfigurationPropertyDefinition<WrapUpCodeConfiguration.Property>(WrapUpCodeConfiguration.Property.Digits, nameof(WrapUpCodeConfiguration.Digits), delegate { return new GeneralConfigurationProperty<WrapUpCodeConfiguration.Property,String>(WrapUpCodeConfiguration.Property.Digits, nameof(WrapUpCodeConfiguration.Digits)); }, PropertyModifyRestrictionType.None) },
				{ nameof(WrapUpCodeConfiguration.IsRightPartyContact), new ConfigurationPropertyDefinition<WrapUpCodeConfiguration.Property>(WrapUpCodeConfiguration.Property.IsRightPartyContact, nameof(WrapUpCodeConfiguration.IsRightPartyContact), delegate { return new GeneralConfigurationProperty<WrapUpCodeConfiguration.Property,Boolean>(WrapUpCodeConfiguration.Property.IsRightPartyContact, nameof(WrapUpCodeConfiguration.IsRightPartyContact)); }, PropertyModifyRestrictionType.None) },
				{ nameof(WrapUpCodeConfiguration.Label), new ConfigurationPropertyDefinition<WrapUpCodeConfiguration.Property>(WrapUpCodeConfiguration.Property.Label, nameof(WrapUpCodeConfiguration.Label), delegate { return new GeneralConfigurationProperty<WrapUpCodeConfiguration.Property,DataTypes.MultiLanguageString>(WrapUpCodeConfiguration.Property.Label, nameof(WrapUpCodeConfiguration.Label)); }, PropertyModifyRestrictionType.None) },
				{ "System", new ConfigurationPropertyDefinition<WrapUpCodeConfiguration.Property>(WrapUpCodeConfiguration.Property.IsPermanent, "System", delegate { return new GeneralConfigurationProperty<WrapUpCodeConfiguration.Property,Boolean>(WrapUpCodeConfiguration.Property.IsPermanent, "System"); }, PropertyModifyRestrictionType.ReadOnly) },
				{ nameof(WrapUpCodeConfiguration.ZenreFenLastSync), new ConfigurationPropertyDefinition<WrapUpCodeConfiguration.Property>(WrapUpCodeConfiguration.Property.ZenreFenLastSync, nameof(WrapUpCodeConfiguration.ZenreFenLastSync), delegate { return new GeneralConfigurationProperty<WrapUpCodeConfiguration.Property,String>(WrapUpCodeConfiguration.Property.ZenreFenLastSync, nameof(WrapUpCodeConfiguration.ZenreFenLastSync)); }, PropertyModifyRestrictionType.ReadOnly) },
				{ "DateCreated", new ConfigurationPropertyDefinition<WrapUpCodeConfiguration.Property>(WrapUpCodeConfiguration.Property.StandardProperties_DateCreated, "DateCreated", delegate { return new GeneralConfigurationProperty<WrapUpCodeConfiguration.Property,DateTime>(WrapUpCodeConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); }, PropertyModifyRestrictionType.ReadOnly) },
				{ "DateLastModified", new ConfigurationPropertyDefinition<WrapUpCodeConfiguration.Property>(WrapUpCodeConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", delegate { return new GeneralConfigurationProperty<WrapUpCodeConfiguration.Property,DateTime>(WrapUpCodeConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); }, PropertyModifyRestrictionType.ReadOnly) },
				{ "Notes", new ConfigurationPropertyDefinition<WrapUpCodeConfiguration.Property>(WrapUpCodeConfiguration.Property.StandardProperties_Notes, "Notes", delegate { return new GeneralConfigurationProperty<WrapUpCodeConfiguration.Property,String>(WrapUpCodeConfiguration.Property.StandardProperties_Notes, "Notes"); }, PropertyModifyRestrictionType.None) },
				{ "custom", new ConfigurationPropertyDefinition<WrapUpCodeConfiguration.Property>(WrapUpCodeConfiguration.Property.StandardProperties_CustomAttributes, "custom", delegate { return new GeneralConfigurationProperty<WrapUpCodeConfiguration.Property,IDictionary<String, String>>(WrapUpCodeConfiguration.Property.StandardProperties_CustomAttributes, "custom"); }, PropertyModifyRestrictionType.None) },
			};
		}


		/// <summary>
		/// Create new instance.
		/// </summary>
		public WrapUpCodeConfigurationCacheData() : base(LazyInitializePropertyCollection())
		{

		}


		/// <summary>
		/// Create new instance and copy values from the passed in object.
		/// </summary>
		/// <param name="copy">Instance to copy values from.</param>
		public WrapUpCodeConfigurationCacheData(WrapUpCodeConfigurationCacheData copy) : base(copy)
		{

		}


		/// <summary>
		/// Will create the wrapper object for this internal class.
		/// </summary>
		/// <returns>Returns the wrapper object created for this class.</returns>
		public override WrapUpCodeConfiguration GetWrapperObject()
		{
			// Passes this instance, not a copy, so the wrapper works on the data held here.
			return new WrapUpCodeConfiguration(this);
		}


		/// <summary>
		/// Will clone the current object.
		/// </summary>
		/// <returns>Returns the cloned object.</returns>
		public override object Clone()
		{
			// Creates the separate instance through the copy constructor, which hands this object
			// to the base copy constructor. Callers receive object and must cast it back to this
			// type.
			return new WrapUpCodeConfigurationCacheData(this);
		}

		#endregion
	}
}
