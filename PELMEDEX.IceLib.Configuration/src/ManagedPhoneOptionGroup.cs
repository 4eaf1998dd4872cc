using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// A group of managed phone options shown on a tab.
	/// </summary>
	internal class ManagedPhoneOptionGroup : IComparable<ManagedPhoneOptionGroup>
	{
		#region Private Fields

		/// <summary>
		/// Kept unsorted on write; the PhoneAttributes getter sorts on each read.
		/// </summary>
		private readonly List<ManagedPhoneAttribute> _PhoneAttributes;

		#endregion

		#region Constructor

		internal ManagedPhoneOptionGroup(string id, string displayName, ManagedPhoneGroupTabType tabId, int orderId)
		{
			Guard.ArgumentNotNullOrEmptyString(id, "id");
			Guard.ArgumentNotNullOrEmptyString(displayName, "displayName");
			// Only defined enum values are accepted, so TabId always names a real tab.
			Guard.ArgumentIsValidEnumValue<ManagedPhoneGroupTabType>(tabId, "tabId");

			Id = id;
			DisplayName = displayName;
			TabId = tabId;
			OrderId = orderId;
			_PhoneAttributes = new List<ManagedPhoneAttribute>();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Replaces the whole set rather than appending; an empty sequence leaves the group with no
		/// attributes.
		/// </summary>
		internal void SetAttributes(IEnumerable<ManagedPhoneAttribute> attributes)
		{
			_PhoneAttributes.Clear();
			_PhoneAttributes.AddRange(attributes);
		}

		/// <summary>
		/// Groups order by OrderId ascending; a null other counts as smaller, so null sorts first.
		/// Equal OrderIds compare as 0, so their relative order is not fixed.
		/// </summary>
		public int CompareTo(ManagedPhoneOptionGroup other)
		{
			if (other == null)
			{
				return 1;
			}

			return OrderId.CompareTo(other.OrderId);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the PhoneAttributes contained within this category.
		/// </summary>
		public ReadOnlyCollection<ManagedPhoneAttribute> PhoneAttributes
		{
			get
			{
				// Sorting mutates the backing list on every read, relying on
				// ManagedPhoneAttribute's own comparison; the returned read-only view reflects
				// later SetAttributes calls.
				_PhoneAttributes.Sort();
				return _PhoneAttributes.AsReadOnly();
			}
		}

		/// <summary>
		/// The Unique Identifier of the group.
		/// </summary>
		public string Id { get; private set; }

		/// <summary>
		/// Display name for the group.
		/// </summary>
		public string DisplayName { get; private set; }

		/// <summary>
		/// Tab the group is in.
		/// </summary>
		public ManagedPhoneGroupTabType TabId { get; private set; }

		/// <summary>
		/// Sort order of the group, ascending.
		/// </summary>
		internal int OrderId { get; private set; }

		#endregion

		#region Internal Methods

		public override string ToString()
		{
			// Invariant culture keeps the text stable across locales, e.g. Id "a" and DisplayName
			// "B" give a = "B".
			return String.Format(CultureInfo.InvariantCulture, "{0} = \"{1}\"", Id, DisplayName);
		}

		#endregion
	}
}
