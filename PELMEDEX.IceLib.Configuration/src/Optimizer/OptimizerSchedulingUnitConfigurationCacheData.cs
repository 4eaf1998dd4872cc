/*
 * Wires the optimizer scheduling unit cache entry to the base class. It supplies an empty property
 * dictionary, copies through the base, and wraps itself in an
 * OptimizerSchedulingUnitConfiguration.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Optimizer
{
	internal class OptimizerSchedulingUnitConfigurationCacheData : CacheData<OptimizerSchedulingUnitConfiguration, OptimizerSchedulingUnitConfiguration.Property>
	{
		/// <summary>
		/// Returns an empty dictionary, so this class gives the base no property definitions.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<OptimizerSchedulingUnitConfiguration.Property>> LazyInitializePropertyCollection()
		{
			return new Dictionary<string, ConfigurationPropertyDefinition<OptimizerSchedulingUnitConfiguration.Property>>();
		}

		public OptimizerSchedulingUnitConfigurationCacheData() : 
				base(OptimizerSchedulingUnitConfigurationCacheData.LazyInitializePropertyCollection())
		{
		}

		public OptimizerSchedulingUnitConfigurationCacheData(OptimizerSchedulingUnitConfigurationCacheData copy) : 
				base(copy)
		{
		}

		public override object Clone()
		{
			return new OptimizerSchedulingUnitConfigurationCacheData(this);
		}

		public override OptimizerSchedulingUnitConfiguration GetWrapperObject()
		{
			return new OptimizerSchedulingUnitConfiguration(this);
		}
	}
}
