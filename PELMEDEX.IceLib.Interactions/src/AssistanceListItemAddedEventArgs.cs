using System;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// The event arguments for an <see cref="AssistanceList"/> event item added.
    /// </summary>
    public class AssistanceListItemAddedEventArgs : EventArgs
    {
        readonly AssistanceItem _AssistanceItem;

        /// <summary>
        /// Gets the assistance item.
        /// </summary>
        public AssistanceItem AssistanceItem { get { return _AssistanceItem; } }

        /// <summary>
        /// Rejects a null item, so handlers can always read AssistanceItem.
        /// </summary>
        internal AssistanceListItemAddedEventArgs(AssistanceItem assistanceItem)
        {
            PELMEDEX.Guard.ArgumentNotNull(assistanceItem, "assistanceItem");

            _AssistanceItem = assistanceItem;
        }

        /// <summary>
        /// Returns a formatted string that describes the current <see cref="AssistanceListItemAddedEventArgs"/> object.
        /// </summary>
        /// <returns>A string that describes the current <see cref="AssistanceListItemAddedEventArgs"/> object.</returns>
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "AssistanceItem={0}", _AssistanceItem);
        }
    }
}
