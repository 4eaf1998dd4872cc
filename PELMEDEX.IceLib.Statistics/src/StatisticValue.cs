/*
 * Shared base for typed statistic values: it decodes one framed value from the binary stat stream,
 * keeps null and error state, and turns that state into display text. SetValue(BinaryReader) reads
 * the start marker and a type tag. It handles the null, error and mismatch tags itself and passes
 * a matching tag to the subclass's ParseValueFromStream. The end marker is read whatever happens.
 * ReadUnknownStatisticValue decodes a value without a known type by building an instance from the
 * tag alone. Display helpers pick a null, error or real-value string, and CompareTo dispatches on
 * the definition's value type to the typed comparisons.
 */
using System;
using PELMEDEX.IceLib.Statistics.Internal.Messages;
using PELMEDEX.Ion.Serialization;
using Trace = PELMEDEX.IceLib.Internal.TraceTopics;

namespace PELMEDEX.IceLib.Statistics
{
    public abstract class StatisticValue : IComparable, IComparable<StatisticValue>
    {
        /// <summary>
        /// Copies the definition reference and all state flags but no typed value; each subclass
        /// copies its own value after this runs.
        /// </summary>
        internal StatisticValue(StatisticValue source)
        {
            Definition = source.Definition;
            IsNull = source.IsNull;
            IsError = source.IsError;
            ErrorReason = source.ErrorReason;
        }

        /// <summary>
        /// A new value starts as null with no error, until a stream read or SetValue fills it.
        /// </summary>
        internal StatisticValue(StatisticDefinition definition)
        {
            Definition = definition;
            IsNull = true;
            IsError = false;
            ErrorReason = StatisticErrorValueType.None;
        }

        public abstract StatisticValue Clone();

        public StatisticDefinition Definition { get; internal set; }

        public abstract string GetDisplayString();

        internal abstract void SetValue(string text);

        /// <summary>
        /// Each call reads one value framed by start and end markers, and the tag after the start
        /// marker decides how the rest is read.
        /// </summary>
        internal void SetValue(BinaryReader reader)
        {
            try
            {
                // The error state is cleared first so a failure from an earlier read does not
                // carry over to this one.
                reader.ReadMarkerStart();
                ErrorReason = StatisticErrorValueType.None;
                IsError = false;

                var receivedDataType = (StatType)reader.ReadInt32();

                if (receivedDataType == StatType.IsNull)
                {
                    // The has a well-defined value indicating null.  This means the stat value is available and genuinely null.
                    SetValueToDefault();
                    IsNull = true;
                    IsError = false;
                    return;
                }

                // ErrorReason stays None here, so GetBestString shows the plain null string for
                // this case even though IsError is true.
                if (receivedDataType == StatType.ErrorState)
                {
                    // An "error type" of '0' is also defined to mean the value is not present/available.  There are
                    // a couple of indicators when this can happen (for example when there is a resource value selector
                    // that isn't set and doesn't have a default value), but we don't currently get back any indication
                    // from the server as to why it's not present or what the requirements are.
                    SetValueToDefault();
                    IsNull = true;
                    IsError = true;
                    Trace.Statistics.warning("Stat received in error state.");
                    return;
                }

                // Only this tag carries a second int32 payload, the specific reason, which
                // StatisticErrorValueString later turns into "[...]" text.
                if (receivedDataType == StatType.AlertError)
                {
                    // The stat data stream defines and extended error payload for stat values that aren't available.
                    // This is used when we know the specific reason the value isn't available (eg not supported or
                    // the stat provider is too busy).
                    SetValueToDefault();
                    IsNull = true;
                    IsError = true;
                    ErrorReason = (StatisticErrorValueType) reader.ReadInt32();
                    Trace.Statistics.warning("Stat received with an AlertError [{}].", ErrorReason);
                    return;
                }

                // When the tag names some other type, its payload is read into a throwaway
                // instance of that type so the reader ends up at the end marker. This instance is
                // flagged null and error, but its typed value is not reset.
                if (receivedDataType != DataType)
                {
                    var errorValue = StatTypeToValue(receivedDataType, Definition);

                    Trace.Statistics.error("Stat Value decoding failed.  Expected {} Received {}.", StatTypeToString(DataType), StatTypeToString(receivedDataType));
                    IsNull = true;
                    IsError = true;

                    // Tags with no matching class give null here, and no payload is read for them.
                    if (errorValue != null)
                    {
                        errorValue.ParseValueFromStream(reader);
                    }

                    return;
                }

                ParseValueFromStream(reader);
            }
            catch (Exception ex)
            {
                // Any decoding failure leaves the value null and in error; ErrorReason keeps
                // whatever was set before the failure.
                Trace.Statistics.exception(ex);
                IsError = true;
                IsNull = true;
            }
            finally
            {
                // Runs on the early returns too, so the end marker is consumed on every path. A
                // failure here is only traced and does not change the flags.
                try
                {
                    reader.ReadMarkerEnd();
                }
                catch (Exception ex)
                {
                    Trace.Statistics.exception(ex);
                }
            }
        }

