namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Specifies the property of a process action.
	/// </summary>
	internal enum ProcessActionProperty
	{
		/// <summary>
		/// Id of process action.
		/// </summary>
		Id = 0,

		/// <summary>
		/// ID of process action configuration.
		/// </summary>
		ConfigId = 1,

		/// <summary>
		/// Internal name of process action.
		/// </summary>
		Name = 2,

		/// <summary>
		/// Display name of process action.
		/// </summary>
		DisplayName = 3,

		/// <summary>
		/// Details of the process action.
		/// </summary>
		Details = 4,

		/// <summary>
		/// Start time of the process action.
		/// </summary>
		StartTime = 5,

		/// <summary>
		/// End time of the process action.
		/// </summary>
		EndTime = 6,

		/// <summary>
		/// Status enumeration value of the process action. Number, 0-based
		/// </summary>
		Status = 7,

		/// <summary>
		/// Localized display name of the process action status.
		/// </summary>
		StatusName = 8,

		/// <summary>
		/// Name of the failed action.
		/// </summary>
		FailedAction = 9,

		/// <summary>
		/// Information about the error.
		/// </summary>
		ErrorInformation = 10,
	}
}
