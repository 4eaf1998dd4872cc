using System;
using PELMEDEX.IceLib.Connection;
using Interactions = PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// Provides data for the Voicemail Changed event.
    /// </summary>
    public class VoicemailEventArgs : EventArgs 
    {
        #region Private Members

        private readonly VoicemailMessage _Message;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor that takes a voicemail message.
        /// </summary>
        /// <param name="message">A voicemail message.</param>
        public VoicemailEventArgs(VoicemailMessage message)
        {
            // A null message is rejected here, so Message never returns null to event handlers.
            Guard.ArgumentNotNull(message, "message");
         
            _Message = message;
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// The voicemail message.
        /// </summary>
        public VoicemailMessage Message
        {
            get { return _Message; }
        }
        #endregion
    }
}
