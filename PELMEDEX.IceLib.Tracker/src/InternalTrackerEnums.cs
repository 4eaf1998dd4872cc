/*
 * Internal enumerations for tracker activity filter, admin level, direction, end reason, media
 * type, privacy, role and segment kinds. The public tracker enums take each member's value by
 * casting the matching internal member, so renumbering a member here also changes the public
 * value.
 */
namespace PELMEDEX.IceLib.Tracker
{
    using System;

	internal enum InternalActiveType
	{
		Inactive = 0,
		Active = 1,
		Both = 2,
	}

	internal enum InternalAdminType
	{
		NonTrackerAdmin = 0,
		TrackerAdmin = 1,
	}

	internal enum InternalDirectionType
	{
		Unknown = 0,
		Inbound = 1,
		Outbound = 2,
		Intercom = 3,
	}

	internal enum InternalHowEnded
	{
		NotEnded = 0,
		Disconnect = 1,
		LocalDisconnect = 2,
		RemoteDisconnect = 3,
		Transfer = 4,
		LocalTransfer = 5,
		RemoteTransfer = 6,
		Conference = 7,
		System = 8,
		Connect = 9,
		Messaging = 10,
		Alert = 11,
		Hold = 12,
		Retrieve = 13,
		Park = 14,
		ConsultTransfer = 15,
		Grabbed = 16,
		WorkgroupChanged = 17,
		IVR = 18,
		Suspend = 19,
		Delay = 20,
		Survey = 21,
		Snoozed = 22,
		Dialing = 23,
	}

	internal enum InternalInteractionType
	{
		Unknown = 0,
		Call = 1,
		Chat = 2,
		Email = 3,
		Fax = 4,
		WebCollaboration = 5,
		InstantQuestion = 6,
		GenericObject = 7,
		WorkflowItem = 8,
	}

	internal enum InternalPrivateType
	{
		Public = 0,
		Private = 1,
		PublicAndPrivate = 2,
	}

	internal enum InternalRoleType
	{
		Unknown = 0,
		Initiator = 1,
		Respondent = 2,
		Participant = 3,
	}

	[Flags]
	internal enum InternalSegmentTypes
	{
		Alert = 1,
		System = 2,
		WorkgroupQueue = 4,
		Hold = 8,
		Messaging = 16,
		Interaction = 32,
		Conference = 64,
		ConsultCall = 128,
		NotAnswered = 256,
		SecurityChange = 512,
		/// <summary>
		/// 1023 is 2^10 - 1, the bitwise OR of all ten single-bit members from Alert (1) to
		/// SecurityChange (512).
		/// </summary>
		All = 1023,
	}
}
