namespace PELMEDEX.IceLib.Tracker
{
    using PELMEDEX.IceLib.Data.TransactionBuilder;
    using System;
    
	/// <summary>
	/// Defines the admin type for the license.
	/// </summary>
	public enum AdminType
	{
		/// <summary>
		/// User does not have tracker permission.
		/// </summary>
		NonTrackerAdmin = (int)InternalAdminType.NonTrackerAdmin,
		/// <summary>
		/// User has the tracker permission.
		/// </summary>
		TrackerAdmin = (int)InternalAdminType.TrackerAdmin,
	}

	/// <summary>
	/// Defines the type of interaction to search for.
	/// </summary>
	public enum ActiveType
	{
		/// <summary> 
		/// Search for interaction that are no longer active.
		/// </summary>
		Inactive = (int)InternalActiveType.Inactive,
		/// <summary>
		/// Search for interaction that are active.
		/// </summary>
		Active = (int)InternalActiveType.Active,
		/// <summary>
		/// Search for interation that are active and inactive.
		/// </summary>
		Both = (int)InternalActiveType.Both
	}

	/// <summary>
	/// Defines the direction of the interaction.
	/// </summary>
	public enum DirectionType
	{
		/// <summary>
		/// The interaction is unknown.
		/// </summary>
		Unknown = (int)InternalDirectionType.Unknown,
		/// <summary>
		/// The interaction is inbound.
		/// </summary>
		Inbound = (int)InternalDirectionType.Inbound,
		/// <summary>
		/// The interaction is outbound.
		/// </summary>
		Outbound = (int)InternalDirectionType.Outbound,
		/// <summary>
		/// The interaction is intercom.
		/// </summary>
		Intercom = (int)InternalDirectionType.Intercom
	}

	/// <summary>
	/// Defines the HowEnded state of the interaction.
	/// </summary>
	public enum HowEnded
	{
		/// <summary>
		/// The interaction has not ended.
		/// </summary>
		NotEnded = (int)InternalHowEnded.NotEnded,
		/// <summary>
		/// The interaction is disconected.
		/// </summary>
		Disconnect = (int)InternalHowEnded.Disconnect,
		/// <summary>
		/// The interaction is locally disconected.
		/// </summary>
		LocalDisconnect = (int)InternalHowEnded.LocalDisconnect,
		/// <summary>
		/// The interaction is remotely disconected.
		/// </summary>
		RemoteDisconnect = (int)InternalHowEnded.RemoteDisconnect,
		/// <summary>
		/// The interaction has been transferred.
		/// </summary>
		Transfer = (int)InternalHowEnded.Transfer,
		/// <summary>
		/// The interaction has been locally transferred.
		/// </summary>
		LocalTransfer = (int)InternalHowEnded.LocalTransfer,
		/// <summary>
		/// The interaction has been remotely transferred.
		/// </summary>
		RemoteTransfer = (int)InternalHowEnded.RemoteTransfer,
		/// <summary>
		/// The interaction has been conferenced.
		/// </summary>
		Conference = (int)InternalHowEnded.Conference,
		/// <summary>
		/// The interaction ended as a result of a system action.
		/// </summary>
		System = (int)InternalHowEnded.System,
		/// <summary>
		/// The interaction did not connect.
		/// </summary>
		Connect = (int)InternalHowEnded.Connect,
		/// <summary>
		/// The interaction ended when messaging was started.
		/// </summary>
		Messaging = (int)InternalHowEnded.Messaging,
		/// <summary>
		/// The interaction has completed an alert.
		/// </summary>
		Alert = (int)InternalHowEnded.Alert,
		/// <summary>
		/// The interaction has been placed on hold and has not been retrieved.
		/// </summary>
		Hold = (int)InternalHowEnded.Hold,
		/// <summary>
		/// The interaction has been resumed from hold.
		/// </summary>
		Retrieve = (int)InternalHowEnded.Retrieve,
		/// <summary>
		/// The interaction has been parked.
		/// </summary>
		Park = (int)InternalHowEnded.Park,
		/// <summary>
		/// The interaction has been transferred consultatively.
		/// </summary>
		ConsultTransfer = (int)InternalHowEnded.ConsultTransfer,
		/// <summary>
		/// The interaction has been grabbed.
		/// </summary>
		Grabbed = (int)InternalHowEnded.Grabbed,
		/// <summary>
		/// The workgroup has been changed.
		/// </summary>
		WorkgroupChanged = (int)InternalHowEnded.WorkgroupChanged,
		/// <summary>
		/// The interaction ended as a result of being handled by an IVR.
		/// </summary>
		IVR = (int)InternalHowEnded.IVR,
		/// <summary>
		/// The interaction ended as a result of being suspended.
		/// </summary>
		Suspend = (int)InternalHowEnded.Suspend,
		/// <summary>
		/// The interaction ended as a result of being delayed.
		/// </summary>
		Delay = (int)InternalHowEnded.Delay,
		/// <summary>
		/// The interaction ended as a result of answering a survey.
		/// </summary>
		Survey = (int)InternalHowEnded.Survey,
		/// <summary>
		/// The interaction ended as a result of being snoozed.
		/// </summary>
		Snoozed = (int)InternalHowEnded.Snoozed,
		/// <summary>
		/// The destination is temporarily busy.
		/// </summary>
		Dialing = (int)InternalHowEnded.Dialing
	}

