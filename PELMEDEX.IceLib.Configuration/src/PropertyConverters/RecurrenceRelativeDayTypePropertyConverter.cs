/*
 * Converts RecurrenceRelativeDayType values to and from their wire strings through the base
 * class's mapping table. "day" stands for Day, and the digits "1" to "7" stand for Sunday through
 * Saturday, so "3" reads as Tuesday and Saturday is written as "7". An unknown string reads as
 * None, and an unmapped value is written as an empty string, each with a warning.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// This class is responsible for converting between the wire protocol values and enumeration values
    /// for RecurrenceRelativeDayType.
    /// </summary>
    internal class RecurrenceRelativeDayTypePropertyConverter : EnumAsStringPropertyConverter<RecurrenceRelativeDayType>
    {
        // Wire Protocol Values
        private const string _DefaultWireValue = "";
        private const string _DayWireValue = "day";
        /// <summary>
        /// Weekday numbering starts with Sunday as "1". System.DayOfWeek numbers Sunday as 0, so
        /// its integer value cannot be used as the wire value directly.
        /// </summary>
        private const string _SundayWireValue = "1";
        private const string _MondayWireValue = "2";
        private const string _TuesdayWireValue = "3";
        private const string _WednesdayWireValue = "4";
        private const string _ThursdayWireValue = "5";
        private const string _FridayWireValue = "6";
        private const string _SaturdayWireValue = "7";

        /// <summary>
        /// Each member except None gets exactly one wire string here. Both overrides look only in
        /// this table.
        /// </summary>
        public RecurrenceRelativeDayTypePropertyConverter()
        {
            // Setup the conversion between the wire protocol value and enumeration value.
            AddEnumMapping(RecurrenceRelativeDayType.Day, _DayWireValue);
            AddEnumMapping(RecurrenceRelativeDayType.Sunday, _SundayWireValue);
            AddEnumMapping(RecurrenceRelativeDayType.Monday, _MondayWireValue);
            AddEnumMapping(RecurrenceRelativeDayType.Tuesday, _TuesdayWireValue);
            AddEnumMapping(RecurrenceRelativeDayType.Wednesday, _WednesdayWireValue);
            AddEnumMapping(RecurrenceRelativeDayType.Thursday, _ThursdayWireValue);
            AddEnumMapping(RecurrenceRelativeDayType.Friday, _FridayWireValue);
            AddEnumMapping(RecurrenceRelativeDayType.Saturday, _SaturdayWireValue);
        }

        /// <summary>
        /// Anything not in the table, including the empty default and a number outside 1 to 7,
        /// reads as None.
        /// </summary>
        protected override RecurrenceRelativeDayType WireProtocolToEnum(string wireProtocolValue)
        {
            RecurrenceRelativeDayType value;
            if (!this.TryGetEnumValue(wireProtocolValue, out value))
            {
                TraceTopics.Configuration.warning("Read unknown value for RecurrenceRelativeDayType. Using RecurrenceRelativeDayType.None. Value:{}", wireProtocolValue);
                value = RecurrenceRelativeDayType.None;
            }

            return value;
        }

        /// <summary>
        /// None has no mapping, so it is written as the empty default. That empty string reads back
        /// as None, with a warning in each direction.
        /// </summary>
        protected override string EnumToWireProtocol(RecurrenceRelativeDayType enumValue)
        {
            string value;
            if (!this.TryGetWireProtocolValue(enumValue, out value))
            {
                TraceTopics.Configuration.warning("Tried to convert unknown value for RecurrenceRelativeDayType. Using '{}'. Value:{}", _DefaultWireValue, enumValue);
                value = _DefaultWireValue;
            }

            return value;
        }
    }
}
