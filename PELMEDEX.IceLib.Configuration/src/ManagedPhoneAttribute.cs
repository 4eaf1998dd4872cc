using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using PELMEDEX.IceLib.Connection;


namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The attribute is processed when a line is applied to a station.
    /// </summary>
    internal class ManagedPhoneAttribute : IComparable<ManagedPhoneAttribute>
    {
        #region Private Types and Members

        /// <summary>
        /// Holds the enum values for choices for EntryType = Enum
        /// </summary>
        private readonly List<ManagedPhoneAttributeEnumValue> _AttributeEnumValues;

		/// <summary>
		/// Flag which determine if the AttributeEnumValue can be sorted by DisplayName. Otherwise, it is sorted by ValueId 
		/// </summary>
        private readonly bool _SortEnumsByDisplayName;
        #endregion

        #region Value Properties

        /// <summary>
        /// Gets the identifier of the attribute.
        /// </summary>
        /// <remarks>The id is a unique identifier for an item within a collection of attributes, not a GUID.</remarks>
        public string Id { get; private set; }

        /// <summary>
        /// Gets the display name for the attribute.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets the type of attribute.
        /// </summary>
        public ManagedPhoneAttributeType AttributeType { get; private set; }

        /// <summary>
        /// Gets available choices for EntryType string or Enum.
        /// </summary>
        /// <remarks>When the attribute is of type Enum AttributeEnumValues is a list of choices to offer the user.</remarks>
        public ReadOnlyCollection<ManagedPhoneAttributeEnumValue> AttributeEnumValues
        {
            get
            {
                // The list is sorted in place on every read, so the stored order changes as a side
                // effect and concurrent reads can race.
                SortEnumValues();
                return _AttributeEnumValues.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the attribute can be allowed to space.
        /// </summary>
        public bool AllowBlank { get; private set; }


        /// <summary>
        /// Gets the default value for the attribute.
        /// </summary>
        /// <remarks>If this value is present, then when the server reads the line, and that line has not yet been applied to any phones, this value will be the value that shows in Interaction Administrator.</remarks>
        public string DefaultValue { get; private set; }

        /// <summary>
        /// Gets the display order of the attribute.
        /// </summary>
        internal int OrderId { get; private set; }

        /// <summary>
        /// Gets the enumeration id for this attribute.
        /// </summary>
        /// <remarks>This value is used to access the enumeration within the Enums section.</remarks>
        internal string EnumId { get; private set; }

        /// <summary>
        /// Attribute GroupId
        /// </summary>
        internal string GroupId { get; private set; }
        #endregion

        #region Constructor

        /// <summary>
        /// ManagedPhoneAttribute constructor
        /// </summary>
        /// <param name="id">Attribute id</param>
        /// <param name="displayName">Attribute display name</param>
        /// <param name="groupId">Attribute group id</param>
        /// <param name="orderId">Attribute order id</param>
        /// <param name="attributeType">Attribute type</param>
        /// <param name="allowBlank">True if attribute allows blank</param>
        /// <param name="defaultValue">Attribute default value</param>
        /// <param name="enumId">Attribute enum id</param>
        /// <param name="sortEnumsByDisplayName">True only when enums can be sorted by display name</param>
        internal ManagedPhoneAttribute(string id, string displayName, string groupId, int orderId, ManagedPhoneAttributeType attributeType, bool allowBlank, string defaultValue, string enumId, bool sortEnumsByDisplayName)
        {
            Guard.ArgumentNotNullOrEmptyString(id, "id");
            Guard.ArgumentNotNullOrEmptyString(displayName, "displayName");
            Guard.ArgumentNotNullOrEmptyString(groupId, "groupId");
            // EnumId and defaultValue are not checked, so either may be null or empty.
            Guard.ArgumentIsValidEnumValue(attributeType, "attributeType");

            Id = id;
            DisplayName = displayName;
            AttributeType = attributeType;
            AllowBlank = allowBlank;
            DefaultValue = defaultValue;
            OrderId = orderId;
            GroupId = groupId;
            EnumId = enumId;
            _SortEnumsByDisplayName = sortEnumsByDisplayName;
            // The list starts empty; AttributeEnumValues stays empty until SetEnumValues is
            // called.
            _AttributeEnumValues = new List<ManagedPhoneAttributeEnumValue>();
        }
        #endregion

        #region Setup
        /// <summary>
        /// Set the attribute enums.
        /// </summary>
        /// <param name="values">An enumeration of attribute enums.</param>
        internal void SetEnumValues(IEnumerable<ManagedPhoneAttributeEnumValue> values)
        {
            // Values are replaced, not merged; a null argument throws only after the clear,
            // leaving the list empty.
            _AttributeEnumValues.Clear();
            _AttributeEnumValues.AddRange(values);
        }

        /// <summary>
        /// Sort the enum values for this attribute.
        /// Sorts the enum values by the display name or value Id. Display names are localized.
        /// </summary>
        private void SortEnumValues()
        {
            // Display names are localized, so this ordering can differ by language, while ValueId
            // order is fixed.
            if (_SortEnumsByDisplayName)
            {
                _AttributeEnumValues.Sort(new ManagedPhoneAttributeEnumDisplayNameComparer());
                return;
            }
            _AttributeEnumValues.Sort(new ManagedPhoneAttributeEnumIdComparer());
        }
        #endregion

        /// <summary>
        /// Returns a String that represents the current Object.
        /// </summary>
        /// <returns>A String that represents the current Object.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}=\"{1}\"", Id, DisplayName);
        }

        #region IComparable<ManagedPhoneAttribute> Members

        /// <summary>
        /// Method called to compare the current instance with another object of same type.
        /// </summary>
        /// <param name="other">An object to compare the current instance.</param>
        /// <returns>A value that indicates the order of the objects being compared.</returns>
        public int CompareTo(ManagedPhoneAttribute other)
        {
            // A null compares as smaller, so it sorts first. Equal OrderId values compare equal,
            // and List.Sort is not stable, so their relative order is not kept.
            return other == null ? 1 : OrderId.CompareTo(other.OrderId);
        }
        #endregion
    }

    /// <summary>
    /// Represents an attribute enumeration choice for EntryType Enum.
    /// </summary>
    internal class ManagedPhoneAttributeEnumValue
    {
        /// <summary>
        /// Gets the id of the attribute enum.
        /// </summary>
        /// <remarks><para>The id is a unique identifier for an item within the collection of enums, not a GUID.</para></remarks>
        public string Id { get; private set; }
        /// <summary>
        /// Gets the value id of the attribute enum.
        /// </summary>
        public string ValueId { get; private set; }
        /// <summary>
        /// Gets the display name of the attribute enum.
        /// </summary>
        public string DisplayName { get; private set; }

        #region Constructor
        /// <summary>
        /// ManagedPhoneAttributeEnumValue constructor
        /// </summary>
        /// <param name="id">Enum id</param>
        /// <param name="valueId">Enum value id</param>
        /// <param name="displayName">Enum display name</param>
        internal ManagedPhoneAttributeEnumValue(string id, string valueId, string displayName)
        {
            Guard.ArgumentNotNullOrEmptyString(id, "id");
            Guard.ArgumentNotNullOrEmptyString(valueId, "valueId");
            // All three strings are required, so both comparers can dereference DisplayName and
            // ValueId without null checks.
            Guard.ArgumentNotNullOrEmptyString(displayName, "displayName");

            Id = id;
            ValueId = valueId;
            DisplayName = displayName;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns a String that represents the current Object.
        /// </summary>
        /// <returns>A String that represents the current Object.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "[{0}] {1}=\"{2}\"", Id, ValueId, DisplayName);
        }
        #endregion
    }

	/// <summary>
	/// Comparer for managed phone attribute enumeration values based on the display name string.
	/// </summary>
    internal class ManagedPhoneAttributeEnumDisplayNameComparer : IComparer<ManagedPhoneAttributeEnumValue>
    {
        #region IComparer<ManagedPhoneAttribute> Members

        /// <summary>
        /// Method called to compare two managed phone attribute enumeration value based on their <see cref="ManagedPhoneAttributeEnumValue.DisplayName"/>. Display name is localized.
        /// </summary>
        /// <param name="x">An object to compare with <paramref name="y"/></param>
        /// <param name="y">An object to compare with <paramref name="x"/></param>
        /// <returns>A value that indicates the relative order of the managed phone attribute enumeration value being compared.</returns>
        public int Compare(ManagedPhoneAttributeEnumValue x, ManagedPhoneAttributeEnumValue y)
        {
            // Nulls sort before all values, and two nulls are equal.
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }
            // String.CompareTo uses the current culture, so the order follows the thread's culture
            // settings.
            return x.DisplayName.CompareTo(y.DisplayName);
        }
        #endregion
    }

	/// <summary>
	/// Comparer for managed phone attribute enumeration values based where comparison is based on <see cref="ManagedPhoneAttributeEnumValue.ValueId"/>
	/// </summary>
    internal class ManagedPhoneAttributeEnumIdComparer : IComparer<ManagedPhoneAttributeEnumValue>
    {
        #region IComparer<ManagedPhoneAttribute> Members

        /// <summary>
        /// Method called to compare two managed phone attribute enumeration value based on their <see cref="ManagedPhoneAttributeEnumValue.ValueId"/>.
        /// </summary>
        /// <param name="x">An object to compare with <paramref name="y"/></param>
        /// <param name="y">An object to compare with <paramref name="x"/></param>
        /// <returns>A value that indicates the relative order of the managed phone attribute enumeration value being compared.</returns>
        public int Compare(ManagedPhoneAttributeEnumValue x, ManagedPhoneAttributeEnumValue y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }
            // This is an ordinary string comparison, so numeric-looking ids sort as text, e.g.
            // "10" before "9".
            return x.ValueId.CompareTo(y.ValueId);
        }
        #endregion
    }
}
