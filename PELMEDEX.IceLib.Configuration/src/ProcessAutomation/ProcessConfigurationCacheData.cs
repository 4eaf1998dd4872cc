/*
 * Provides the cache data for a process configuration: an empty property dictionary, a copy
 * constructor that relies on the base, and a ProcessConfiguration wrapper.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.ProcessAutomation
{
	internal class ProcessConfigurationCacheData : CacheData<ProcessConfiguration, ProcessConfiguration.Property>
	{
		/// <summary>
		/// The dictionary is empty, so this class declares no property definitions.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<ProcessConfiguration.Property>> LazyInitializePropertyCollection()
		{
			return new Dictionary<string, ConfigurationPropertyDefinition<ProcessConfiguration.Property>>();
		}

		public ProcessConfigurationCacheData() : 
				base(ProcessConfigurationCacheData.LazyInitializePropertyCollection())
		{
		}

		public ProcessConfigurationCacheData(ProcessConfigurationCacheData copy) : 
				base(copy)
		{
		}

		public override object Clone()
		{
			return new ProcessConfigurationCacheData(this);
		}

		public override ProcessConfiguration GetWrapperObject()
		{
			return new ProcessConfiguration(this);
		}
	}
}
