namespace PELMEDEX.IceLib.Internal 
{
	// These enums MUST be kept in parity with the defined "AWR_FAIL_" values in the
	// HttpClientService project!!
	internal enum ManagedWeakReferenceFailure
	{
		/// <summary>
		/// None is 0, meaning no failure. The order must match the native AWR_FAIL_ values and the
		/// resource text.
		/// </summary>
		None,
		KeyNotFound,
		WeakReferenceWasGarbageCollected,
		WeakReferenceWasNotOfTheExpectedType
		//If you add to this list, add to the FOREACH_FAILURE_TYPE block in
		// ManagedWeakReferenceSortedReferenceTable.h.
		//Also add the text for any new items to the ManagedWeakReferenceFailure.resx file. Translations will come in a later checkin.
	};
}
