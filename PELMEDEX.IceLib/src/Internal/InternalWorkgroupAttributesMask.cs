/*
 * Bit masks that select workgroup attributes; each attribute owns one power-of-two bit, from 0x1
 * for EXTENSION up to 0x40000 for MAXIMUM_CHAT_RESPONSE_TIME, so a set of attributes is the
 * bitwise OR of their masks held in a long.
 */
namespace PELMEDEX.IceLib.Internal
{
	internal static class InternalWorkgroupAttributesMask
	{
		/// <summary>
		/// Zero selects no attributes.
		/// </summary>
		internal const long WORKGROUP_ATTRIBUTE_NONE = 0;

		internal const long WORKGROUP_ATTRIBUTE_EXTENSION = 0x00000001;
		internal const long WORKGROUP_ATTRIBUTE_HAS_QUEUE = 0x00000002;
		internal const long WORKGROUP_ATTRIBUTE_HAS_MAILBOX = 0x00000004;
		internal const long WORKGROUP_ATTRIBUTE_QUEUE_TYPE = 0x00000008;
		internal const long WORKGROUP_ATTRIBUTE_HAS_ACTIVATION = 0x00000010;
		internal const long WORKGROUP_ATTRIBUTE_IS_ACTIVE = 0x00000020;
		internal const long WORKGROUP_ATTRIBUTE_IS_WRAP_UP_ACTIVE = 0x00000040;
		internal const long WORKGROUP_ATTRIBUTE_SUPERVISORS = 0x00000080;
		internal const long WORKGROUP_ATTRIBUTE_MEMBERS = 0x00000100;
		internal const long WORKGROUP_ATTRIBUTE_ACTIVE_MEMBERS = 0x00000200;
		internal const long WORKGROUP_ATTRIBUTE_WRAP_UP_CLIENT_TIMEOUT = 0x00000400;
		internal const long WORKGROUP_ATTRIBUTE_WRAP_UP_CODES = 0x00000800;
		/// <summary>
		/// The four ringtone flags fill consecutive bits 0x1000 through 0x8000, so OR-ing all four
		/// gives 0xF000.
		/// </summary>
		internal const long WORKGROUP_ATTRIBUTE_RINGTONE_FOR_CALLS = 0x00001000;
		internal const long WORKGROUP_ATTRIBUTE_RINGTONE_FOR_EMAILS = 0x00002000;
		internal const long WORKGROUP_ATTRIBUTE_RINGTONE_FOR_CHATS = 0x00004000;
		internal const long WORKGROUP_ATTRIBUTE_RINGTONE_FOR_OTHER_INTERACTIONS = 0x00008000;
		internal const long WORKGROUP_ATTRIBUTE_CAN_RECEIVE_WORK_ITEMS = 0x00010000;
		internal const long WORKGROUP_ATTRIBUTE_ACD_ROUTING_OUTBOUND_MAILBOXES = 0x00020000;
		internal const long WORKGROUP_ATTRIBUTE_MAXIMUM_CHAT_RESPONSE_TIME = 0x00040000;

		/// <summary>
		/// Every bit but the sign bit is set, so this covers each defined attribute; for example
		/// ALL &amp; IS_ACTIVE yields 0x20.
		/// </summary>
		internal const long WORKGROUP_ATTRIBUTE_ALL = 0x7FFFFFFFFFFFFFFF;
	}
}
