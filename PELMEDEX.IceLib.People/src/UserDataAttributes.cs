using System.Collections.Generic;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Defines the UserData attributes.
    /// </summary>
    public static class UserDataAttributes
    {
        #region Fields
        /// <summary>
        /// The SupervisedWorkgroups attribute.
        /// </summary>
        public static readonly string SupervisedWorkgroups = "Supervisors";

        /// <summary>
        /// The Workgroups attribute.
        /// </summary>
        public static readonly string Workgroups = "Workgroups";

        /// <summary>
        /// The PlayAcdAgentGreeting attribute.
        /// </summary>
        public static readonly string PlayAcdAgentGreeting = "ACD Agent Greeting";

        /// <summary>
        /// The ExternalSystemConfigurations attribute.
        /// </summary>
        public static readonly string ExternalSystemConfigurations = "External System Configurations";

        /// <summary>
        /// The AllowedClassificationList attribute.
        /// </summary>
        public static readonly string AllowedClassificationList = "Allowed Classifications";

        /// <summary>
        /// The LaunchableProcessList attribute.
        /// </summary>
        public static readonly string LaunchableProcessList = "Launchable Process List";

        /// <summary>
        /// The ViewProcessList attribute.
        /// </summary>
        public static readonly string ViewProcessList = "View Process List";

        /// <summary>
        /// The ManageProcessList attribute.
        /// </summary>
        public static readonly string ManageProcessList = "Manage Process List";
        #endregion
    }
}
