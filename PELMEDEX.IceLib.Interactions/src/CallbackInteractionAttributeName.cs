using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// Contains attribute names used with callback interactions.
	/// </summary>
	public abstract class CallbackInteractionAttributeName
		: InteractionAttributeName
	{
		/// <summary>
		/// The constructor is internal so that only this assembly can derive from the class.
		/// Through inheritance the callback names sit beside every name of
		/// InteractionAttributeName.
		/// </summary>
		internal CallbackInteractionAttributeName()
		{
		}

		/// <summary>
		/// The name of the attribute that contains a time string of UTC Time Format "yyyyMMddHHmmss" indicating when the
		/// recipient notification was sent to the user.
		/// </summary>
		public static readonly string CallbackCompletionDisplay = "Eic_CallbackCompletionDisplay";

		/// <summary>
		/// The name of the attribute that contains the phone number to call back.
		/// </summary>
		public static readonly string CallbackPhone = AttributeKey.CallbackPhone.Name;

		/// <summary>
		/// The name of the attribute that contains the message to be displayed to the user about this callback.
		/// </summary>
		public static readonly string CallbackMessage = AttributeKey.Subject.Name;

		/// <summary>
		/// The name of the attribute that contains the completion status of a remote participant in a conference related
		/// to a callback.  See <see cref="PELMEDEX.IceLib.Interactions.CallbackCompletion"/> for valid values.
		/// </summary>
		public static readonly string CallbackCompletion = AttributeKey.CallbackCompletion.Name;

		/// <summary>
		/// The name of the attribute that contains the callback associated call identifier for a callback related call.
		/// </summary>
		public static readonly string CallbackAssociatedCallId = AttributeKey.CallbackAssociatedCallId.Name;

		/// <summary>
		/// The name of the attribute that contains the current number of failed attempts to callback an individual parter in
		/// a callback conference. 
		/// </summary>
		public static readonly string CallbackRetryCount = "Eic_CallbackRetryCount";

		/// <summary>
		/// The name of the attribute that contains a string representation of an integer value indicating the number of additional
		///	attempts, if any, that can be made to callback a failed recipient.
		/// </summary>
		public static readonly string CallbackMaxRetry = "Eic_CallbackMaxRetryCount";

		/// <summary>
		/// The name of the attribute that contains the callback attribute that reflects the snoozed status of a callback interaction.
		/// </summary>
		public static readonly string CallbackSnoozed = "Eic_Snoozed";

		/// <summary>
		/// The name of the attribute that contains the "Eic_SnoozeStartTime" attribute value reflects the snoozed start time status of a callback interaction.
		/// </summary>
		public static readonly string CallbackSnoozeStartTime = "Eic_SnoozeStartTime";

		/// <summary>
		/// The name of the attribute that contains the "Eic_SnoozeEndTime" attribute value reflects the snoozed end time status of a callback interaction.
		/// </summary>
		public static readonly string CallbackSnoozeEndTime = "Eic_SnoozeEndTime";

		/// <summary>
		/// The name of the attribute that contains the "Eic_SnoozeActualWakeupTime" attribute value reflects the snoozed actual wakeup time status of a callback interaction.
		/// </summary>
		public static readonly string CallbackSnoozeActualWakeupTime = "Eic_SnoozeActualWakeupTime";
	}
}
