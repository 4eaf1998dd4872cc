/*
 * Converts RecurrenceRelativeMonthlyType values to and from the ordinal words used on the wire,
 * through the base class's mapping table. "first" reads as First, and Last is written as "last".
 * An unknown string reads as None, and an unmapped value is written as an empty string, each with
 * a warning.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// This class is responsible for converting between the wire protocol values and enumeration values
    /// for RecurrenceRelativeMonthlyType.
    /// </summary>
    internal class RecurrenceRelativeMonthlyTypePropertyConverter : EnumAsStringPropertyConverter<RecurrenceRelativeMonthlyType>
    {
        // Wire Protocol Values
        private const string _DefaultWireValue = "";
        /// <summary>
        /// These five are the only mapped words. Any other word, such as "fifth", has no entry and
        /// reads as None.
        /// </summary>
        private const string _FirstWireValue = "first";
        private const string _SecondWireValue = "second";
        private const string _ThirdWireValue = "third";
        private const string _FourthWireValue = "fourth";
        private const string _LastWireValue = "last";

        /// <summary>
        /// Every member except None gets one wire word here. The two overrides consult only this
        /// table, so a new member must be added here to round-trip.
        /// </summary>
        public RecurrenceRelativeMonthlyTypePropertyConverter()
        {
            // Setup the conversion between the wire protocol value and enumeration value.
            AddEnumMapping(RecurrenceRelativeMonthlyType.First, _FirstWireValue);
            AddEnumMapping(RecurrenceRelativeMonthlyType.Second, _SecondWireValue);
            AddEnumMapping(RecurrenceRelativeMonthlyType.Third, _ThirdWireValue);
            AddEnumMapping(RecurrenceRelativeMonthlyType.Fourth, _FourthWireValue);
            AddEnumMapping(RecurrenceRelativeMonthlyType.Last, _LastWireValue);
        }

        /// <summary>
        /// A miss in the table logs the received string and returns None instead of throwing.
        /// </summary>
        protected override RecurrenceRelativeMonthlyType WireProtocolToEnum(string wireProtocolValue)
        {
            RecurrenceRelativeMonthlyType value;
            if (!this.TryGetEnumValue(wireProtocolValue, out value))
            {
                TraceTopics.Configuration.warning("Read unknown value for RecurrenceRelativeMonthlyType. Using RecurrenceRelativeMonthlyType.None. Value:{}", wireProtocolValue);
                value = RecurrenceRelativeMonthlyType.None;
            }

            return value;
        }

        /// <summary>
        /// None has no mapping and is written as the empty default. Reading that empty string back
        /// yields None again.
        /// </summary>
        protected override string EnumToWireProtocol(RecurrenceRelativeMonthlyType enumValue)
        {
            string value;
            if (!this.TryGetWireProtocolValue(enumValue, out value))
            {
                TraceTopics.Configuration.warning("Tried to convert unknown value for RecurrenceRelativeMonthlyType. Using '{}'. Value:{}", _DefaultWireValue, enumValue);
                value = _DefaultWireValue;
            }

            return value;
        }
    }
}
