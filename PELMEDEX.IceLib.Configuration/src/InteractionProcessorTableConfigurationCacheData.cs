/*
 * Describes the single property of processor table configuration objects, an access control group
 * assignment held as a ConfigurationId. It also builds copies and wrapper objects over that
 * property. The default constructor supplies a freshly built one-entry definition table, and the
 * copy constructor passes an existing instance to the base.
 */
using System.Collections.Generic;

using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.Configuration
{
	internal class InteractionProcessorTableConfigurationCacheData : CacheData<InteractionProcessorTableConfiguration, InteractionProcessorTableConfiguration.Property>
	{
		/// <summary>
		/// Returns a new dictionary on each call. Its only key, "acg_assignment", matches the name
		/// in its definition, and the property has no modify restriction.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<InteractionProcessorTableConfiguration.Property>> LazyInitializePropertyCollection()
		{
			return new Dictionary<string, ConfigurationPropertyDefinition<InteractionProcessorTableConfiguration.Property>>
			{
				{ "acg_assignment", new ConfigurationPropertyDefinition<InteractionProcessorTableConfiguration.Property>(InteractionProcessorTableConfiguration.Property.AccessControlGroupAssignment, "acg_assignment", () => new GeneralConfigurationProperty<InteractionProcessorTableConfiguration.Property, ConfigurationId>(InteractionProcessorTableConfiguration.Property.AccessControlGroupAssignment, "acg_assignment"), PropertyModifyRestrictionType.None) },
			};
		}

		#region Constructors

		public InteractionProcessorTableConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		public InteractionProcessorTableConfigurationCacheData(InteractionProcessorTableConfigurationCacheData copy)
			: base(copy)
		{
		}

		#endregion

		#region CacheData overrides

		public override InteractionProcessorTableConfiguration GetWrapperObject()
		{
			// Wraps this instance in a new InteractionProcessorTableConfiguration on every call.
			return new InteractionProcessorTableConfiguration(this);
		}

		/// <summary>
		/// Clones through the copy constructor, so what is copied is decided by the base.
		/// </summary>
		public override object Clone()
		{
			return new InteractionProcessorTableConfigurationCacheData(this);
		}

		#endregion
	}
}
