namespace PELMEDEX.IceLib.Internal
{
    internal static class InternalThinClientVersion
    {
        /// <summary>
        /// The versions must only ever increase, because they are compared as numbers. Current is
        /// the same as Clay, so comparing against Current also gates on Clay.
        /// </summary>
        public const int
	    eClientVersionFire						= 20302000,
	    eClientVersionRed						= 20400000,
	    eClientVersionVermillion				        = 20401000,		// added final (hash) argument to InteractionUpdateNotification callback and corresponding protocol payload
        eClientVersionRum                                                       = 30000000,
        eClientVersionClay                              			= 40000000, 		// Official build of "under development" branch
        eClientVersionCurrent					= 40000000;		// Set to whatever the current development version is, to avoid the every sprint version changes
    }
}
