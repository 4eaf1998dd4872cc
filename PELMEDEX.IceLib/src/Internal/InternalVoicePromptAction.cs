/*
 * Voice prompt action codes; each is a distinct power of two, so Record|Commit gives 3.
 */
namespace PELMEDEX.IceLib.Internal
{
	/// <summary>
	/// Internal use only.
	/// </summary>
	internal static class InternalVoicePromptAction
	{
		internal const int eVoicePromptActionRecord = 1;
		internal const int eVoicePromptActionCommit = 2;
		internal const int eVoicePromptActionPreview = 4;
		internal const int eVoicePromptActionClear = 8;
		internal const int eVoicePromptActionCancel = 16;
	}
}
