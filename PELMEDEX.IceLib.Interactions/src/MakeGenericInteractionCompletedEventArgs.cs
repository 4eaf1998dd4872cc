using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Encapsulates additional information provided through a <see cref="InteractionsManager.StartInteraction(InteractionType,string)"/>
    /// event.
    /// </summary>
    public class MakeGenericInteractionCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Private Fields

        private readonly GenericInteraction _GenericInteraction;
        
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MakeGenericInteractionCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="genericInteraction">The <see cref="GenericInteraction"/> that the asynchronous operation created.</param>
        /// <param name="error">Any error that occurred during the asynchronous operation.</param>
        /// <param name="cancelled">A value indicating whether the asynchronous operation was canceled.</param>
        /// <param name="userState">The user-supplied state object passed to the MakeGenericInteractionAsync method.</param>
        public MakeGenericInteractionCompletedEventArgs(GenericInteraction genericInteraction, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // Only a successful completion must carry an interaction; error or cancel results may
            // hold null.
            if (!cancelled && error == null)
                PELMEDEX.Guard.ArgumentNotNull(genericInteraction, "genericInteraction");

            _GenericInteraction = genericInteraction;
        }

        /// <summary>
        /// Gets the <see cref="GenericInteraction"/> that the asynchronous operation created.
        /// </summary>
        public GenericInteraction GenericInteraction
        {
            get
            {
                // Reading the interaction after a failed or cancelled request rethrows the error
                // instead of returning null.
                RaiseExceptionIfNecessary();
                return _GenericInteraction;
            }
        }
    }
}
