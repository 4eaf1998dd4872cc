namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Specifies the possible states a PAS can have.
	/// </summary>
	internal enum ProcessAutomationServerState
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Running.
		/// </summary>
		Running = 1,

		/// <summary>
		/// ShuttingDown.
		/// </summary>
		ShuttingDown = 2,

		/// <summary>
		/// Down. Typically when super pas cannot communicate with PAS at all.
		/// </summary>
		Down = 3,

		/// <summary>
		/// NotResponding.
		/// </summary>
		NotResponding = 4,

		/// <summary>
		/// RestoringProcesses.
		/// </summary>
		RestoringProcesses = 5,

		/// <summary>
		/// ReadingPersistence.
		/// </summary>
		ReadingPersistence = 6,

		/// <summary>
		/// SyncPersistence.
		/// </summary>
		SyncPersistence = 7,

		/// <summary>
		/// Overloaded.
		/// </summary>
		Overloaded = 8,

		/// <summary>
		/// Memory unavailable.
		/// </summary>
		OverloadOfMemory = 9,

		/// <summary>
		/// Eic_ErrorPasOverloadedCpu.
		/// </summary>
		OverloadOfCpu = 10,

		/// <summary>
		/// Eic_ErrorPasOverloadedProcessThreads.
		/// </summary>
		OverloadOfThreads = 11,

		/// <summary>
		/// DiskSpace unavailable.
		/// </summary>
		OverloadOfDiskspace = 12,

		/// <summary>
		/// Too many running processes
		/// </summary>
		OverloadedWithProcesses = 13,

		/// <summary>
		/// Unknown.
		/// </summary>
		Unknown = 14
	}
}
