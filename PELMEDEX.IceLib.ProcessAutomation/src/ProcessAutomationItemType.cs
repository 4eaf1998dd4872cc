namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Specifies a type of process automation item.
	/// </summary>
	internal enum ProcessAutomationItemType
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Process.
		/// </summary>
		Process = 1,

		/// <summary>
		/// ProcessAction.
		/// </summary>
		Action = 2,

		/// <summary>
		/// ProcessTask.
		/// </summary>
		Task = 3
	}
}
