/*
 * Maps PhoneOperationResultType to and from the digit codes "0" through "6" used on the wire. An
 * internal pass-through lets other code in the assembly decode a code without reaching the
 * protected override. Reading tests each code in turn and treats unmatched or null text as None
 * after a logged warning. Writing emits the code for each of the seven result members. None has no
 * code of its own, so writing it takes the default branch, logs a warning and emits an empty
 * string, which reads back as None.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converter for handling a PhoneOperationResultType value
    /// </summary>
    class PhoneOperationResultTypePropertyConverter : EnumAsStringPropertyConverter<PhoneOperationResultType>
    {
        private const string DefaultWireValue = "";
        /// <summary>
        /// The codes are digit strings, so the case-insensitive comparisons below behave the same
        /// as exact ones.
        /// </summary>
        private const string SuccessWireValue = "0";
        private const string PhoneDoesNotExistWireValue = "1";
        private const string ReloadScheduledWireValue = "2";
        private const string NotProvisionedWireValue = "3";
        private const string NoIpAddressWireValue = "4";
        private const string NoStatusWireValue = "5";
        private const string ReloadNotScheduledWireValue = "6";

        /// <summary>
        /// Exposes the protected read override to callers inside the assembly, with the same
        /// fallback to None for unknown codes.
        /// </summary>
        internal PhoneOperationResultType ConvertWireProtocolToEnum(string wireProtocolValue)
        {
            return WireProtocolToEnum(wireProtocolValue);
        }

         /// <summary>
        /// Converts the wire protocol to enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire value.</param>
        protected override PhoneOperationResultType WireProtocolToEnum(string wireProtocolValue)
        {
            // Failing reads land on None, which is also what the empty code written by the default
            // branch below reads back as.
            const PhoneOperationResultType defaultValue = PhoneOperationResultType.None;
            
            // Matching is whole-string, so "00" or " 0" does not count as Success. For example,
            // "3" gives NotProvisioned, and "7" gives None with a warning.
            if (string.Compare(wireProtocolValue, SuccessWireValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return PhoneOperationResultType.Success; }
            if (string.Compare(wireProtocolValue, PhoneDoesNotExistWireValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return PhoneOperationResultType.PhoneDoesNotExist; }
            if (string.Compare(wireProtocolValue, ReloadScheduledWireValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return PhoneOperationResultType.ReloadScheduled; }
            if (string.Compare(wireProtocolValue, NotProvisionedWireValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return PhoneOperationResultType.NotProvisioned; }
            if (string.Compare(wireProtocolValue, NoIpAddressWireValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return PhoneOperationResultType.NoIpAddress; }
            if (string.Compare(wireProtocolValue, NoStatusWireValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return PhoneOperationResultType.NoStatus; }
            if (string.Compare(wireProtocolValue, ReloadNotScheduledWireValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return PhoneOperationResultType.ReloadNotScheduled; }

            TraceTopics.Configuration.warning("Read unknown value for PhoneOperationResultType. Using PhoneOperationResultType.None. Value:{}", wireProtocolValue);
            return defaultValue;
        }

        /// <summary>
        /// Converts the value to wire.
        /// </summary>
        /// <param name="enumValue">The value.</param>
        protected override string EnumToWireProtocol(PhoneOperationResultType enumValue)
        {
            const string defaultWireValue = DefaultWireValue;
            switch (enumValue)
            {
                case PhoneOperationResultType.Success:
                    return SuccessWireValue;

                case PhoneOperationResultType.PhoneDoesNotExist:
                    return PhoneDoesNotExistWireValue;
                
                case PhoneOperationResultType.ReloadScheduled:
                    return ReloadScheduledWireValue;

                case PhoneOperationResultType.NotProvisioned:
                    return NotProvisionedWireValue;

                case PhoneOperationResultType.NoIpAddress:
                    return NoIpAddressWireValue;

                case PhoneOperationResultType.NoStatus:
                    return NoStatusWireValue;

                case PhoneOperationResultType.ReloadNotScheduled:
                    return ReloadNotScheduledWireValue;

                // Besides values cast from unlisted integers, PhoneOperationResultType.None
                // reaches this branch, because no case lists it.
                default:
                    TraceTopics.Configuration.warning("Tried to convert unknown value for PhoneOperationResultType. Using '{}'. Value:{}", DefaultWireValue, enumValue);
                    return defaultWireValue;
            }
        }
    }
}
