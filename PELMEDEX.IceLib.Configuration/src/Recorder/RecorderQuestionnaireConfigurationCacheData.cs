/*
 * Holds per-object data for recorder questionnaire configurations and builds the wrapper and clone
 * objects from it. It declares no property definitions of its own.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Recorder
{
	#region Partial Class

	internal class RecorderQuestionnaireConfigurationCacheData : CacheData<RecorderQuestionnaireConfiguration, RecorderQuestionnaireConfiguration.Property>
	{
		/// <summary>
		/// Returns a new, empty dictionary on every call, so no two instances share a
		/// property-definition collection.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<RecorderQuestionnaireConfiguration.Property>> LazyInitializePropertyCollection()
		{
			return new Dictionary<string, ConfigurationPropertyDefinition<RecorderQuestionnaireConfiguration.Property>>();
		}

		#region Public Methods

		public RecorderQuestionnaireConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		public RecorderQuestionnaireConfigurationCacheData(RecorderQuestionnaireConfigurationCacheData copy)
			: base(copy)
		{
		}

		public override RecorderQuestionnaireConfiguration GetWrapperObject()
		{
			// A new wrapper is constructed around this instance on each call.
			return new RecorderQuestionnaireConfiguration(this);
		}

		public override object Clone()
		{
			// Cloning goes through the copy constructor, so the clone keeps this runtime type.
			return new RecorderQuestionnaireConfigurationCacheData(this);
		}

		#endregion

		#region Non-Public

		#endregion
	}

	#endregion
}
