using System;
using System.ComponentModel;


namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Information for the <see cref="InteractionsManager.InvitePartyCompleted"/> event.
    /// </summary>
    public class InvitePartyCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Private Members
        /// <summary>
        /// Set only by the constructor; it may be null when the operation failed or was cancelled.
        /// </summary>
        private readonly Interaction _Interaction;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the interaction that was joined.
        /// </summary>
        /// <exception cref="Exception">Throws any exception that occurred during the asynchronous operation, or 
        /// if the task was cancelled.</exception>
        public Interaction Interaction { get { RaiseExceptionIfNecessary(); return _Interaction; } }

        #endregion    

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="interaction">The interaction.</param>
        /// <param name="error">The Base error.</param>
        /// <param name="cancelled">The value to indicate whether the cancelled happened.</param>
        /// <param name="userState">The user state.</param>
        public InvitePartyCompletedEventArgs(Interaction interaction, Exception error, Boolean cancelled, Object userState)
            : base(error, cancelled, userState)
        {
            // The interaction must be present only when the operation succeeded; on error or
            // cancellation a null interaction is accepted.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(interaction, "interaction");
            }

            _Interaction = interaction;
        }


        #endregion
    }
}
