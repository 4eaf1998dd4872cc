using System;

namespace PELMEDEX.IceLib.ProcessAutomation
{
	// Should NEVER EVER remove a enum but just deprecate it. 

	/// <summary>
	/// Specifies the filter comparison element for process monitor.
	/// </summary>
	[Flags]
	internal enum ProcessMonitorFilterElements
	{
		/// <summary>
		/// Any.
		/// </summary>
		Any = 0x0000,

		/// <summary>
		/// Process name.
		/// </summary>
		ProcessName = 0x0001,

		/// <summary>
		/// Process instance id.
		/// </summary>
		ProcessInstanceId = 0x0002,

		/// <summary>
		/// Version.
		/// </summary>
		Version = 0x0004,

		/// <summary>
		/// Initiator.
		/// </summary>
		Initiator = 0x0008,

		/// <summary>
		/// Launch mode.
		/// </summary>
		LaunchMode = 0x0010,

		/// <summary>
		/// Status.
		/// </summary>
		Status = 0x0020,

		/// <summary>
		/// Start time.
		/// </summary>
		StartTime = 0x0040,

		/// <summary>
		/// Details.
		/// </summary>
		Details = 0x0080,

		/// <summary>
		/// State.
		/// </summary>
		State = 0x100,

		/// <summary>
		/// Process definition id.
		/// </summary>
		ProcessDefinitionId = 0x0200,

		// This is for editing purposes and should only be used whithin .Net Communicator Management
		/// <summary>
		/// To be used when editing filtering values.
		/// </summary>
		NoOp = 0x8000,
	}
}
