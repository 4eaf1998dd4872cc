using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Encapsulates additional information provided through a <see cref="CallbackInteraction.MakeCallbackInteractionCompleted"/>
    /// event.
    /// </summary>
    public class MakeCallbackInteractionCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Private Fields

        private CallbackInteraction _CallbackInteraction;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MakeCallbackInteractionCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="callbackInteraction">The <see cref="CallbackInteraction"/> that the asynchronous operation created.</param>
        /// <param name="error">Any error that occurred during the asynchronous operation.</param>
        /// <param name="cancelled">A value indicating whether the asynchronous operation was canceled.</param>
        /// <param name="userState">The user-supplied state object passed to the MakeCallbackInteractionAsync method.</param>
        public MakeCallbackInteractionCompletedEventArgs(CallbackInteraction callbackInteraction, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // A result is required only on success; after an error or a cancel a null interaction
            // is accepted.
            if (!cancelled && error == null)
                PELMEDEX.Guard.ArgumentNotNull(callbackInteraction, "callbackInteraction");

            _CallbackInteraction = callbackInteraction;
        }

        /// <summary>
        /// Gets the <see cref="CallbackInteraction"/> that the asynchronous operation created.
        /// </summary>
        public CallbackInteraction CallbackInteraction
        {
            get
            {
                // Throws the stored error, or an InvalidOperationException if cancelled, so the
                // result is only readable after a successful completion.
                RaiseExceptionIfNecessary();
                return _CallbackInteraction;
            }
        }
    }
}
