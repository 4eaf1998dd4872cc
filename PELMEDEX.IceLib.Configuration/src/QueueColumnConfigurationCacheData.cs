/*
 * Describes the seven properties of queue column configuration data, maps each string key to a
 * definition, and provides construction, copying and wrapping. Keys can differ from the enum
 * member names: Permanent maps to IsPermanent, InteractionAttributeType to AttributeType and
 * InteractionAttribute to Attribute. DateCreated and DateLastModified are marked ReadOnly, and the
 * other five use None. Default construction builds a fresh table for the base class, while the
 * copy constructor, Clone and GetWrapperObject work from an existing instance.
 */
namespace PELMEDEX.IceLib.Configuration
{
	#region Using Directives

	using System;
	using System.Collections.Generic;

	#endregion

	internal class QueueColumnConfigurationCacheData : CacheData<QueueColumnConfiguration, QueueColumnConfiguration.Property>
	{
		
		/// <summary>
		/// Lazy initialize property collection
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<QueueColumnConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// A new dictionary is built on every call. Because the collection initializer calls
			// Add, a second entry with an existing key would throw an ArgumentException when the
			// method runs, not when the code is compiled.
			return (new Dictionary<string, ConfigurationPropertyDefinition<QueueColumnConfiguration.Property>>
			{

				{ 
					"Permanent",
					new ConfigurationPropertyDefinition<QueueColumnConfiguration.Property>(
						QueueColumnConfiguration.Property.IsPermanent,
						"Permanent",
						delegate()
						{
							// The key Permanent and the enum member IsPermanent differ. A lookup
							// by string uses Permanent, while typed code uses IsPermanent.
							return (new GeneralConfigurationProperty<QueueColumnConfiguration.Property, bool>(
								QueueColumnConfiguration.Property.IsPermanent,
								"Permanent"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"InteractionAttributeType",
					new ConfigurationPropertyDefinition<QueueColumnConfiguration.Property>(
						QueueColumnConfiguration.Property.AttributeType,
						"InteractionAttributeType",
						delegate()
						{
							// The value type is QueueColumnAttributeType from the DataTypes
							// namespace. It is written with its full name because this file has no
							// using directive for that namespace.
							return (new GeneralConfigurationProperty<QueueColumnConfiguration.Property, PELMEDEX.IceLib.Configuration.DataTypes.QueueColumnAttributeType>(
								QueueColumnConfiguration.Property.AttributeType,
								"InteractionAttributeType"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"InteractionAttribute",
					new ConfigurationPropertyDefinition<QueueColumnConfiguration.Property>(
						QueueColumnConfiguration.Property.Attribute,
						"InteractionAttribute",
						delegate()
						{
							// The attribute itself is a plain string, kept separate from its type
							// in the entry above.
							return (new GeneralConfigurationProperty<QueueColumnConfiguration.Property, string>(
								QueueColumnConfiguration.Property.Attribute,
								"InteractionAttribute"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"DateCreated",
					new ConfigurationPropertyDefinition<QueueColumnConfiguration.Property>(
						QueueColumnConfiguration.Property.StandardProperties_DateCreated,
						"DateCreated",
						delegate()
						{
							// Both date entries are ReadOnly, and they are the only ones in this
							// table with that restriction.
							return (new GeneralConfigurationProperty<QueueColumnConfiguration.Property, DateTime>(
								QueueColumnConfiguration.Property.StandardProperties_DateCreated,
								"DateCreated"));
						},
						PropertyModifyRestrictionType.ReadOnly) 
				},

				{ 
					"DateLastModified",
					new ConfigurationPropertyDefinition<QueueColumnConfiguration.Property>(
						QueueColumnConfiguration.Property.StandardProperties_DateLastModified,
						"DateLastModified",
						delegate()
						{
							return (new GeneralConfigurationProperty<QueueColumnConfiguration.Property, DateTime>(
								QueueColumnConfiguration.Property.StandardProperties_DateLastModified,
								"DateLastModified"));
						},
						PropertyModifyRestrictionType.ReadOnly) 
				},

				{ 
					"Notes",
					new ConfigurationPropertyDefinition<QueueColumnConfiguration.Property>(
						QueueColumnConfiguration.Property.StandardProperties_Notes,
						"Notes",
						delegate()
						{
							return (new GeneralConfigurationProperty<QueueColumnConfiguration.Property, string>(
								QueueColumnConfiguration.Property.StandardProperties_Notes,
								"Notes"));
						},
						PropertyModifyRestrictionType.None) 
				},

				{ 
					"custom",
					new ConfigurationPropertyDefinition<QueueColumnConfiguration.Property>(
						QueueColumnConfiguration.Property.StandardProperties_CustomAttributes,
						"custom",
						delegate()
						{
							// Custom attributes are stored as a string-to-string dictionary under
							// the lower-case key custom. The table uses the default case-sensitive
							// string comparer, so a lookup for Custom would not find this entry.
							return (new GeneralConfigurationProperty<QueueColumnConfiguration.Property, IDictionary<string, string>>(
								QueueColumnConfiguration.Property.StandardProperties_CustomAttributes,
								"custom"));
						},
						PropertyModifyRestrictionType.None) 
				},

			});
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		public QueueColumnConfigurationCacheData() : base(LazyInitializePropertyCollection()) {}
	
		/// <summary>
		/// Copy Constructor
		/// </summary>
		public QueueColumnConfigurationCacheData(QueueColumnConfigurationCacheData copy) : base(copy) {}

		/// <summary>
		/// Returns the typed object.
		/// </summary>
		/// <returns>Gets the object corresponding to this data object.</returns>
		public override QueueColumnConfiguration GetWrapperObject()
		{
			// The wrapper receives this instance directly rather than a copy.
			return (new QueueColumnConfiguration(this));
		}

		/// <summary>
		/// Clones the cache data.
		/// </summary>
		public override object Clone()
		{
			// Clone returns object, so callers must cast the result back to
			// QueueColumnConfigurationCacheData.
			return (new QueueColumnConfigurationCacheData(this));
		}
	}
}
