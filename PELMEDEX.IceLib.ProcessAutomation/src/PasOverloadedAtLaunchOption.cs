namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Specifies the action a PAS should do when a launch would otherwise be due to overload.
	/// </summary>
	public enum PasOverloadedAtLaunchOption
	{
		/// <summary>
		/// Undefined. The default option is used.
		/// </summary>
		None = 0,

		/// <summary>
		/// Fail the flow launch by throwing a CIC_EXCEPTION in SearchFromStart, SearchFromStartForPostProcessing, 
		/// SearchFromEnd or SearchFromEndForPostProcessing.
		/// </summary>
		Fail = 1,

		/// <summary>
		/// Allow the launch, but place the process instance in the Queued state.
		/// The default on the next claim request will be to process queued flows. However, for user initiated launches,
		/// the client can specify that a queued flow should not be processed via PAS in order to avoid any potential
		/// delay for the agent handling the launch 
		/// (i.e. WorkItemQueue.SearchFromStartForPostProcessing with QueuedWorkType.NonProcessAutomation).
		/// </summary>
		Queue = 2,
	}
}
