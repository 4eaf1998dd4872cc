/*
 * Bit-flag constants that select user entry fields; each field owns one power-of-two bit, so
 * several fields combine by bitwise OR into one long mask.
 */
namespace PELMEDEX.IceLib.Internal
{
	/// <summary>
	/// Internal use only.
	/// </summary>
	internal static class InternalUserEntryField
	{
		internal const long USER_ENTRY_FIELD_NONE = 0;
		internal const long USER_ENTRY_FIELD__FIRST = 1;

		internal const long USER_ENTRY_FIELD_DISPLAY_NAME = USER_ENTRY_FIELD__FIRST;
		internal const long USER_ENTRY_FIELD_COMPANY = 0x0002;
		internal const long USER_ENTRY_FIELD_DEPT = 0x0004;
		internal const long USER_ENTRY_FIELD_EXT = 0x0008;
		internal const long USER_ENTRY_FIELD_HOME_SITE = 0x0010;
		internal const long USER_ENTRY_FIELD_USERID = 0x0020;
		internal const long USER_ENTRY_FIELD_DOMAIN_USER = 0x0040;
		internal const long USER_ENTRY_FIELD_DEFAULT_WORKSTATION = 0x0080;

		/// <summary>
		/// __FIRST (0x01) and __LAST (0x80) bracket the eight single-bit fields, whose combined
		/// mask is 0xFF.
		/// </summary>
		internal const long USER_ENTRY_FIELD__LAST = USER_ENTRY_FIELD_DEFAULT_WORKSTATION;
		/// <summary>
		/// Every bit but the sign bit is set, so this covers each defined field.
		/// </summary>
		internal const long USER_ENTRY_FIELD_ALL = 0x7FFFFFFFFFFFFFFF;
	}
}
