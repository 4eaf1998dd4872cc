using System;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Read-only view of how and when a process instance was launched. The fields are internal so
    /// the library can fill them directly while consumers only read them.
    /// </summary>
    internal class ProcessLaunchDetails
    {
        internal string _StateName = string.Empty;
        /// <summary>
        /// No default is set, so Version stays null until it is assigned.
        /// </summary>
        internal Version _Version;
        internal string _LaunchName = string.Empty;
        internal LaunchType _LaunchType;
        internal string _LaunchingUserDisplayName = string.Empty;
        /// <summary>
        /// MinValue stands for a time the server did not supply; for EndTime this can mean the
        /// instance is still running.
        /// </summary>
        internal DateTime _StartTimeUtc = DateTime.MinValue;
        internal DateTime _EndTimeUtc = DateTime.MinValue;

        #region Public Properties

        /// <summary>
        /// The version of the process definition that launched the process.
        /// </summary>
        public Version Version
        {
            get { return _Version; }
        }

        /// <summary>
        /// The state name of the running process instance in the referenced Version of the process instance process definition.
        /// </summary>
        public string StateName
        {
            // StateName is the only property with a setter, so it can be updated after
            // construction, for example when the instance changes state.
            get { return _StateName; }
            internal set { _StateName = value; }
        }

        /// <summary>
        /// The name that was assigned to the helper that launched the process instance.
        /// </summary>
        public string LaunchName
        {
            get { return _LaunchName; }
        }

        /// <summary>
        /// The type of helper that launched the process instance.
        /// </summary>
        public LaunchType LaunchType
        {
            get { return _LaunchType; }
        }

        /// <summary>
        /// The start time of the running process instance.
        /// </summary>
        public DateTime StartTime
        {
            // The public name drops the Utc suffix, but the value is the UTC field.
            get { return _StartTimeUtc; }
        }

        /// <summary>
        /// The end time of the running process instance.
        /// </summary>
        public DateTime EndTime
        {
            get { return _EndTimeUtc; }
        }

        /// <summary>
        /// The configured display name of the user that launched the running process instance.
        /// </summary>
        public string LaunchingUserDisplayName
        {
            get { return _LaunchingUserDisplayName; }
        }

        #endregion
    }
}
