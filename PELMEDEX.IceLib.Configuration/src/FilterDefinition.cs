using PELMEDEX.IceLib.Internal;
using System.Xml;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Base class for filters applied to configuration queries.
	/// </summary>
	/// <typeparam name="TFilteredObject">The type of configuration object being listed.</typeparam>
	/// <typeparam name="TPropertyEnum">The property enum type from the configuration object.</typeparam>
	public abstract class FilterDefinition<TFilteredObject, TPropertyEnum>
		where TFilteredObject : ConfigurationObject
		where TPropertyEnum : struct
	{
		#region Protected Constructors

		/// <summary>
		/// Constructs an instance of FilterDefinition.
		/// </summary>
		protected FilterDefinition()
		{
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Called when the filter needs to convert itself to be sent over the wire.
		/// </summary>
		/// <param name="xmlWriter">The writer to use with the filter.</param>
		/// <param name="sortProperty">The property to sort by.</param>
		/// <param name="sortDirectionWireValue">Direction the sort property is sorted.</param>
		/// <returns>Returns true if this filter is the sorted one.</returns>
		internal abstract bool ConvertValueToWire(XmlWriter xmlWriter, TPropertyEnum sortProperty, string sortDirectionWireValue);

		/// <summary>
		/// Creates a deep copy of this filter definition.
		/// </summary>
		/// <returns>A deep copy of the current object.</returns>
		internal abstract FilterDefinition<TFilteredObject, TPropertyEnum> Clone();

		/// <summary>
		/// Converts a FilterMatchType to the value used on the wire.
		/// </summary>
		/// <param name="enumValue">The match type to convert.</param>
		/// <returns>The wire value for the match type.</returns>
		internal static string EnumToWireProtocol(FilterMatchType enumValue)
		{
			string wireValue;

			// Exact maps to "3", Contains to "2" and Prefix to "0". Any other value also becomes
			// "0" and is traced, so a filter with an unknown match type is sent as a prefix match
			// rather than failing.
			switch (enumValue)
			{
				case FilterMatchType.Exact:
					wireValue = "3";
					break;
				case FilterMatchType.Prefix:
					wireValue = "0";
					break;
				case FilterMatchType.Contains:
					wireValue = "2";
					break;
				default:
					wireValue = "0";
					TraceTopics.Configuration.warning("Tried to convert unknown value for FilterMatchType. Using {}. Value:{}", wireValue, enumValue);
					break;
			}

			return wireValue;
		}

		#endregion
	}
}
