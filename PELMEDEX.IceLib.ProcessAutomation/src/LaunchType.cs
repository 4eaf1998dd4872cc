namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Specifies the type of a launch of a process.
	/// </summary>
	internal enum LaunchType
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Unspecified.
		/// </summary>
		Unspecified = 1,

		/// <summary>
		/// User.
		/// </summary>
		User = 2,

		/// <summary>
		/// Email.
		/// </summary>
		Email = 3,

		/// <summary>
		/// Handler.
		/// </summary>
		Handler = 4,

		/// <summary>
		/// Flow.
		/// </summary>
		Flow = 5,

		/// <summary>
		/// User Test.
		/// </summary>
		UserTest = 6,
			
		/// <summary>
		/// FlowTest
		/// </summary>
		FlowTest = 7,
	}
}
