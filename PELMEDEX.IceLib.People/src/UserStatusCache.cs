using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Holds one user's status and merges new values into itself, reporting which fields changed.
    /// </summary>
    class UserStatusCache : IWatchedObjectHelper<UserStatus, UserStatusProperty>
    {
        /// <summary>
        /// Starts with empty strings and arrays rather than null, so the merge and the wrapper's
        /// read-only lists work before the first update. The two DateTime fields stay at MinValue,
        /// which UserStatus reads as no value.
        /// </summary>
        internal UserStatusCache()
        {
            this.UserId = string.Empty;
            this.StatusMessageDetails = PELMEDEX.IceLib.People.StatusMessageDetails.Empty;
            this.Notes = string.Empty;
            this.ForwardNumber = string.Empty;
            this.UntilDate = null;
            this.UntilTime = null;
            this.OnPhone = false;
            this.Stations = new string[0];
            this.ICServers = new string[0];
            this.PresenceServer = string.Empty;
            this.IsStale = false;
            this.IsInitialized = false;
            this.CSLoggedIn = false;
        }

        public void Trace()
        {
            // Builds the long verbose string only when tracing at that level is on.
            if ( TraceTopics.Session.should_trace(I3Trace.TraceLevel_VerboseNote) )
            {
                TraceTopics.People.verbose("Status of {} is\nstatus={}\nnotes={}\nforward-number={}\nuntil-date={}\nuntil-time={}\non-phone={}\non-phone-changed-time={}\nstatus-change-time={}\nstations={}\nservers={}\npresence-server={}\nstale={}\ninitialized={}\ncsloggedin={}\n", this.UserId, this.StatusMessageDetails.Id, this.Notes, this.ForwardNumber, this.UntilDate, this.UntilTime, this.OnPhone, this.OnPhoneChanged, this.StatusChanged, StreamHelpers.TraceArray("", this.Stations, ","), StreamHelpers.TraceArray("", this.ICServers, ","), this.PresenceServer, this.IsStale, this.IsInitialized, this.CSLoggedIn);
            }
        }

        /// <summary>
        /// Gets the user's id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Gets the user's status message.  NOTE:  This value may be null if
        /// the watch failed to return a valid status.  
        /// </summary>
        public StatusMessageDetails StatusMessageDetails { get; set; }

        /// <summary>
        /// Gets the notes for the status message
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// Gets the forwarding number if the status is forwarding 
        /// </summary>
        public string ForwardNumber { get; set; }

        /// <summary>
        /// Gets the until date that this user is in a particular status.  
        /// This may be null in special cases where there is not an until date
        /// set.
        /// </summary>
        public DateTime? UntilDate { get; set; }

        /// <summary>
        /// Gets the until time that this user is in the particular status.  This
        /// may be null in special cases where there is not an until time set.
        /// </summary>
        public DateTime? UntilTime { get; set; }

        /// <summary>
        /// Whether the user is on the phone or not
        /// </summary>
        public bool OnPhone { get; set; }

        /// <summary>
        /// Gets the time that the user was last on the phone.
        /// </summary>
        public DateTime OnPhoneChanged { get; set; }

        /// <summary>
        /// Gets the time the user's status last changed.
        /// </summary>
        public DateTime StatusChanged { get; set; }

        /// <summary>
        /// Gets the list of devices currently attached to this DN.  If the 
        /// the user has more than one DN, and the other DNs are not attached, 
        /// then these DNs do not appear in this list.
        /// </summary>
        public string[] Stations { get; set; }

        /// <summary>
        /// Gets the list of Interaction Center stations logged into this user
        /// at this time.  
        /// </summary>
        public string[] ICServers { get; set; }

        /// <summary>
        /// Gets the name of the server hosting the status
        /// </summary>
        public string PresenceServer { get; set; }

        /// <summary>
        /// Gets whether status update is stale or not.  If this is true, the 
        /// status update is likely a pending update that was not answered.
        /// </summary>
        public bool IsStale { get; set; }

        /// <summary>
        /// Retrieves whether the watch object has been initialized yet.
        /// </summary>
        public bool IsInitialized { get; set; }

        /// <summary>
        /// Has no own change property; a change is reported through Stations and ICServers because
        /// LoggedIn depends on all three.
        /// </summary>
        public bool CSLoggedIn { get; set; }

        /// <summary>
        /// Element-wise, ordinal and order-sensitive; two nulls are equal, null and empty are not.
        /// </summary>
        private static bool AreEqual(string[] s1, string[] s2)
        {
            if ( s1 == null && s2 == null )
            {
                return true;
            }

            if ( s1 == null || s2 == null )
            {
                return false;
            }

            if ( s1.Length != s2.Length )
            {
                return false;
            }

            for ( int i = 0; i < s1.Length; i++ )
            {
                if ( s1[i] != s2[i] )
                {
                    return false;
                }
            }

            return true;
        }

        #region IWatchedObjectHelper Members

        public UserStatus GetWrapperObject()
        {
            return new UserStatus(this);
        }

        /// <summary>
        /// Copies changed fields from the new cache into this one and returns the changed
        /// properties; returns null without merging when the user ids differ ignoring case.
        /// </summary>
        public List<UserStatusProperty> HelperMergeDiff(object newObject)
        {
            using ( TraceTopics.People.scope(I3Trace.TraceLevel_VerboseNote) ) {
                try
                {
                    UserStatusCache newCache = (UserStatusCache)newObject;

                    // A status for another user must never be merged into this cache.
                    if ( string.Compare(newCache.UserId, this.UserId, StringComparison.OrdinalIgnoreCase) != 0 )
                    {
                        TraceTopics.People.error("User names do not line up!  Expected '{}', but got '{}'.", this.UserId, newCache.UserId);
                        return null;
                    }

                    TraceTopics.People.note("User='{}'; New Status='{}'; Current Status='{}'", this.UserId, newCache.StatusMessageDetails.Id, this.StatusMessageDetails.Id);

                    List<UserStatusProperty> properties = new List<UserStatusProperty>(12);

                    // Captured before any field is copied, since CSLoggedIn itself is overwritten
                    // further down.
                    bool recalcLoggedIn = (this.CSLoggedIn != newCache.CSLoggedIn);

                    // Status ids are compared ignoring case, so an id that differs only in case is
                    // neither reported nor copied.
                    if ( string.Compare(this.StatusMessageDetails.Id, newCache.StatusMessageDetails.Id, StringComparison.OrdinalIgnoreCase) != 0 )
                    {
                        properties.Add(UserStatusProperty.StatusMessageDetails);
                        this.StatusMessageDetails = newCache.StatusMessageDetails;
                    }

                    if ( this.Notes != newCache.Notes )
                    {
                        properties.Add(UserStatusProperty.Notes);
                        this.Notes = newCache.Notes;
                    }

                    if ( this.ForwardNumber != newCache.ForwardNumber )
                    {
                        properties.Add(UserStatusProperty.ForwardNumber);
                        this.ForwardNumber = newCache.ForwardNumber;
                    }

                    if ( this.UntilDate != newCache.UntilDate )
                    {
                        properties.Add(UserStatusProperty.UntilDate);
                        this.UntilDate = newCache.UntilDate;
                    }

                    if ( this.UntilTime != newCache.UntilTime )
                    {
                        properties.Add(UserStatusProperty.UntilTime);
                        this.UntilTime = newCache.UntilTime;
                    }

                    if ( this.OnPhone != newCache.OnPhone )
                    {
                        properties.Add(UserStatusProperty.OnPhone);
                        this.OnPhone = newCache.OnPhone;
                    }

                    if ( this.OnPhoneChanged != newCache.OnPhoneChanged )
                    {
                        properties.Add(UserStatusProperty.OnPhoneChanged);
                        this.OnPhoneChanged = newCache.OnPhoneChanged;
                    }

                    if ( this.StatusChanged != newCache.StatusChanged )
                    {
                        properties.Add(UserStatusProperty.StatusChanged);
                        this.StatusChanged = newCache.StatusChanged;
                    }

                    // Reported even when unchanged when CSLoggedIn flipped, so listeners recompute
                    // LoggedIn.
                    if ( !AreEqual(this.Stations, newCache.Stations) || recalcLoggedIn )
                    {
                        properties.Add(UserStatusProperty.Stations);
                        this.Stations = newCache.Stations;
                    }

                    if ( !AreEqual(this.ICServers, newCache.ICServers) || recalcLoggedIn )
                    {
                        properties.Add(UserStatusProperty.ICServers);
                        this.ICServers = newCache.ICServers;
                    }

                    if ( this.PresenceServer != newCache.PresenceServer )
                    {
                        properties.Add(UserStatusProperty.PresenceServer);
                        this.PresenceServer = newCache.PresenceServer;
                    }

                    if ( this.IsStale != newCache.IsStale )
                    {
                        properties.Add(UserStatusProperty.IsStale);
                        this.IsStale = newCache.IsStale;
                    }

                    if ( recalcLoggedIn )
                    {
                        this.CSLoggedIn = newCache.CSLoggedIn;
                    }

                    // The first merge always reports IsInitialized, even when no other field
                    // changed, so watchers see the initial value.
                    if ( !this.IsInitialized )
                    {
                        properties.Add(UserStatusProperty.IsInitialized);
                        this.IsInitialized = true;
                    }

                    return properties;
                }
                catch ( Exception ex ) { TraceTopics.People.exception(ex); throw; }
            }
        }

        #endregion
    }
}
