/*
 * Pairs a FlowStatus value with a display name and description. The parameterless constructor
 * gives an Invalid status with empty strings, which ProcessTask then fills in by writing the
 * internal fields directly. FlowStatusToString turns the enum into text for ToString.
 */
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Describes the various states that a Process might have
    /// </summary>
    public class ProcessStatus
    {

        /// <devdoc>
        ///  Constructor
        /// </devdoc>
        internal ProcessStatus()
        {
            _Id = FlowStatus.Invalid;
        }

        /// <devdoc>
        ///  Constructor
        /// </devdoc>
        internal ProcessStatus(FlowStatus id, string name, string description)
        {
            Guard.ArgumentNotNull(name, "name");
            Guard.ArgumentNotNull(description, "description");

            _Name = name;
            _Id = id;
            // An empty description falls back to the name, so ("Running", "") gives a Description
            // of "Running"; a non-empty description is kept as given.
            _Description = string.IsNullOrEmpty(description) ? name : description;
        }

        // Parameters
        internal FlowStatus _Id = FlowStatus.Invalid;
        /// <summary>
        /// Internal so that other types in the assembly, such as ProcessTask, can overwrite the
        /// name in place after construction.
        /// </summary>
        internal string _Name = string.Empty;
        internal string _Description = string.Empty;

        #region Interface

        public FlowStatus Id
        {
            get { return _Id; }
        }

        public string Name
        {
            get { return _Name; }
        }

        public string Description
        {
            get { return _Description; }
        }

        #endregion


        public override string ToString()
        {
            // For a Running status named "Active" this yields "StatusId=Running, Name=Active".
            return "StatusId=" + FlowStatusToString(_Id) + ", Name=" + _Name;
        }

        /// <summary>
        /// Writes out each listed enum member by hand instead of calling Enum.ToString, so any
        /// value with no case of its own, such as an integer cast outside the listed members, comes
        /// back as "???".
        /// </summary>
        internal static string FlowStatusToString(FlowStatus status)
        {
            switch (status)
            {
                case FlowStatus.None:
                    {
                        return "None";
                    }
                case FlowStatus.NotFound:
                    {
                        return "NotFound";
                    }
                case FlowStatus.Invalid:
                    {
                        return "Invalid";
                    }
                case FlowStatus.Running:
                    {
                        return "Running";
                    }
                case FlowStatus.Error:
                    {
                        return "Error";
                    }
                case FlowStatus.Completed:
                    {
                        return "Completed";
                    }
                case FlowStatus.Cancelled:
                    {
                        return "Cancelled";
                    }
                case FlowStatus.RestoredInError:
                    {
                        return "RestoredInError";
                    }
                case FlowStatus.PropagatedError:
                    {
                        return "PropagatedError";
                    }
                case FlowStatus.Queued:
                    {
                        return "Queued";
                    }
                default:
                    // Reached for every value without a case above.
                    return "???";
            }
        }

    }
}
