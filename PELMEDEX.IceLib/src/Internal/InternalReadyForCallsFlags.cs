namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// These are bit flags. A value of 0x03 would mean both conditions are set.
    /// </summary>
    internal static class InternalReadyForCallsFlags
    {
        public const int
	    ReadyForCallsNone					= 0x00,
	    ReadyForCallsAfterLogin				= 0x01,	// Set also when re-connected after network drop out while logged-in
	    ReadyForCallsAfterChangeStation			= 0x02;

    }
}
