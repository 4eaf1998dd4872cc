/*
 * Holds the property schema and parent link for one CTI attribute map cache entry. The default
 * constructor hands the base class a fresh set of five property definitions. The copy constructor
 * copies base state through base(copy) and then re-applies the source's ParentConfigurationId,
 * which Clone relies on. GetWrapperObject builds a new public CtiAttributeMapConfiguration around
 * this instance on each call.
 */
namespace PELMEDEX.IceLib.Configuration.Integrations.Salesforce
{
	[System.Obsolete("The PELMEDEX.IceLib.Configuration.Integrations.Salesforce namespace is no longer available.")]
	internal class CtiAttributeMapConfigurationCacheData : CacheData<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property>
	{
		/// <summary>
		/// Id of the owning configuration. It is written only through
		/// SetParentConfigurationIdForChildObject, so it stays null until that method runs, either
		/// directly or from the copy constructor.
		/// </summary>
		internal string ParentConfigurationId
		{
			get;
			private set;
		}

		/// <summary>
		/// Returns a new dictionary on every call, so default-constructed instances never share
		/// one. Each key equals the name given to its definition, so a lookup by "SyncOnInbound"
		/// yields the definition for Property.SyncOnInbound. Each definition stores a lambda rather
		/// than a property object, so its GeneralConfigurationProperty is created only when that
		/// lambda is invoked. CallAttribute and SalesforceField hold strings, SyncOnInbound,
		/// SyncOnOutbound and IsDateTimeAttribute hold bools, and all five use
		/// PropertyModifyRestrictionType.None.
		/// </summary>
		internal static System.Collections.Generic.Dictionary<string, ConfigurationPropertyDefinition<CtiAttributeMapConfiguration.Property>> LazyInitializePropertyCollection()
		{
			return new System.Collections.Generic.Dictionary<string, ConfigurationPropertyDefinition<CtiAttributeMapConfiguration.Property>>()
			{
				{ "CallAttribute", new ConfigurationPropertyDefinition<CtiAttributeMapConfiguration.Property>(CtiAttributeMapConfiguration.Property.CallAttribute, "CallAttribute", () => new GeneralConfigurationProperty<CtiAttributeMapConfiguration.Property, string>(CtiAttributeMapConfiguration.Property.CallAttribute, "CallAttribute"), PropertyModifyRestrictionType.None) },
				{ "SalesforceField", new ConfigurationPropertyDefinition<CtiAttributeMapConfiguration.Property>(CtiAttributeMapConfiguration.Property.SalesforceField, "SalesforceField", () => new GeneralConfigurationProperty<CtiAttributeMapConfiguration.Property, string>(CtiAttributeMapConfiguration.Property.SalesforceField, "SalesforceField"), PropertyModifyRestrictionType.None) },
				{ "SyncOnInbound", new ConfigurationPropertyDefinition<CtiAttributeMapConfiguration.Property>(CtiAttributeMapConfiguration.Property.SyncOnInbound, "SyncOnInbound", () => new GeneralConfigurationProperty<CtiAttributeMapConfiguration.Property, bool>(CtiAttributeMapConfiguration.Property.SyncOnInbound, "SyncOnInbound"), PropertyModifyRestrictionType.None) },
				{ "SyncOnOutbound", new ConfigurationPropertyDefinition<CtiAttributeMapConfiguration.Property>(CtiAttributeMapConfiguration.Property.SyncOnOutbound, "SyncOnOutbound", () => new GeneralConfigurationProperty<CtiAttributeMapConfiguration.Property, bool>(CtiAttributeMapConfiguration.Property.SyncOnOutbound, "SyncOnOutbound"), PropertyModifyRestrictionType.None) },
				{ "IsDateTimeAttribute", new ConfigurationPropertyDefinition<CtiAttributeMapConfiguration.Property>(CtiAttributeMapConfiguration.Property.IsDateTimeAttribute, "IsDateTimeAttribute", () => new GeneralConfigurationProperty<CtiAttributeMapConfiguration.Property, bool>(CtiAttributeMapConfiguration.Property.IsDateTimeAttribute, "IsDateTimeAttribute"), PropertyModifyRestrictionType.None) }
			};
		}

		public CtiAttributeMapConfigurationCacheData() : 
				base(CtiAttributeMapConfigurationCacheData.LazyInitializePropertyCollection())
		{
		}

		/// <summary>
		/// The parent id is set after base(copy) has run. Without this step, a copy would come back
		/// with a null ParentConfigurationId even when the source had one.
		/// </summary>
		public CtiAttributeMapConfigurationCacheData(CtiAttributeMapConfigurationCacheData copy) : 
				base(copy)
		{
			this.SetParentConfigurationIdForChildObject(copy.ParentConfigurationId);
		}

		public override object Clone()
		{
			return new CtiAttributeMapConfigurationCacheData(this);
		}

		public override CtiAttributeMapConfiguration GetWrapperObject()
		{
			return new CtiAttributeMapConfiguration(this);
		}

		/// <summary>
		/// Stores the id exactly as given, so a null or empty argument replaces any earlier value.
		/// </summary>
		internal override void SetParentConfigurationIdForChildObject(string parentConfigurationId)
		{
			this.ParentConfigurationId = parentConfigurationId;
		}
	}
}
