using System;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Encapsulates additional information provided through a <see cref="InteractionsManager.NotificationsSuspended"/>
    /// event.
    /// </summary>
    public class NotificationsSuspendedEventArgs : EventArgs
      {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationsSuspendedEventArgs"/> class.
        /// </summary>
        /// <param name="isSuspended">A value indicating whether notifications are suspended.</param>
        /// <param name="additionalInformation">Additional information about the suspension.</param>
        public NotificationsSuspendedEventArgs(bool isSuspended, String additionalInformation)
        {
            IsSuspended = isSuspended;
            // May be null when no reason is given.
            AdditionalInformation = additionalInformation;
        }

        /// <summary>
        /// Gets a value indicating whether notifications are suspended.
        /// </summary>
        public bool IsSuspended { get; private set; }

        /// <summary>
        /// Gets additional information regarding reason behind the suspension if any.
        /// </summary>
        public String AdditionalInformation { get; private set; }
    }
}
