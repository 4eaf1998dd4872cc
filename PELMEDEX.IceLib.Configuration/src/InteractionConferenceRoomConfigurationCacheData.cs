/*
 * Describes the property set of conference room configuration objects, and builds copies and
 * wrapper objects over that set. The default constructor gives the base class a freshly built
 * table of four property definitions keyed by name. The copy constructor gives the base an
 * existing instance, and Clone and GetWrapperObject are built on those two constructors. The
 * creation and last-modified dates are marked read-only, while notes and custom attributes carry
 * no modify restriction.
 */
using System;
using System.Collections.Generic;

using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.Configuration
{
	internal class InteractionConferenceRoomConfigurationCacheData : CacheData<InteractionConferenceRoomConfiguration, InteractionConferenceRoomConfiguration.Property>
	{
		/// <summary>
		/// Builds a new dictionary on every call and keeps no reference to it, so each
		/// default-constructed instance gets its own table. Each key equals the name string passed
		/// to its definition. Each definition holds a factory lambda, so a typed
		/// GeneralConfigurationProperty is created only when that lambda is invoked.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<InteractionConferenceRoomConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// The value types are DateTime for the two dates, string for Notes and a
			// string-to-string dictionary for the lowercase "custom" key.
			return new Dictionary<string, ConfigurationPropertyDefinition<InteractionConferenceRoomConfiguration.Property>>
			{
				{ "DateCreated", new ConfigurationPropertyDefinition<InteractionConferenceRoomConfiguration.Property>(InteractionConferenceRoomConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => new GeneralConfigurationProperty<InteractionConferenceRoomConfiguration.Property, DateTime>(InteractionConferenceRoomConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly) },
				{ "DateLastModified", new ConfigurationPropertyDefinition<InteractionConferenceRoomConfiguration.Property>(InteractionConferenceRoomConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => new GeneralConfigurationProperty<InteractionConferenceRoomConfiguration.Property, DateTime>(InteractionConferenceRoomConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },
				{ "Notes", new ConfigurationPropertyDefinition<InteractionConferenceRoomConfiguration.Property>(InteractionConferenceRoomConfiguration.Property.StandardProperties_Notes, "Notes", () => new GeneralConfigurationProperty<InteractionConferenceRoomConfiguration.Property, string>(InteractionConferenceRoomConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None) },
				{ "custom", new ConfigurationPropertyDefinition<InteractionConferenceRoomConfiguration.Property>(InteractionConferenceRoomConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => new GeneralConfigurationProperty<InteractionConferenceRoomConfiguration.Property, IDictionary<string, string>>(InteractionConferenceRoomConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None) },
			};
		}

		#region Constructors

		/// <summary>
		/// Passes the base a newly built definition table rather than a shared one.
		/// </summary>
		public InteractionConferenceRoomConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		public InteractionConferenceRoomConfigurationCacheData(InteractionConferenceRoomConfigurationCacheData copy)
			: base(copy)
		{
		}

		#endregion
		
		#region CacheData overrides

		public override InteractionConferenceRoomConfiguration GetWrapperObject()
		{
			// Builds a new wrapper around this instance on each call, so two calls give two
			// wrappers over the same data.
			return new InteractionConferenceRoomConfiguration(this);
		}

		/// <summary>
		/// Goes through the copy constructor, so the base copy constructor decides how much the
		/// clone shares with its source.
		/// </summary>
		public override object Clone()
		{
			return new InteractionConferenceRoomConfigurationCacheData(this);
		}

		#endregion
	}
}
