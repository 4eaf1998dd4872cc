namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Specifies the property of a process instance.
	/// </summary>
	internal enum ProcessInstanceProperty
	{
		/// <summary>
		/// Id of the process instance
		/// </summary>
		Id = 0,

		/// <summary>
		/// ID of process definition (config.ad)
		/// </summary>
		DefinitionId = 1,

		/// <summary>
		/// One of <see cref="ProcessLaunchMode"/>. Only one instance of a process can be launched in debug &amp; production mode.
		/// </summary>
		ProcessLaunchMode = 2,

		/// <summary>
		/// numeric identifier of process instance
		/// </summary>
		NumericId = 3,

		/// <summary>
		/// Version of the process definition used with this process instance.
		/// </summary>
		Version = 4,

		/// <summary>
		/// Status enumeration value of the process instance. Number, 0 based
		/// </summary>
		Status = 5,

		/// <summary>
		/// Localized legacy name of the process instance status.
		/// </summary>
		StatusName = 6,

		/// <summary>
		/// Internal name of process instance
		/// </summary>
		Name = 7,

		/// <summary>
		/// Description of the process instance. Same as the description field in the process definition.
		/// </summary>
		Description = 8,

		/// <summary>
		/// Localized name of structured launch state.
		/// </summary>
		StateName = 9,

		/// <summary>
		/// Localized name of user that launched the process instance. May be empty for flow launched instances etc.
		/// </summary>
		LaunchName = 10,

		/// <summary>
		/// Declared entity that launched the process instance. See <see cref="LaunchType"/>
		/// </summary>
		LaunchType = 11,

		/// <summary>
		/// Displayname of user that launched the process instance. May be empty for flow launched instances etc.
		/// </summary>
		LaunchingUserDisplayName = 12,

		/// <summary>
		/// Start time of the process instance.
		/// </summary>
		StartTime = 13,

		/// <summary>
		/// End time of the process instance.
		/// </summary>
		EndTime = 14,

		/// <summary>
		/// Textual information including rich format(HTML) and reason information. Return value is a newline separated string array. The first item is formatted depending upon the format text/html or text/plain.  See Step 1.
		/// </summary>
		DynamicDetails = 15,

		/// <summary>
		/// Textual information why a process was cancelled. Will be the same as element 1 of dynamic details and then some, but is available also when flow automation calls Cancel.
		/// </summary>
		CancelReason = 16,
	}
}
