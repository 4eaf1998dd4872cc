/*
 * Declares the two recorder property definitions, and copies and wraps a recorder configuration
 * cache entry. A default instance starts from a freshly built dictionary, while a copy relies only
 * on the base.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Recorder
{
	internal class RecorderConfigurationCacheData : CacheData<RecorderConfiguration, RecorderConfiguration.Property>
	{
		/// <summary>
		/// Both entries are bool values with no modify restriction, keyed by the same names their
		/// definitions carry. A new dictionary is returned per call, and each
		/// GeneralConfigurationProperty is created only when its lambda is invoked.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<RecorderConfiguration.Property>> LazyInitializePropertyCollection()
		{
			return new Dictionary<string, ConfigurationPropertyDefinition<RecorderConfiguration.Property>>()
			{
				{ "ForceHandsetPlayback", new ConfigurationPropertyDefinition<RecorderConfiguration.Property>(RecorderConfiguration.Property.ForceHandsetPlayback, "ForceHandsetPlayback", () => new GeneralConfigurationProperty<RecorderConfiguration.Property, bool>(RecorderConfiguration.Property.ForceHandsetPlayback, "ForceHandsetPlayback"), PropertyModifyRestrictionType.None) },
				{ "EnableSnippetRecordings", new ConfigurationPropertyDefinition<RecorderConfiguration.Property>(RecorderConfiguration.Property.EnableSnippetRecordings, "EnableSnippetRecordings", () => new GeneralConfigurationProperty<RecorderConfiguration.Property, bool>(RecorderConfiguration.Property.EnableSnippetRecordings, "EnableSnippetRecordings"), PropertyModifyRestrictionType.None) }
			};
		}

		public RecorderConfigurationCacheData() : 
				base(RecorderConfigurationCacheData.LazyInitializePropertyCollection())
		{
		}

		public RecorderConfigurationCacheData(RecorderConfigurationCacheData copy) : 
				base(copy)
		{
		}

		public override object Clone()
		{
			return new RecorderConfigurationCacheData(this);
		}

		public override RecorderConfiguration GetWrapperObject()
		{
			return new RecorderConfiguration(this);
		}
	}
}
