/*
 * Converts RecurrencePatternType values to and from their wire strings using the mapping table of
 * EnumAsStringPropertyConverter, which the constructor fills. Reading an unknown string gives
 * RecurrencePatternType.None, and writing a value with no mapping gives an empty string, each with
 * a warning instead of an exception.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// This class is responsible for converting between the wire protocol values and enumeration values
    /// for RecurrencePatternType.
    /// </summary>
    internal class RecurrencePatternTypePropertyConverter : EnumAsStringPropertyConverter<RecurrencePatternType>
    {
        // Wire Protocol Values
        private const string _DefaultWireValue = "";
        /// <summary>
        /// For example, "Repeat Weekly" read from the wire becomes RecurrencePatternType.Weekly,
        /// and Weekly is written back as "Repeat Weekly".
        /// </summary>
        private const string _OneTimeWireValue = "One Time";
        private const string _DailyWireValue = "Repeat Daily";
        private const string _WeeklyWireValue = "Repeat Weekly";
        private const string _MonthlyWireValue = "Repeat Monthly";
        private const string _YearlyWireValue = "Repeat Yearly";

        /// <summary>
        /// Both overrides consult only the table built here, so a new enum member must be mapped in
        /// this constructor. None gets no mapping, which makes it the fallback when reading.
        /// </summary>
        public RecurrencePatternTypePropertyConverter()
        {
            // Setup the conversion between the wire protocol value and enumeration value.
            AddEnumMapping(RecurrencePatternType.OneTime, _OneTimeWireValue);
            AddEnumMapping(RecurrencePatternType.Daily, _DailyWireValue);
            AddEnumMapping(RecurrencePatternType.Weekly, _WeeklyWireValue);
            AddEnumMapping(RecurrencePatternType.Monthly, _MonthlyWireValue);
            AddEnumMapping(RecurrencePatternType.Yearly, _YearlyWireValue);
        }

        protected override RecurrencePatternType WireProtocolToEnum(string wireProtocolValue)
        {
            RecurrencePatternType value;
            // Any string outside the five mapped ones, including the empty default written for
            // unmapped values, falls back to None.
            if (!this.TryGetEnumValue(wireProtocolValue, out value))
            {
                TraceTopics.Configuration.warning("Read unknown value for RecurrencePatternType. Using RecurrencePatternType.None. Value:{}", wireProtocolValue);
                value = RecurrencePatternType.None;
            }

            return value;
        }

        /// <summary>
        /// None has no mapping, so writing it produces _DefaultWireValue. Reading that empty string
        /// back gives None again, so None survives a round trip, with a warning in each direction.
        /// </summary>
        protected override string EnumToWireProtocol(RecurrencePatternType enumValue)
        {
            string value;
            if (!this.TryGetWireProtocolValue(enumValue, out value))
            {
                TraceTopics.Configuration.warning("Tried to convert unknown value for RecurrencePatternType. Using '{}'. Value:{}", _DefaultWireValue, enumValue);
                value = _DefaultWireValue;
            }

            return value;
        }
    }
}
