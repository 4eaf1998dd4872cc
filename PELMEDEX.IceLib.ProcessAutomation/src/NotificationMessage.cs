namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Event ids of the process automation notifications that <see cref="ProcessManager"/> registers for.
	/// The values are the session event ids of the process automation manager (601 to 646).
	/// </summary>
	internal enum NotificationMessage : uint
	{
		/// <summary>
		/// The process automation server changed state; read by the server-state handler.
		/// </summary>
		IPA_NOTIFY_PROCESS_AUTOMATION = 601,

		/// <summary>
		/// A work item interaction asks for a page to be shown.
		/// </summary>
		IPA_NOTIFY_WORK_ITEM_INTERACTION_SHOW_PAGE = 603,

		/// <summary>
		/// A work item interaction page was closed.
		/// </summary>
		IPA_NOTIFY_WORK_ITEM_INTERACTION_CLOSE_PAGE = 604,

		/// <summary>
		/// The launchable processes changed; read by the launchable-processes handler.
		/// </summary>
		IPA_NOTIFY_PROCESS_AUTOMATION_SERVER_STATE_CHANGE = 605,

		/// <summary>
		/// Process instances were added to a watch.
		/// </summary>
		IPA_PROCESS_INSTANCE_EXISTING_ITEMS_NOTIFICATION = 606,

		/// <summary>
		/// Process instances of a watch changed.
		/// </summary>
		IPA_PROCESS_INSTANCE_UPDATE_NOTIFICATION = 607,

		/// <summary>
		/// Process instances were removed from a watch.
		/// </summary>
		PA_PROCESS_INSTANCE_DELETE_NOTIFICATION = 608,

		/// <summary>
		/// Process tasks were added.
		/// </summary>
		IPA_PROCESS_TASK_EXISTING_ITEMS_NOTIFICATION = 609,

		/// <summary>
		/// Process tasks changed.
		/// </summary>
		IPA_PROCESS_TASK_UPDATE_NOTIFICATION = 610,

		/// <summary>
		/// Process tasks were removed.
		/// </summary>
		IPA_PROCESS_TASK_DELETE_NOTIFICATION = 611,

		/// <summary>
		/// Process actions were added.
		/// </summary>
		IPA_PROCESS_ACTION_EXISTING_ITEMS_NOTIFICATION = 612,

		/// <summary>
		/// Process actions changed.
		/// </summary>
		IPA_PROCESS_ACTION_UPDATE_NOTIFICATION = 613,

		/// <summary>
		/// Process actions were removed.
		/// </summary>
		IPA_PROCESS_ACTION_DELETE_NOTIFICATION = 614,

		/// <summary>
		/// The process instances that exist when a watch starts.
		/// </summary>
		IPA_IMMEDIATE_PROCESS_INSTANCE_EXISTING_ITEMS_NOTIFICATION = 615,

		/// <summary>
		/// The process tasks that exist when a watch starts.
		/// </summary>
		IPA_IMMEDIATE_PROCESS_TASK_EXISTING_ITEMS_NOTIFICATION = 616,

		/// <summary>
		/// The process actions that exist when a watch starts.
		/// </summary>
		IPA_IMMEDIATE_PROCESS_ACTION_EXISTING_ITEMS_NOTIFICATION = 617,

		/// <summary>
		/// The data definitions of a process instance.
		/// </summary>
		IPA_PROCESS_DATA_DEFINITION_NOTIFICATION = 618,

		/// <summary>
		/// The complete data of a process instance.
		/// </summary>
		IPA_INITIAL_PROCESS_DATA_NOTIFICATION = 619,

		/// <summary>
		/// Changed data of a process instance.
		/// </summary>
		IPA_PROCESS_DATA_NOTIFICATION = 620,

		/// <summary>
		/// A monitored process watch failed.
		/// </summary>
		PA_MONITOR_ERROR = 646
	}
}
