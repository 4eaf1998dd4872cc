/*
 * Copies a DetailedParameterValue's type, value, display string and description, then raises
 * Changed when the internal DisplayString setter stores text that differs from the old text,
 * ignoring case.
 */
using System;

namespace PELMEDEX.IceLib.Statistics
{
    internal class WatchedParameterValue : DetailedParameterValue
    {
        public event EventHandler Changed;

        internal WatchedParameterValue(DetailedParameterValue value)
            : base(value.Type, value.Value, value.DisplayString, value.Description)
        { }

        /// <summary>
        /// Gets or sets the display string.
        /// </summary>
        public new string DisplayString
        {
            get
            {
                return base.DisplayString;
            }

            internal set
            {
                string oldValue = base.DisplayString;
                base.DisplayString = value;
                // Case-only edits such as "abc" to "ABC" store the new text but raise no Changed.
                if (!string.Equals(oldValue, base.DisplayString, StringComparison.InvariantCultureIgnoreCase))
                {
                    RaiseChanged();
                }
            }
        }

        private void RaiseChanged()
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot invoke null.
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
