/*
 * Holds the property table for recording beep tone configuration data: six tone settings, all
 * typed int, followed by the four standard entries for creation date, last-modified date, notes
 * and custom attributes. Each entry pairs a string key with a definition that repeats the key as
 * its name, names the enum member, and carries a delegate that makes a new
 * GeneralConfigurationProperty of the matching value type. The two dates are ReadOnly and the
 * other eight use None. Construction, copying and wrapping follow the same pattern as the other
 * cache data classes here, and the default constructor builds a new table each time.
 */
namespace PELMEDEX.IceLib.Configuration
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using PELMEDEX.IceLib.Configuration.DataTypes;

	#endregion

	internal class RecordingBeepToneConfigurationCacheData : CacheData<RecordingBeepToneConfiguration, RecordingBeepToneConfiguration.Property>
	{
		/// <summary>
		/// Lazy initialize property collection
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<RecordingBeepToneConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// The table has ten entries. Because the collection initializer calls Add, a repeated
			// key would throw when this method runs, not at compile time.
			return (new Dictionary<string, ConfigurationPropertyDefinition<RecordingBeepToneConfiguration.Property>>
			{
				{ 
					"ToneFrequencyOne",
					new ConfigurationPropertyDefinition<RecordingBeepToneConfiguration.Property>(
						RecordingBeepToneConfiguration.Property.ToneFrequencyOne, 
						"ToneFrequencyOne", 
						delegate()
						{
							// The tone frequency, amplitude, duration and interval entries are
							// plain int values. Nothing in this table sets units or ranges for
							// them, so any limits must be applied elsewhere.
							return (new GeneralConfigurationProperty<RecordingBeepToneConfiguration.Property, int>(
								RecordingBeepToneConfiguration.Property.ToneFrequencyOne, 
								"ToneFrequencyOne"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"ToneFrequencyTwo",
					new ConfigurationPropertyDefinition<RecordingBeepToneConfiguration.Property>(
						RecordingBeepToneConfiguration.Property.ToneFrequencyTwo, 
						"ToneFrequencyTwo", 
						delegate()
						{
							// The second frequency is a separate entry with its own enum member,
							// so it can be read or changed independently of the first.
							return (new GeneralConfigurationProperty<RecordingBeepToneConfiguration.Property, int>(
								RecordingBeepToneConfiguration.Property.ToneFrequencyTwo, 
								"ToneFrequencyTwo"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"ToneAmplitudeOne",
					new ConfigurationPropertyDefinition<RecordingBeepToneConfiguration.Property>(
						RecordingBeepToneConfiguration.Property.ToneAmplitudeOne, 
						"ToneAmplitudeOne", 
						delegate()
						{
							return (new GeneralConfigurationProperty<RecordingBeepToneConfiguration.Property, int>(
								RecordingBeepToneConfiguration.Property.ToneAmplitudeOne, 
								"ToneAmplitudeOne"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"ToneAmplitudeTwo",
					new ConfigurationPropertyDefinition<RecordingBeepToneConfiguration.Property>(
						RecordingBeepToneConfiguration.Property.ToneAmplitudeTwo, 
						"ToneAmplitudeTwo", 
						delegate()
						{
							return (new GeneralConfigurationProperty<RecordingBeepToneConfiguration.Property, int>(
								RecordingBeepToneConfiguration.Property.ToneAmplitudeTwo, 
								"ToneAmplitudeTwo"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"ToneDuration",
					new ConfigurationPropertyDefinition<RecordingBeepToneConfiguration.Property>(
						RecordingBeepToneConfiguration.Property.ToneDuration, 
						"ToneDuration", 
						delegate()
						{
							// ToneDuration and ToneInterval are stored in the same way as the
							// frequency and amplitude entries, with no restriction on
							// modification.
							return (new GeneralConfigurationProperty<RecordingBeepToneConfiguration.Property, int>(
								RecordingBeepToneConfiguration.Property.ToneDuration, 
								"ToneDuration"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"ToneInterval",
					new ConfigurationPropertyDefinition<RecordingBeepToneConfiguration.Property>(
						RecordingBeepToneConfiguration.Property.ToneInterval, 
						"ToneInterval", 
						delegate()
						{
							return (new GeneralConfigurationProperty<RecordingBeepToneConfiguration.Property, int>(
								RecordingBeepToneConfiguration.Property.ToneInterval, 
								"ToneInterval"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"DateCreated",
					new ConfigurationPropertyDefinition<RecordingBeepToneConfiguration.Property>(
						RecordingBeepToneConfiguration.Property.StandardProperties_DateCreated,
						"DateCreated",
						delegate()
						{
							// Both dates use DateTime and ReadOnly, matching the standard date
							// entries in the other cache data tables.
							return (new GeneralConfigurationProperty<RecordingBeepToneConfiguration.Property, DateTime>(
								RecordingBeepToneConfiguration.Property.StandardProperties_DateCreated,
								"DateCreated"));
						},
						PropertyModifyRestrictionType.ReadOnly) 
				},

				{ 
					"DateLastModified",
					new ConfigurationPropertyDefinition<RecordingBeepToneConfiguration.Property>(
						RecordingBeepToneConfiguration.Property.StandardProperties_DateLastModified,
						"DateLastModified",
						delegate()
						{
							return (new GeneralConfigurationProperty<RecordingBeepToneConfiguration.Property, DateTime>(
								RecordingBeepToneConfiguration.Property.StandardProperties_DateLastModified,
								"DateLastModified"));
						},
						PropertyModifyRestrictionType.ReadOnly) 
				},

				{ 
					"Notes",
					new ConfigurationPropertyDefinition<RecordingBeepToneConfiguration.Property>(
						RecordingBeepToneConfiguration.Property.StandardProperties_Notes,
						"Notes",
						delegate()
						{
							// Notes is a string that can be modified.
							return (new GeneralConfigurationProperty<RecordingBeepToneConfiguration.Property, string>(
								RecordingBeepToneConfiguration.Property.StandardProperties_Notes,
								"Notes"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"custom",
					new ConfigurationPropertyDefinition<RecordingBeepToneConfiguration.Property>(
						RecordingBeepToneConfiguration.Property.StandardProperties_CustomAttributes,
						"custom",
						delegate()
						{
							// Custom attributes are held as a string-to-string dictionary under
							// the lower-case key custom. Lookups must match that casing because
							// the table uses the default comparer.
							return (new GeneralConfigurationProperty<RecordingBeepToneConfiguration.Property, IDictionary<string, string>>(
								RecordingBeepToneConfiguration.Property.StandardProperties_CustomAttributes,
								"custom"));
						},
						PropertyModifyRestrictionType.None) 
				},
			});
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		public RecordingBeepToneConfigurationCacheData() : base(LazyInitializePropertyCollection()) {}

		/// <summary>
		/// Copy Constructor
		/// </summary>
		public RecordingBeepToneConfigurationCacheData(RecordingBeepToneConfigurationCacheData copy) : base(copy) {}

		/// <summary>
		/// Returns the typed object.
		/// </summary>
		/// <returns>Gets the object corresponding to this data object.</returns>
		public override RecordingBeepToneConfiguration GetWrapperObject()
		{
			// The wrapper receives this instance itself rather than a clone.
			return (new RecordingBeepToneConfiguration(this));
		}

		/// <summary>
		/// Clones the cache data.
		/// </summary>
		public override object Clone()
		{
			// Clone returns object, so callers must cast the result back to
			// RecordingBeepToneConfigurationCacheData.
			return (new RecordingBeepToneConfigurationCacheData(this));
		}
	}
}
