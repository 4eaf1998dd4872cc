/*
 * Delivers the InteractionDetails from an asynchronous lookup. The details are checked and kept
 * only when the call succeeded, and the getter rethrows any error or cancellation before returning
 * them.
 */
using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Tracker
{
    public class GetInteractionDetailsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly InteractionDetails _InteractionDetails;

        public GetInteractionDetailsCompletedEventArgs(InteractionDetails interactionDetails,
                                                       Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            if (!Cancelled && Error == null)
            {
                Guard.ArgumentNotNull(interactionDetails, "interactionDetails");
                // Assigned only inside the success branch. After an error or cancellation the
                // field stays null even if details were passed, unlike the Individual and Location
                // variants.
                _InteractionDetails = interactionDetails;
            }
        }

        public InteractionDetails InteractionDetails
        {
            get
            {
                RaiseExceptionIfNecessary();
                return _InteractionDetails;
            }
        }
    }
}
