using System;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// The event arguments for an <see cref="AssistanceList"/> event.
    /// </summary>
    public class AssistanceListEventArgs : EventArgs
    {
        readonly string _AssistanceItemId;

        /// <summary>
        /// Gets the assistance item Id.
        /// </summary>
        public string AssistanceItemId { get { return _AssistanceItemId; } }

        /// <summary>
        /// An empty or null Id is rejected, so every event carries an item Id.
        /// </summary>
        internal AssistanceListEventArgs(string assistanceItemId)
        {
            PELMEDEX.Guard.ArgumentNotNullOrEmptyString(assistanceItemId, "assistanceItemId");

            _AssistanceItemId = assistanceItemId;
        }

        /// <summary>
        /// Returns a formatted string that describes the current <see cref="AssistanceListEventArgs"/> object.
        /// </summary>
        /// <returns>A string that describes the current <see cref="AssistanceListEventArgs"/> object.</returns>
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "AssistanceItemId={0}", _AssistanceItemId);
        }
    }
}
