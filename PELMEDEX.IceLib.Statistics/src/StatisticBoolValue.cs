/*
 * Holds one boolean statistic, set either from text through SetValue or from the binary stat
 * stream, where the base class checks the type tag and then calls ParseValueFromStream. IsNull
 * records whether a value was supplied, and Value drops back to false whenever the statistic is
 * nulled.
 */
using System;
using System.Globalization;
using PELMEDEX.IceLib.Statistics.Internal.Messages;
using PELMEDEX.Ion.Serialization;
using Trace = PELMEDEX.IceLib.Internal.TraceTopics;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// StatisticValue class for boolean statistic values.
    /// </summary>
    public class StatisticBoolValue : StatisticValue, IComparable<StatisticBoolValue>
    {
        #region ctors

        /// <summary>
        /// Used by Clone: the base copies the definition, null and error flags and error reason,
        /// and this copies the boolean.
        /// </summary>
        private StatisticBoolValue(StatisticBoolValue source) : base(source)
        {
            Value = source.Value;
        }

        /// <summary>
        /// The base constructor leaves IsNull true, so this value counts as null until something
        /// sets it.
        /// </summary>
        internal StatisticBoolValue(StatisticDefinition definition)
            : base(definition)
        {
            Value = false;
        }

        internal StatisticBoolValue(StatisticDefinition definition, bool value)
            : base(definition)
        {
            Value = value;
            IsNull = false;
        }

        #endregion ctors

        /// <summary>
        /// Performs a deep copy of this class.
        /// </summary>
        public override StatisticValue Clone()
        {
            return new StatisticBoolValue(this);
        }

        #region properties

        public bool Value { get; private set; }

        #endregion properties

        #region overrides

        /// <summary>
        /// Null or empty text nulls the value. Otherwise only the exact strings "1", "True" and
        /// "true" give true; anything else, such as "TRUE" or "yes", gives false and still counts
        /// as present.
        /// </summary>
        internal override void SetValue(string text)
        {
            try
            {
                if (string.IsNullOrEmpty(text))
                {
                    // We're accepting an empty string as nulling
                    SetValueToDefault();
                    IsNull = true;
                }
                else
                {
                    Value = (text == "1" || text == "True" || text == "true");
                    IsNull = false;
                }
            }
            catch (Exception ex)
            {
                Trace.Statistics.exception(ex, "SetValue fails: text={}", text);
            }
        }

        /// <summary>
        /// Reached from the base SetValue once the tag matched AlertBool, so only the boolean
        /// payload is left before the end marker.
        /// </summary>
        internal override void ParseValueFromStream(BinaryReader reader)
        {
            try
            {
                Value = reader.ReadBool();
                IsNull = false;
            }
            catch (Exception ex)
            {
                Trace.Statistics.exception(ex, "SetValue fails");
            }
        }

        internal override void SetValueToDefault()
        {
            Value = false;
        }

        public override double GetNormalizedValue()
        {
            return Value ? 1 : 0;
        }

        public override string GetDisplayString()
        {
            return Localization.LoadStringWithThreadCulture(Value ? "StatisticValue_True_DisplayString" : "StatisticValue_False_DisplayString");
        }

        #endregion overrides

        public override string ToString()
        {
            // Invariant culture keeps the text the same in every locale; "[null]" is printed when
            // no definition is attached.
            return string.Format(CultureInfo.InvariantCulture, "Bool: Id={0}, Val={1}, IsNull={2}, IsError={3}", Definition != null ? Definition.Id.Uri : "[null]", Value, IsNull, IsError);
        }

        /// <summary>
        /// False sorts before true, as in bool.CompareTo.
        /// </summary>
        public int CompareTo(StatisticBoolValue other)
        {
            Guard.ArgumentNotNull(other, "CompareTo<StatisticBoolValue> must be called with non-null value");
            return Value.CompareTo(other.Value);
        }

        internal override StatType DataType { get { return StatType.AlertBool; } }
    }
}
