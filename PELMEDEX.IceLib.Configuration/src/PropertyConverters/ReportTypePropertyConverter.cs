/*
 * Converts a ReportType to and from its string form in configuration data. The constructor fills
 * the base-class lookup tables with three enum-to-string pairs. Both directions fall back to
 * ActiveReport and log a warning when a value has no pair.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class ReportTypePropertyConverter : EnumAsStringPropertyConverter<ReportType>
    {
        private const string _ActiveReport = "ActiveReport";
        private const string _LiveGraph = "LiveGraph";
        private const string _CrystalReport = "CrystalReport";
        private const string _DefaultWireValue = "ActiveReport";

        /// <summary>
        /// Every value this converter can translate must be registered here; a member left out
        /// reaches the fallbacks below.
        /// </summary>
        public ReportTypePropertyConverter()
        {
            AddEnumMapping(ReportType.ActiveReport, _ActiveReport);
            AddEnumMapping(ReportType.LiveGraph, _LiveGraph);
            AddEnumMapping(ReportType.CrystalReport, _CrystalReport);
        }

        /// <summary>
        /// An unrecognised string yields ReportType.ActiveReport instead of failing, so reading
        /// never rejects input.
        /// </summary>
        protected override ReportType WireProtocolToEnum(string wireProtocolValue)
        {
            ReportType enumValue;
            if (!TryGetEnumValue(wireProtocolValue, out enumValue))
            {
                TraceTopics.Configuration.warning("Read unknown value for ReportType. Using ReportType.ActiveReport. Value:{}", wireProtocolValue);
                enumValue = ReportType.ActiveReport;
            }

            return enumValue;
        }

        /// <summary>
        /// The fallback string is the same text as the ActiveReport mapping, so an unmapped value
        /// that is written out reads back as ActiveReport.
        /// </summary>
        protected override string EnumToWireProtocol(ReportType enumValue)
        {
            string wireValue;
            if (!TryGetWireProtocolValue(enumValue, out wireValue))
            {
                TraceTopics.Configuration.warning("Tried to convert unknown value for ReportType. Using '{}'. Value:{}", _DefaultWireValue, enumValue);
                wireValue = _DefaultWireValue;
            }

            return wireValue;
        }
    }
}
