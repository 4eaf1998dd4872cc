using System;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People.Internal.Messages;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Enum of types of voice prompts that can be managed.
	/// </summary>
	public enum VoicePromptType
	{
		/// <summary>The Out of Office greeting.</summary>
		OutOfOffice,
		/// <summary>The No Answer greeting.</summary>
		NoAnswer, 
		/// <summary>The Follow Me greeting.</summary>
		FollowMe,
		/// <summary>The Name greeting.</summary>
		Name,
		/// <summary>The General greeting 1</summary>
		Greeting,
		/// <summary>The Available Forward greeting. Only works for voice prompts that queue:</summary>
		AvailableForward,
		/// <summary>The Quick Hold greeting. Only works for voice prompts that queue.</summary>
		QuickHold,
		/// <summary>All of the above.</summary>
		All
	}
	
	/// <summary>
	/// Enum of actions that can be performed on voice prompts. 
	/// </summary>
	[Flags]
	public enum VoicePromptActionTypes
	{
		/// <summary>Record voice prompts</summary>
		Record = 1,
		/// <summary>Commit voice prompts</summary>
		Commit = 2,
		/// <summary>Preview voice prompts</summary>
		Preview = 4,
		/// <summary>Clear voice prompts</summary>
		Clear = 8,
		/// <summary>Cancel voice prompts</summary>
		Cancel = 16
	}
}

namespace PELMEDEX.IceLib.People.Internal.Messages
{
	/// <summary>
	/// Enum of types of voice prompts that can be managed.
	/// </summary>
	enum InternalMessageVoicePromptType
	{
		/// <summary>
		/// These wire values start at 19 and do not match the ordinals of the public
		/// VoicePromptType, which start at 0. A mapping is required rather than a direct cast.
		/// </summary>
		OutOfOffice = 19,
		NoAnswer = 20,
		FollowMe = 21,
		Name = 22,
		Greeting = 23,
		AvailableForward = 24,
		QuickHold = 25,
		
		// Internal use only
		All = 999
	}

	/// <summary>
	/// Enum of actions that can be performed on voice prompts. 
	/// </summary>	
	enum InternalMessageVoicePromptAction
	{
		/// <summary>
		/// The values equal the public VoicePromptActionTypes flags, 1 to 16. This enum lacks
		/// [Flags], but combined values still fit in the Int32 written by SendTo.
		/// </summary>
		Record = 1,
		Commit = 2,
		Preview = 4,
		Clear = 8,
		Cancel = 16
	}
}
