/*
 * Holds a server time stamp as raw text and reports the time elapsed since it. SetValue and
 * ParseValueFromStream only store the text, mark the cache dirty and decide IsNull from the text;
 * the text is parsed by Conversions on the next read of Value, GetTimeStamp or GetNormalizedValue.
 * _SyncRoot guards the raw text, dirty flag and parsed moment together, so no read sees a
 * half-updated set.
 */
using System;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Ion.Serialization;
using PELMEDEX.IceLib.Statistics.Internal.Messages;

namespace PELMEDEX.IceLib.Statistics
{
    public class StatisticTimeDurationValue : StatisticValue, IComparable<StatisticTimeDurationValue>
    {
        private const string _ServerNullDateTime = "1970-01-01T00:00:00";

        internal override StatType DataType
        {
            get { return StatType.AlertTimeDuration; }
        }
        
        private StatisticTimeDurationValue(StatisticTimeDurationValue source)
            : base(source)
        {
            // Copying under the source's lock keeps the three fields consistent if another thread
            // calls SetValue on the source meanwhile.
            lock (source._SyncRoot)
            {
                _IsDirty = source._IsDirty;
                _RawValue = source._RawValue;
                _Value = new DateTime(source._Value.Ticks);
            }
        }

        internal StatisticTimeDurationValue(StatisticDefinition definition)
            : base(definition)
        {
            _IsDirty = true;
            _RawValue = string.Empty;
        }

        internal StatisticTimeDurationValue(StatisticDefinition definition, DateTime value)
            : base(definition)
        {
            _Value = value;
            IsNull = false;
            _RawValue = string.Empty;
            _IsDirty = false;
        }

        public override StatisticValue Clone()
        {
            return new StatisticTimeDurationValue(this);
        }

        public TimeSpan Value
        {
            get
            {
                var correctedTime = GetCachedValueWithClockSkew();
                return (DateTime.Now - correctedTime);
            }
        }

        internal override void SetValue(string text)
        {
            lock (_SyncRoot)
            {
                // IsNull is set at once from the text, before any parsing; text starting with
                // _ServerNullDateTime counts as null, and the later parse can also set it when the
                // result equals Conversions.ServerNullDateTime.
                IsNull = string.IsNullOrEmpty(text) || text.StartsWith(_ServerNullDateTime, StringComparison.Ordinal);
                _IsDirty = true;
                _RawValue = text;
            }
        }

        private DateTime GetCachedValueWithClockSkew()
        {
            try
            {
                lock (_SyncRoot)
                {
                    // Parses only when SetValue or SetValueToDefault changed the text since the
                    // last read; later reads reuse _Value.
                    if (_IsDirty)
                    {
                        if (string.IsNullOrEmpty(_RawValue))
                            _Value = DateTime.MinValue;
                        else
                        {
                            var result = Conversions.ConvertToDateTime(_RawValue);
                            if (result == Conversions.ServerNullDateTime)
                            {
                                _Value = DateTime.MinValue;
                                IsNull = true;
                            }
                            else
                            {
                                _Value = result;
                                IsNull = false;
                            }
                        }
                        _IsDirty = false;
                    }

                    // MinValue is left unshifted because subtracting a positive skew from it would
                    // fall below the DateTime range and throw.
                    var correctedTime = _Value - (Definition != null && _Value != DateTime.MinValue ? Definition.ClockSkew : TimeSpan.Zero);
                    return correctedTime;
                }
            }
            catch (Exception e)
            {
                // Parse failures are logged with the raw text and rethrown, so they surface from
                // Value, GetTimeStamp or GetNormalizedValue rather than from SetValue.
                TraceTopics.Statistics.exception(e, "SetValue fails: text={}", _RawValue);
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
            lock (_SyncRoot)
            {
                _RawValue = string.Empty;
                _IsDirty = true;
                IsNull = true;
            }
        }

        public override double GetNormalizedValue()
        {
            // Elapsed ticks, so the result grows with every call even without new data.
            return Value.Ticks;
        }

        public DateTime GetTimeStamp()
        {
            return GetCachedValueWithClockSkew();
        }

        public override string GetDisplayString()
        {
            return GetBestString(() => FormatTimeSpan(Value));
        }

        public override string ToString()
        {
            // While dirty, _Value is stale, so the raw text is shown instead.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "TimeDuration: Id={0}, Dirty={1}, Val={2}, IsNull={3}, IsError={4}",
                Definition != null ? Definition.Id.Uri : "[null]", _IsDirty, _IsDirty ? _RawValue : _Value.ToString(),
                IsNull, IsError);
        }

        public int CompareTo(StatisticTimeDurationValue other)
        {
            Guard.ArgumentNotNull(other, "CompareTo<StatisticTimeDurationValue> must be called with non-null value");

            // Orders by raw text, not by parsed moment, and reads the other's text without taking
            // either lock.
            return _RawValue.CompareTo(other._RawValue);
        }

        readonly object _SyncRoot = new object();
        private DateTime _Value;
        private bool _IsDirty;
        private string _RawValue;
    }
}
