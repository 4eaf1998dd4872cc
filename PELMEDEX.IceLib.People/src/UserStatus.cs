using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// User status object
    /// </summary>
    public class UserStatus
    {
        /// <summary>
        /// Properties read through to the cache on every call, so a UserStatus always shows the
        /// latest merged values rather than a snapshot.
        /// </summary>
        private readonly UserStatusCache _UserStatusCache;
        private readonly string _UserId;

        /// <summary>
        /// The user id is copied once; the other values are read live from the cache.
        /// </summary>
        internal UserStatus(UserStatusCache statusCache)
        {
            this._UserId = statusCache.UserId;
            this._UserStatusCache = statusCache;
        }

        /// <summary>
        /// Gets the user's id
        /// </summary>
        public string UserId { get { return this._UserId; } }

        /// <summary>
        /// Gets the user's status message.  NOTE:  This value may be null if
        /// the watch failed to return a valid status.  
        /// </summary>
        public StatusMessageDetails StatusMessageDetails { get { return this._UserStatusCache.StatusMessageDetails; } }

        /// <summary>
        /// Gets the notes for the status message
        /// </summary>
        public string Notes { get { return this._UserStatusCache.Notes; } }

        /// <summary>
        /// Gets the forwarding number if the status is forwarding 
        /// </summary>
        public string ForwardNumber { get { return this._UserStatusCache.ForwardNumber; } }

        /// <summary>
        /// Gets the until date that this user is in a particular status.  
        /// This may be null in special cases where there is not an until date
        /// set.
        /// </summary>
        public DateTime? UntilDate { get { return this._UserStatusCache.UntilDate; } }

        /// <summary>
        /// Gets the until time that this user is in the particular status.  This
        /// may be null in special cases where there is not an until time set.
        /// </summary>
        public DateTime? UntilTime { get { return this._UserStatusCache.UntilTime; } }

        /// <summary>
        /// Whether the user is on the phone or not
        /// </summary>
        public bool OnPhone { get { return this._UserStatusCache.OnPhone; } }

        /// <summary>
        /// Gets the time that the user was last on the phone or null if no 
        /// time is present.  Use <see cref="OnPhoneChangedHasValue"/> to test
        /// for the latter condition.
        /// </summary>
        public DateTime OnPhoneChanged { get { return this._UserStatusCache.OnPhoneChanged; } }
        /// <summary>
        /// true indicates that the OnPhoneChanged time is set to some valid
        /// value
        /// </summary>
        public bool OnPhoneChangedHasValue { get { return !this._UserStatusCache.OnPhoneChanged.Equals(DateTime.MinValue); } }

        /// <summary>
        /// Gets the time the user's status last changed  Use 
        /// <see cref="StatusChangedHasValue"/> to determine if there is 
        /// any value present in this property.
        /// </summary>
        public DateTime StatusChanged { get { return this._UserStatusCache.StatusChanged; } }
        /// <summary>
        /// True indicates that the StatusChanged property has a value
        /// </summary>
        public bool StatusChangedHasValue { get { return !this._UserStatusCache.StatusChanged.Equals(DateTime.MinValue); } }

        /// <summary>
        /// Gets the list of devices currently attached to this DN.  If the 
        /// the user has more than one DN, and the other DNs are not attached, 
        /// then these DNs do not appear in this list.
        /// </summary>
        public ReadOnlyCollection<string> Stations { get { return Array.AsReadOnly(this._UserStatusCache.Stations); } }

        /// <summary>
        /// Gets the list of Interaction Center stations logged into this user
        /// at this time.  
        /// </summary>
        public ReadOnlyCollection<string> ICServers { get { return Array.AsReadOnly(this._UserStatusCache.ICServers); } }

        /// <summary>
        /// Gets whether status update is stale or not.  If this is true, the 
        /// status update is likely a pending update that was not answered.
        /// </summary>
        public bool IsStale { get { return this._UserStatusCache.IsStale; } }

        /// <summary>
        /// Gets the name of the server hosting the status
        /// </summary>
        public string PresenceServer { get { return this._UserStatusCache.PresenceServer; } }

        /// <summary>
        /// Gets a value indicating if the user is logged in or not.
        /// </summary>
        public bool LoggedIn
        {
            // Logged in if the CSLoggedIn flag is set or any station or server is listed; null and
            // empty lists both count as none.
            get
            {
                return (this._UserStatusCache.CSLoggedIn ||
                        (this._UserStatusCache.Stations != null &&
                         this._UserStatusCache.Stations.Length > 0) ||
                        (this._UserStatusCache.ICServers != null &&
                         this._UserStatusCache.ICServers.Length > 0));
            }
        }
        /// <summary>
        /// Retrieves whether the watch object has been initialized yet.
        /// </summary>
        public bool IsInitialized
        {
            get { return this._UserStatusCache.IsInitialized; }
        }
    }
}
