/*
 * Holds fixed values for interaction attributes: three integer security levels, and string codes
 * for monitor and recorder flags, a yes value, interaction types, monitor types, states,
 * direction, call type and call party type. Most codes are single letters that repeat across
 * groups, such as "C" for both MonitorTypeCoach and StateConnected, so a value only means
 * something together with the attribute it belongs to.
 */
namespace PELMEDEX.IceLib.Interactions
{
	static class InteractionAttributeValue
	{
		/// <summary>
		/// These levels are int constants, so they compare by order: None 0 &lt; Trusted 80 &lt;
		/// Encrypted 100.
		/// </summary>
		public const int SecurityLevelNone = 0;
		public const int SecurityLevelTrusted = 80;
		public const int SecurityLevelEncrypted = 100;

		/// <summary>
		/// The string values are static readonly fields, not const, so they are read at run time
		/// and cannot serve as switch case labels or attribute arguments.
		/// </summary>
		public static readonly string MonitorCoached     = "coach";
		public static readonly string RecorderPaused     = "paused";
		public static readonly string RecorderIntercom   = "intercom";

		public static readonly string ValueYes = "Yes";

		/// <summary>
		/// Several type names contain spaces, such as "Email Interaction", so they must be compared
		/// as whole strings.
		/// </summary>
		public static readonly string InteractionTypeCall                = "Call";
		public static readonly string InteractionTypeCallback            = "Callback";
		public static readonly string InteractionTypeChat                = "Chat";
		public static readonly string InteractionTypeEmail               = "Email Interaction";
		public static readonly string InteractionTypeGeneric             = "EIC Generic Object";
		public static readonly string InteractionTypeMonitor             = "Monitor Object";
		public static readonly string InteractionTypeRecorder            = "Recorder Object";
		public static readonly string InteractionTypeWorkItem            = "Work Item";
		public static readonly string InteractionTypeSocialConversation  = "Social Conversation";
		public static readonly string InteractionTypeSocialDirectMessage = "Social Direct Message";

		public static readonly string MonitorTypeCoach         = "C";
		public static readonly string MonitorTypeMonitor       = "M";

		/// <summary>
		/// Some state letters are not initials: Proceeding is "R" and Suspended is "X", so take
		/// values from these fields rather than deriving them.
		/// </summary>
		public static readonly string StateAlerting            = "A";
		public static readonly string StateConnected           = "C";
		public static readonly string StateHeld                = "H";
		public static readonly string StateMessaging           = "M";
		public static readonly string StateOffering            = "O";
		public static readonly string StateParked              = "P";
		public static readonly string StateProceeding          = "R";
		public static readonly string StateSystem              = "S";
		public static readonly string StateInternalDisconnect  = "I";
		public static readonly string StateExternalDisconnect  = "E";
		public static readonly string StateSuspended           = "X";

		/// <summary>
		/// Direction reuses "I" and "O", which are also StateInternalDisconnect and StateOffering.
		/// </summary>
		public static readonly string DirectionIncoming        = "I";
		public static readonly string DirectionOutgoing        = "O";

		public static readonly string CallTypeExternal         = "E";
		public static readonly string CallTypeIntercom         = "I";
		public static readonly string CallTypeUnknown          = "";

		public static readonly string CallPartyTypeExternal    = "E";
		public static readonly string CallPartyTypeInternal    = "I";
		public static readonly string CallPartyTypeSystem      = "S";
	}
}
