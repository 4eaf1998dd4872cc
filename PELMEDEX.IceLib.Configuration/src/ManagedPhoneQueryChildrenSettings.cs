/*
 * Holds optional query settings for a managed phone's three kinds of appearance children. It also
 * removes those child collections from the phone's own property list, so they are requested
 * through these settings and not as plain properties. Each setting is stored behind one shared
 * lock. Clone makes a new instance whose settings are clones of the source's.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	internal class ManagedPhoneQueryChildrenSettings : QueryChildrenSettings<ManagedPhoneConfiguration.Property>
	{
		#region Private Members

		/// <summary>
		/// Guards each accessor separately, so reading all three settings is not one atomic step.
		/// </summary>
		private readonly object _SyncRoot = new object();
		private QuerySettings<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property> _ExternalRegistrationAppearances;
		private QuerySettings<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property> _SharedStationAppearances;
		private QuerySettings<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property> _StationAppearances;

		#endregion

		#region Public Properties

		public QuerySettings<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property> ManagedExternalRegistrationAppearance
		{
			get { lock (_SyncRoot) { return _ExternalRegistrationAppearances; } }
			set { lock (_SyncRoot) { _ExternalRegistrationAppearances = value; } }
		}

		public QuerySettings<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property> ManagedSharedStationAppearance
		{
			get { lock (_SyncRoot) { return _SharedStationAppearances; } }
			set { lock (_SyncRoot) { _SharedStationAppearances = value; } }
		}

		public QuerySettings<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property> ManagedStationAppearance
		{
			get { lock (_SyncRoot) { return _StationAppearances; } }
			set { lock (_SyncRoot) { _StationAppearances = value; } }
		}

		#endregion

		#region Construction

		/// <summary>
		/// Settings that are null in the source stay null in the copy; a null source throws
		/// NullReferenceException.
		/// </summary>
		internal ManagedPhoneQueryChildrenSettings(ManagedPhoneQueryChildrenSettings source)
		{
			if (source.ManagedExternalRegistrationAppearance != null)
			{
				ManagedExternalRegistrationAppearance = source.ManagedExternalRegistrationAppearance.Clone();
			}
			if (source.ManagedSharedStationAppearance != null)
			{
				ManagedSharedStationAppearance = source.ManagedSharedStationAppearance.Clone();
			}
			if (source.ManagedStationAppearance != null)
			{
				ManagedStationAppearance = source.ManagedStationAppearance.Clone();
			}
		}

		public ManagedPhoneQueryChildrenSettings() { }

		#endregion

		#region Overrides

		/// <summary>
		/// Builds a new list, so the caller's collection is untouched. List.Remove drops only the
		/// first matching entry and ignores absent ones. For example, a list holding one other
		/// property plus ManagedStationAppearances comes back holding just the other property.
		/// </summary>
		internal override ReadOnlyCollection<ManagedPhoneConfiguration.Property> FilterOutChildObjects(ReadOnlyCollection<ManagedPhoneConfiguration.Property> items)
		{
			List<ManagedPhoneConfiguration.Property> result = new List<ManagedPhoneConfiguration.Property>(items);
			result.Remove(ManagedPhoneConfiguration.Property.ManagedExternalRegistrationAppearances);
			result.Remove(ManagedPhoneConfiguration.Property.ManagedSharedStationAppearances);
			result.Remove(ManagedPhoneConfiguration.Property.ManagedStationAppearances);

			return result.AsReadOnly();
		}

		/// <summary>
		/// Goes through the copy constructor, so the result is a ManagedPhoneQueryChildrenSettings
		/// even when it is typed as the base class.
		/// </summary>
		internal override QueryChildrenSettings<ManagedPhoneConfiguration.Property> Clone()
		{
			return new ManagedPhoneQueryChildrenSettings(this);
		}

		#endregion
	}
}
