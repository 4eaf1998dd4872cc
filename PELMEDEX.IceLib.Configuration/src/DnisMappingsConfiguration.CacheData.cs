/*
 * Holds cached data for a DnisMappings configuration whose property table has just one editable
 * entry, RoutingTable. Unlike the other cache-data classes here, it declares no date, notes or
 * custom entries.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	internal class DnisMappingsConfigurationCacheData : CacheData<DnisMappingsConfiguration, DnisMappingsConfiguration.Property>
	{
		internal static Dictionary<string, ConfigurationPropertyDefinition<DnisMappingsConfiguration.Property>> LazyInitializePropertyCollection()
		{
			return new Dictionary<string, ConfigurationPropertyDefinition<DnisMappingsConfiguration.Property>>()
			{
				{"RoutingTable", new ConfigurationPropertyDefinition<DnisMappingsConfiguration.Property>(DnisMappingsConfiguration.Property.RoutingTable, "RoutingTable", () =>
					{
						// The collection of RoutingTableEntrySettings is created only when this
						// factory runs; restriction None leaves it modifiable.
						return new GeneralConfigurationProperty<DnisMappingsConfiguration.Property, System.Collections.ObjectModel.Collection<PELMEDEX.IceLib.Configuration.DataTypes.RoutingTableEntrySettings>>(DnisMappingsConfiguration.Property.RoutingTable, "RoutingTable");
					}, PropertyModifyRestrictionType.None)},
			};
		}

		public DnisMappingsConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		public DnisMappingsConfigurationCacheData(DnisMappingsConfigurationCacheData copy)
			: base(copy)
		{
		}

		public override DnisMappingsConfiguration GetWrapperObject()
		{
			// Wraps this instance directly; Clone is the path that copies.
			return new DnisMappingsConfiguration(this);
		}

		public override object Clone()
		{
			return new DnisMappingsConfigurationCacheData(this);
		}
	}
}
