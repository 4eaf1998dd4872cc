namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Request ids that <see cref="ProcessManager"/> sends; the values are the manager request ids of process automation.
	/// </summary>
	internal enum Request : uint
	{
		/// <summary>
		/// Gets the processes the user may launch.
		/// </summary>
		IPA_GET_LAUNCHABLE_PROCESSES = 652,

		/// <summary>
		/// Starts or stops the watch on the launchable processes.
		/// </summary>
		IPA_SET_LAUNCHABLE_PROCESSES_WATCH = 653,

		/// <summary>
		/// Launches a process.
		/// </summary>
		IPA_LAUNCH_PROCESS_REQUEST = 654,

		/// <summary>
		/// Cancels running processes given by instance id.
		/// </summary>
		IPA_CANCEL_RUNNING_PROCESS_REQUEST = 659,

		/// <summary>
		/// Cancels process instances given by numeric id.
		/// </summary>
		IPA_CANCEL_PROCESS_INSTANCES = 697,

		/// <summary>
		/// Asks whether a process definition exists.
		/// </summary>
		IPA_DOES_PROCESS_DEFINITION_EXIST = 703,

		/// <summary>
		/// Gets the current state of the process automation server.
		/// </summary>
		IPA_GET_STATE_OF_PROCESS_AUTOMATION_SERVER = 704
	}
}
