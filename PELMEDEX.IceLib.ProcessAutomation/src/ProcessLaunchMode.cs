namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Indicates the specified launch mode for a process.
	/// </summary>
	internal enum ProcessLaunchMode
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Regular.
		/// </summary>
		Regular = 1,

		/// <summary>
		/// Debug.
		/// </summary>
		Debug = 2
	}
}
