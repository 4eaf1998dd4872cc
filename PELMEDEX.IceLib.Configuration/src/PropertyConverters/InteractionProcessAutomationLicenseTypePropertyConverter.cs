using System;

using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Defines a converter for the <see cref="PELMEDEX.IceLib.Configuration.DataTypes.InteractionProcessAutomationLicenseType" /> enumeration.
    /// </summary>
    internal class InteractionProcessAutomationLicenseTypePropertyConverter
                : EnumAsStringPropertyConverter<InteractionProcessAutomationLicenseType>
    {
        /// <summary>
        /// The default value to send down to wire.
        /// </summary>
        private const string DefaultWireValue = "";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="InteractionProcessAutomationLicenseType.None" />.
        /// </summary>
        private const string NoneWireValue = "None";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="InteractionProcessAutomationLicenseType.DirectRoutedWorkItems" />.
        /// </summary>
        private const string DirectRoutedWorkItemsWireValue = "DirectRoutedWorkItems";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="InteractionProcessAutomationLicenseType.GroupRoutedWorkItems" />.
        /// </summary>
        private const string GroupRoutedWorkItemsWireValue = "GroupRoutedWorkItems";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="InteractionProcessAutomationLicenseType.ProcessMonitor" />.
        /// </summary>
        private const string ProcessMonitorWireValue = "ProcessMonitor";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="InteractionProcessAutomationLicenseType.ProcessDesigner" />.
        /// </summary>
        private const string ProcessDesignerWireValue = "ProcessDesigner";

        /// <summary>
        /// Convert a wire protocol value to the enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire protocol value to convert to an enum value.</param>
        /// <returns>The converted enum value.</returns>
        protected override InteractionProcessAutomationLicenseType WireProtocolToEnum(string wireProtocolValue)
        {
            // Reading matches the wire text with ordinal, case-insensitive comparison, so "none"
            // and "NONE" both map to None, while writing always sends the exact casing of the
            // constants.
            InteractionProcessAutomationLicenseType enumValue;
            if (String.Compare(wireProtocolValue, NoneWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = InteractionProcessAutomationLicenseType.None;
            }
            else if (String.Compare(wireProtocolValue, DirectRoutedWorkItemsWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = InteractionProcessAutomationLicenseType.DirectRoutedWorkItems;
            }
            else if (String.Compare(wireProtocolValue, GroupRoutedWorkItemsWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = InteractionProcessAutomationLicenseType.GroupRoutedWorkItems;
            }
            else if (String.Compare(wireProtocolValue, ProcessMonitorWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = InteractionProcessAutomationLicenseType.ProcessMonitor;
            }
            else if (String.Compare(wireProtocolValue, ProcessDesignerWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = InteractionProcessAutomationLicenseType.ProcessDesigner;
            }
            else
            {
                // Any unrecognized text, including the empty default written for an out-of-range
                // enum, reads back as None, so such a value does not survive a write and read
                // round trip.
                TraceTopics.Configuration.warning("Read unknown value for InteractionProcessAutomationLicenseType. " +
                                                  "Using InteractionProcessAutomationLicenseType.None. Value:{}",
                                                  wireProtocolValue);
                enumValue = InteractionProcessAutomationLicenseType.None;
            }

            return enumValue;
        }

        /// <summary>
        /// Convert an enum value to the wire protocol value.
        /// </summary>
        /// <param name="enumValue">The enum value to convert to a wire protocol value.</param>
        /// <returns>The converted wire protocol value.</returns>
        protected override string EnumToWireProtocol(InteractionProcessAutomationLicenseType enumValue)
        {
            // Every named member has a case here; an enum member added later lands in the default
            // branch until a case and a wire constant are added.
            string wireProtocolValue;
            switch (enumValue)
            {
                case InteractionProcessAutomationLicenseType.None:
                    wireProtocolValue = NoneWireValue;
                    break;
                case InteractionProcessAutomationLicenseType.DirectRoutedWorkItems:
                    wireProtocolValue = DirectRoutedWorkItemsWireValue;
                    break;
                case InteractionProcessAutomationLicenseType.GroupRoutedWorkItems:
                    wireProtocolValue = GroupRoutedWorkItemsWireValue;
                    break;
                case InteractionProcessAutomationLicenseType.ProcessMonitor:
                    wireProtocolValue = ProcessMonitorWireValue;
                    break;
                case InteractionProcessAutomationLicenseType.ProcessDesigner:
                    wireProtocolValue = ProcessDesignerWireValue;
                    break;
                default:
                    // The default sends the empty string rather than "None", so an out-of-range
                    // value is written as empty and read back as None only through the
                    // unknown-value branch.
                    TraceTopics.Configuration.warning("Tried to convert unknown value for InteractionProcessAutomationLicenseType. " +
                                                      "Using '{}'. Value:{}",
                                                      DefaultWireValue, enumValue);
                    wireProtocolValue = DefaultWireValue;
                    break;
            }

            return wireProtocolValue;
        }
    }
}
