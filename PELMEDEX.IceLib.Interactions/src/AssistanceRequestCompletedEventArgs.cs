using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Provides event data for an asynchronous assistance request operation.
    /// </summary>
    public class AssistanceRequestCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Set only when the request succeeded; otherwise it stays null.
        /// </summary>
        readonly AssistanceItem _AssistanceItem;

        /// <summary>
        /// Gets the <see cref="AssistanceItem"/> of the completed request.
        /// </summary>
        public AssistanceItem AssistanceItem
        {
            get
            {
                // Throws the stored error, or signals cancellation, before the item can be read.
                RaiseExceptionIfNecessary();
                return _AssistanceItem;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssistanceRequestCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="assistanceItem">The <see cref="AssistanceItem"/> that was successfully sent.</param>
        /// <param name="error">Any error that occurred.</param>
        /// <param name="cancelled">A value indicating if the user cancelled the operation.</param>
        /// <param name="userState">The operation's state.</param>
        public AssistanceRequestCompletedEventArgs(AssistanceItem assistanceItem,
            Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // A null item is allowed only when the operation failed or was cancelled.
            if (!cancelled && null == error)
            {
                PELMEDEX.Guard.ArgumentNotNull(assistanceItem, "assistanceItem");

                _AssistanceItem = assistanceItem;
            }
        }
    }
}
