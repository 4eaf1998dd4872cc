using System;
using System.Globalization;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Statistics.Internal.Messages;
using PELMEDEX.Ion.Serialization;
using System.Xml;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// A statistic value which is an integer.
    /// </summary>
    public class StatisticIntValue : StatisticValue, IComparable<StatisticIntValue>
    {
        internal override StatType DataType
        {
            get { return StatType.AlertInt; }
        }

        private StatisticIntValue(StatisticIntValue source)
            : base(source)
        {
            // Only the number is copied here; the remaining state comes from the base copy.
            Value = source.Value;
        }

        internal StatisticIntValue(StatisticDefinition definition)
            : base(definition)
        {
            Value = 0;
        }

        internal StatisticIntValue(StatisticDefinition definition, int value) : base(definition)
        {
            Value = value;
            IsNull = false;
        }

        /// <summary>
        /// Clone.
        /// </summary>
        /// <returns></returns>
        public override StatisticValue Clone()
        {
            return new StatisticIntValue(this);
        }

        /// <summary>
        /// The number of the statistic.
        /// </summary>
        public int Value
        {
            get;
            private set;
        }

        internal override void SetValue(string text)
        {
            try
            {
                if (String.IsNullOrEmpty(text))
                {
                    // Empty text resets the number to 0 and marks the value null.
                    SetValueToDefault();
                    IsNull = true;
                }
                else
                {
                    // XmlConvert parses in a culture-independent format and throws on bad or
                    // out-of-range text. The catch below swallows that, leaving Value and IsNull
                    // unchanged.
                    Value = XmlConvert.ToInt32(text);
                    IsNull = false;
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
				// A failed read is logged and swallowed, and the previous Value and IsNull are
				// kept.
				Value = reader.ReadInt32();
				IsNull = false;
			}
			catch (Exception e)
			{
				TraceTopics.Statistics.exception(e, "SetValue fails");
			}
		}

        /// <summary>
        /// Resets only the number. Callers set IsNull themselves.
        /// </summary>
        internal override void SetValueToDefault()
        {
            Value = 0;
        }

        /// <summary>
        /// Gets the normalized value.
        /// </summary>
        /// <remarks>The normalized value is the current value relative to the 
        /// maximum value.  There is no maximum on this type of value, so the 
        /// normalized value is the value itself.</remarks>
        /// <returns>The normalized value.</returns>
        public override double GetNormalizedValue()
        {
            // Every int converts to double exactly.
            return (double)Value;
        }

        /// <summary>
        /// Gets the display string.
        /// </summary>
        /// <returns></returns>
        public override string GetDisplayString()
        {
            return GetBestString(Value.ToString());
        }

        /// <summary>
        /// Returns a string suitable for debugging.
        /// </summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture,
                "Int: Id={0}, Val={1}, IsNull={2}, IsError={3}",
                Definition != null ? Definition.Id.Uri : "[null]",
                Value, IsNull, IsError);
        }

		/// <summary>
		/// Compares to another instance.
		/// </summary>
		/// <param name="other">The other instance.</param>
		/// <returns>A value indicating the order.</returns>
		public int CompareTo(StatisticIntValue other)
		{
			Guard.ArgumentNotNull(other, "CompareTo<StatisticIntValue> must be called with non-null value");

			// Null values compare by their stored number, which is 0 after a reset.
			return Value.CompareTo(other.Value);
		}        
    }
}
