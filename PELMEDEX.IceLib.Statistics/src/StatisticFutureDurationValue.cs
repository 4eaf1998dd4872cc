using System;
using System.Globalization;
using System.Linq;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Statistics.Internal.Messages;
using PELMEDEX.Ion.Serialization;
using PELMEDEX.IceLib.Statistics;


namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// A statistic value which is a duration TO or UNTIL a known finite 
    /// time stamp.
    /// </summary>
    public class StatisticFutureDurationValue : StatisticValue, IComparable<StatisticFutureDurationValue>
    {
        /// <summary>
        /// Timestamp text that marks a server-side null. Any raw value starting with it is treated
        /// as null.
        /// </summary>
        private const string _ServerNullDateTime = "1970-01-01T00:00:00";

        private readonly object _SyncRoot = new object();
        private DateTime _Value;
        private bool _IsDirty;
        private string _RawValue;

        #region Constructors

        internal override StatType DataType
        {
            get { return StatType.AlertFutureDuration; }
        }

        private StatisticFutureDurationValue(StatisticFutureDurationValue source)
            : base(source)
        {
            // Lock the source so the dirty flag, raw text and parsed value are copied as one
            // consistent set.
            lock (source._SyncRoot)
            {
                _IsDirty = source._IsDirty;
                _RawValue = source._RawValue;
                _Value = new DateTime(source._Value.Ticks);
            }            
        }

        internal StatisticFutureDurationValue(StatisticDefinition definition)
            : base(definition)
        {
            // No value yet. Empty raw text marked dirty makes the first read resolve to
            // DateTime.MinValue.
            _IsDirty = true;
            _RawValue = String.Empty;
        }

        internal StatisticFutureDurationValue(StatisticDefinition definition, DateTime value)
            : base(definition)
        {
            _Value = value;
            IsNull = false;
            _RawValue = String.Empty;
            _IsDirty = false;
        }

        #endregion

        /// <summary>
        /// Clone.
        /// </summary>
        /// <returns></returns>
        public override StatisticValue Clone()
        {
            return new StatisticFutureDurationValue(this);
        }

        /// <summary>
        /// Gets the duration value.
        /// </summary>
        public TimeSpan Value
        {
            // Computed against the local clock on every read, so the result shrinks over time and
            // goes negative once the timestamp passes. A null value yields a huge negative span
            // from DateTime.MinValue.
            get {
                DateTime cachedValue = GetCachedValueWithClockSkew();
                return cachedValue - DateTime.Now;
            }
        }

        /// <summary>
        /// Sets the value from a string.
        /// </summary>
        /// <param name="text">A string which will parse to the date time the duration runs to.</param>
        internal override void SetValue(string text)
        {
            lock (_SyncRoot)
            {
                // Null is decided from the text now, but parsing is deferred until the value is
                // read. Reading can still set IsNull if the parsed date equals the server null
                // date.
                IsNull = String.IsNullOrEmpty(text) || text.StartsWith(_ServerNullDateTime, StringComparison.Ordinal);
                _IsDirty = true;
                _RawValue = text;
            }
        }

        /// <summary>
        /// Parses the raw text at most once per SetValue. Clock skew is subtracted on every read
        /// rather than stored. For example, 12:00:10 with a ClockSkew of 10s returns 12:00:00.
        /// </summary>
        private DateTime GetCachedValueWithClockSkew()
        {
            DateTime result;

            try
            {
                lock (_SyncRoot)
                {
                    if (_IsDirty)
                    {                        
                        if (String.IsNullOrEmpty(_RawValue))
                        {
                            _Value = DateTime.MinValue;
                        }
                        else
                        {
                            DateTime date = Conversions.ConvertToDateTime(_RawValue);

                            if (date == Conversions.ServerNullDateTime)
                            {
                                _Value = DateTime.MinValue;
                                IsNull = true;
                            }
                            else
                            { 
                                _Value = date;
                                IsNull = false;
                            }
                        }

                        // Cleared only after a successful parse. If parsing throws, the value
                        // stays dirty and every later read retries and throws again.
                        _IsDirty = false;
                    }

                    // MinValue is exempt from skew, because subtracting a positive span from it
                    // would fall below the DateTime range and throw.
                    result = _Value - (Definition != null && _Value != DateTime.MinValue ? Definition.ClockSkew : TimeSpan.Zero);
                }
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e, "SetValue fails: text={}", _RawValue);
                // Rethrown, so a bad raw value surfaces through Value, GetTimeStamp,
                // GetDisplayString and CompareTo.
                throw;
            }

            return result;
        }

        internal override void ParseValueFromStream(BinaryReader reader)
        {
            try
            {
                string date = reader.ReadString();

                // Routed through SetValue so streamed text gets the same null check and deferred
                // parsing.
                SetValue(date);
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e, "SetValue fails");
                throw;
            }
        }

        internal override void SetValueToDefault()
        {
            lock (_SyncRoot)
            {
                _RawValue = String.Empty;
                _IsDirty = true;
                IsNull = true;
            }
        }

        /// <summary>
        /// Gets the normalized value.
        /// </summary>
        /// <remarks>The normalized value is the current value relative to the 
        /// maximum value.  Durations don't have a beginning value, so just return the ticks of the duration.</remarks>
        /// <returns>The normalized value.</returns>
        public override double GetNormalizedValue()
        {
            // Remaining time in ticks. This is negative once the timestamp has passed.
            return (double)Value.Ticks;
        }

        /// <summary>
        /// Gets the timestamp of the value.
        /// </summary>
        /// <returns>The timestamp.</returns>
        public DateTime GetTimeStamp()
        {
            DateTime cachedValue = GetCachedValueWithClockSkew();

            return cachedValue;
        }

        /// <summary>
        /// Gets the display string.
        /// </summary>
        /// <returns></returns>
        public override string GetDisplayString()
        {
            // Value is read twice here, so the logged and displayed durations can differ slightly.
            TraceTopics.Statistics.status("Getting FutureDuration value '{}', IsNull {}.", Value.ToString(), IsNull);

            return GetBestString(() => FormatTimeSpan(Value));
        }

        /// <summary>
        /// Returns a string suitable for debugging.
        /// </summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture,
                "FutureDuration: Id={0}, Dirty={1}, Val={2}, IsNull={3}, IsError={4}",
                 Definition != null ? Definition.Id.Uri : "[null]", _IsDirty, _IsDirty ? _RawValue : _Value.ToString(), IsNull, IsError);
        }

        /// <summary>
        /// Compares to another instance.
        /// </summary>
        /// <param name="other">The other instance.</param>
        /// <returns>A value indicating the order.</returns>
        public int CompareTo(StatisticFutureDurationValue other)
        {
            Guard.ArgumentNotNull(other, "CompareTo<StatisticFutureDurationValue> must be called with non-null value");

            // Each side reads the clock separately. The order effectively follows the
            // skew-adjusted timestamps.
            return Value.CompareTo(other.Value);
        }        
    }   
}
