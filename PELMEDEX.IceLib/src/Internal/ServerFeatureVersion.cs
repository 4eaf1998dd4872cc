namespace PELMEDEX.IceLib.Internal
{
	/// <summary>
	/// The set of all features that indicate if a certain server version
	/// has that feature or not. To make changing this list easier, we
	/// should define id's for every version that a feature is linked
	/// to and put them all here. 
	/// 
	/// Example:
	/// 
	/// namespace PELMEDEX.IceLib.Internal
	/// {
	///		// The id of the feature that was added and this
	///		// version needed to be kept in a special const
	///		// value. This enables the code to check if
	///		// a server id exists and is of a certain version.
	///		const int ServerVersionFeatureId = 80333;
	///		
	///		// The value of 80333 that the feature was introduced in.
	///		const int ServerVersionFeatureIid = 1;
	///	}
	///
	///	Later when it wants to check if the server is >= '1'0'8'0'3'3 then it can
	///	simply check for ServerFeatureX.ServerVersionFeatureId.
	/// </summary>
	internal static class ServerFeatureVersion
	{
		/// <summary>
		/// Version of the server that supports xml and listener
		/// tables getting sent back compressed. 
		/// Not tied to any specific feature.
		/// </summary>
		internal const int CompressedResults                    = 1;

		/// <summary>
		/// Version of the server that got rid of doctype, and
		/// output-indent dependency in worker and client.
		/// </summary>
		internal const int XmlWithoutAttributes                 = 1;

		/// <summary>
		/// Version of the server that uses the a string to specify
		/// the parameter for the object type when doing a delete.
		/// </summary>
		internal const int DeleteWithStringObjectType           = 1;

		/// <summary>
		/// Version of the server that has a new command method, GetUserEntryListItemsByType, which filters on item type and supports QueryMgrValueListCondition.
		/// </summary>
		internal const int UseValueListFiltering                = 1;

		/// <summary>
		/// Version of the server that has a new callback retries session config
		/// value. Depends on per call HTTP connections being turned off.
		/// </summary>
		internal const int UseCallbackRetries                   = 1;

		/// <summary>
		/// Version of the server that is using https
		/// </summary>
		internal const int UseHttps                             = 1;

		/// <summary>
		/// Version of optimized server queue change columns.
		/// </summary>
		internal const int OptimizedQueueChangeColumns          = 1;

		/// <summary>
		/// Version of using optimized server for status messages.
		/// </summary>
		internal const int OptimizedStatusMessages              = 1;


		/// <summary>
		/// Version of using optimized server for user workgroup activations.
		/// </summary>
		internal const int OptimizedUserWorkgroupActivations    = 1;

		/// <summary>
		/// Version of server that has attachments functionality in the HTTP connection.
		/// </summary>
		internal const int AttachmentsHttp                      = 1;

		/// <summary>
		/// Version of server that can determine if a supervisor
		/// can change the membership of a workgroup that the
		/// supervisor is memeber of.
		/// </summary>
		internal const int SupervisorChangeWorkgroupMembership  = 1;

		/// <summary>
		/// Version of server that fixed DateTime issue in MonitorHelper/DialerHelper.
		/// </summary>
		internal const int StopWatchFix                         = 1;

		/// <summary>
		/// Version of server that supports capability message permissions.
		/// </summary>
		internal const int CapabilityTransferMsg                = 1;

		/// <summary>
		/// Version of server that supports using a single wrapper class for status messages across all status message managers. P8 R3 SP1 (1969)
		/// </summary>
		internal const int SingleStatusMessageApi               = 1;

		/// <summary>
		/// The server was changed to correctly unload access to the directory when more than 65536 directories are requested. P8 R4 SP1 (2070)
		/// </summary>
		internal const int DirectoryAccessCorrect				= 1;

		/// <summary>
		/// The server was changed to use "ALL sites" for stat subscription requests and not null for P8 R4 SP3 (2080)
		/// </summary>
		internal const int TrackerAllSite						= 1;
	}
}