        /// <summary>
        /// This function can read statistic data from the stream, sort of... only in cases where the responding stat
        /// provider sends back a message type that differs from the stat's statically defined IceLib value type. In
        /// this specific case, the function will use the received type to deserialize an "untyped" retrieval of the
        /// incoming data. The data is returned without any knowledge of its type, intended use, etc.
        /// </summary>
        internal static StatisticValue ReadUnknownStatisticValue(BinaryReader reader)
        {
            // Returns null for a null reader, for tags with no payload, for tags with no matching
            // class and on any exception.
            if (reader != null)
            {
                try
                {
                    reader.ReadMarkerStart();

                    var receivedDataType = (StatType)reader.ReadInt32();
                    Trace.Statistics.note("Stat value decoding for unknown type read as type {}.", StatTypeToString(receivedDataType));

                    if (receivedDataType == StatType.IsNull || receivedDataType == StatType.ErrorState)
                    {
                        // For these cases, there are no actual data to be read from the stream thus no data to retrieve
                        return null;
                    }

                    // The provider gave us back a different data/value type than we were expecting. If the received value
                    // is a known stat type, we know how to deserialize it, so do it.
                    var value = StatTypeToValue(receivedDataType, null);
                    if (value != null)
                    {
                        value.ParseValueFromStream(reader);
                    }

                    return value;
                }
                catch (Exception ex)
                {
                    Trace.Statistics.exception(ex);
                }
                finally
                {
                    try
                    {
                        reader.ReadMarkerEnd();
                    }
                    catch (Exception ex)
                    {
                        Trace.Statistics.exception(ex);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Create an empty stat value for the given stat type.
        /// </summary>
        /// <param name="definition">For configuring on status message keys. Only really used when returning status message key values.</param>
        private static StatisticValue StatTypeToValue(StatType type, StatisticDefinition definition)
        {
            // Builds an empty, null value for each concrete Alert type. AlertUnknown, IsNull,
            // ErrorState and AlertError, as well as any undefined tag, give null.
            switch (type)
            {
                case StatType.AlertInt:
                    return new StatisticIntValue(definition);
                case StatType.AlertDouble:
                    return new StatisticDoubleValue(definition);
                case StatType.AlertString:
                    return new StatisticStringValue(definition);
                case StatType.AlertTimeStamp:
                    return new StatisticTimeStampValue(definition);
                case StatType.AlertBool:
                    return new StatisticBoolValue(definition);
                case StatType.AlertPercent:
                    return new StatisticPercentValue(definition);
                case StatType.AlertDuration:
                    return new StatisticDurationValue(definition);
                case StatType.AlertFiniteDuration:
                    return new StatisticFiniteDurationValue(definition);
                case StatType.AlertFutureDuration:
                    return new StatisticFutureDurationValue(definition);
                case StatType.AlertTimeDuration:
                    return new StatisticTimeDurationValue(definition);
                case StatType.AlertStatusMessageKey:
                    return new StatisticStatusMessageKeyValue(definition);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Used only in trace messages. Tags not listed, including AlertError, show as "Undecoded".
        /// </summary>
        private static string StatTypeToString(StatType type)
        {
            switch (type)
            {
                case StatType.ErrorState:
                    return "ErrorState";
                case StatType.IsNull:
                    return "IsNull";
                case StatType.AlertUnknown:
                    return "AlertUnknown";
                case StatType.AlertInt:
                    return "Int";
                case StatType.AlertDouble:
                    return "Double";
                case StatType.AlertString:
                    return "String";
                case StatType.AlertTimeStamp:
                    return "TimeStamp";
                case StatType.AlertBool:
                    return "Bool";
                case StatType.AlertPercent:
                    return "Percent";
                case StatType.AlertDuration:
                    return "Duration";
                case StatType.AlertFiniteDuration:
                    return "FiniteDuration";
                case StatType.AlertFutureDuration:
                    return "FutureDuration";
                case StatType.AlertTimeDuration:
                    return "TimeDuration";
                case StatType.AlertStatusMessageKey:
                    return "StatusMessageKey";
                default:
                    return "Undecoded";
            }
        }

        internal abstract void ParseValueFromStream(BinaryReader reader);
        internal abstract void SetValueToDefault();

        /// <summary>
        /// Get value between 0.0 and 1.0
        /// </summary>
        public abstract double GetNormalizedValue();

        /// <summary>
        /// Each subclass reports its own wire tag, which SetValue compares against the received
        /// tag.
        /// </summary>
        internal abstract StatType DataType { get; }

        /// <summary>
        /// Looks textValue up in the definition's ValueMappings. With no definition or no such key,
        /// defaultText is returned unchanged.
        /// </summary>
        internal string GetValueStringMapping(string textValue, string defaultText)
        {
            if (Definition != null)
            {
                if (Definition.ValueMappings.ContainsKey(textValue))
                {
                    return Definition.ValueMappings[textValue];
                }
            }

            return defaultText;
        }

        public bool IsNull { get; internal set; }

        public bool IsError { get; private set; }

        public StatisticErrorValueType ErrorReason { get; private set; }

        public string NullDisplayString
        {
            get
            {
                return LocalResourceStrings.NullValueDisplayString((Definition != null ? Definition.Session : null));
            }
        }

        /// <summary>
        /// None gives an empty string, StatProviderTooBusy gives its own bracketed message, and
        /// every other reason shares one generic bracketed message.
        /// </summary>
        protected internal string StatisticErrorValueString
        {
            get
            {
                const string format = "[{0}]";

                var session = (Definition != null ? Definition.Session : null);
                switch (ErrorReason)
                {
                    case StatisticErrorValueType.None:
                        return string.Empty;
                    case StatisticErrorValueType.StatProviderTooBusy:
                        return string.Format(format, LocalResourceStrings.StatisticValue_AlertError_StatProviderTooBusy(session));
                    default:
                        return string.Format(format, LocalResourceStrings.StatisticValue_AlertError(session));
                }
            }
        }

        public string TimeSpanWithDayFormatString
        {
            get
            {
                return Localization.LoadString((Definition != null ? Definition.Session : null), "TimeSpanWithDayFormat");
            }
        }

        public string TimeSpanWithoutDayFormatString
        {
            get
            {
                return Localization.LoadString((Definition != null ? Definition.Session : null), "TimeSpanWithoutDayFormat");
            }
        }

        /// <summary>
        /// Wraps the fixed string in a function so both overloads share one decision path.
        /// </summary>
        protected internal string GetBestString(string defaultString)
        {
            return GetBestString(() => defaultString);
        }

        /// <summary>
        /// A null value with no reason shows NullDisplayString, and a null value with a reason
        /// shows the bracketed error text. Only a present value calls defaultStringFunction, so
        /// formatting the real value is skipped otherwise. For example, a value read with the
        /// ErrorState tag is null with reason None, so it shows the null string.
        /// </summary>
        protected internal string GetBestString(Func<string> defaultStringFunction)
        {
            if (IsNull)
            {
                if (ErrorReason == StatisticErrorValueType.None)
                {
                    return NullDisplayString;
                }

                return StatisticErrorValueString;
            }
            else
            {
                return defaultStringFunction();
            }
        }

        /// <summary>
        /// The format gets days, hours, minutes and seconds as {0} to {3}, and milliseconds are
        /// dropped. For example, 26 hours gives Days 1 and Hours 2, so the with-day format is used,
        /// while 5 hours has Days 0 and uses the without-day format.
        /// </summary>
        internal string FormatTimeSpan(TimeSpan tsValue)
        {
            string valueFormat = (tsValue.Days > 0 ? TimeSpanWithDayFormatString : TimeSpanWithoutDayFormatString);
            object[] args = { tsValue.Days, tsValue.Hours, tsValue.Minutes, tsValue.Seconds };
            return string.Format(valueFormat, args);
        }

        /// <summary>
        /// An argument that is not a StatisticValue becomes null before it is passed on.
        /// </summary>
        public int CompareTo(object other)
        {
            return CompareTo(other as StatisticValue);
        }

        /// <summary>
        /// The typed comparison is picked from this value's Definition.ValueType, not from the
        /// runtime type of either operand. An other of a different class reaches the typed
        /// CompareTo as null.
        /// </summary>
        public int CompareTo(StatisticValue other)
        {
            Guard.ArgumentNotNull(other, "CompareTo<StatisticValue> must be called with non-null value");

            if (Definition != null)
            {
                switch (Definition.ValueType)
                {
                    case StatisticValueType.Bool:
                        return ((StatisticBoolValue)this).CompareTo(other as StatisticBoolValue);
                    case StatisticValueType.Double:
                        return ((StatisticDoubleValue)this).CompareTo(other as StatisticDoubleValue);
                    case StatisticValueType.Duration:
                        return ((StatisticDurationValue)this).CompareTo(other as StatisticDurationValue);
                    case StatisticValueType.FiniteDuration:
                        return ((StatisticFiniteDurationValue)this).CompareTo(other as StatisticFiniteDurationValue);
                    case StatisticValueType.FutureDuration:
                        return ((StatisticFutureDurationValue)this).CompareTo(other as StatisticFutureDurationValue);
                    case StatisticValueType.Int:
                        return ((StatisticIntValue)this).CompareTo(other as StatisticIntValue);
                    case StatisticValueType.Percent:
                        return ((StatisticPercentValue)this).CompareTo(other as StatisticPercentValue);
                    case StatisticValueType.String:
                        return ((StatisticStringValue)this).CompareTo(other as StatisticStringValue);
                    case StatisticValueType.TimeDuration:
                        return ((StatisticTimeDurationValue)this).CompareTo(other as StatisticTimeDurationValue);
                    case StatisticValueType.TimeStamp:
                        return ((StatisticTimeStampValue)this).CompareTo(other as StatisticTimeStampValue);
                    case StatisticValueType.StatusMessageKey:
                        return ((StatisticStatusMessageKeyValue)this).CompareTo(other as StatisticStatusMessageKeyValue);
                }
            }

            // Reached when Definition is null or its ValueType matches none of the listed cases.
            throw new InvalidOperationException("Unsupported value type");
        }
    }
}
