/*
 * Holds the optional child query settings for shared-station and station appearances, with each
 * property read and written under one shared lock. It also removes the two child properties from a
 * parent property list and deep-copies itself through a copy constructor that clones each child
 * query.
 */
namespace PELMEDEX.IceLib.Configuration
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;

	using DataTypes = PELMEDEX.IceLib.Configuration.DataTypes;


	internal class ManagedPhoneTemplateQueryChildrenSettings : QueryChildrenSettings<ManagedPhoneTemplateConfiguration.Property>
	{
#region Members

		/// <summary>
		/// A single lock guards both child settings, but each get and set locks on its own, so
		/// reading both properties is not one atomic step.
		/// </summary>
		private readonly object _SyncRoot = new object();
		private QuerySettings<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property> _SharedStationTemplateAppearances;
		private QuerySettings<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property> _StationTemplateAppearances;

		public QuerySettings<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property> ManagedSharedStationTemplateAppearance
		{
			get
			{
				lock (_SyncRoot)
				{
					return _SharedStationTemplateAppearances;
				}
			}
			set
			{
				lock (_SyncRoot)
				{
					_SharedStationTemplateAppearances = value;
				}
			}
		}

		public QuerySettings<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property> ManagedStationTemplateAppearance
		{
			get
			{
				lock (_SyncRoot)
				{
					return _StationTemplateAppearances;
				}
			}
			set
			{
				lock (_SyncRoot)
				{
					_StationTemplateAppearances = value;
				}
			}
		}

		/// <summary>
		/// Copies the input into a new list and removes both child properties; the input collection
		/// is left unchanged. List.Remove drops only the first occurrence of each property. For
		/// example, [Name, ManagedStationTemplateAppearances] becomes [Name].
		/// </summary>
		internal override ReadOnlyCollection<ManagedPhoneTemplateConfiguration.Property> FilterOutChildObjects(ReadOnlyCollection<ManagedPhoneTemplateConfiguration.Property> items)
		{
			var filteredItems = new List<ManagedPhoneTemplateConfiguration.Property>(items);
			filteredItems.Remove(ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances);
			filteredItems.Remove(ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances);
			return filteredItems.AsReadOnly();
		}

		// Copy ctor
		internal ManagedPhoneTemplateQueryChildrenSettings(ManagedPhoneTemplateQueryChildrenSettings source)
		{
			// Each non-null child query is cloned, so the copy shares no child settings with the
			// source; a null child stays null.
			if (source.ManagedSharedStationTemplateAppearance != null)
				ManagedSharedStationTemplateAppearance = source.ManagedSharedStationTemplateAppearance.Clone();
			if (source.ManagedStationTemplateAppearance != null)
				ManagedStationTemplateAppearance = source.ManagedStationTemplateAppearance.Clone();
		}
			
	// Default ctor
		public ManagedPhoneTemplateQueryChildrenSettings()
		{
		}

		/// <summary>
		/// Delegates to the copy constructor, which clones both child queries.
		/// </summary>
		internal override QueryChildrenSettings<ManagedPhoneTemplateConfiguration.Property> Clone()
		{
			return new ManagedPhoneTemplateQueryChildrenSettings(this);
		}

#endregion
	}
}
