/*
 * Maps ReportingParameterTypes values to and from configuration strings through base-class tables
 * that the constructor fills with three pairs, using SqlFilter as the fallback in both directions.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class ReportingParameterTypeConverter : EnumAsStringPropertyConverter<ReportingParameterTypes>
    {
        private const string _SqlFilter = "SqlFilter";
        private const string _Threshold = "Threshold";
        private const string _Informational = "Informational";
        /// <summary>
        /// This is the same text as the SqlFilter mapping, so a value written through the fallback
        /// reads back as SqlFilter.
        /// </summary>
        private const string _DefaultWireValue = "SqlFilter";

        public ReportingParameterTypeConverter()
        {
            AddEnumMapping(ReportingParameterTypes.SqlFilter, _SqlFilter);
            AddEnumMapping(ReportingParameterTypes.Threshold, _Threshold);
            AddEnumMapping(ReportingParameterTypes.Informational, _Informational);
        }

        /// <summary>
        /// An unmatched string, an empty one included, becomes SqlFilter and only a warning is
        /// logged.
        /// </summary>
        protected override ReportingParameterTypes WireProtocolToEnum(string wireProtocolValue)
        {
            ReportingParameterTypes enumValue;
            if (!TryGetEnumValue(wireProtocolValue, out enumValue))
            {
                TraceTopics.Configuration.warning("Read unknown value for ReportingParameterTypes. Using ReportingParameterTypeConverter.SqlFilter. Value:{}", wireProtocolValue);
                enumValue = ReportingParameterTypes.SqlFilter;
            }

            return enumValue;
        }

        /// <summary>
        /// Reached only for a value not registered in the constructor, such as a number cast to the
        /// enum outside its three members.
        /// </summary>
        protected override string EnumToWireProtocol(ReportingParameterTypes enumValue)
        {
            string wireValue;
            if (!TryGetWireProtocolValue(enumValue, out wireValue))
            {
                TraceTopics.Configuration.warning("Tried to convert unknown value for ReportingParameterTypes. Using '{}'. Value:{}", _DefaultWireValue, enumValue);
                wireValue = _DefaultWireValue;
            }

            return wireValue;
        }
    }
}
