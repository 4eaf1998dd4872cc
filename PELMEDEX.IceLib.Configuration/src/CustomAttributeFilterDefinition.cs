using System;
using System.Xml;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Class used for filtering on custom attributes using <see cref="ContainerQuery&lt;TConfigurationObject, TPropertyEnum&gt;"/>
    /// queries
    /// </summary>
    /// <typeparam name="TFilteredObject"></typeparam>
    /// <typeparam name="TPropertyEnum"></typeparam>
    public class CustomAttributeFilterDefinition<TFilteredObject, TPropertyEnum> : FilterDefinition<TFilteredObject, TPropertyEnum> where TFilteredObject : ConfigurationObject where TPropertyEnum : struct
    {
        private readonly string _FilteredProperty;
        private readonly string _TargetPropertyValue;
        private readonly FilterMatchType _FilterMatchType = FilterMatchType.Prefix;


        /// <summary>
        /// Initializes a new instance of the CustomAttributeFilterDefinition class, using the default match type
        /// of Prefix.
        /// </summary>
        /// <param name="filteredProperty">Name of the property to compare against</param>
        /// <param name="targetValue">The value of the property to match</param>
        public CustomAttributeFilterDefinition(string filteredProperty, string targetValue) :
            this(filteredProperty, targetValue, FilterMatchType.Prefix)
        {
        }


        /// <summary>
        /// Initializes a new instance of the CustomAttributeFilterDefinition class
        /// </summary>
        /// <param name="filteredProperty">Name of the property to compare against</param>
        /// <param name="targetValue">The value of the property to match</param>
        /// <param name="filterMatchType">The type of match to apply to the query</param>
        public CustomAttributeFilterDefinition(string filteredProperty, string targetValue, FilterMatchType filterMatchType)
        {
            // Rejects values cast from integers that are not members of FilterMatchType.
            if (!Enum.IsDefined(filterMatchType.GetType(), filterMatchType))
                throw new ArgumentOutOfRangeException(CommonResourceStrings.InvalidEnumArgument());

            _FilteredProperty = filteredProperty;
            _TargetPropertyValue = targetValue;
            _FilterMatchType = filterMatchType;
        }


        /// <summary>
        /// The name of the property to filter against
        /// </summary>
        public string FilteredProperty
        {
            get { return _FilteredProperty; }
        }


        /// <summary>
        /// The value of the target property to match against
        /// </summary>
        public object TargetPropertyValue
        {
            get { return _TargetPropertyValue; }
        }


        /// <summary>
        /// The type of match to apply
        /// </summary>
        public FilterMatchType FilterMatchType
        {
            get { return _FilterMatchType; }
        }


        /// <inhertitdoc/>
        internal override bool ConvertValueToWire(XmlWriter xmlWriter, TPropertyEnum sortProperty, string sortDirectionWireValue)
        {
            xmlWriter.WriteStartElement("custom");
            xmlWriter.WriteAttributeString("id", _FilteredProperty);
            // The filter match type is written in the filter_type attribute, whatever the local
            // variable name suggests.
            string sortDirectionWire = EnumToWireProtocol(_FilterMatchType);
            xmlWriter.WriteAttributeString("filter_type", sortDirectionWire);

            // The target value goes through the shared converter so custom filters use the same
            // wire text as other filter values.
            string localValue = PropertyConverterRegistry.ConvertValueToFilterValue(_TargetPropertyValue);

            xmlWriter.WriteValue(localValue);


            xmlWriter.WriteEndElement();

            // Always returns false. The meaning of the flag is defined by the base class.
            return false;
        }


        /// <inhertitdoc/>
        public override string ToString()
        {
            return string.Format("[CustomAttributeFilterDefinition: Property='{0}', Value='{1}']", _FilteredProperty, _TargetPropertyValue);
        }


        internal override FilterDefinition<TFilteredObject, TPropertyEnum> Clone()
        {
            // All three fields are immutable, so a new instance with the same values is a full
            // copy.
            return new CustomAttributeFilterDefinition<TFilteredObject, TPropertyEnum>(_FilteredProperty, _TargetPropertyValue, _FilterMatchType);
        }


    }
}
