using System;
using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// Contains attribute names used with interactions.
	/// </summary>
	public abstract class InteractionAttributeName
	{
		/// <summary>
		/// The constructor is internal, so code outside this assembly cannot derive from the class.
		/// Together with the abstract modifier, this leaves the type as a holder of static name
		/// fields only. Most names are read from AttributeKey when the type is initialized; a few
		/// are literal strings. Fields that read the same key carry the same name. DeallocationTime
		/// and DeallocationSeconds both read AttributeKey.DeallocationTime, so changing either
		/// one's source changes what the obsolete field reports.
		/// </summary>
		internal InteractionAttributeName()
		{
		}

		/// <summary>
		/// The name of the attribute that contains the capabilities of the interaction.
		/// </summary>
		public static readonly string Capabilities = AttributeKey.Capabilities.Name;

		/// <summary>
		/// Id of the conference this interaction participates in, if any; otherwise, the empty string.
		/// </summary>
		public static readonly string ConferenceId = AttributeKey.ConferenceId.Name;

		/// <summary>
		/// The name of the attribute that contains the time the interaction was created in UTC.
		/// </summary>
		/// <remarks>
		/// <para>Format: "yyyyMMddHHmmss" is in UTC.</para>
		/// <para>This attribute must be in the immutable set.</para>
		/// </remarks>
		public static readonly string InitiationTime = AttributeKey.InitiationTime.Name;

		/// <summary>
		/// The name of the attribute that contains the time the call successfully completed in UTC.
		/// </summary>
		/// <remarks>
		/// <para>Format: "yyyyMMddHHmmss" is in UTC.</para>
		/// <para>This attribute must be in the immutable set.</para>
		/// </remarks>
		public static readonly string DisconnectionTime = AttributeKey.TerminationTime.Name;

		/// <summary>
		/// [DEPRECATED: Use <see cref="DeallocationSeconds"/>]
		/// The name of the attribute that contains the time the interaction became eligible for deallocation in UTC after it disconnected.
		/// </summary>
		/// <remarks>
		/// <para>Format: "yyyyMMddHHmmss" is in UTC.</para>
		/// <para>This attribute must be in the immutable set.</para>
		/// </remarks>
		[Obsolete("DeallocationTime has been deprecated. Please use DeallocationSeconds instead.", false)]
		public static readonly string DeallocationTime = AttributeKey.DeallocationTime.Name;

		/// <summary>
		/// The name of the attribute that contains the time the interaction became eligible for deallocation in secounds after it disconnected.
		/// </summary>
		public static readonly string DeallocationSeconds = AttributeKey.DeallocationTime.Name;

		/// <summary>
		/// The name of the attribute that contains the id number assigned to this interaction by the server.
		/// Note that this id is assigned by the server performing the allocation, although the identifier of 
		/// that server is not available through IceLib.
		/// </summary>
		public static readonly string InteractionId = AttributeKey.CallId.Name;

		/// <summary>
		/// The name of the attribute that contains the name of the queue for a call on a line, or the empty string
		/// when unknown.
		/// </summary>
		public static readonly string LineQueueName = AttributeKey.LineName.Name;

		/// <summary>
		/// The name of the attribute that contains the muted status of the interaction, or 
		/// <see cref="Boolean.FalseString"/> if unknown.
		/// </summary>
		/// <remarks>
		/// <para>Value: <see cref="Boolean.TrueString"/> or <see cref="Boolean.FalseString"/></para>
		/// </remarks>
		public static readonly string Muted = AttributeKey.Muted.Name;

		/// <summary>
		/// The name of the attribute that contains the value indicating whether the interaction is private or not,
		/// or <see cref="Boolean.FalseString"/> if unknown.
		/// </summary>
		/// <remarks>
		/// <para>Value: <see cref="Boolean.TrueString"/> or <see cref="Boolean.FalseString"/></para>
		/// </remarks>
		public static readonly string Private = AttributeKey.Private.Name;

		/// <summary>
		/// The name of the attribute that contains the telephony address of the remote party on calls, or the queue name
		/// using workgroup/username when unknown.
		/// </summary>
		/// <remarks>
		/// <para>Examples: "+15559871234" or "sip:john.smith@example.com" or "tel:+4512345678"</para>
		/// </remarks>
		public static readonly string RemoteAddress = AttributeKey.RemoteAddress.Name;

		/// <summary>
		/// The name of the attribute that contains the call identifier of the remote party on calls.
		/// </summary>
		public static readonly string RemoteId = AttributeKey.RemoteId.Name;

		/// <summary>
		/// The name of the attribute that contains the display name of the remote party on calls.
		/// </summary>
		public static readonly string RemoteName = AttributeKey.RemoteName.Name;

		/// <summary>
		/// The name of the attribute that contains the telephony type of the remote party on calls.
		/// The remote party type is treated as a custom enumeration type containing the values: "ICC", "PSTN", "SIP"
		/// </summary>
		/// <remarks>
		/// <para>For internal calls, this value is "ICC"</para>
		/// <para>For external calls, this value is either "PSTN" or "SIP"</para>
		/// </remarks>
		public static readonly string RemotePartyType = AttributeKey.RemotePartyType.Name;

		/// <summary>
		/// The name of the attribute that contains a string representation of the name(s) of the station queue(s) associated 
		/// with an interaction on calls or chats.
		/// </summary>
		/// <remarks>
		/// <para>StationNames are only returned in the provided <see cref="InteractionAttributeCollection"/>
		/// when <see cref="StationNameVisibilityFlags.Visible"/> or 
		/// <see cref="StationNameVisibilityFlags.Group"/> is set in <see cref="StationNameVisibilityFlags"/>.</para>
		/// <para>If there are mutual members in the station names, duplicate names are not returned.</para>
		/// <para>Example: StationName 1 is StationName 2</para>
		/// </remarks>
		public static readonly string StationQueueNames = AttributeKey.StationName.Name;

		/// <summary>
		/// The name of the attribute that contains a string representation of the name(s) of the user queue(s) associated 
		/// with an interaction on calls or chats.
		/// </summary>
		public static readonly string UserQueueNames = AttributeKey.UserName.Name;

		/// <summary>
		/// The name of the attribute that contains a string representation of the display name of the group queue(s) associated 
		/// with an interaction on calls or chats.
		/// </summary>
		/// <remarks>
		/// <para>If there are mutual members in the workgroup names, duplicate names are not returned.</para>
		/// <para>Example: Marketing, West, Bridge</para>
		/// </remarks>
		public static readonly string WorkgroupQueueDisplayName = AttributeKey.AssignedWorkgroup.Name;

		/// <summary>
		/// The name of the attribute that contains a string representation of the unscoped name(s) of the group queue(s) associated 
		/// with an interaction on calls or chats.
		/// </summary>
		/// <remarks>
		/// <para>If there are mutual members in the workgroup names, duplicate names are not returned.</para>
		/// </remarks>
		public static readonly string WorkgroupQueueName = AttributeKey.WorkgroupName.Name;

		/// <summary>
		/// The name of the attribute that contains the display name of the language for the interaction or the empty string if unknown.
		/// </summary>
		public static readonly string Language = AttributeKey.Language.Name;

		/// <summary>
		/// The name of the attribute that contains the notes associated with the interaction for active interactions on calls and recorded interactions.
		/// </summary>
		/// <remarks>
		/// <para>Follows JSON format.</para>
		/// <para>This attribute can be used in the notification-only set.</para>
		/// </remarks>
		public static readonly string Notes = AttributeKey.Note.Name;

		/// <summary>
		/// The name of the attribute that holds a memo left on the interaction.
		/// </summary>
		public static readonly string Memo = "Eic_Memo";

		/// <summary>
		/// The name of the attribute that holds a note, kept apart from <see cref="Notes"/>.
		/// </summary>
		public static readonly string Note = "Eic_Notes";

		/// <summary>
		/// The name of the attribute that contains the log of all executed commands on the interaction for
		/// active interactions on calls and recorded interactions.
		/// </summary>
		/// <remarks>
		/// <para>Follows JSON format.</para>
		/// <para>This attribute can be used in the notification-only set.</para>
		/// </remarks>
		public static readonly string Log = AttributeKey.Log.Name;

		/// <summary>
		/// The name of the attribute that contains the string describing the current state of the interaction.
		/// </summary>
		public static readonly string StateDescription = AttributeKey.CallStateString.Name;

		/// <summary>
		/// The name of the attribute that contains state of the interaction.
		/// </summary>
		/// <remarks>
		/// <para>This attribute must be in the immutable set.</para>
		/// </remarks>
		public static readonly string State = AttributeKey.State.Name;

		/// <summary>
		/// The name of the attribute that contains the call direction as one of the <see cref="PELMEDEX.IceLib.Interactions.CallDirection"/> enumeration 
		/// constants.
		/// </summary>
		public static readonly string Direction = AttributeKey.CallDirection.Name;

		/// <summary>
		/// The name of the attribute that contains the current monitors.  If there are no monitors, or the value is unknown, 
		/// <see cref="String.Empty"/> will be returned.
		/// </summary>
		public static readonly string Monitors = AttributeKey.Monitors.Name;

		/// <summary>
		/// The name of the attribute that contains the current supervisor monitors.  If there are no supervisor monitors, or 
		/// the value is unknown, 
		/// <see cref="String.Empty"/> will be returned.
		/// </summary>
		public static readonly string SupervisorMonitors = AttributeKey.MonitorsSupv.Name;

		/// <summary>
		/// The name of the attribute that contains the total number of active monitors from the point of view of the supervisors 
		/// for the current interaction.
		/// </summary>
		public static readonly string MonitorsCombinedCount = AttributeKey.MonitorsCombinedCount.Name;

		/// <summary>
		/// The name of the attribute that contains the current recorders.  If there are no recorders, or the value is unknown,
		/// <see cref="String.Empty"/> will be returned.
		/// </summary>
		public static readonly string Recorders = AttributeKey.Recorders.Name;

		/// <summary>
		/// The name of the attribute that contains the current supervisor recorders. If there are no supervisor recorders, or 
		/// the value is unknown, 
		/// <see cref="String.Empty"/> will be returned.
		/// </summary>
		public static readonly string SupervisorRecorders = AttributeKey.RecordersSupv.Name;

		/// <summary>
		/// The name of the attribute that contains the total number of active recorders from the point of view of the supervisors 
		/// for the current interaction.
		/// </summary>
		public static readonly string RecordersCombinedCount = AttributeKey.RecordersCombinedCount.Name;

		/// <summary>
		/// The name of the attribute that contains a time string of UTC Time Format "yyyyMMddHHmmss" indicating when the
		/// associated attribute Recording Status is scheduled to resume.  Note that the Audio Recording Service may get behind
		/// on processing the associated port and thus the recording may not resume until sometime after the scheduled
		/// resume time.
		/// </summary>
		public static readonly string RecordingsAutoResumeTime = AttributeKey.RecordingsAutoResumeTime.Name;

		/// <summary>
		/// The name of the attribute that contains the type of interaction represented in the object.
		/// </summary>
		public static readonly string InteractionType = AttributeKey.ObjectType.Name;

		/// <summary>
		/// The name of the attribute name that contains the type of monitor.
		/// </summary>
		/// <remarks>
		/// <para>Value: "Monitor" or "Coach"</para>
		/// </remarks>
		public static readonly string MonitorType = AttributeKey.MonitorType.Name;

		/// <summary>
		/// The name of the attribute that indicates whether to disconnect a ring by agent's no answer.
		/// </summary>
		public static readonly string DisconnectRingNoAnswer = AttributeKey.DisconnectRingNoAnswer.Name;

		/// <summary>
		/// The name of the attribute that contains the message to be relayed from the attribute client
		/// to the call controller.
		/// </summary>
		public static readonly string ClientMessage = "Eic_ClientMsg";

		/// <summary>
		/// The name of the attribute that contains the alert sound for the interaction.
		/// </summary>
		public static readonly string AlertSound = "Eic_AlertSound";

		/// <summary>
		/// The name of the attribute that contains the call identifier key that is useful for generating 
		/// alerts.
		/// </summary>
		public static readonly string CallIdKey = AttributeKey.CallIdKey.Name;

		/// <summary>
		/// The name of the attribute that contains the display name of the application for which a bring-post is being
		/// requested.  This can be set when bringing a call in the POST state back from the appropriate
		/// POST application.  It is useful in situations where a single PA contains a number of POSTs in sequence.
		/// </summary>
		public static readonly string PopApplication = "Eic_PopApplication";

		/// <summary>
		/// The name of the attribute that contains a string attribute value indicating whether to grant the requestor immediate 
		/// access to the line. The user DisconnectSingleRingingInteraction needs granted access to the line to be able to cancel
		/// incoming calls.
		/// </summary>
		/// <remarks>
		/// <para>Examples: <see cref="Boolean.TrueString"/> or <see cref="Boolean.FalseString"/></para>
		/// <para>Default: <see cref="Boolean.TrueString"/></para>
		/// </remarks>
		public static readonly string ImmediateAccess = AttributeKey.ImmediateAccess.Name;

		/// <summary>
		/// The name of the attribute that contains the name of a queue to which a call should be transferred immediately after
		/// connecting to the monitored call.  This is useful for allowing barge-in to an interaction being monitoried and then
		/// transferring that interaction. 
		/// </summary>
		public static readonly string OrbitQueueName = AttributeKey.OrbitName.Name;

		/// <summary>
		/// The name of the attribute that contains the value of the account code associated with the interaction.
		/// </summary>
		public static readonly string AccountCodeId = AttributeKey.AccountCode.Name;

		/// <summary>
		/// [DEPRECATED: Use <see cref="WrapUpAssignments"/>] 
		/// The name of the attribute that contains the value of the wrap-up code associated with the interaction and workgroup.
		/// </summary>
		[Obsolete("WrapUpCodeId has been deprecated. Please use WrapUpAssignments instead.", false)]
		public static readonly string WrapUpCodeId = AttributeKey.WrapUpCode.Name;

		/// <summary>
		/// The name of the attribute that contains the display name of the wrap-up code associated with the interaction
		/// and workgroup if unique for the workgroup.
		/// </summary>
		public static readonly string WrapUpAssignments = AttributeKey.WrapUpCodeSet.Name;

		/// <summary>
		/// The name of the attribute that contains the name of the remote party indicated as being the origin of an emergency call
		/// </summary>
		public static readonly string LocalName = AttributeKey.LocalName.Name;

		/// <summary>
		/// The name of the attribute that contains the custom enumeration type <see cref="RemotePartyType"/>
		/// containing the values: "ICC", "PSTN", "SIP" for the remote party indicated as being the origin of an emergency call
		/// </summary>
		public static readonly string LocalPartyType = AttributeKey.LocalPartyType.Name;

		/// <summary>
		/// The name of the attribute that contains the station location for the station indicated as 
		/// being the destination of an emergency call 
		/// </summary>
		public static readonly string LocalAddress = AttributeKey.LocalAddress.Name;

		/// <summary>
		/// The name of the attribute that contains the call id of the remote party indicated as being the destination of an emergency call 
		/// </summary>
		public static readonly string LocalId = AttributeKey.LocalId.Name;

		/// <summary>
		/// [DEPRECATED: Not used from V6.0] 
		/// The name of the attribute that contains the classification of an interaction.
		/// </summary>
		public static readonly string CallClassification = AttributeKey.CallClassification.Name;

		/// <summary>
		/// The name of the attribute that contains the location description for station indicated as being the originalation of an emergency call
		/// </summary>
		public static readonly string StationLocationDescription = AttributeKey.StationLocationDescription.Name;

		/// <summary>
		/// The name of the attribute that contains the station emergency outbound ANI indicated as being the origin of an emergency call
		/// </summary>
		public static readonly string StationEmergencyOutboundAni = "Eic_StationEmergencyOutboundANI";

		/// <summary>
		/// The name of the attribute that contains the location description for the station indicated as being the originalation of an emergency call
		/// </summary>
		public static readonly string StationEmergencyCustomerLocationDescription = AttributeKey.StationEmergencyCustomerLocationDescription.Name;

		/// <summary>
		/// The name of the attribute that contains the customer name for the station indicated as being the originalation of an emergency call
		/// </summary>
		public static readonly string StationEmergencyCustomerName = AttributeKey.StationEmergencyCustomerName.Name;

		/// <summary>
		/// The name of the attribute that contains the connection segments of the interaction.
		/// </summary>
		public static readonly string InteractionConnectionSegments = AttributeKey.WrapupConnectionSegments.Name;

		/// <summary>
		/// The name of the attribute that contains the workgroup user segments of the interaction.
		/// </summary>
		public static readonly string InteractionUserSegments = AttributeKey.WrapupWorkgroupUserSegments.Name;

		/// <summary>
		/// The name of the attribute that contains the instance id of the associated Interaction Process.
		/// </summary>
		public static readonly string AssociatedProcessInstanceId = AttributeKey.ProcessInstanceId.Name;

		/// <summary>
		/// The name of the attribute that contains the display name of the associated Interaction Process.
		/// </summary>
		public static readonly string AssociatedProcessDisplayName = AttributeKey.IPA_ProcessInstanceDisplayName.Name;

		/// <summary>
		/// The name of the attribute name that contains the local security level requested.
		/// </summary>
		public static readonly string LocalSecurityLevelRequested = AttributeKey.LocalSecurityLevelRequested.Name;

		/// <summary>
		/// The name of the attribute name that contains the remote security level requested.
		/// </summary>
		public static readonly string RemoteSecurityLevelRequested = AttributeKey.RemoteSecurityLevelRequested.Name;

		/// <summary>
		/// The name of the attribute name that contains the actual security level.
		/// </summary>
		public static readonly string SecurityLevelActual = AttributeKey.SecurityLevelActual.Name;

		/// <summary>
		/// The name of the attribute name that contains if there is a security level violation.
		/// </summary>
		public static readonly string SecurityLevelViolation = AttributeKey.SecurityLevelViolation.Name;

		/// <summary>
		/// The name of the attribute that contains the type of the chronologically-first interaction allocated for an interaction
		/// pair represents the "call". The chronologically-first interaction in an interaction pair is refered to as the "call"
		/// interaction. The type of the chronologically-second interaction allocated to an interaction pair is refered to as the
		/// "content" interaction.
		/// </summary>
		public static readonly string CallType = AttributeKey.CallType.Name;

		/// <summary>
		/// The name of the attribute that contains the value of the call identifier for the other participant in a consult call.
		/// </summary>
		public static readonly string ConsultCallId = AttributeKey.ConsultCallId.Name;

		/// <summary>
		/// The name of the attribute that contains the speakTo of the other participant
		/// in a consult call. This is the address of the original consulted party used
		/// to transfer back to if desired without dialing digits.
		/// </summary>
		internal static readonly string ConsultTransferSpeakers = AttributeKey.ConsultCallSpeakTo.Name;

		/// <summary>
		/// The name of the attribute that contains the time in which the call was placed into the queue in UTC.
		/// Format: yyyyMMddHHmmss for UTC time.
		/// </summary>
		public static readonly string WorkgroupQueueTimestamp = AttributeKey.WorkgroupQueueTimestamp.Name;

		/// <summary>
		/// The name of the attribute that contains the set of recordings resulting from a recording 
		/// created by the '@TriggerRecording' command.
		/// </summary>
		public static readonly string RelatedSnippetRecordings = "Eic_IRRelatedSnippetRecordings";
	}
}
