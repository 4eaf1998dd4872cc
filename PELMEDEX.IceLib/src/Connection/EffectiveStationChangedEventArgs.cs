/*
 * Event data that pairs a required, non-empty user id with that user's effective station, which
 * may be null or empty.
 */
namespace PELMEDEX.IceLib.Connection
{
    using System;

    /// <summary>
    /// Data about the effective station changed event.
    /// </summary>
    public class EffectiveStationChangedEventArgs : EventArgs
    {
        public string UserId { get; private set; }

        public string EffectiveStation { get; private set; }

        /// <summary>
        /// Only userId is validated; effectiveStation is stored exactly as given.
        /// </summary>
        public EffectiveStationChangedEventArgs(string userId, string effectiveStation)
        {
            Guard.ArgumentNotNullOrEmptyString(userId, "userId");

            UserId = userId;
            EffectiveStation = effectiveStation;
        }
    }
}
