using System;
using System.Xml;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Statistics.Internal.Messages;
using PELMEDEX.Ion.Serialization;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Represents a statistic value that is a 64-bit floating point value.
    /// </summary>
    public class StatisticDoubleValue : StatisticValue, IComparable<StatisticDoubleValue>
    {
        private readonly string _ValueFormat;

        /// <summary>
        /// Marks this value as the double kind.
        /// </summary>
        internal override StatType DataType { get { return StatType.AlertDouble; } }

        #region Construction

        /// <summary>
        /// Copy constructor used by Clone. It keeps the source's format string.
        /// </summary>
        private StatisticDoubleValue(StatisticDoubleValue source) : base(source)
        {
            Value = source.Value;
            _ValueFormat = source._ValueFormat;
        }

        /// <summary>
        /// Starts with a value of 0.0. The null state is left to the base class.
        /// </summary>
        internal StatisticDoubleValue(StatisticDefinition definition) : base(definition)
        {
            Value = 0.0;
            _ValueFormat = GetDisplayFormatString(definition);
        }

        internal StatisticDoubleValue(StatisticDefinition definition, Double value) : base(definition)
        {
            Value = value;
            IsNull = false;
            _ValueFormat = GetDisplayFormatString(definition);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Creates a clone of the state of this <see cref="StatisticValue"/> object.
        /// </summary>
        /// <returns>A clone of the state of this <see cref="StatisticValue"/> object.</returns>
        public override StatisticValue Clone()
        {
            return new StatisticDoubleValue(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets 64-bit floating point value of the statistic.
        /// </summary>
        public Double Value { get; private set; }

        #endregion
        
        #region Internal Methods

        /// <summary>
        /// Null or empty text sets the value to 0.0 and marks it null. Text that fails to parse is
        /// traced and leaves the previous value and null state as they were.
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
                    // XmlConvert parses with invariant rules, for example "1.5", "INF" or "NaN".
                    Value = XmlConvert.ToDouble(text);

                    IsNull = false;
                }
            }
            catch (Exception ex)
            {
                TraceTopics.Statistics.exception(ex, "SetValue fails: text={}", text);
            }
        }

        internal override void ParseValueFromStream(BinaryReader reader)
        {
            try
            {
                Value = reader.ReadDouble();

                IsNull = false;
            }
            catch (Exception ex)
            {
                TraceTopics.Statistics.exception(ex, "SetValue fails");
            }
        }

        internal override void SetValueToDefault()
        {
            Value = 0.0;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Converts to normalized value that can be used for aggregations
        /// </summary>
        /// <returns>A normalized value that can be used in aggregated calculations</returns>
        public override double GetNormalizedValue()
        {
            return Value;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns a string that is the best possible indication of the type-specific value of the statistic.
        /// </summary>
        /// <returns>A string that is the best possible indication of the type-specific value of the statistic.</returns>
        public override string GetDisplayString()
        {
            // The format "F" plus the precision gives fixed decimals. With precision 2, 3.14159 is
            // shown as "3.14". A null definition gives an empty format, which is the general
            // format.
            return GetBestString(Value.ToString(_ValueFormat));
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // local string is cleaner then inline nested ternary operator
            var id = Definition != null ? Definition.Id.Uri : "[null]"; 
            return
                string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "Double: Id={0}, Val={1}, IsNull={2}, IsError={3}", id,
                    Value.ToString(_ValueFormat), IsNull, IsError);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the precision portion of this.ToString().
        /// </summary>
        /// <param name="statisticDefinition">The statistic definition.</param>
        /// <returns>The display format string to be used for the statistic.</returns>
        private static string GetDisplayFormatString(StatisticDefinition statisticDefinition)
        {
            // The result is "F" followed by the precision, for example "F2".
            return statisticDefinition != null ? "F" + statisticDefinition.Precision : string.Empty;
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
        public int CompareTo(StatisticDoubleValue other)
        {
            Guard.ArgumentNotNull(other, "CompareTo<StatisticDoubleValue> must be called with non-null value");
            // Double.CompareTo places NaN before every other value, so values containing NaN still
            // sort.
            return Value.CompareTo(other.Value);
        }
    }
}
