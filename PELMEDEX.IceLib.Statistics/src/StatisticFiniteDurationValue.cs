using System;
using System.Globalization;
using System.Linq;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Statistics.Internal.Messages;
using PELMEDEX.Ion.Serialization;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// A statistic value which is a duration since a starting 
    /// time stamp.
    /// </summary>
    public class StatisticFiniteDurationValue : StatisticValue, IComparable<StatisticFiniteDurationValue>
    {
        /// <summary>
        /// The time span the last time the statistic stopped ticking.  Only 
        /// valid for a StatisticFiniteDurationValue whose _Ticking member is false. 
        /// </summary>
        private TimeSpan _StoppedTimeSpan;

        /// <summary>
        /// The time the ticking began.  Only valid if _Ticking member 
        /// is true.
        /// </summary>
        private DateTime _StartTickingTime;

        /// <summary>
        /// If true, the value should be considered ticking. Otherwise 
        /// the value of the _StoppedTimeSpan member is valid.
        /// </summary>
        private bool _Ticking;

        #region Constructors

        internal override StatType DataType 
        {
            get { return StatType.AlertFiniteDuration; }
        }

        private StatisticFiniteDurationValue(StatisticFiniteDurationValue source)
            : base(source)
        {
            _StoppedTimeSpan = new TimeSpan(source._StoppedTimeSpan.Ticks);
            _StartTickingTime = new DateTime(source._StartTickingTime.Ticks);
            _Ticking = source._Ticking;
        }

        internal StatisticFiniteDurationValue(StatisticDefinition definition)
            : base(definition)
        {
            _Ticking = false;
            _StartTickingTime = DateTime.MinValue;
        }   

        internal StatisticFiniteDurationValue(StatisticDefinition definition, DateTime value)
            : base(definition)
        {
            _Ticking = true;
            _StartTickingTime = value;
            IsNull = false;
        }

        #endregion

        /// <summary>
        /// Clone.
        /// </summary>
        /// <returns></returns>
        public override StatisticValue Clone()
        {
            return new StatisticFiniteDurationValue(this);
        }

        internal void StopTicking() 
        {
            _StoppedTimeSpan = Value;
            _Ticking = false;
        }

        /// <summary>
        /// Gets the duration value.
        /// </summary>
        public TimeSpan Value
        {
            get
            {
                if (_Ticking)
                {
                    return DateTime.Now - _StartTickingTime 
                        + (Definition != null ? Definition.ClockSkew : TimeSpan.Zero);                    
                }
                else
                {
                    return _StoppedTimeSpan;
                }
            }
        }

        /// <summary>
        /// If true, the duration value is "ticking".  This means that its actual value grows with the current time. 
        /// </summary>
        public bool IsTicking
        {
            get { return _Ticking; }
        }

        /// <summary>
        /// Gets the normalized value.
        /// </summary>
        /// <remarks>The normalized value is the current value relative to the 
        /// maximum value.  Durations don't have a beginning value, so just return the ticks of the duration.</remarks>
        /// <returns>The normalized value.</returns>
        public override double GetNormalizedValue()
        {
            return (double) Value.Ticks;
        }

        /// <summary>
        /// Sets the value from a string.
        /// </summary>
        /// <param name="text">A string which will parse to a FiniteDuation value.  This can either
        /// be a date time (in which case the value is ticking) or a TimeSpan.</param>
        internal override void SetValue(string text)
        {
            try
            {
                // If the date is finite, then stop ticking and report that value.
                bool gotFiniteDate = true;

                if (String.IsNullOrEmpty(text))
                {
                    SetValueToDefault();
                    IsNull = true;
                }
                else
                {
                    DateTime date = StatisticValueFactory.ConvertToFiniteDateTime(text, out gotFiniteDate);

                    if (date == Conversions.ServerNullDateTime)
                    {
                        _StartTickingTime = DateTime.MinValue;
                        IsNull = true;
                    }
                    else
                    {
                        _StartTickingTime = date;
                        IsNull = false;
                    }                    
                }

                if (gotFiniteDate)
                {
                    StopTicking();
                }
                else
                {
                    _Ticking = true;
                }
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e, "SetValue fails: text={}", text);
            }
        }

        internal override void ParseValueFromStream(BinaryReader reader)
        {
            try
            {
                // WARNING: Not sure if this is binary safe to change the order of the invocation
                // of the read functions.  You can ReadBool ONLY if you already have a reader.StartStruct.
                _Ticking = reader.ReadBool();

                string timeString = reader.ReadString();
                if (_Ticking)
                {
                    _StartTickingTime = Conversions.ConvertToDateTime(timeString);
                }
                else
                {
                    _StoppedTimeSpan = StatisticValueFactory.ConvertToTimeSpan(timeString);
                }

                this.IsNull = false;
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e, "SetValue fails");
            }
        }

        internal override void SetValueToDefault()
        {
            _Ticking = false;
            _StoppedTimeSpan = new TimeSpan();
        }

        /// <summary>
        /// Gets the display string.
        /// </summary>
        /// <returns></returns>
        public override string GetDisplayString()
        {
            return GetBestString(() => FormatTimeSpan(Value));
        }

        /// <summary>
        /// Gets the timestamp of the value.
        /// </summary>
        /// <returns>The timestamp.</returns>
        public DateTime GetTimeStamp()
        {
            if (_Ticking)
            {
                return _StartTickingTime 
                    - (Definition != null && _StartTickingTime != DateTime.MinValue ? Definition.ClockSkew : TimeSpan.Zero);
            }
            else
            {
                return DateTime.Now - Value;
            }
        }

        /// <summary>
        /// Returns a string suitable for debugging.
        /// </summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, 
                "FiniteDuration: Id={0}, Val={1}, IsNull={2}, IsError={3}, _Ticking={4}",
                Definition != null ? Definition.Id.Uri : "[null]",
                _StartTickingTime, IsNull, IsError, _Ticking);
        }

        /// <summary>
        /// Compares to another instance.
        /// </summary>
        /// <param name="other">The other instance.</param>
        /// <returns>A value indicating the order.</returns>
        public int CompareTo(StatisticFiniteDurationValue other)
        {
            Guard.ArgumentNotNull(other, "CompareTo<StatisticFiniteDurationValue> must be called with non-null value");

            return Value.CompareTo(other.Value);
        }    
    }


}
