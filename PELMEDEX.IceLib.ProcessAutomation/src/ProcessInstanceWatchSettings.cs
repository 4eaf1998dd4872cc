using System;

namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Specifies the watch settings for a instance.
	/// </summary>
	[Flags]
	internal enum ProcessInstanceWatchSettings
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Tasks and actions.
		/// </summary>
		TasksAndActions = 0x1,

		/// <summary>
		/// Data.
		/// </summary>
		Data = 0x2,

		/// <summary>
		/// Notes and triggered by.
		/// </summary>
		NotesAndRelatedInteractions = 0x4
	}
}
