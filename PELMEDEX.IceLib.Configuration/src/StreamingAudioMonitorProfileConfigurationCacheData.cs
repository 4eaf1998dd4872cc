/*
 * Defines the cached property set of a streaming audio monitor profile and turns that data into
 * its public wrapper. The default constructor loads the property table from
 * LazyInitializePropertyCollection. The copy constructor and Clone take their values from an
 * existing instance instead. GetWrapperObject wraps this very instance, whereas Clone returns a
 * new one, so a change made through the wrapper and a change made to a clone reach different
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Contains specific cache data and properties for the StreamingAudioMonitorProfileConfiguration cache and wrapper object.
	/// </summary>
	internal class StreamingAudioMonitorProfileConfigurationCacheData : CacheData<StreamingAudioMonitorProfileConfiguration, StreamingAudioMonitorProfileConfiguration.Property>
	{
		#region Public Functions

		/// <summary>
		/// Returns a fresh dictionary with eight entries on each call. Every entry pairs a string
		/// key with a definition that holds the Property enum member, the same string, a delegate
		/// that builds a GeneralConfigurationProperty only when it is invoked, and a modify
		/// restriction. The four profile fields and Notes carry String values, the two dates carry
		/// DateTime, and custom carries an IDictionary of strings.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<StreamingAudioMonitorProfileConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// None of the keys are the enum member names. The key StreamingAudioMonitorUri maps to
			// Property.Uri, StreamingAudioMonitorHeader to Property.Header,
			// StreamingAudioMonitorEndpoints to Property.Endpoints,
			// StreamingAudioMonitorAdditionalAttributes to Property.AdditionalAttributes, and
			// custom to Property.StandardProperties_CustomAttributes, so lookups in this
			// dictionary have to use the string form. Only DateCreated and DateLastModified are
			// ReadOnly, and the remaining six use PropertyModifyRestrictionType.None.
			return new Dictionary<string, ConfigurationPropertyDefinition<StreamingAudioMonitorProfileConfiguration.Property>>()
			{
				{ "StreamingAudioMonitorUri", new ConfigurationPropertyDefinition<StreamingAudioMonitorProfileConfiguration.Property>(StreamingAudioMonitorProfileConfiguration.Property.Uri, "StreamingAudioMonitorUri", delegate { return new GeneralConfigurationProperty<StreamingAudioMonitorProfileConfiguration.Property,String>(StreamingAudioMonitorProfileConfiguration.Property.Uri, "StreamingAudioMonitorUri"); }, PropertyModifyRestrictionType.None) },
				{ "StreamingAudioMonitorHeader", new ConfigurationPropertyDefinition<StreamingAudioMonitorProfileConfiguration.Property>(StreamingAudioMonitorProfileConfiguration.Property.Header, "StreamingAudioMonitorHeader", delegate { return new GeneralConfigurationProperty<StreamingAudioMonitorProfileConfiguration.Property,String>(StreamingAudioMonitorProfileConfiguration.Property.Header, "StreamingAudioMonitorHeader"); }, PropertyModifyRestrictionType.None) },
				{ "StreamingAudioMonitorEndpoints", new ConfigurationPropertyDefinition<StreamingAudioMonitorProfileConfiguration.Property>(StreamingAudioMonitorProfileConfiguration.Property.Endpoints, "StreamingAudioMonitorEndpoints", delegate { return new GeneralConfigurationProperty<StreamingAudioMonitorProfileConfiguration.Property,String>(StreamingAudioMonitorProfileConfiguration.Property.Endpoints, "StreamingAudioMonitorEndpoints"); }, PropertyModifyRestrictionType.None) },
				{ "StreamingAudioMonitorAdditionalAttributes", new ConfigurationPropertyDefinition<StreamingAudioMonitorProfileConfiguration.Property>(StreamingAudioMonitorProfileConfiguration.Property.AdditionalAttributes, "StreamingAudioMonitorAdditionalAttributes", delegate { return new GeneralConfigurationProperty<StreamingAudioMonitorProfileConfiguration.Property,String>(StreamingAudioMonitorProfileConfiguration.Property.AdditionalAttributes, "StreamingAudioMonitorAdditionalAttributes"); }, PropertyModifyRestrictionType.None) },
				{ "DateCreated", new ConfigurationPropertyDefinition<StreamingAudioMonitorProfileConfiguration.Property>(StreamingAudioMonitorProfileConfiguration.Property.StandardProperties_DateCreated, "DateCreated", delegate { return new GeneralConfigurationProperty<StreamingAudioMonitorProfileConfiguration.Property,DateTime>(StreamingAudioMonitorProfileConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); }, PropertyModifyRestrictionType.ReadOnly) },
				{ "DateLastModified", new ConfigurationPropertyDefinition<StreamingAudioMonitorProfileConfiguration.Property>(StreamingAudioMonitorProfileConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", delegate { return new GeneralConfigurationProperty<StreamingAudioMonitorProfileConfiguration.Property,DateTime>(StreamingAudioMonitorProfileConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); }, PropertyModifyRestrictionType.ReadOnly) },
				{ "Notes", new ConfigurationPropertyDefinition<StreamingAudioMonitorProfileConfiguration.Property>(StreamingAudioMonitorProfileConfiguration.Property.StandardProperties_Notes, "Notes", delegate { return new GeneralConfigurationProperty<StreamingAudioMonitorProfileConfiguration.Property,String>(StreamingAudioMonitorProfileConfiguration.Property.StandardProperties_Notes, "Notes"); }, PropertyModifyRestrictionType.None) },
				{ "custom", new ConfigurationPropertyDefinition<StreamingAudioMonitorProfileConfiguration.Property>(StreamingAudioMonitorProfileConfiguration.Property.StandardProperties_CustomAttributes, "custom", delegate { return new GeneralConfigurationProperty<StreamingAudioMonitorProfileConfiguration.Property,IDictionary<String, String>>(StreamingAudioMonitorProfileConfiguration.Property.StandardProperties_CustomAttributes, "custom"); }, PropertyModifyRestrictionType.None) },
			};
		}


		/// <summary>
		/// Create new instance.
		/// </summary>
		public StreamingAudioMonitorProfileConfigurationCacheData() : base(LazyInitializePropertyCollection())
		{

		}


		/// <summary>
		/// Create new instance and copy values from the passed in object.
		/// </summary>
		/// <param name="copy">Instance to copy values from.</param>
		public StreamingAudioMonitorProfileConfigurationCacheData(StreamingAudioMonitorProfileConfigurationCacheData copy) : base(copy)
		{

		}


		/// <summary>
		/// Will create the wrapper object for this internal class.
		/// </summary>
		/// <returns>Returns the wrapper object created for this class.</returns>
		public override StreamingAudioMonitorProfileConfiguration GetWrapperObject()
		{
			// Hands over this instance rather than a copy, so the wrapper refers to the same data
			// held here.
			return new StreamingAudioMonitorProfileConfiguration(this);
		}


		/// <summary>
		/// Will clone the current object.
		/// </summary>
		/// <returns>Returns the cloned object.</returns>
		public override object Clone()
		{
			// Builds the new object through the copy constructor, which forwards this instance to
			// the base copy constructor. The return type is object, so callers must cast it.
			return new StreamingAudioMonitorProfileConfigurationCacheData(this);
		}

		#endregion
	}
}
