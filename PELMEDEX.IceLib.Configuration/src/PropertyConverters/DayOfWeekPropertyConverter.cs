/*
 * Maps DayOfWeek values to and from English day names on the wire, registering all seven pairs
 * with the base class at construction. Both directions log a warning and fall back to Monday for
 * an unknown value, so a bad name or an out-of-range value does not fail the conversion.
 */
using System;
using TraceTopic = PELMEDEX.IceLib.Internal.TraceTopics;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class DayOfWeekPropertyConverter :
        EnumAsStringPropertyConverter<DayOfWeek>
    {
        #region Constants

        private const string _Monday = "Monday";
        private const string _Tuesday = "Tuesday";
        private const string _Wednesday = "Wednesday";
        private const string _Thursday = "Thursday";
        private const string _Friday = "Friday";
        private const string _Saturday = "Saturday";
        private const string _Sunday = "Sunday";
        /// <summary>
        /// Used only when writing. Reading falls back to DayOfWeek.Monday directly, so the two
        /// fallbacks must be changed together to stay consistent.
        /// </summary>
        private const string _DefaultWireValue = _Monday;

        #endregion

        #region public DayOfWeekPropertyConverter()

        public DayOfWeekPropertyConverter()
        {
            AddEnumMapping(DayOfWeek.Monday, _Monday);
            AddEnumMapping(DayOfWeek.Tuesday, _Tuesday);
            AddEnumMapping(DayOfWeek.Wednesday, _Wednesday);
            AddEnumMapping(DayOfWeek.Thursday, _Thursday);
            AddEnumMapping(DayOfWeek.Friday, _Friday);
            AddEnumMapping(DayOfWeek.Saturday, _Saturday);
            AddEnumMapping(DayOfWeek.Sunday, _Sunday);
        }

        #endregion

        #region EnumAsStringPropertyConverter<DayOfWeek> Members

        protected override DayOfWeek WireProtocolToEnum(string wireProtocolValue)
        {
            DayOfWeek enumValue;

            // Matching rules such as case sensitivity come from the base class lookup. For
            // example, "Funday" is not registered and yields Monday.
            if (TryGetEnumValue(wireProtocolValue, out enumValue) == false)
            {
                TraceTopic.Configuration.warning("Read unknown value for DayOfWeek. Using DayOfWeek.Monday. Value:{}", wireProtocolValue);
                enumValue = DayOfWeek.Monday;
            }

            return enumValue;
        }

        protected override string EnumToWireProtocol(DayOfWeek enumValue)
        {
            string wireValue;

            // Every defined member is registered, so only an out-of-range cast such as
            // (DayOfWeek)7 misses here and is written as "Monday".
            if (TryGetWireProtocolValue(enumValue, out wireValue) == false)
            {
                TraceTopic.Configuration.warning("Tried to convert unknown value for DayOfWeek. Using '{}'. Value:{}", _DefaultWireValue, enumValue);
                wireValue = _DefaultWireValue;
            }

            return wireValue;
        }

        #endregion
    }
}
