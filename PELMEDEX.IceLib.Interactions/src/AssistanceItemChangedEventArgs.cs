using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Event arguments for Event_AssistanceItemChanged.
    /// </summary>
    public class AssistanceItemChangedEventArgs : EventArgs
    {
        #region Private Members
        /// <summary>
        /// The AssistanceItem given to the constructor, holding the updated values. It is never
        /// null.
        /// </summary>
        private readonly AssistanceItem _AssistanceItem;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the AssistanceItem with the updated properties.
        /// </summary>
        public AssistanceItem AssistanceItem
        {
            get { return _AssistanceItem; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Throws when assistanceItem is null, so ToString can call it without a null check.
        /// </summary>
        internal AssistanceItemChangedEventArgs(AssistanceItem assistanceItem)
        {
            PELMEDEX.Guard.ArgumentNotNull(assistanceItem, "assistanceItem");
            _AssistanceItem = assistanceItem;
        }
        #endregion
                
        #region Public Methods

        /// <summary>
        /// Provides the String representation of the AssistanceItemChangedEventArgs.
        /// </summary>
        /// <returns> String representing the AssistanceItemChangedEventArgs object. </returns>
        public override string ToString()
        {
            // The single-element string array binds to the params object[] overload, so it fills
            // {0}.
            return String.Format(CultureInfo.InvariantCulture,
                                 "AssistanceItem={0}",
                                 new [] { _AssistanceItem.ToString() });
        }        
        #endregion
    }
}
