/*
 * Holds a server timestamp as a DateTime and parses text at once when it is set, so reads need no
 * lock. Text arrives through SetValue, or through ParseValueFromStream, which reads one string
 * from the stream and hands it to SetValue. DateTime.MinValue marks the unset default:
 * SetValueToDefault and the definition-only constructor store it, and display turns it into empty
 * text.
 */
using System;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Ion.Serialization;
using PELMEDEX.IceLib.Statistics.Internal.Messages;

namespace PELMEDEX.IceLib.Statistics
{
    public class StatisticTimeStampValue : StatisticValue, IComparable<StatisticTimeStampValue>
    {
        internal override StatType DataType
        {
            get { return StatType.AlertTimeStamp; }
        }

        private StatisticTimeStampValue(StatisticTimeStampValue source)
            : base(source)
        {
            // Copies the stored timestamp, so the clone shares no state with the source.
            Value = new DateTime(source.Value.Ticks);
        }

        internal StatisticTimeStampValue(StatisticDefinition definition)
            : base(definition)
        {
            // Starts at MinValue, the same value SetValueToDefault stores, so a fresh value and a
            // reset one look alike.
            Value = DateTime.MinValue;
        }

        internal StatisticTimeStampValue(StatisticDefinition definition, DateTime value)
            : base(definition)
        {
            Value = value;
            IsNull = false;
        }

        public override StatisticValue Clone()
        {
            return new StatisticTimeStampValue(this);
        }

        public DateTime Value { get; private set; }

        internal override void SetValue(string text)
        {
            try
            {
                // Null and empty text are treated alike. SetValueToDefault does not touch IsNull,
                // so the flag is set right after it.
                if (string.IsNullOrEmpty(text))
                {
                    SetValueToDefault();
                    IsNull = true;
                }
                else
                {
                    // If the conversion throws, Value is not assigned and IsNull keeps its earlier
                    // state; the exception is traced and rethrown.
                    Value = Conversions.ConvertToDateTime(text);
                    IsNull = false;
                }
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e, "SetValue fails: text={}", text);
                throw;
            }
        }

        internal override void ParseValueFromStream(BinaryReader reader)
        {
            try
            {
                SetValue(reader.ReadString());
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e, "SetValue fails");
                throw;
            }
        }

        internal override void SetValueToDefault()
        {
            Value = DateTime.MinValue;
        }

        public override double GetNormalizedValue()
        {
            // Ticks give the timestamp a numeric form for the matrix; the unset MinValue maps to
            // 0.
            return Value.Ticks;
        }

        private string TimeValueString()
        {
            // MinValue is the unset default and is shown as empty text.
            if (Value == DateTime.MinValue)
                return string.Empty;

            // Formatted with the current culture, unlike ToString below, which uses the invariant
            // culture.
            return Value.ToString();
        }

        public override string GetDisplayString()
        {
            return (GetBestString(TimeValueString()));
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "TimeStamp: Id={0}, Val={1}, IsNull={2}, IsError={3}",
                Definition != null ? Definition.Id.Uri : "[null]", Value, IsNull,
                IsError);
        }

        public int CompareTo(StatisticTimeStampValue other)
        {
            Guard.ArgumentNotNull(other, "CompareTo<StatisticTimeStampValue> must be called with non-null value");

            // DateTime.CompareTo compares ticks only and ignores Kind, so an unset MinValue sorts
            // before every real timestamp.
            return Value.CompareTo(other.Value);
        }
    }
}
