namespace PELMEDEX.IceLib.Internal 
{
	// These enums MUST be kept in parity with the defined "REF_CACHE_CONTAINER_" values in the
	// HttpClientService project!!
	internal enum ManagedWeakReferenceCacheContainer
	{
		/// <summary>
		/// The implicit values 0, 1 and 2 have to match the native REF_CACHE_CONTAINER_ values, so
		/// members go only at the end.
		/// </summary>
		Dictionary,
		SortedDictionary,
		SortedList
		//If you add to this list, add to the DECLARE_ENUM block in
		// ManagedWeakReferenceSortedReferenceTable.cpp.
	}
}
