/*
 * Immutable bundle of a machine's id and name, its interactive-update client status, its service
 * version and free-text details. The constructor validates the values, and Clone produces a copy.
 */
namespace PELMEDEX.IceLib.Connection.Internal
{
    using System;

    internal class InteractiveUpdateClientStatusParameters : ICloneable
    {
        public Guid MachineId { get; private set; }

        public string MachineName { get; private set; }

        public InteractiveUpdateClientStatus ClientStatus { get; private set; }

        public Version ClientServiceVersion { get; private set; }

        public string AdditionalInformation { get; private set; }

        public InteractiveUpdateClientStatusParameters(Guid machineId, string machineName, InteractiveUpdateClientStatus clientStatus, Version clientServiceVersion, string additionalInformation)
        {
            // Rejects values that are not defined members of the enum. The check after it also
            // rules out None, so every instance carries a real status.
            Guard.ArgumentIsValidNonFlagsEnumValue<InteractiveUpdateClientStatus>(clientStatus, "clientStatus");
            if (clientStatus == InteractiveUpdateClientStatus.None)
            {
                throw new ArgumentOutOfRangeException("clientStatus", "clientStatus cannot be None.");
            }

            MachineId = machineId;
            // Nulls become empty strings and a default Version (0.0). As a result, ToString and
            // Clone never meet a null member.
            MachineName = machineName ?? string.Empty;
            ClientStatus = clientStatus;
            ClientServiceVersion = clientServiceVersion ?? new Version();
            AdditionalInformation = additionalInformation ?? string.Empty;
        }

        public override string ToString()
        {
            return string.Format("MachineId='{0}', MachineName='{1}', ClientStatus={2}, ClientServiceVersion='{3}', AdditionalInformation='{4}'.", MachineId, MachineName, ClientStatus, ClientServiceVersion, AdditionalInformation);
        }

        public object Clone()
        {
            // Only the Version is cloned, because the other members are a Guid, an enum and
            // immutable strings. Going back through the constructor repeats the validation, which
            // passes because the status was already accepted once.
            return new InteractiveUpdateClientStatusParameters(MachineId, MachineName, ClientStatus, (Version)ClientServiceVersion.Clone(), AdditionalInformation);
        }
    }
}
