using System;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// Contains all eventArgs generated during Fax Events.
    /// </summary>
    public class FaxEventArgs : EventArgs
    {
        private readonly FaxMessage _Message;

        /// <summary>
        /// Constructs a FaxEventArgs with a fax message.
        /// An event generated during fax operations.  Contains a single
        /// FaxMessage.
        /// </summary>
        /// <param name="message">Fax_Message</param>
        public FaxEventArgs(FaxMessage message)
        {
            // A null message throws here, so Message is never null.
            Guard.ArgumentNotNull(message, "message");
            this._Message = message;
        }

        /// <summary>
        /// Gets a FaxMessage object for this event.
        /// </summary>
        public FaxMessage Message
        {
            get
            {
                return this._Message;
            }
        }
    }
}
