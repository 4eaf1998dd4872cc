using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Status message requests, under the names the status message code uses.
	/// </summary>
	internal enum InternalMessageId
	{
		/// <summary>One status message by key (single status message API).</summary>
		StatusMessageGetStatus = InternalThinManagerEventIds.eThinManagerReq_GetStatusMessage,
		/// <summary>The whole list of status messages, optionally starting the watch.</summary>
		StatusMessageGetStatusList = InternalThinManagerEventIds.eThinManagerReq_GetStatusMessages,
		/// <summary>Starts or stops the watch on the status message list.</summary>
		StatusMessageWatchStatusList = InternalThinManagerEventIds.eThinManagerReq_WatchStatusMessages
	}

	/// <summary>
	/// SMS broker account requests and events.
	/// </summary>
	internal enum InstantMessageId
	{
		/// <summary>Starts or stops the watch on the SMS broker account associations.</summary>
		SmsBrokerAccountAssociationsChangeWatchRequest = InternalThinManagerEventIds.eThinManagerReq_GetSmsBrokerAccountAssociations,
		/// <summary>Sent by the server when the SMS broker account associations change.</summary>
		UnsolicitedSmsBrokerAccountAssociationsMessageId = InternalThinSessionEventIds.eThinSessionEvt_SmsBrokerAccountAssociationsUpdated,
		/// <summary>Sent by the server when an SMS could not be handled.</summary>
		UnsolicitedSmsErrorInformationMessageId = InternalThinSessionEventIds.eThinSessionEvt_SmsErrorInformation
	}

	/// <summary>
	/// Feature versions the status message code asks the server for.
	/// </summary>
	internal enum StatusMessageFeatureFlags
	{
		/// <summary>Status message list query that starts the watch in the same request.</summary>
		PresenceSourceFeature = ServerFeatureVersion.OptimizedStatusMessages,
		/// <summary>Query of a single status message by key.</summary>
		StatusMessageDetails = ServerFeatureVersion.SingleStatusMessageApi
	}

	/// <summary>
	/// Kind of text in a row of the previous status info reply.
	/// </summary>
	internal enum UserStatusInfoType
	{
		ForwardNumber = 1,
		Notes = 2
	}

	/// <summary>
	/// Topic of a workgroup details watch request.
	/// </summary>
	internal enum WorkgroupDetailsTopic
	{
		Details = 0
	}
}
