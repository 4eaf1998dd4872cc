/*
 * Defines the cache data record for voice module configuration objects: which named properties a
 * record holds, how each property object is built, and whether callers may change it. The
 * parameterless constructor gives CacheData a freshly built property table. Clone goes through the
 * copy constructor, and GetWrapperObject exposes a record through a VoiceModuleConfiguration.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Cache data item for the voice module definitions cache.   Describes the properties in a voice module
	///  configuration object within the cache.
	/// </summary>
	internal class VoiceModuleConfigurationCacheData : CacheData<VoiceModuleConfiguration, VoiceModuleConfiguration.Property>
	{
        /// <summary>
        /// The static new modifier hides the base class member of the same name, so the unqualified
        /// call in the parameterless constructor binds to this version; without this method that
        /// call would reach the base member instead. Every call returns a new dictionary, so no
        /// table is shared between records.
        /// </summary>
        internal static new Dictionary<string, ConfigurationPropertyDefinition<VoiceModuleConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // Each key is also passed as the definition's name and as the property's name, so
            // renaming a key means changing all three strings in its entry. Lookups with the
            // default comparer are case sensitive: "custom" and "Custom" are different keys.
            // DateCreated and DateLastModified are ReadOnly, while Notes and custom are None. Each
            // lambda is a factory, and every invocation builds a new property object typed
            // DateTime, string or a string-to-string dictionary.
            return new Dictionary<string, ConfigurationPropertyDefinition<VoiceModuleConfiguration.Property>>
                       {
                           {
                               "DateCreated", new ConfigurationPropertyDefinition<VoiceModuleConfiguration.Property>(
                                                  VoiceModuleConfiguration.Property.StandardProperties_DateCreated,
                                                  "DateCreated",
                                                  () => new GeneralConfigurationProperty<VoiceModuleConfiguration.Property, DateTime>(
                                                      VoiceModuleConfiguration.Property.StandardProperties_DateCreated,
                                                      "DateCreated"), PropertyModifyRestrictionType.ReadOnly)
                               },
                           {
                               "DateLastModified", new ConfigurationPropertyDefinition<VoiceModuleConfiguration.Property>(
                                                  VoiceModuleConfiguration.Property.StandardProperties_DateLastModified,
                                                  "DateLastModified",
                                                  () => new GeneralConfigurationProperty<VoiceModuleConfiguration.Property, DateTime>(
                                                      VoiceModuleConfiguration.Property.StandardProperties_DateLastModified,
                                                      "DateLastModified"), PropertyModifyRestrictionType.ReadOnly)
                               },
                           {
                               "Notes", new ConfigurationPropertyDefinition<VoiceModuleConfiguration.Property>(
                                                  VoiceModuleConfiguration.Property.StandardProperties_Notes,
                                                  "Notes",
                                                  () => new GeneralConfigurationProperty<VoiceModuleConfiguration.Property, string>(
                                                      VoiceModuleConfiguration.Property.StandardProperties_Notes,
                                                      "Notes"), PropertyModifyRestrictionType.None)
                               },
                           {
                               "custom", new ConfigurationPropertyDefinition<VoiceModuleConfiguration.Property>(
                                                  VoiceModuleConfiguration.Property.StandardProperties_CustomAttributes,
                                                  "custom",
                                                  () => new GeneralConfigurationProperty<VoiceModuleConfiguration.Property, IDictionary<string, string>>(
                                                      VoiceModuleConfiguration.Property.StandardProperties_CustomAttributes,
                                                      "custom"), PropertyModifyRestrictionType.None)
                               }
                       };
        }

		public VoiceModuleConfigurationCacheData() : base(LazyInitializePropertyCollection())
		{
		}

		/// <summary>
		/// Used by Clone. All copying is done by the base copy constructor, because this class adds
		/// no fields.
		/// </summary>
		public VoiceModuleConfigurationCacheData(VoiceModuleConfigurationCacheData copy) : base(copy)
		{
		}

		/// <summary>
		/// Every call builds a separate VoiceModuleConfiguration around this record.
		/// </summary>
		public override VoiceModuleConfiguration GetWrapperObject()
		{
			return new VoiceModuleConfiguration(this);
		}
		
		public override object Clone()
		{
			return new VoiceModuleConfigurationCacheData(this);
		}
	}
}
