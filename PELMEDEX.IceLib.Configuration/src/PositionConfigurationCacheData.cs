/*
 * Defines the property table for position configuration data and the two ways to build such data:
 * a fresh object whose base receives a newly built table, or a copy of an existing object. The
 * table maps each string key to a definition that holds the enum member, the same string as its
 * name, a factory delegate and a modify restriction. Four entries hold float values and two hold
 * ConfigurationId values, and all six use PropertyModifyRestrictionType.None. GetWrapperObject and
 * Clone each pass this instance to a constructor, one for the PositionConfiguration wrapper and
 * one for a copy.
 */
namespace PELMEDEX.IceLib.Configuration
{
	#region Using Directives

	using System;
	using System.Collections.Generic;

	#endregion

	internal class PositionConfigurationCacheData : CacheData<PositionConfiguration, PositionConfiguration.Property>
	{
		/// <summary>
		/// Lazy initialize property collection
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<PositionConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// Each call builds a new dictionary, so every default-constructed instance gets its
			// own table. Each key is repeated as the definition's name, so keep the two spellings
			// equal when adding an entry.
			return (new Dictionary<string, ConfigurationPropertyDefinition<PositionConfiguration.Property>>
			{

				{ 
					"Bottom",
					new ConfigurationPropertyDefinition<PositionConfiguration.Property>(
						PositionConfiguration.Property.Bottom,
						"Bottom",
						delegate()
						{
							// The delegate creates a new property object each time it runs instead
							// of handing out a shared one. Bottom, Left, Right and Top are all
							// typed as float.
							return (new GeneralConfigurationProperty<PositionConfiguration.Property, float>(
								PositionConfiguration.Property.Bottom,
								"Bottom"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"Layout",
					new ConfigurationPropertyDefinition<PositionConfiguration.Property>(
						PositionConfiguration.Property.Layout,
						"Layout",
						delegate()
						{
							// Layout and Station hold a ConfigurationId rather than a number, so
							// they refer to other configuration objects instead of giving a
							// coordinate.
							return (new GeneralConfigurationProperty<PositionConfiguration.Property, ConfigurationId>(
								PositionConfiguration.Property.Layout,
								"Layout"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"Left",
					new ConfigurationPropertyDefinition<PositionConfiguration.Property>(
						PositionConfiguration.Property.Left,
						"Left",
						delegate()
						{
							return (new GeneralConfigurationProperty<PositionConfiguration.Property, float>(
								PositionConfiguration.Property.Left,
								"Left"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"Right",
					new ConfigurationPropertyDefinition<PositionConfiguration.Property>(
						PositionConfiguration.Property.Right,
						"Right",
						delegate()
						{
							return (new GeneralConfigurationProperty<PositionConfiguration.Property, float>(
								PositionConfiguration.Property.Right,
								"Right"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"Station",
					new ConfigurationPropertyDefinition<PositionConfiguration.Property>(
						PositionConfiguration.Property.Station,
						"Station",
						delegate()
						{
							return (new GeneralConfigurationProperty<PositionConfiguration.Property, ConfigurationId>(
								PositionConfiguration.Property.Station,
								"Station"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"Top",
					new ConfigurationPropertyDefinition<PositionConfiguration.Property>(
						PositionConfiguration.Property.Top,
						"Top",
						delegate()
						{
							return (new GeneralConfigurationProperty<PositionConfiguration.Property, float>(
								PositionConfiguration.Property.Top,
								"Top"));
						},
						PropertyModifyRestrictionType.None) 
				},

			});
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		public PositionConfigurationCacheData() : base(LazyInitializePropertyCollection()) {}

		/// <summary>
		/// Copy Constructor
		/// </summary>
		public PositionConfigurationCacheData(PositionConfigurationCacheData copy) : base(copy) {}

		/// <summary>
		/// Returns the typed object.
		/// </summary>
		/// <returns>Gets the object corresponding to this data object.</returns>
		public override PositionConfiguration GetWrapperObject()
		{
			// The wrapper receives this data object itself, not a clone of it.
			return new PositionConfiguration(this);
		}

		/// <summary>
		/// Clones the cache data.
		/// </summary>
		public override object Clone()
		{
			// Copying goes through the copy constructor, so the base constructor that takes an
			// existing instance decides what is carried over.
			return (new PositionConfigurationCacheData(this));
		}
	}
}
