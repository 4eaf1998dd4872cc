using System;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents an assistance pariticipant.
    /// </summary>
    public class AssistanceParticipant
    {
        /// <summary>
        /// The user Id never changes after construction, while the display name and action can be
        /// updated from within the library.
        /// </summary>
        readonly string _UserId;
        string _DisplayName;
        AssistanceParticipantAction _Action;

        /// <summary>
        /// Gets the participant user Id.
        /// </summary>
        public string UserId { get { return _UserId; } }

        /// <summary>
        /// Gets the participant user display name.
        /// </summary>
        public string DisplayName { get { return _DisplayName; } internal set { _DisplayName = value; } }

        /// <summary>
        /// Gets the participant current action.
        /// </summary>
        public AssistanceParticipantAction Action { get { return _Action; } internal set { _Action = value; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssistanceParticipant"/> class.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="displayName">Display name of the user.</param>
        /// <param name="action">The participant action.</param>
        public AssistanceParticipant(string userId, string displayName, AssistanceParticipantAction action)
        {
            // Empty strings and undefined enum values are rejected along with null.
            PELMEDEX.Guard.ArgumentNotNullOrEmptyString(userId, "userId");
            PELMEDEX.Guard.ArgumentNotNullOrEmptyString(displayName, "displayName");
            PELMEDEX.Guard.ArgumentIsValidEnumValue<AssistanceParticipantAction>(action, "action");

            _UserId = userId;
            _DisplayName = displayName;
            _Action = action;
        }

        /// <summary>
        /// Builds a separate participant with the same values, so changing the copy's name or
        /// action leaves this one as it was.
        /// </summary>
        internal AssistanceParticipant Copy()
        {
            return new AssistanceParticipant(_UserId, _DisplayName, _Action);
        }

        /// <summary>
        /// Returns a formatted string that describes the current <see cref="AssistanceParticipant"/> object.
        /// </summary>
        /// <returns>A string that describes the current <see cref="AssistanceParticipant"/> object.</returns>
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "UserId={0}, DisplayName={1}, AssistanceParticipantAction={2}", _UserId, _DisplayName, _Action.ToString());
        }
    }
}
