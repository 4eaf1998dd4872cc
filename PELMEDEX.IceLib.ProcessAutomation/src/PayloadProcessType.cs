namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Kind of an entry in a retry request. A group entry (1, written by <see cref="ProcessMonitor"/>) carries
	/// only a process id; a process instance entry carries the instance id and then the id of one of its actions.
	/// </summary>
	internal enum PayloadProcessType
	{
		/// <summary>
		/// One action of a process instance.
		/// </summary>
		ProcessInstance = 2
	}
}
