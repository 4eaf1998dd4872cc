/*
 * Maps QueueColumnAttributeType to and from short type codes: one letter for single values, and a
 * two-letter code beginning with M for the multi-value forms. Reading compares the wire text with
 * each code while ignoring case, and returns Invalid after a logged warning for anything unmatched
 * or null. Writing returns the upper-case code for each of the nine typed members, and an empty
 * string with a warning otherwise. Invalid is not among the switch cases, so it is written as an
 * empty string, and that string reads back as Invalid.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converter for handling a QueueColumnAttributeType value
    /// </summary>
    class QueueColumnAttributeTypePropertyConverter : EnumAsStringPropertyConverter<QueueColumnAttributeType>
    {
        private const string DefaultWireValue = "";
        private const string BooleanValue = "B";
        private const string StringValue = "S";
        private const string NumberValue = "N";
        private const string TimestampValue = @"T";
        private const string DurationValue = @"D";
        private const string InteractionIdValue = @"I";
        /// <summary>
        /// The multi-value codes put M before the letter of the matching single-value type, so MS
        /// pairs with S and MI pairs with I.
        /// </summary>
        private const string MultiValueStringValue = @"MS";
        private const string MultiValueNumberValue = @"MN";
        private const string MultiValueInteractionIdsValue = @"MI";

         /// <summary>
        /// Converts the wire protocol to enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire value.</param>
        protected override QueueColumnAttributeType WireProtocolToEnum(string wireProtocolValue)
        {
            // Invalid is the read fallback, and it is also what the empty string written for an
            // unmapped member decodes to.
            const QueueColumnAttributeType defaultValue = QueueColumnAttributeType.Invalid;
            
            // Comparisons are whole-string and ignore case, so "b" gives Boolean and "ms" gives
            // MultiValueString, while "M" alone or "MX" matches nothing and falls to Invalid. A
            // one-letter code never equals a two-letter code, so a multi-value code is never
            // mistaken for its single-value type.
            if (string.Compare(wireProtocolValue, BooleanValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return QueueColumnAttributeType.Boolean; }
            if (string.Compare(wireProtocolValue, StringValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return QueueColumnAttributeType.String; }
            if (string.Compare(wireProtocolValue, NumberValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return QueueColumnAttributeType.Number; }
            if (string.Compare(wireProtocolValue, TimestampValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return QueueColumnAttributeType.Timestamp; }
            if (string.Compare(wireProtocolValue, DurationValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return QueueColumnAttributeType.Duration; }
            if (string.Compare(wireProtocolValue, InteractionIdValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return QueueColumnAttributeType.InteractionId; }
            if (string.Compare(wireProtocolValue, MultiValueStringValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return QueueColumnAttributeType.MultiValueString; }
            if (string.Compare(wireProtocolValue, MultiValueNumberValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return QueueColumnAttributeType.MultiValueNumber; }
            if (string.Compare(wireProtocolValue, MultiValueInteractionIdsValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return QueueColumnAttributeType.MultiValueInteractionIds; }

            TraceTopics.Configuration.warning("Read unknown value for QueueColumnAttributeType. Using QueueColumnAttributeType.Invalid. Value:{}", wireProtocolValue);
            return defaultValue;
        }

        /// <summary>
        /// Converts the value to wire.
        /// </summary>
        /// <param name="enumValue">The value.</param>
        protected override string EnumToWireProtocol(QueueColumnAttributeType enumValue)
        {
            const string defaultWireValue = DefaultWireValue;
            // Codes are written in upper case, even though reading accepts any case.
            switch (enumValue)
            {
                case QueueColumnAttributeType.Boolean:
                    return BooleanValue;
                
                case QueueColumnAttributeType.String:
                    return StringValue;

                case QueueColumnAttributeType.Number:
                    return NumberValue;
                                
                case QueueColumnAttributeType.Timestamp:
                    return TimestampValue;
                                
                case QueueColumnAttributeType.Duration:
                    return DurationValue;
                                
                case QueueColumnAttributeType.InteractionId:
                    return InteractionIdValue;

                case QueueColumnAttributeType.MultiValueString:
                    return MultiValueStringValue;

                case QueueColumnAttributeType.MultiValueNumber:
                    return MultiValueNumberValue;

                case QueueColumnAttributeType.MultiValueInteractionIds:
                    return MultiValueInteractionIdsValue;

                // Reached for Invalid and for any value cast from an unlisted integer; the logged
                // warning names the empty default.
                default:
                    TraceTopics.Configuration.warning("Tried to convert unknown value for QueueColumnAttributeType. Using '{}'. Value:{}", DefaultWireValue, enumValue);
                    return defaultWireValue;
            }
        }
    }
}
