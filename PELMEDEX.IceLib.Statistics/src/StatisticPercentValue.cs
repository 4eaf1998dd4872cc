#region Using

using System;
using System.Globalization;

using PELMEDEX.IceLib.Internal;
using PELMEDEX.Ion.Serialization;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Statistics.Internal.Messages;

#endregion

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Represents a statistic with the following value types:
    /// AlertHigh, AlertLow, AlertPercent, CountCurrent, CountCurrentDiscrete, Credit, Currency, Gauge,
    /// PercentCurrent, PercentCurrentDiscrete, Percent, PercentHigh, PercentLow, PercentMax, PercentMin,
    /// PercentOfPercent, Minutes, Rate, RateCurrent, RateCurrentMaximum, RateCurrentMinimum, RateMaximum,
    /// RateMinimum, RateRateMaximum, RateRateMinimum, RateRateMovingAverage, Time, TimeCurrent, TimeCurrentMaximum,
    /// TimeCurrentMinimum, TimeMaximum, TimeMinimum, TimeMovingAverage, TimeThreshold
    /// </summary>
    public class StatisticPercentValue : StatisticValue, IComparable<StatisticPercentValue>
    {
        #region Members

        private readonly String _ValueFormat;

        #endregion


        #region Public Properties

        /// <summary>
        /// This is the value of the statistic.  It may be the values in seconds, or it may be a percent between
        /// 0.0 and 100.0, or something else depending on the statistic value type.
        /// </summary>
        public Double Value { get; private set; }

        /// <summary>
        /// Every value type listed above reports the same wire data type.
        /// </summary>
        internal override StatType DataType
        {
            get
            {
                return  StatType.AlertPercent;
            }
        }

        #endregion

        #region Constructors and Publics

        /// <summary>
        /// Copy constructor used by Clone; the format string is copied and not rebuilt from the
        /// definition.
        /// </summary>
        private StatisticPercentValue(StatisticPercentValue source)
            : base(source)
        {
            Value = source.Value;
            _ValueFormat = source._ValueFormat;
        }

        internal StatisticPercentValue(StatisticDefinition definition)
            : base(definition)
        {
            // Starts at zero without clearing IsNull, so the value stays null until a real value
            // arrives.
            Value = 0.0;
            _ValueFormat = GetDisplayFormatString(definition);
        }

        internal StatisticPercentValue(StatisticDefinition definition, double value)
            : base(definition)
        {
            Value = value;
            IsNull = false;
            _ValueFormat = GetDisplayFormatString(definition);
        }

        /// <summary>
        /// Creates a deep copy of this object
        /// </summary>
        /// <returns>A copy of this object</returns>
        public override StatisticValue Clone()
        {
            return new StatisticPercentValue(this);
        }

        internal override void SetValue(string text)
        {
            try
            {
                if (String.IsNullOrEmpty(text))
                {
                    SetValueToDefault();
                    // IsNull is set after the reset because SetValueToDefault changes only Value.
                    IsNull = true;
                }
                else
                {
                    // XmlConvert reads the invariant XML number form, so the result does not
                    // depend on the thread culture.
                    Value = System.Xml.XmlConvert.ToDouble(text);
                    IsNull = false;
                }
            }
            catch (Exception e)
            {
                // Bad text is logged and not rethrown; Value and IsNull keep their previous state.
                TraceTopics.Statistics.exception(e, "SetValue fails: text={}", text);
            }
        }

        internal override void ParseValueFromStream(BinaryReader reader)
        {
            // Values only come from the server to the client - can't be changed.
            try
            {
                // Reads exactly eight bytes; if the read fails it is swallowed here, so the stream
                // may be left part way through a record.
                Value = reader.ReadDouble();
                IsNull = false;
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e, "SetValue fails");
            }
        }

        internal override void SetValueToDefault()
        {
            Value = 0.0;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Gets the value of this statistic normalized to the range [0.0,1.0] for graphical displays.
        /// </summary>
        /// <returns>The value of the statistic normalized to the range [0.0,1.0]</returns>
        public override double GetNormalizedValue()
        {
            // The value is not scaled; a percent stored as 0 to 100 is returned as it stands.
            return Value;
        }

        /// <summary>
        /// Gets the display string for this statistic value based on the type and the precision.
        /// </summary>
        /// <returns>The display string for this statistic value based on the type and precision.</returns>
        public override string GetDisplayString()
        {
            // Uses the current culture, for example 12.345 with precision 2 shows as "12.35" or
            // "12,35".
            return GetBestString(Value.ToString(_ValueFormat));
        }

        /// <summary>
        /// Gets a <see cref="System.String"/> that represents the current <see cref="StatisticPercentValue"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="StatisticPercentValue"/>.
        /// </returns>
        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture,
                                "Percent: Id={0}, Val={1}, IsNull={2}, IsError={3}",
                                Definition != null ? Definition.Id.Uri : "[null]",
                                Value, IsNull, IsError);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Constructs the format string to use for properly displaying a double based on precision.
        /// </summary>
        /// <param name="statisticDefinition">The statistic we are building string for.</param>
        /// <returns>String describing correct format.</returns>
        private static string GetDisplayFormatString(StatisticDefinition statisticDefinition)
        {
            if(statisticDefinition != null)
            {
                // Precision 0 gives "0" (12.6 shows as "13"); precision 3 gives "0.000" (12.6
                // shows as "12.600").
                return (statisticDefinition.Precision == 0) ?
                    "0" :
                    "0." + new string('0', statisticDefinition.Precision);
            }

            // With no definition the format is empty, which falls back to the default double
            // formatting.
            return String.Empty;
        }

        #endregion

        #region Interface Implementations

        /// <summary>
        /// Returns a <see cref="Int32"/> that indicates whether this instance is equal to the specified argument.
        /// </summary>
        /// <param name="other">The <see cref="StatisticPercentValue"/> to compare to this instance.</param>
        /// <returns>
        /// A <see cref="Int32"/> whose value indicates
        /// whether this instance is less than, equal to, or greater than true.
        /// </returns>
        public int CompareTo(StatisticPercentValue other)
        {
            // Throws for null instead of ordering null first.
            Guard.ArgumentNotNull(other, "CompareTo<StatisticPercentValue> must be called with non-null value");

            return Value.CompareTo(other.Value);
        }

        #endregion
    }
}
