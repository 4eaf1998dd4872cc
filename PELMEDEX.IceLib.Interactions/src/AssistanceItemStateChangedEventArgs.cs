using System;
using System.Globalization;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Event arguments for Event_AssistanceItemStateChanged.
    /// </summary>
    public class AssistanceItemStateChangedEventArgs : EventArgs
    {
        #region Private Members
        /// <summary>
        /// Never null or empty once the constructor returns.
        /// </summary>
        private readonly string _AssistanceItemId;
        /// <summary>
        /// Only a value defined in AssistanceItemState is ever stored here.
        /// </summary>
        private readonly AssistanceItemState _AssistanceItemState;

        #endregion

        #region Properties
        /// <summary>
        /// Gets the id of the AssistanceItem that has changed.
        /// </summary>
        public string AssistanceItemId
        {
            get { return _AssistanceItemId; }
        }

        /// <summary>
        /// Gets the new state of the AssistanceItem.
        /// </summary>
        public AssistanceItemState AssistanceItemState
        {
            get { return _AssistanceItemState; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Rejects undefined enum values, so a server state number that maps outside the enum fails
        /// here and no event is raised.
        /// </summary>
        internal AssistanceItemStateChangedEventArgs(string assistanceItemId, AssistanceItemState assistanceItemState)
        {
            PELMEDEX.Guard.ArgumentNotNullOrEmptyString(assistanceItemId, "assistanceItemId");
            PELMEDEX.Guard.ArgumentIsValidEnumValue<AssistanceItemState>(assistanceItemState, "assistanceItemState");

            _AssistanceItemId = assistanceItemId;
            _AssistanceItemState = assistanceItemState;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Provides the String representation of the AssistanceItemStateChangedEventArgs.
        /// </summary>
        /// <returns> String representing the AssistanceItemStateChangedEventArgs object. </returns>
        public override string ToString()
        {
            // The state is written by its enum name through ToString.
            return String.Format(CultureInfo.InvariantCulture,
                                 "AssistanceItemId={0}, AssistanceItemState={1}",
                                 new[] { _AssistanceItemId, _AssistanceItemState.ToString() });
        }
        #endregion
    }
}
