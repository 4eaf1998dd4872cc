namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Information regarding the result code for the page.  The administrator will send a particular command type to indicate
	/// to the task flow what action to take, depending on the button the agent clicked.
	/// </summary>
	internal enum PageCommandType
	{
		/// <summary>
		/// No command.
		/// </summary>
		None = 0,

		/// <summary>
		/// Submit the task
		/// </summary>
		Submit = 1,

        /// <summary>
        /// Cancel the task
        /// </summary>
		Cancel = 2,     

        /// <summary>
        /// Save the task
        /// </summary>
		Save = 3,       

        /// <summary>
        /// Hold the task
        /// </summary>
		Hold = 4,      

        /// <summary>
        /// Mark the task as an error
        /// </summary>
		Error = 5
	}
}
