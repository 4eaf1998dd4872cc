using System;
using System.Globalization;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Event arguments for the Event_AssistanceItemMessageAdded event.
    /// </summary>
    public class AssistanceItemMessageAddedEventArgs : EventArgs
    {
        #region Private Members
        /// <summary>
        /// Set once by the constructor; never null or empty.
        /// </summary>
        private string _AssistanceItemId;
        /// <summary>
        /// Set once by the constructor; never null.
        /// </summary>
        private AssistanceMessage _Message; 
        #endregion

        #region Properties
        /// <summary>
        /// Gets the id of the AssistanceItem with a new message.
        /// </summary>
        public string AssistanceItemId
        {
            get { return _AssistanceItemId; }
        }

        /// <summary>
        /// Gets AssistanceMessage that is being added to the AssistanceItem.
        /// </summary>
        public AssistanceMessage Message
        {
            get { return _Message; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Throws on a null or empty id or a null message, so ToString can use both without null
        /// checks.
        /// </summary>
        internal AssistanceItemMessageAddedEventArgs(string assistanceItemId, AssistanceMessage assistanceMessage)
        {
            // Validate arguments.
            PELMEDEX.Guard.ArgumentNotNullOrEmptyString(assistanceItemId, "assistanceItemId");
            PELMEDEX.Guard.ArgumentNotNull(assistanceMessage, "assistanceMessage");

            // Set initial values.
            _AssistanceItemId = assistanceItemId;
            _Message = assistanceMessage;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Provides the String representation of the AssistanceItemMessageAddedEventArgs.
        /// </summary>
        /// <returns> String representing the AssistanceItemMessageAddedEventArgs. </returns>
        public override string ToString()
        {
            // The string array fills the params object[] argument, giving one argument per
            // placeholder.
            return String.Format(CultureInfo.InvariantCulture,
                                 "AssistanceItemId={0}, Message={1}",
                                 new[] { _AssistanceItemId, _Message.ToString() });
        }
        #endregion
    }
}
