using PELMEDEX.IceLib.Configuration.DataTypes;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
	/// <summary>
	/// An interface for converting from a particular wire format to a CLS compliant type.
	/// The provider and the consumer do not need OOVM parity, since the consumer declares what
	/// format it should have when it chooses which converter to use.
	/// </summary>
	internal interface IPropertyConverter<TValue>
	{
		/// <summary>
		/// Gets the default value for the type.
		/// </summary>
		TValue GetDefaultValue();

		/// <summary>
		/// Converts a raw value into a CLS compliant type.
		/// </summary>
		TValue ConvertValueFromWire(XPathNavigator valueContainer, out bool defined);

		/// <summary>
		/// Converts a CLS compliant type back into a raw value.
		/// </summary>
		void ConvertValueToWire(XmlWriter xmlWriter, TValue value);

		/// <summary>
		/// Gives the string form used when the value takes part in a filter.
		/// </summary>
		string ConvertValueToFilterValue(TValue value);

		/// <summary>
		/// Gives the wire string used when checking the value against validators.
		/// </summary>
		string ConvertValueToValidatableWireProtocolValue(TValue value);

		/// <summary>
		/// Gives one wire string per element for values that hold several items.
		/// </summary>
		ReadOnlyCollection<string> ConvertValueToValidatableWireProtocolValues(TValue values);
	}
}
