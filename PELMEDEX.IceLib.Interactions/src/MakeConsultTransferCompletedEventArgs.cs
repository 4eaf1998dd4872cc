using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Encapsulates additional information provided through a <see cref="Interaction.MakeConsultTransferCompleted"/>
    /// event.
    /// </summary>
    public class MakeConsultTransferCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Private Fields

        private readonly ConsultTransfer _ConsultTransfer;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the <see cref="Interaction"/> that the asynchronous operation created.
        /// </summary>
        public ConsultTransfer ConsultTransfer
        {
            get
            {
                // Reading the transfer after a failed or cancelled request rethrows the error
                // instead of returning null.
                RaiseExceptionIfNecessary();
                return _ConsultTransfer;
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MakeConsultTransferCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="consultTransfer">The <see cref="Interaction"/> that the asynchronous operation created.</param>
        /// <param name="error">Any error that occurred during the asynchronous operation.</param>
        /// <param name="cancelled">A value indicating whether the asynchronous operation was canceled.</param>
        /// <param name="userState">The user-supplied state object passed to the MakeConsultTransferAsync method.</param>
        public MakeConsultTransferCompletedEventArgs(ConsultTransfer consultTransfer, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // Only a successful completion must carry a transfer; error or cancel results may hold
            // null.
            if (!cancelled && error == null)
                PELMEDEX.Guard.ArgumentNotNull(consultTransfer, "consultTransfer");

            _ConsultTransfer = consultTransfer;
        }
    }
}
