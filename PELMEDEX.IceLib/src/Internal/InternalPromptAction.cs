/*
 * These are prompt action bit flags, powers of two up to 32, so several actions can be ORed
 * together; None is 0.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal static class InternalPromptAction
    {
        public const int 
	    ePromptActionNone					= 0,
	    ePromptActionRecord					= 1,
	    ePromptActionCommit					= 2,
	    ePromptActionPlay					= 4,
	    ePromptActionClear					= 8,
	    ePromptActionCancel					= 16,
	    ePromptActionPlayAnswer				= 32;
    }
}
