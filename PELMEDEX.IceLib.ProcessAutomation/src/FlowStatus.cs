namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	///Specifies the status of a flow.
	/// </summary>
	public enum FlowStatus
	{
	   /// <summary>
	   /// None.
	   /// </summary>
	   None = 0,

	   /// <summary>
	   /// Not found.
	   /// </summary>
	   NotFound = 1,

	   /// <summary>
	   /// Invalid.
	   /// </summary>
	   Invalid = 2,

	   /// <summary>
	   /// Running.
	   /// </summary>
	   Running = 3,

	   /// <summary>
	   /// Error.
	   /// </summary>
	   Error = 4,

	   /// <summary>
	   /// Completed.
	   /// </summary>
	   Completed = 5,

	   /// <summary>
	   /// Cancelled.
	   /// </summary>
	   Cancelled = 6,

	   /// <summary>
	   /// Restored in error.
	   /// </summary>
	   RestoredInError = 7,

	   /// <summary>
	   /// Propagated Error.
	   /// </summary>
	   PropagatedError = 8,

	   /// <summary>
	   /// Waiting in queue for overload clearance.
	   /// </summary>
	   Queued = 9,

	}
}
