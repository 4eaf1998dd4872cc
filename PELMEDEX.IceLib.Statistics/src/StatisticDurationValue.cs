using System;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Statistics.Internal.Messages;
using PELMEDEX.Ion.Serialization;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Represents a statistic value that is a time duration.
    /// </summary>
    public class StatisticDurationValue : StatisticValue, IComparable<StatisticDurationValue>
    {
        /// <summary>
        /// Marks this value as the duration kind.
        /// </summary>
        internal override StatType DataType { get { return StatType.AlertDuration; } }

        #region Construction

        private StatisticDurationValue(StatisticDurationValue source) : base(source)
        {
            // Builds a new TimeSpan from the source's ticks.
            Value = new TimeSpan(source.Value.Ticks);
        }

        internal StatisticDurationValue(StatisticDefinition definition) : base(definition)
        {
            Value = new TimeSpan();
        }

        internal StatisticDurationValue(StatisticDefinition definition, TimeSpan value) : base(definition)
        {
            Value = value;
            IsNull = false;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Creates a clone of the state of this <see cref="StatisticValue"/> object.
        /// </summary>
        /// <returns>A clone of the state of this <see cref="StatisticValue"/> object.</returns>
        public override StatisticValue Clone()
        {
            return new StatisticDurationValue(this);
        }


        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the timespan value of the statistic.
        /// </summary>
        public TimeSpan Value { get; private set; }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Null or empty text sets the value to zero and marks it null. Text that fails to convert
        /// is traced and leaves the previous state as it was.
        /// </summary>
        internal override void SetValue(string text)
        {
            try
            {
                if (string.IsNullOrEmpty(text))
                {

                    SetValueToDefault();
                    IsNull = true;
                }
                else
                {
                    Value = StatisticValueFactory.ConvertToTimeSpan(text);
                    IsNull = false;
                }

            }
            catch (Exception ex)
            {
                TraceTopics.Statistics.exception(ex, "SetValue fails: text={}", text);
            }
        }

        internal override void ParseValueFromStream(PELMEDEX.Ion.Serialization.BinaryReader reader)
        {
            try
            {
                // The stream carries durations as text, so the value goes through the same parsing
                // as SetValue.
                SetValue(reader.ReadString());
            }
            catch (Exception ex)
            {
                TraceTopics.Statistics.exception(ex, "SetValue fails");
            }
        }

        internal override void SetValueToDefault()
        {
            Value = new TimeSpan();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Converts to normalized value that can be used for aggregations
        /// </summary>
        /// <returns>A normalized value that can be used in aggregated calculations</returns>
        public override double GetNormalizedValue()
        {
            // The duration is given in ticks for aggregation, where one second is 10,000,000.
            return Value.Ticks;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns a string that is the best possible indication of the type-specific value of the statistic.
        /// </summary>
        /// <returns>A string that is the best possible indication of the type-specific value of the statistic.</returns>
        public override string GetDisplayString()
        {
            // The formatting is passed as a delegate, so it runs only when GetBestString calls it.
            return GetBestString(()=> FormatTimeSpan(Value));
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return
                string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "Duration: Id={0}, Val={1}, IsNull={2}, IsError={3}",
                    Definition != null ? Definition.Id.Uri : "[null]", Value, IsNull, IsError);
        }

        #endregion

        /// <summary>
        /// Compares the current instance with another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared.
        /// The return value has these meanings:
        /// Less than zero: This instance precedes other in the sort order.
        /// Zero: This instance occurs in the same position in the sort order as other.
        /// Greater than zero: This instance follows other in the sort order.
        /// </returns>
        public int CompareTo(StatisticDurationValue other)
        {
            Guard.ArgumentNotNull(other, "CompareTo<StatisticDurationValue> must be called with non-null value");
            return Value.CompareTo(other.Value);
        }
    }
}
