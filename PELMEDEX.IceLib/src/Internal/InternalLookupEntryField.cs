namespace PELMEDEX.IceLib.Internal 
{
    internal static class InternalLookupEntryField
    {
        /// <summary>
        /// Each field is a distinct bit in a long, so a request can be a mask of several fields.
        /// The gaps between the bits are unassigned. ALL sets every bit except the sign bit.
        /// </summary>
        public const long
    	LOOKUP_ENTRY_FIELD_NONE					= 0L,
    	LOOKUP_ENTRY_FIELD__FIRST				= 1L,	// This will be the same value as LOOKUP_ENTRY_FIELD_FIRST_NAME.

    // Single-valued fields. Those are the basic lookup entries that
    // the server knows about. All strings in those lookup entries
    // are UTF-8 encoded strings. Depending on the lookup data table
    // used to fulfil to the lookup request, the fields that reference
    // a non-existant column in the lookup table will all return back
    // as empty variant strings when requested.

    	LOOKUP_ENTRY_FIELD_FIRST_NAME				= 1L,	// string, for User, Station, AP, WG, DQ, and Home contact types
    	LOOKUP_ENTRY_FIELD_LAST_NAME				= 2L,	// string, for User, Station, AP, WG, DQ, and Home contact types
    	LOOKUP_ENTRY_FIELD_EXT					= 4L,	// number, for User (both recordable and non-recordable), Standalone Phone, and Station lookup entries
    	LOOKUP_ENTRY_FIELD_USERID				= 8L,	// number, for User lookup entries only
    	LOOKUP_ENTRY_FIELD_DEPARTMENT				= 16L,	// string, for User, Station, and WG lookup entries
    	LOOKUP_ENTRY_FIELD_BUS_EMAIL				= 4096L,
    	LOOKUP_ENTRY_FIELD_HOME_EMAIL				= 32768L,
    	LOOKUP_ENTRY_FIELD_BUS_PHONE				= 65536L,
    	LOOKUP_ENTRY_FIELD_BUS_PHONE2				= 131072L,
    	LOOKUP_ENTRY_FIELD_HOME_PHONE2				= 262144L,
    	LOOKUP_ENTRY_FIELD_MOBILE				= 524288L,
    	LOOKUP_ENTRY_FIELD_HOME_PHONE				= 2147483648L,
    // The following are not supported by most of the back end implementations of search, and are
    // therefore not supported yet.
    	LOOKUP_ENTRY_FIELD_DISPLAY_NAME				= 67108864L,	// not implemented in backend
    	LOOKUP_ENTRY_FIELD_STATUS_URI				= 137438953472L,	// not implemented in backend
    // The following are not single-valued fields, but the same sort of fields that don't need
    // to be backed-up by a field in the master lookup table.
    	LOOKUP_ENTRY_FIELD_CONTACT_TYPE				= 549755813888L,
    	LOOKUP_ENTRY_FIELD_MATCH_TYPE				= 1099511627776L,	// not implemented in backend
    	LOOKUP_ENTRY_FIELD_IS_ACTIVE				= 2199023255552L,	// not fully implemented in backend. works for user query.
    	LOOKUP_ENTRY_FIELD__LAST				= 2199023255552L,	// This will be the same as the last LOOKUP_ENTRY_FIELD value from the group above.
    	LOOKUP_ENTRY_FIELD_ALL					= 9223372036854775807;
    }
}
