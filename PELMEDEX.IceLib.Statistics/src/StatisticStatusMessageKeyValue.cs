/*
 * Keeps one moment in time as a statistic value and reports it as the time elapsed since then. The
 * moment arrives either as text through SetValue, parsed by Conversions, or as an absolute time
 * read from a binary stream and converted to local time; a parsed moment clears IsNull. Value and
 * GetTimeStamp apply the definition's ClockSkew when read, while GetNormalizedValue, ToString and
 * the stored field keep the moment without skew.
 */
using System;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Ion.Serialization;
using PELMEDEX.IceLib.Statistics.Internal.Messages;

namespace PELMEDEX.IceLib.Statistics
{
    //------------------------------------------------------------------------------------
    public class StatisticStatusMessageKeyValue : StatisticValue, IComparable<StatisticStatusMessageKeyValue>
    {
        internal override StatType DataType
        {
            get { return StatType.AlertStatusMessageKey; }
        }
    
        private StatisticStatusMessageKeyValue(StatisticStatusMessageKeyValue source)
            : base(source)
        {
            // Rebuilding from ticks keeps the same instant but gives a DateTime whose Kind is
            // Unspecified, whatever Kind the source held.
            _Value = new DateTime(source._Value.Ticks);
        }

        internal StatisticStatusMessageKeyValue(StatisticDefinition definition)
            : base(definition)
        {
            _Value = DateTime.MinValue;
        }

        internal StatisticStatusMessageKeyValue(StatisticDefinition definition, DateTime value)
            : base(definition)
        {
            _Value = value;
            IsNull = false;
        }

        public override StatisticValue Clone()
        {
            return new StatisticStatusMessageKeyValue(this);
        }

        /// <summary>
        /// Time elapsed since the stored moment, corrected by the definition's clock skew. For
        /// example, a stamp of 10:00:00 with a 5 s skew, read at 10:01:00, gives 65 s.
        /// </summary>
        public TimeSpan Value
        {
            get { return DateTime.Now - _Value + (Definition != null ? Definition.ClockSkew : TimeSpan.Zero); }
        }

        internal override void SetValue(string text)
        {
            try
            {
                // Null or empty text marks the value null and stores the MinValue default instead
                // of parsing.
                if (string.IsNullOrEmpty(text))
                {
                    SetValueToDefault();
                    IsNull = true;
                }
                else
                {
                    _Value = Conversions.ConvertToDateTime(text);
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
                _Value = reader.ReadAbsoluteTime().ToLocalTime();
                IsNull = false;
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e, "SetValue fails");
                throw;
            }
        }

        internal override void SetValueToDefault()
        {
            _Value = DateTime.MinValue;
        }

        public override double GetNormalizedValue()
        {
            // Ticks of the stored moment without skew, so later moments give larger numbers and
            // the MinValue default gives 0.
            return _Value.Ticks;
        }

        public DateTime GetTimeStamp()
        {
            // Subtracts the skew that Value adds; with no definition the stored moment is returned
            // unchanged.
            return _Value - (Definition != null ? Definition.ClockSkew : TimeSpan.Zero);
        }

        public override string GetDisplayString()
        {
            return (GetBestString(() => FormatTimeSpan(Value)));
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Status Message Key: Id={0}, Val={1}, IsNull={2}, IsError={3}",
                Definition != null ? Definition.Id.Uri : "[null]", _Value,
                IsNull, IsError);
        }

        public int CompareTo(StatisticStatusMessageKeyValue other)
        {
            Guard.ArgumentNotNull(other, "CompareTo<StatisticStatusMessageKeyValue> must be called with non-null value");

            // Orders by elapsed time, so the older moment compares greater; each side reads
            // DateTime.Now separately.
            return Value.CompareTo(other.Value);
        }

        private DateTime _Value;
    }
}
