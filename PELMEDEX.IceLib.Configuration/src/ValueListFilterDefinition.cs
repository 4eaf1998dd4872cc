using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Defines one filter condition to be applied to a session side search.
    /// </summary>
    /// <typeparam name="TFilteredObject">
    /// The type of the object being filtered on.
    /// </typeparam>
    /// <typeparam name="TPropertyEnum">
    /// A property enumeration for TFilteredObject.
    /// </typeparam>
    public class ValueListFilterDefinition<TFilteredObject, TPropertyEnum> : FilterDefinition<TFilteredObject, TPropertyEnum>
        where TFilteredObject : ConfigurationObject
        where TPropertyEnum : struct
    {
        /// <summary>
        /// Holds the property this filter writes as its XML element name and compares against the
        /// sort property when serializing.
        /// </summary>
        private readonly TPropertyEnum _FilteredProperty;
        private readonly List<object> _TargetPropertyValues;
        private readonly FilterMatchType _FilterMatchType = FilterMatchType.Prefix;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueListFilterDefinition{TFilteredObject, TPropertyEnum}" /> class.
        /// </summary>
        /// <param name="filteredProperty">
        /// The target property which is to be filtered.
        /// </param>
        /// <param name="targetValues">
        /// The target values used for filtering.
        /// The specific match condition is defined by <see cref="FilterMatchType" />.
        /// </param>
        public ValueListFilterDefinition(TPropertyEnum filteredProperty, IEnumerable<object> targetValues)
            : this(filteredProperty, targetValues, FilterMatchType.Prefix)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueListFilterDefinition{TFilteredObject, TPropertyEnum}" /> class.
        /// </summary>
        /// <param name="filteredProperty">
        /// The target property which is to be filtered.
        /// </param>
        /// <param name="targetValues">
        /// The target values to be used for filtering.
        /// The specific match condition is defined by <see cref="FilterMatchType" />.
        /// </param>
        /// <param name="filterMatchType">The match type for filter condition.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown when <paramref name="filterMatchType" /> is not a valid <see cref="FilterMatchType" />.
        /// </exception>
        public ValueListFilterDefinition(TPropertyEnum filteredProperty, IEnumerable<object> targetValues, FilterMatchType filterMatchType)
        {
            // Rejects casts of undefined integers to FilterMatchType, so that the value written as
            // filter_type is always one of the declared members.
            if (!Enum.IsDefined(filterMatchType.GetType(), filterMatchType))
            {
                throw new ArgumentOutOfRangeException(CommonResourceStrings.InvalidEnumArgument());
            }

            _FilteredProperty = filteredProperty;
            // The list is always created, so a null targetValues gives an empty filter instead of
            // a null reference later in serialization.
            _TargetPropertyValues = new List<object>();

            if (targetValues != null)
            {
                // Copies the values now, so later changes to the caller's sequence do not alter
                // this filter.
                _TargetPropertyValues.AddRange(targetValues);
            }

            _FilterMatchType = filterMatchType;
        }

        /// <summary>
        /// Gets the property enumerated type specifying which property to be filtered.
        /// </summary>
        public TPropertyEnum FilteredProperty
        {
            get { return _FilteredProperty; }
        }

        /// <summary>
        /// Gets the values to be used for the properties match conditions.
        /// </summary>
        public ReadOnlyCollection<object> TargetPropertyValues
        {
            // Returns a read-only wrapper over the internal list, so callers can read the values
            // but cannot add or remove them.
            get { return _TargetPropertyValues.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the matching type for the filter definition.
        /// </summary>
        public FilterMatchType FilterMatchType
        {
            get { return _FilterMatchType; }
        }

        /// <summary>
        /// Converts the filter definition to xml representation.
        /// </summary>
        /// <param name="xmlWriter">
        /// The reference to the XmlWriter where the xml will be written to.
        /// </param>
        /// <param name="sortProperty">
        /// The sort property enumerated type value.
        /// </param>
        /// <param name="sortDirectionWireValue">
        /// Whether we are sorting Ascending or Descending.
        /// </param>
        /// <returns>
        /// True if sorting has taken place or false otherwise.
        /// </returns>
        internal override bool ConvertValueToWire(XmlWriter xmlWriter, TPropertyEnum sortProperty, string sortDirectionWireValue)
        {
            var sortingTookPlace = false;

            // Opens an element named by the property's wire id; every value for this filter is
            // nested inside it as a value child.
            xmlWriter.WriteStartElement(ConfigurationMetadataRegistry.GetPropertyId(_FilteredProperty));

            var sortEnum = sortProperty;
            // The sortable attribute is written only when the sort property is the filtered
            // property, and the return value reports this so the caller knows sorting was emitted
            // here.
            if (_FilteredProperty.Equals(sortEnum))
            {
                xmlWriter.WriteAttributeString("sortable", sortDirectionWireValue);
                sortingTookPlace = true;
            }

            var matchType = EnumToWireProtocol(_FilterMatchType);
            xmlWriter.WriteAttributeString("filter_type", matchType);
            // Gives "true" in lower case, because bool.TrueString is "True".
            xmlWriter.WriteAttributeString("multi_value", bool.TrueString.ToLower());
            
            // An empty value list still writes the property element with its attributes but with
            // no value children.
            foreach (var item in _TargetPropertyValues)
            {
                xmlWriter.WriteStartElement("value");

                var stringValue = PropertyConverterRegistry.ConvertValueToFilterValue(item);
                xmlWriter.WriteValue(stringValue);

                xmlWriter.WriteEndElement();
            }

            // Closes the property element; it must pair with the start element above or the
            // enclosing XML is malformed.
            xmlWriter.WriteEndElement();

            return sortingTookPlace;
        }

        /// <summary>
        /// Provides a human readable string representation of the <see cref="ValueListFilterDefinition{TFilteredObject, TPropertyEnum}"/>.
        /// </summary>
        /// <returns>The string representation of the filter definition.</returns>
        public override string ToString()
        {
            return string.Format(
                "[ValueListFilterDefinition: Property='{0}', Values=['{1}']]",
                _FilteredProperty,
                StreamHelpers.TraceCollection(null, _TargetPropertyValues, null));
        }

        internal override FilterDefinition<TFilteredObject, TPropertyEnum> Clone()
        {
            // Builds a new filter from the read-only view, and the constructor copies those values
            // into a fresh list so the clone does not share the original's list.
            return new ValueListFilterDefinition<TFilteredObject, TPropertyEnum>(FilteredProperty, TargetPropertyValues, FilterMatchType);
        }
    }
}
