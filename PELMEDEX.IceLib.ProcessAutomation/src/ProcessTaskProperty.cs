namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Specifies the property of a process task.
	/// </summary>
	internal enum ProcessTaskProperty
	{
		/// <summary>
		/// Id of process task.
		/// </summary>
		Id = 0,

		/// <summary>
		/// Internal name of process task.
		/// </summary>
		Name = 1,

		/// <summary>
		/// Calculated, displayed description of the task action. This is not what is written under task definitions in config->ad
		/// </summary>
		Description = 2,

		/// <summary>
		/// ID of process definition task configuration.
		/// </summary>
		ConfigId = 3,

		/// <summary>
		/// Start time of the process task.
		/// </summary>
		StartTime = 4,

		/// <summary>
		/// End time of the process task.
		/// </summary>
		EndTime = 5,

		/// <summary>
		/// Task state/status of process task. Number, 0-based
		/// </summary>
		Status = 6,

		/// <summary>
		/// Localized name of task status.
		/// </summary>
		StatusName = 7,
	}
}
