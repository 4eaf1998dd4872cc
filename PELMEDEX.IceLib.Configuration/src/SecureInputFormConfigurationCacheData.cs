/*
 * Describes the property schema for secure input form configuration data and produces the public
 * wrapper and copies of it. The static builder returns a dictionary of ten property definitions,
 * each pairing an enum value and its name with a factory that creates a typed property holder and
 * a modify restriction; the default constructor hands a fresh dictionary to the CacheData base.
 * The copy constructor backs Clone, and GetWrapperObject wraps this instance in a
 * SecureInputFormConfiguration for callers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Secure Input Form Configuration Cache Data class.
	/// </summary>
	internal class SecureInputFormConfigurationCacheData : CacheData<SecureInputFormConfiguration, SecureInputFormConfiguration.Property>
	{
        /// <summary>
        /// Builds a new dictionary on each call, so every constructor call receives a distinct one.
        /// The key of each entry must equal the name passed to its definition and its property;
        /// Dictionary.Add in the collection initializer throws ArgumentException on a duplicate
        /// key, so an entry repeating an existing key fails as soon as any instance is constructed.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<SecureInputFormConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The lambdas are not run here; each typed property object is made only when the
            // factory is invoked later. The second type argument fixes the value type, for example
            // a Collection of SecureInputFormFieldDefinition for FormFields and
            // IDictionary<string, string> for both CustomParameters and custom. Only DateCreated
            // and DateLastModified are ReadOnly; the rest are None.
            return new Dictionary<string, ConfigurationPropertyDefinition<SecureInputFormConfiguration.Property>>
            {
				{ "CustomParameters", new ConfigurationPropertyDefinition<SecureInputFormConfiguration.Property>(SecureInputFormConfiguration.Property.CustomParameters,"CustomParameters",      () => new GeneralConfigurationProperty<SecureInputFormConfiguration.Property, System.Collections.Generic.IDictionary<string, string>>(SecureInputFormConfiguration.Property.CustomParameters, "CustomParameters"), PropertyModifyRestrictionType.None) },
				{ "Description", new ConfigurationPropertyDefinition<SecureInputFormConfiguration.Property>(SecureInputFormConfiguration.Property.Description,"Description",      () => new GeneralConfigurationProperty<SecureInputFormConfiguration.Property, string>(SecureInputFormConfiguration.Property.Description, "Description"), PropertyModifyRestrictionType.None) },
				{ "FormFields", new ConfigurationPropertyDefinition<SecureInputFormConfiguration.Property>(SecureInputFormConfiguration.Property.FormFields,"FormFields",      () => new GeneralConfigurationProperty<SecureInputFormConfiguration.Property, System.Collections.ObjectModel.Collection<PELMEDEX.IceLib.Configuration.DataTypes.SecureInputFormFieldDefinition>>(SecureInputFormConfiguration.Property.FormFields, "FormFields"), PropertyModifyRestrictionType.None) },
				{ "FormName", new ConfigurationPropertyDefinition<SecureInputFormConfiguration.Property>(SecureInputFormConfiguration.Property.FormName,"FormName",      () => new GeneralConfigurationProperty<SecureInputFormConfiguration.Property, string>(SecureInputFormConfiguration.Property.FormName, "FormName"), PropertyModifyRestrictionType.None) },
				{ "FormType", new ConfigurationPropertyDefinition<SecureInputFormConfiguration.Property>(SecureInputFormConfiguration.Property.FormType,"FormType",      () => new GeneralConfigurationProperty<SecureInputFormConfiguration.Property, PELMEDEX.IceLib.Configuration.DataTypes.SecureInputFormType>(SecureInputFormConfiguration.Property.FormType, "FormType"), PropertyModifyRestrictionType.None) },
				{ "IvrHandlerName", new ConfigurationPropertyDefinition<SecureInputFormConfiguration.Property>(SecureInputFormConfiguration.Property.IvrHandlerName,"IvrHandlerName",      () => new GeneralConfigurationProperty<SecureInputFormConfiguration.Property, string>(SecureInputFormConfiguration.Property.IvrHandlerName, "IvrHandlerName"), PropertyModifyRestrictionType.None) },
				{ "DateCreated", new ConfigurationPropertyDefinition<SecureInputFormConfiguration.Property>(SecureInputFormConfiguration.Property.StandardProperties_DateCreated,"DateCreated",      () => new GeneralConfigurationProperty<SecureInputFormConfiguration.Property, System.DateTime>(SecureInputFormConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly) },
				{ "DateLastModified", new ConfigurationPropertyDefinition<SecureInputFormConfiguration.Property>(SecureInputFormConfiguration.Property.StandardProperties_DateLastModified,"DateLastModified",      () => new GeneralConfigurationProperty<SecureInputFormConfiguration.Property, System.DateTime>(SecureInputFormConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },
				{ "Notes", new ConfigurationPropertyDefinition<SecureInputFormConfiguration.Property>(SecureInputFormConfiguration.Property.StandardProperties_Notes,"Notes",      () => new GeneralConfigurationProperty<SecureInputFormConfiguration.Property, string>(SecureInputFormConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None) },
				{ "custom", new ConfigurationPropertyDefinition<SecureInputFormConfiguration.Property>(SecureInputFormConfiguration.Property.StandardProperties_CustomAttributes,"custom",      () => new GeneralConfigurationProperty<SecureInputFormConfiguration.Property, IDictionary<string, string>>(SecureInputFormConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None) }
            };
        }

		/// <summary>
		/// Each call builds its own property dictionary rather than sharing one table.
		/// </summary>
		public SecureInputFormConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		/// <summary>
		/// Copy path used by Clone; what gets copied is decided by the CacheData copy constructor.
		/// </summary>
		public SecureInputFormConfigurationCacheData(SecureInputFormConfigurationCacheData copy)
			: base(copy)
		{

		}

		/// <summary>
		/// Returns a configuration wrapped version of the internal cache data object.
		/// </summary>
		/// <returns>Configuration object.</returns>
		public override SecureInputFormConfiguration GetWrapperObject()
		{
			// Passes this instance itself, not a clone, so the wrapper is tied to this cache data;
			// a new wrapper is made on every call.
			return new SecureInputFormConfiguration(this);
		}

		/// <summary>
		/// Returns a copy of this object.
		/// </summary>
		/// <returns>Object copy.</returns>
		public override object Clone()
		{
			// Returned as object, so callers must cast back to
			// SecureInputFormConfigurationCacheData.
			return new SecureInputFormConfigurationCacheData(this);
		}
	}
}