	/// <summary>
	/// Defines the interaction type.
	/// </summary>
	public enum InteractionType
	{
		/// <summary>
		/// The interaction is unknown.
		/// </summary>
		Unknown = (int)InternalInteractionType.Unknown,
		/// <summary>
		/// The interaction is a call.
		/// </summary>
		Call = (int)InternalInteractionType.Call,
		/// <summary>
		/// The interaction is a chat.
		/// </summary>
		Chat = (int)InternalInteractionType.Chat,
		/// <summary>
		/// The interaction is an email.
		/// </summary>
		Email = (int)InternalInteractionType.Email,
		/// <summary>
		/// The interaction is a fax.
		/// </summary>
		Fax = (int)InternalInteractionType.Fax,
		/// <summary>
		/// The interaction is web collaboration.
		/// </summary>
		WebCollaboration = (int)InternalInteractionType.WebCollaboration,
		/// <summary>
		/// The interaction is an instant question.
		/// </summary>
		InstantQuestion = (int)InternalInteractionType.InstantQuestion,
		/// <summary>
		/// The interaction is a generic object.
		/// </summary>
		GenericObject = (int)InternalInteractionType.GenericObject,
		/// <summary>
		/// The interaction is a workflow item.
		/// </summary>
		WorkflowItem = (int)InternalInteractionType.WorkflowItem,
	}

	/// <summary>
	/// Defines the type of target.
	/// </summary>
	[Flags]
	public enum AppliesToTypes
	{
		/// <summary>
		/// The target can be any type of target.
		/// </summary>
		All = 15,
		/// <summary>
		/// The target is for an interaction.
		/// </summary>
		Interactions = 1,
		/// <summary>
		/// The target is for an individual.
		/// </summary>
		Individuals = 2,
		/// <summary>
		/// The target is for a location.
		/// </summary>
		Locations = 4,
		/// <summary>
		/// The target is for an organization.
		/// </summary>
		Organizations = 8,
	}

	/// <summary>
	/// Defines the privacy status of an interaction.
	/// </summary>
	public enum PrivateType
	{
		/// <summary>
		/// A public interaction.
		/// </summary>
		Public = (int)InternalPrivateType.Public,
		/// <summary>
		/// A private interaction.
		/// </summary>
		Private = (int)InternalPrivateType.Private,
		/// <summary>
		/// A public and private interaction.
		/// </summary>
		PublicAndPrivate = (int)InternalPrivateType.PublicAndPrivate,
	}

	/// <summary>
	/// Defines the role of the interaction.
	/// </summary>
	public enum RoleType
	{
		/// <summary>
		/// Unknown.
		/// </summary>
		Unknown = (int)InternalRoleType.Unknown,
		/// <summary>
		/// The role is the initiator of the interaction.
		/// </summary>
		Initiator = (int)InternalRoleType.Initiator,
		/// <summary>
		/// The role is the respondent.
		/// </summary>
		Respondent = (int)InternalRoleType.Respondent,
		/// <summary>
		/// The role is a participant.
		/// </summary>
		Participant = (int)InternalRoleType.Participant
	}

	/// <summary>
	/// Defines the type of segment.
	/// </summary>
	[Flags]
	public enum SegmentTypes
	{
		/// <summary>
		/// The segment is an alert.
		/// </summary>
		Alert = (int)InternalSegmentTypes.Alert,
		/// <summary>
		/// The segment is a system alert.
		/// </summary>
		System = (int)InternalSegmentTypes.System,
		/// <summary>
		/// The segment is sent to a workgroup.
		/// </summary>
		WorkgroupQueue = (int)InternalSegmentTypes.WorkgroupQueue,
		/// <summary>
		/// The segment is on hold.
		/// </summary>
		Hold = (int)InternalSegmentTypes.Hold,
		/// <summary>
		/// The segment is a messaging segment.
		/// </summary>
		Messaging = (int)InternalSegmentTypes.Messaging,
		/// <summary>
		/// The segment is an interaction.
		/// </summary>
		Interaction = (int)InternalSegmentTypes.Interaction,
		/// <summary>
		/// The segment is a conference.
		/// </summary>
		Conference = (int)InternalSegmentTypes.Conference,
		/// <summary>
		/// The segment is a consultation.
		/// </summary>
		ConsultCall = (int)InternalSegmentTypes.ConsultCall,
		/// <summary>
		/// The segment is a not-answered segment.
		/// </summary>
		NotAnswered = (int)InternalSegmentTypes.NotAnswered,
		/// <summary>
		/// The segment is a target securty change.
		/// </summary>
		SecurityChange = (int)InternalSegmentTypes.SecurityChange,
		/// <summary>
		/// The segment type can be any of the described segments.
		/// </summary>
		All = (int)InternalSegmentTypes.All
	}
}
