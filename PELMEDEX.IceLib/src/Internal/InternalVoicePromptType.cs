/*
 * Voice prompt type codes, numbered 19 through 25 in sequence.
 */
namespace PELMEDEX.IceLib.Internal
{
	/// <summary>
	/// Internal use only.
	/// </summary>
	internal enum InternalVoicePromptType
	{
		eVoicePromptTypeOutOfOffice = 19,
		eVoicePromptTypeNoAnswer = 20,
		eVoicePromptTypeFollowMe = 21,
		eVoicePromptTypeName = 22,
		eVoicePromptTypeGreeting = 23,
		eVoicePromptTypeAvailableForward = 24,
		eVoicePromptTypeQuickHold = 25,
		/// <summary>
		/// All stands apart at 999, outside the 19–25 run.
		/// </summary>
		eVoicePromptTypeAll = 999
	}
}
