/*
 * Wraps a single string as a statistic value. SetValue and ParseValueFromStream share one path,
 * where only a null string marks the value null and resets it to empty, while an empty string
 * counts as a real value. The value carries no numeric weight for the matrix and is ordered as
 * text.
 */
using System;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Ion.Serialization;
using PELMEDEX.IceLib.Statistics.Internal.Messages;

namespace PELMEDEX.IceLib.Statistics
{
    public class StatisticStringValue : StatisticValue, IComparable<StatisticStringValue>
    {
        internal override StatType DataType
        {
            get { return StatType.AlertString; }
        }
    
        private StatisticStringValue(StatisticStringValue source)
            : base(source)
        {
            Value = source.Value;
        }

        internal StatisticStringValue(StatisticDefinition definition)
            : base(definition)
        {
            // This constructor sets only the empty default and leaves IsNull alone; the valued
            // constructor and SetValue are what clear it.
            Value = string.Empty;
        }

        internal StatisticStringValue(StatisticDefinition definition, string value)
            : base(definition)
        {
            Value = value;
            IsNull = false;
        }

        public override StatisticValue Clone()
        {
            return new StatisticStringValue(this);
        }

        public string Value { get; private set; }

        //-- For Matrix -------------------------------------
        public override double GetNormalizedValue()
        {
            // Every string normalizes to 0, so strings give no ordering in a numeric matrix.
            return 0;
        }

        internal override void SetValue(string text)
        {
            try
            {
                if (text == null)
                {
                    SetValueToDefault();
                    IsNull = true;
                }
                else
                {
                    Value = text;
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
                // Reading through SetValue gives streamed strings the same null handling as text
                // input; a failure there is logged once in SetValue and again here.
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
            Value = string.Empty;
        }

        public override string GetDisplayString()
        {
            return GetBestString(GetValueStringMapping(Value, Value));
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "String: Id={0}, Val={1}, IsNull={2}, IsError={3}",
                Definition != null ? Definition.Id.Uri : "[null]", Value, IsNull,
                IsError);
        }

        public int CompareTo(StatisticStringValue other)
        {
            Guard.ArgumentNotNull(other, "CompareTo<StatisticStringValue> must be called with non-null value");

            // Uses the string's culture-sensitive CompareTo under the current culture, not an
            // ordinal comparison.
            return Value.CompareTo(other.Value);
        }
    }
}
