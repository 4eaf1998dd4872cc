/*
 * Keeps a local cache of the session user's settings in step with the server and passes
 * server-side changes on to UserSettings watchers. Starting or widening a watch sends a get
 * request for the names, stores each returned name/values pair, and then, while watches exist,
 * sends one request to turn change notifications on. The _WatchingNotifications flag links that
 * request to StopWatchingImpl, which turns notifications off once WatchCount reaches zero.
 * Incoming change messages are cached and then forwarded to each UserSettings watcher with the
 * names it watches. SetAttribute only sends new values and leaves the cache unchanged.
 */
using System;
using System.Text;
using PELMEDEX.ThinBridge;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

using TT = PELMEDEX.IceLib.Internal.TraceTopics;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Cache for the session user's settings, filled from get-request responses and change
    /// notifications and read through the watched-attribute base class.
    /// </summary>
    class UserSettingsCache : PeopleWatchedAttributeCache
    {
        /// <summary>
        /// Message type sent by RequestUserSettingsWatch to turn change notifications on or off.
        /// </summary>
        private const long PresenceNotifyUserSettingsChange = 70L;
        /// <summary>
        /// Message type sent by QueryUserSettings; its response carries the current values.
        /// </summary>
        private const long PresenceGetUserSettings = 71L;
        /// <summary>
        /// Message type sent by SetAttribute to write new values.
        /// </summary>
        private const long PresenceSetUserSettings = 72L;

        internal UserSettingsCache(PeopleManager peopleManager)
            : base(peopleManager)
        {
        }

        /// <summary>
        /// Rejects a null or empty name list, then loads the current values; QueryUserSettings also
        /// turns on notifications if they are not on yet.
        /// </summary>
        protected override void StartWatchingImpl(string[] attributeNames)
        {
            using ( TT.People.scope() ) {
                TT.People.status("PeopleId={}", this.PeopleManager.PeopleId);

                Guard.ArgumentNotNull(attributeNames, "attributeNames");
                if ( attributeNames.Length == 0 )
                {
                    throw new ArgumentException(Localization.LoadString(this.PeopleManager.Session, "EMPTY_VALUE_ERROR"), "attributeNames");
                }

                try
                {
                    QueryUserSettings(attributeNames);
                }
                catch ( Exception ex ) { TT.People.exception(ex); throw; }
            }
        }

        /// <summary>
        /// Only newWatchedAttributes is queried; attributeNames is validated but not sent, so names
        /// already in the cache are not fetched again.
        /// </summary>
        protected override void ChangeWatchedAttributesImpl(string[] attributeNames, bool removeOnly, string[] newWatchedAttributes)
        {
            using ( TT.People.scope() ) {
                TT.People.status("PeopleId={}", this.PeopleManager.PeopleId);

                try
                {
                    Guard.ArgumentNotNull(attributeNames, "attributeNames");
                    if ( attributeNames.Length == 0 )
                    {
                        throw new ArgumentException(Localization.LoadString(this.PeopleManager.Session, "EMPTY_VALUE_ERROR"), "attributeNames");
                    }

                    // A removal needs no server round trip, so while disconnected it ends here and
                    // nothing is sent.
                    if ( removeOnly && this.PeopleManager.Session.ConnectionState != Connection.ConnectionState.Up )
                    {
                        TT.People.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                        return;
                    }

                    // When the change adds no names (for example a pure removal while connected),
                    // no request is sent.
                    if ( newWatchedAttributes.Length > 0 )
                    {
                        QueryUserSettings(newWatchedAttributes);
                    }
                }
                catch ( Exception ex ) { TT.People.exception(ex); throw; }
            }
        }

        /// <summary>
        /// True only after RequestUserSettingsWatch(true) succeeded; cleared by StopWatchingImpl.
        /// </summary>
        private bool _WatchingNotifications = false;
        protected override void StopWatchingImpl()
        {
            using ( TT.People.scope() ) {
                // The flag is copied and cleared before the connection check, so it is reset even
                // when disconnected. After a reconnect, the next query with watches present asks
                // for notifications again.
                bool watchingNotifications = _WatchingNotifications;
                _WatchingNotifications = false;

                if ( this.PeopleManager.Session.ConnectionState != Connection.ConnectionState.Up )
                {
                    TT.People.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                    return;
                }

                try
                {
                    TT.People.status("PeopleId={}", this.PeopleManager.PeopleId);

                    // Notifications stay on while any watch remains. The flag was still cleared
                    // above, so a later query while watches remain sends the enable request again.
                    if ( WatchCount == 0 )
                    {
                        if ( watchingNotifications == true )
                        {
                            TT.People.note("Turning off notifications");
                            // A failed disable is only traced: RequestUserSettingsWatch catches
                            // its own exceptions and returns false.
                            if ( RequestUserSettingsWatch(false) == false )
                            {
                                TT.People.note("RequestUserSettingsWatch returned false");
                            }
                        }
                    }
                }
                catch ( Exception ex ) { TT.People.exception(ex); throw; }
            }
        }

        /// <summary>
        /// Sends the given values without updating the cache, and does not read the response. Names
        /// and values are paired by index. For example, names {"a","b"} with values {{"x"}, null}
        /// give the payload 2, "a", {"x"}, "b", 0.
        /// </summary>
        public void 
        SetAttribute(string[] attributeNames,
                     string[][] attributeValues)
        {
            using ( TT.People.scope() ) {
                try
                {
                    TT.People.status("PeopleId={}", this.PeopleManager.PeopleId);

                    Guard.ArgumentNotNull(attributeNames, "attributeNames");
                    if ( attributeNames.Length == 0 )
                    {
                        throw new ArgumentException(Localization.LoadString(this.PeopleManager.Session, "EMPTY_VALUE_ERROR"), "attributeNames");
                    }

                    Guard.ArgumentNotNull(attributeValues, "attributeValues");
                    if ( attributeValues.Length == 0 )
                    {
                        throw new ArgumentException(Localization.LoadString(this.PeopleManager.Session, "EMPTY_VALUE_ERROR"), "attributeValues");
                    }

                    this.PeopleManager.Session.CheckSession();

                    TT.People.note("Names: ", string.Join(",", attributeNames));

                    Message message = this.PeopleManager.Session.CreateMessage(PresenceSetUserSettings);
                    message.Payload.Writer.Write(attributeNames.Length);
                    // The count written above comes from attributeNames, while this loop runs over
                    // attributeValues; each index reads both arrays.
                    for ( int i = 0; i < attributeValues.Length; i++ )
                    {
                        message.Payload.Writer.Write(attributeNames[i]);
                        string[] setValues = attributeValues[i];
                        if ( setValues == null )
                        {
                            // A null value list is sent as a zero in place of the list.
                            message.Payload.Writer.Write(0);
                        }
                        else
                        {
                            message.Payload.Writer.Write(setValues);
                        }
                    }

                    this.PeopleManager.Session.SendMessageAndThrowIfError(message);
                }
                catch ( Exception ex ) { TT.People.exception(ex); throw; }
            }
        }

        private void QueryUserSettings(string[] attributeNames)
        {
            using ( TT.People.scope() ) {
                try
                {
                    TT.People.status("PeopleId={}", this.PeopleManager.PeopleId);

                    Guard.ArgumentNotNull(attributeNames, "attributeNames");
                    if ( attributeNames.Length == 0 )
                    {
                        throw new ArgumentException(Localization.LoadString(this.PeopleManager.Session, "EMPTY_VALUE_ERROR"), "attributeNames");
                    }

                    // Checks the session before any message is built.
                    this.PeopleManager.Session.CheckSession();

                    TT.People.note("Attributes: ", string.Join(",", attributeNames));

                    Message message = this.PeopleManager.Session.CreateMessage(PresenceGetUserSettings);
                    message.Payload.Writer.Write(attributeNames);

                    Message response = this.PeopleManager.Session.SendMessageAndThrowIfError(message);
                    NotifierReader reader = response.Payload.Reader;
                    // The loop runs over the pairs the server returns, which need not match the
                    // requested names one for one. Each returned pair is written to the cache.
                    uint returnedAttributeCount = reader.ReadUInt32();
                    for ( int i = 0; i < returnedAttributeCount; i++ )
                    {
                        string attributeName = reader.ReadString();
                        string[] attributeValues = reader.ReadStrings();
                        SetAttributeInCache(attributeName, attributeValues);
                        TT.People.note("Name={} : Values[{}]: {}", attributeName, attributeValues.Length, string.Join(",", attributeValues));
                    }

                    // Notifications are requested only after the cache has been filled, and only
                    // while watches exist. If the request fails, the flag stays false, so the next
                    // query tries again.
                    if ( WatchCount > 0 && _WatchingNotifications == false )
                    {
                        TT.People.note("Requesting notifications");
                        if ( RequestUserSettingsWatch(true) == true )
                        {
                            _WatchingNotifications = true;
                        }
                    }
                }
                catch ( Exception ex ) { TT.People.exception(ex); throw; }
            }
        }

        /// <summary>
        /// Returns true when the server accepts the request. Any exception is traced and turned
        /// into false, so callers never see it thrown.
        /// </summary>
        private bool RequestUserSettingsWatch(bool enableWatch)
        {
            using ( TT.People.scope() ) {
                try
                {
                    TT.People.status("PeopleId={}", this.PeopleManager.PeopleId);

                    bool includeAttributes = false;
                    Message notifierMessage = this.PeopleManager.Session.CreateMessage(PresenceNotifyUserSettingsChange);
                    // The payload is two booleans: the on/off flag, then includeAttributes, which
                    // is always false here.
                    notifierMessage.Payload.Writer.Write(enableWatch).Write(includeAttributes);
                    this.PeopleManager.Session.SendMessageAndThrowIfError(notifierMessage);
                    TT.People.status("Success: enableWatch={}", enableWatch);
                    return true;
                }
                catch ( Exception ex ) { TT.People.exception(ex); }

                return false;
            }
        }

        internal void HandleUserSettingsChangedMessage(Message message)
        {
            using ( TT.People.scope() ) {
                try
                {
                    // With no watchers, the notification is dropped and the cache is not updated.
                    if ( WatchCount == 0 )
                    {
                        TT.People.note("No watchers for user settings, ignoring...");
                        return;
                    }

                    TT.People.status("PeopleId={}", this.PeopleManager.PeopleId);

                    NotifierReader dataReader = message.Payload.Reader;

                    string[] names = null;
                    string[][] values = null;
                    // The payload is an Int32 count followed by that many name/values pairs, read
                    // in that order.
                    int count = dataReader.ReadInt32();
                    if ( count > 0 )
                    {
                        names = new string[count];
                        values = new string[count][];
                        for ( int i = 0; i < count; i++ )
                        {
                            names[i] = dataReader.ReadString();
                            values[i] = dataReader.ReadStrings();
                            // Each pair is cached before any watcher is told, so watchers that
                            // read the cache see the new values.
                            SetAttributeInCache(names[i], values[i]);
                        }
                        // The trace string is built only when note-level tracing is on, which
                        // avoids formatting large value lists.
                        if ( TT.People.should_trace(I3Trace.TraceLevel_Note) )
                        {
                            TT.People.note("Name-Values[{}]: {}", count, TraceNameValuePairs(names, values));
                        }

                        // notify all UserSettings watchers of changes
                        var watcherAttributesPairs = GetWatcherAttributes(names);
                        // Each watcher is paired with the changed names it watches. Entries that
                        // are not UserSettings are skipped.
                        foreach ( var pair in watcherAttributesPairs )
                        {
                            UserSettings userSettings = pair.Key as UserSettings;
                            if ( userSettings != null )
                            {
                                string[] changedNames = pair.Value;
                                userSettings.OnAttributeValuesChanged(changedNames);
                            }
                        }
                    }
                    else
                    {
                        // A count of zero or less is only warned about; no watcher is notified.
                        TT.People.warning("No attributes in notification");
                    }
                }
                catch ( Exception ex ) {  TT.People.exception(ex); throw; }
            }
        }

        /// <summary>
        /// Formats name/values pairs for tracing, one per line, showing at most 100 values per
        /// name. The loop stops at the shorter of the two arrays.
        /// </summary>
        private static string TraceNameValuePairs(string[] names, string[][] values)
        {
            if ( names == null )
                return "null names";
            if ( values == null )
                return "null values";

            StringBuilder output = new StringBuilder();

            // trace each namevalue pair
            for ( int i = 0; i < names.Length && i < values.Length; i++ )
            {
                const int maxLength = 100;
                // For example, 150 values give 100 joined values plus the truncation marker, while
                // 3 values give all 3 and no marker.
                int lengthToTrace = values[i].Length < maxLength ? values[i].Length : maxLength;
                output.AppendFormat("{0}{1}[{2}]: {3}", Environment.NewLine, names[i], values[i].Length, string.Join(",", values[i], 0, lengthToTrace));
                if ( values[i].Length > maxLength )
                    output.Append(", ... <truncated@100>");
            }
            return output.ToString();
        }
    }
}
