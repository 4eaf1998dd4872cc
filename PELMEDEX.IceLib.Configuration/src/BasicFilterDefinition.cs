using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Internal;
using System;
using System.Xml;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Quick class to build filter relations from value and match properties.
	/// </summary>
	/// <typeparam name="TFilteredObject">The type of configuration object being lsited.</typeparam>
	/// <typeparam name="TPropertyEnum">The property enum type from the configuration object. Must have a count on the actuall enum.</typeparam>
	public class BasicFilterDefinition<TFilteredObject, TPropertyEnum> : FilterDefinition<TFilteredObject, TPropertyEnum>
		where TFilteredObject : ConfigurationObject
		where TPropertyEnum : struct
	{
		#region Public Constructor

		/// <summary>
		/// Constructor for the specified class.
		/// </summary>
		public BasicFilterDefinition(TPropertyEnum filteredProperty, object targetValue)
			: this(filteredProperty, targetValue, FilterMatchType.Prefix)
		{
		}

		/// <summary>
		/// Constructor for the basic filter definition.
		/// </summary>
		/// <param name="filteredProperty">The TPropertyEnum representing the property being filtered.</param>
		/// <param name="targetValue">The value to look for in the configuration property specified by filteredProperty</param>
		/// <param name="filterMatchType">How to match the specified value to configuration objects.  Specified the type to use.</param>
		public BasicFilterDefinition(TPropertyEnum filteredProperty, object targetValue, FilterMatchType filterMatchType)
		{
			// Rejects match types cast from integers that are not named members, so the wire
			// conversion below never meets an unknown value from this class.
			if (!Enum.IsDefined(filterMatchType.GetType(), filterMatchType))
			{
				throw new ArgumentOutOfRangeException(CommonResourceStrings.InvalidEnumArgument());
			}

			_FilteredProperty = filteredProperty;
			_TargetPropertyValue = targetValue;
			_FilterMatchType = filterMatchType;
		}

		#endregion

		#region Private Fields

		/// <summary>
		/// Stores the object's filtered property.
		/// </summary>
		private readonly TPropertyEnum _FilteredProperty;

		/// <summary>
		/// Stores the object's filter value.
		/// </summary>
		private readonly object _TargetPropertyValue;

		/// <summary>
		/// Stores the object's filter match.
		/// </summary>
		private readonly FilterMatchType _FilterMatchType = FilterMatchType.Prefix;

		#endregion

		#region Public Properties

		/// <summary>
		/// Returns the filtered property enum value.
		/// </summary>
		public TPropertyEnum FilteredProperty
		{
			get { return _FilteredProperty; }
		}

		/// <summary>
		/// Returns the target property value.
		/// </summary>
		public object TargetPropertyValue
		{
			get { return _TargetPropertyValue; }
		}

		/// <summary>
		/// Returns the filter match type of the value.
		/// </summary>
		public FilterMatchType FilterMatchType
		{
			get { return _FilterMatchType; }
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// Called when the filter needs to convert itself to be sent over the wire.
		/// </summary>
		/// <param name="xmlWriter">The writer to use with the filter.</param>
		/// <param name="sortProperty">The property to convert.</param>
		/// <param name="sortDirectionWireValue">Direction the sort property is sorted.</param>
		/// <returns>Returns true if this filter and sort definition are described by the sort property and sortDirectionWireValue.</returns>
		internal override bool ConvertValueToWire(XmlWriter xmlWriter, TPropertyEnum sortProperty, string sortDirectionWireValue)
		{
			var sorted = false;

			// The element name is the registered wire id of the filtered property, not the enum
			// name.
			xmlWriter.WriteStartElement(ConfigurationMetadataRegistry.GetPropertyId<TPropertyEnum>(_FilteredProperty));

			// The sort attribute is written only on the filter whose property matches the sort
			// property; the return value tells the caller that the sort was already written here.
			if(_FilteredProperty.Equals(sortProperty))
			{
				xmlWriter.WriteAttributeString("sortable", sortDirectionWireValue);
				sorted = true;
			}

			var wireFilterMatchType = EnumToWireProtocol(_FilterMatchType);
			// Attributes must be written before WriteValue; an XmlWriter cannot add attributes
			// once element content has started.
			xmlWriter.WriteAttributeString("filter_type", wireFilterMatchType);

			// The target value goes through the property converter registry so types such as ids
			// and dates use their wire text form.
			var wireFilterValue = PropertyConverterRegistry.ConvertValueToFilterValue(_TargetPropertyValue);
			xmlWriter.WriteValue(wireFilterValue);

			xmlWriter.WriteEndElement();

			return sorted;
		}

		/// <summary>
		/// Returns a string representation of the current basic filter defininition.  Only shows the Value and Match Filter Type.  Not the Sort Direction.
		/// </summary>
		/// <returns>The string representation of the current object.</returns>
		public override string ToString()
		{
			return string.Format("[BasicFilterDefinition: Property='{0}', Value='{1}']", _FilteredProperty, _TargetPropertyValue);
		}

		#endregion

		#region Internal Clone Method

		/// <summary>
		/// Clone that builds a new definition. Deep copy.
		/// </summary>
		/// <returns>A FilterDefinition object that is a deep copy of the current object.</returns>
		internal override FilterDefinition<TFilteredObject, TPropertyEnum> Clone()
		{
			// The target value is passed on as the same reference, so a mutable target object is
			// shared between the original and the clone.
			return new BasicFilterDefinition<TFilteredObject, TPropertyEnum>(FilteredProperty, TargetPropertyValue, FilterMatchType);
		}
		#endregion
	}
}
