using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Encapsulates additional information provided through a <see cref="InteractionsManager.MakeChatCompleted"/>
    /// event.
    /// </summary>
    public class MakeChatCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Private Fields

        private readonly ChatInteraction _ChatInteraction;
       
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MakeChatCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="chatInteraction">The <see cref="ChatInteraction"/> that the asynchronous operation created.</param>
        /// <param name="error">Any error that occurred during the asynchronous operation.</param>
        /// <param name="cancelled">A value indicating whether the asynchronous operation was canceled.</param>
        /// <param name="userState">The user-supplied state object passed to the MakeChatAsync method.</param>
        public MakeChatCompletedEventArgs(ChatInteraction chatInteraction, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // Only a successful completion must carry a chat; error or cancel results may hold
            // null.
            if (!cancelled && error == null)
                PELMEDEX.Guard.ArgumentNotNull(chatInteraction, "chatInteraction");

            _ChatInteraction = chatInteraction;
        }

        /// <summary>
        /// Gets the <see cref="ChatInteraction"/> that the asynchronous operation created.
        /// </summary>
        public ChatInteraction ChatInteraction
        {
            get
            {
                // Reading the chat after a failed or cancelled request rethrows the error instead
                // of returning null.
                RaiseExceptionIfNecessary();
                return _ChatInteraction;
            }
        }
    }
}
