using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using System.ComponentModel;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Internal;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Interactions;
using System.Xml.Serialization;
using PELMEDEX.IceLib.Connection.Internal;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Keeps user directory entries keyed by user id and holds one server-side watch covering every
    /// name watched by any list. Changes pushed by the server are applied here and then passed on
    /// to each UserEntryList for the names that list watches.
    /// </summary>
    internal class UserEntryListCache : PeopleWatchedObjectsCache<UserEntry, UserEntryCache, UserEntryProperty>
    {
        #region Cache methods & variables

        /// <summary>
        /// The second base argument is passed as false for this cache.
        /// </summary>
        internal UserEntryListCache(PeopleManager peopleManager)
            : base(peopleManager, false)
        {
        }

        /// <summary>
        /// Called when watches start.
        /// </summary>
        /// <param name="objectNames"></param>
        protected override Action StartWatchingImpl(string[] objectNames)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("PeopleId={}\nobjectNames: {}",
                        PeopleManager.PeopleId, string.Join(",", objectNames));

                    QueryUserEntry(objectNames);
                    RequestUserEntryWatch(objectNames, null);

                    return null;

                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Adjusts the single server-side watch when the set of watched names changes. Names newly
        /// present in the set are queried first, so their values are in the cache before the watch
        /// update is sent.
        /// </summary>
        protected override Action ChangeWatchingImpl(string[] newWatchedObjects, string[] oldWatchedObjects)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("PeopleId={}\nnewWatchedObjects: {}oldWatchedObjectsts: {}",
                        PeopleManager.PeopleId, string.Join(",", newWatchedObjects ?? new string[0]), string.Join(",", oldWatchedObjects));

                    //check if we are adding any new user UserEntry
                    if (newWatchedObjects != null)
                        QueryUserEntry(newWatchedObjects);

                    //stop watching if this is the last watch and the session is down
                    if (newWatchedObjects == null || newWatchedObjects.Length == 0)
                    {
                        if (PeopleManager.Session.ConnectionState != ConnectionState.Up)
                        {
                            TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                            return null;
                        }
                    }

                    //ok to do balk out even if the session is down
                    //there is only one watch on the server
                    RequestUserEntryWatch(newWatchedObjects, oldWatchedObjects);

                    return null;

                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Called when watches stop.
        /// </summary>
        protected override Action StopWatchingImpl()
        {
            using (TraceTopics.People.scope())
            {
                if (PeopleManager.Session.ConnectionState != ConnectionState.Up)
                {
                    TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                    return null;
                }

                try
                {
                    TraceTopics.People.status("PeopleId={}", PeopleManager.PeopleId);

                    // A null add list is written as a zero flag, which asks the server to watch
                    // nothing.
                    RequestUserEntryWatch(null, null);

                    return null;

                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Called when objects have been updated.
        /// </summary>
        /// <param name="watcher"></param>
        /// <param name="objectNames"></param>
        protected override void NotifyObjectsUpdatedImpl(object watcher, List<string> objectNames)
        {
        }

        #endregion

        /// <summary>
        /// Fetches the requested entries in one round trip and loads each returned entry into the
        /// cache under its user id. The response holds an unsigned entry count followed by that
        /// many entries in the layout read by ReadUserEntryEntry.
        /// </summary>
        private void QueryUserEntry(string[] objectNames)
        {
            using (TraceTopics.People.scope())
            {
                var objects = new List<UserEntryCache>();

                try
                {
                    TraceTopics.People.status("PeopleId={}", PeopleManager.PeopleId);
                    // Fails before building the request when the session is unusable, so no
                    // partial cache change is possible from a dead session.
                    PeopleManager.Session.CheckSession();

                    var requestMessage = PeopleManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetUserEntries);
                    requestMessage.Payload.Writer.Write(objectNames);
                    Message responseMessage = PeopleManager.Session.SendMessageAndThrowIfError(requestMessage);
                    NotifierReader reader = responseMessage.Payload.Reader;

                    // The count is unsigned while the loop index is an int, so the comparison is
                    // done as unsigned; counts up to the int range behave as expected.
                    uint count = reader.ReadUInt32();
                    for (int i = 0; i < count; i++)
                    {
                        var entry = ReadUserEntryEntry(PeopleManager.Session, reader);
                        if (entry != null)
                        {
                            AddObjectToCache(entry.UserId, entry);
                            objects.Add(entry);
                        }

                        TraceTopics.People.note("Got User Entry {}", entry == null ? "null" : entry.UserId);
                    }

                }
                catch (Exception e)
                {
                    //since the message is one full call, we have to undue the add from cache
                    foreach (var obj in objects)
                        RemoveObjectFromCache(obj.UserId);

                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads one user entry from the reader's current position and leaves the reader just past
        /// it. The layout is the user id, a signed pair count, that many tag/value pairs, then a
        /// signed byte count and that many bytes. It never returns null; callers still check for
        /// null.
        /// </summary>
        internal static UserEntryCache ReadUserEntryEntry(Session session, NotifierReader reader)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    var userEntry = new UserEntryCache();

                    //username does not count
                    userEntry.UserId = reader.ReadString();

                    // A count of zero or less means the server sent no property pairs, so the
                    // entry is marked deleted rather than treated as an entry with all fields
                    // empty; the user id is still read first in both cases.
                    int bits = reader.ReadInt32();

                    if (bits > 0)
                    {
                        for (int j = 0; j < bits; j++)
                        {
                            // Each pair is a 64-bit tag followed by its string value, and both
                            // must be read even when the tag is not recognised so the reader stays
                            // aligned with the next pair. Tags with no case here are consumed and
                            // dropped.
                            long tag = reader.ReadInt64();
                            string value = reader.ReadString();

                            switch (tag)
                            {
                                // The tags are single-bit values: 1, 2, 4, 8, 16 and 128 each
                                // select one field. A tag that combines bits, such as 3, matches
                                // no case and its value is ignored.
                                case 1L:
                                    userEntry.DisplayName = value;
                                    break;
                                case 2L:
                                    userEntry.Company = value;
                                    break;
                                case 4L:
                                    userEntry.Department = value;
                                    break;
                                case 8L:
                                    userEntry.Extension = value;
                                    break;
                                case 16L:
                                    userEntry.HomeSite = value;
                                    break;
                                case 128L:
                                    userEntry.DefaultWorkstation = value;
                                    break;
                            }
                        }
                    }
                    else
                        userEntry.IsDeleted = true;

                    // skip unhandled bytes
                    int unhandled = reader.ReadInt32();
                    // After the tagged pairs, the entry ends with a length-prefixed run of bytes.
                    // Those bytes are read one by one and discarded so that the next entry in the
                    // same message starts at the right position; stopping early would make every
                    // following entry read from the wrong offset.
                    for (int i = 0; i < unhandled; i++)
                        reader.ReadByte();

                    return userEntry;
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends the watch request. The payload is an int flag, 0 when nothing is to be watched,
        /// otherwise 1 followed by the name count and each name in order.
        /// </summary>
        private void RequestUserEntryWatch(string[] addItems, string[] removeItems)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("PeopleId={}", PeopleManager.PeopleId);

                    Message requestMessage = PeopleManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_WatchUserEntries);

                    NotifierWriter writer = requestMessage.Payload.Writer;
                    if (addItems == null)
                        writer.Write(0); //add nothing
                    else
                    {
                        writer.Write(1); //add something
                        writer.Write(addItems.Length);
                        foreach (string objectName in addItems)
                            writer.Write(objectName);
                    }
                    PeopleManager.Session.SendMessageAndThrowIfError(requestMessage);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Applies a server push of changed or deleted entries to the cache, then tells each
        /// watching UserEntryList about only the names it watches. Nothing is read from the message
        /// when there are no watches at all.
        /// </summary>
        internal void HandleEntryModifiedMessage(Message message)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    // Returning here leaves the message payload unread; this is only acceptable
                    // because nothing else reads this message afterwards.
                    if (WatchCount == 0)
                    {
                        TraceTopics.People.note("No watchers for user entry, ignoring...");
                        return;
                    }

                    TraceTopics.People.status("PeopleId={}", PeopleManager.PeopleId);

                    NotifierReader reader = message.Payload.Reader;

                    uint count = reader.ReadUInt32();
                    UserEntryCache[] entryArray = new UserEntryCache[count];
                    for (int i = 0; i < count; i++)
                    {
                        var entry = ReadUserEntryEntry(PeopleManager.Session, reader);
                        if (entry != null)
                            entryArray[i] = entry;

                        TraceTopics.People.note("Got User Entry {}", entry == null ? "null" : entry.UserId);
                    }

                    // Matching against watched names ignores case under the current culture, so a
                    // watcher that registered a name with different casing from the server still
                    // gets its changes.
                    var changedObjects =
                        new Dictionary<string, ReadOnlyCollection<UserEntryProperty>>(StringComparer.CurrentCultureIgnoreCase);
                    var newObjects =
                        new Collection<string>();
                    var removedObjects =
                        new Collection<string>();
                    foreach (var item in entryArray)
                    {
                        List<UserEntryProperty> properties = null;
                        // UpdateObjectInCache decides whether the entry counts as changed, removed
                        // or neither, and fills the list of changed properties only in the changed
                        // case. Entries with no effective change produce no notification.
                        UpdateDisposition update = UpdateObjectInCache(item.UserId, item, item.IsDeleted, ref properties);

                        if (update == UpdateDisposition.Changed)
                        {
                            changedObjects.Add(item.UserId,
                                new ReadOnlyCollection<UserEntryProperty>(properties));
                        }
                        else if (update == UpdateDisposition.Removed)
                        {
                            //just take the cached Id
                            removedObjects.Add(item.UserId);
                        }
                    }

                    // When nothing was changed or removed, no watcher is visited and no callback
                    // is made.
                    if (changedObjects.Count > 0 || removedObjects.Count > 0)
                    {
                        var changedStuff = new Dictionary<UserEntryList, WatchNotificationData>();

                        // Watchers are read under SyncRoot so the set cannot change while it is
                        // walked, but the per-list data is gathered into a separate dictionary so
                        // the list callbacks below run outside the lock. Calling OnObjectsChanged
                        // inside the lock would let a handler that changes its own watch deadlock
                        // or modify the collection being enumerated.
                        lock (SyncRoot)
                        {
                            foreach (var item in Watchers)
                            {
                                // Watchers that are not a UserEntryList have no OnObjectsChanged
                                // to call here and are skipped.
                                var userEntryList = item.Key as UserEntryList;
                                if (userEntryList == null)
                                    continue;

                                var names = item.Value.Names;

                                var changedForThis = new Dictionary<string, ReadOnlyCollection<UserEntryProperty>>(StringComparer.CurrentCultureIgnoreCase);
                                var removedForThis = new List<string>();

                                foreach (var name in names)
                                {
                                    // A name found in both sets is reported only as changed,
                                    // because the changed set is checked first.
                                    if (changedObjects.ContainsKey(name))
                                        changedForThis.Add(name, changedObjects[name]);
                                    else if (removedObjects.Contains(name))
                                        removedForThis.Add(name);
                                }

                                // Lists whose watched names saw no change or removal are left out
                                // so they receive no empty notification.
                                if (changedForThis.Count > 0 || removedForThis.Count > 0)
                                    changedStuff.Add(userEntryList, new WatchNotificationData(changedForThis, removedForThis));
                            }
                        }

                        foreach (var item in changedStuff)
                        {
                            var userEntryList = item.Key;
                            var changed = item.Value.ChangedObjects;
                            var removed = item.Value.RemovedObjects;
                            // The new-objects collection is never filled in this method, so it is
                            // always passed as an empty collection.
                            userEntryList.OnObjectsChanged(changed, new ReadOnlyCollection<string>(newObjects), new ReadOnlyCollection<string>(removed));
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Per-list notification payload built under the lock and used after it is released. Null
        /// inputs become empty collections, so consumers never see null.
        /// </summary>
        private class WatchNotificationData
        {
            readonly IDictionary<string, ReadOnlyCollection<UserEntryProperty>> _ChangedObjects;
            public IDictionary<string, ReadOnlyCollection<UserEntryProperty>> ChangedObjects { get { return _ChangedObjects; } }

            readonly IList<string> _RemovedObjects;
            public IList<string> RemovedObjects { get { return _RemovedObjects; } }

            public WatchNotificationData(IDictionary<string, ReadOnlyCollection<UserEntryProperty>> changedObjects, IList<string> removedObjects)
            {
                // Wrapping in read-only views stops a list callback from altering the shared
                // change data.
                if (changedObjects != null)
                    _ChangedObjects = new IceLib.Internal.ReadOnlyDictionary<string, ReadOnlyCollection<UserEntryProperty>>(changedObjects);
                else
                    _ChangedObjects = new Dictionary<string, ReadOnlyCollection<UserEntryProperty>>();

                if (removedObjects != null)
                    _RemovedObjects = new ReadOnlyCollection<string>(removedObjects);
                else
                    _RemovedObjects = new List<string>();
            }
        }
    }

    /// <summary> 
    /// Class defining the standardized rights within Interaction Center server. 
    /// </summary> 
    public static class UserRightsAttributes
    {
        /// <summary> 
        /// The right that determines access to the problem reporter plugin. 
        /// </summary> 
        public static readonly string AllowAccessToProblemReporter = "AllowAccessToProblemReporter";

        /// <summary> 
        /// Right to display the client window in mini mode.
        /// </summary> 
        public static readonly string AllowMiniMode = "AllowMiniMode";

        /// <summary> 
        /// Right allowing changes to the phonetic settings. 
        /// </summary> 
        public static readonly string CanChangePhoneticSettings = "Allow to change phonetic settings";

        /// <summary> 
        /// Right allowing coaching a person on a monitored interaction. 
        /// </summary> 
        public static readonly string CanShowCoachButton = "Show Coach Button";

        /// <summary>
        /// Right allowing coaching a person on a monitored interaction.
        /// </summary>
        /// <dep>Used CanShowCoachButton instead</dep>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [Obsolete("Use CanShowCoachButton")]
        public static readonly string CanCoach = "Show Coach Button";

        /// <summary> 
        /// Right allowing coaching of interactions. 
        /// </summary> 
        public static readonly string CanCoachInteractions = "Can Coach Interactions";

        /// <summary> 
        /// Right allowing Outlook integration. 
        /// </summary> 
        public static readonly string ConfiguredForOutlookIntegration = "Outlook Integration Enabled";

        /// <summary> 
        /// Right allowing disconnecting a call. 
        /// </summary> 
        public static readonly string CanShowDisconnectButton = "Show Disconnect Button";

        /// <summary>
        /// Right allowing disconnecting a call.
        /// </summary> 
        /// <dep>Used CanShowDisconnectButton instead</dep>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [Obsolete("Use CanShowDisconnectButton")]
        public static readonly string CanDisconnectInteraction = "Show Disconnect Button";

        /// <summary> 
        /// Right allowing disconnecting an interactions. 
        /// </summary> 
        public static readonly string CanDisconnectInteractions = "Can Disconnect Interactions";

        /// <summary> 
        /// Right allowing to put on hold or resume interactions. 
        /// </summary> 
        public static readonly string CanShowHoldButton = "Show Hold Button";

        /// <summary>
        /// Right allowing to put on hold or resume interactions. 
        /// </summary> 
        /// <dep>Used CanShowHoldButton instead</dep>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [Obsolete("Use CanShowHoldButton")]
        public static readonly string CanHoldInteraction = "Show Hold Button";

        /// <summary> 
        /// Right allowing putting interactions on hold. 
        /// </summary> 
        public static readonly string CanHoldInteractions = "Can Put Interactions On Hold";

        /// <summary> 
        /// Right allowing right click menu to invoke tracker.
        /// </summary> 
        public static readonly string CanInvokeTracker = "Show Tracker Button";

        /// <summary> 
        /// Right allowing to join an interaction. 
        /// </summary> 
        public static readonly string CanShowJoinButton = "Show Join Button";

        /// <summary> 
        /// Right allowing to join an interaction. 
        /// </summary> 
        /// <dep>Used CanShowJoinButton instead</dep>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [Obsolete("Use CanShowJoinButton")]
        public static readonly string CanJoinInteraction = "Show Join Button";

        /// <summary> 
        /// Right allowing to join interactions. 
        /// </summary> 
        public static readonly string CanJoinInteractions = "Can Join Interactions";

        /// <summary> 
        /// Right allowing Listening in on an interactions.
        /// </summary> 
        public static readonly string CanListenOnInteraction = "Show Listen Button";

        /// <summary> 
        /// Right allowing you to Mute the speakers of your phone client. 
        /// </summary> 
        public static readonly string CanShowMuteButton = "Show Mute Button";

        /// <summary> 
        /// Right allowing muting interactions. 
        /// </summary> 
        /// <dep>Used CanShowMuteButton instead</dep>
        [Obsolete("Use CanShowMuteButton")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public static readonly string CanMuteInteraction = "Show Mute Button";

        /// <summary> 
        /// Right allowing muting interactions. 
        /// </summary> 
        public static readonly string CanMuteInteractions = "Can Mute Interactions";


        /// <summary>
        /// right allowing access to the 'Agent preferences' UI in the Workforce Management Central client
        /// </summary>
        public static readonly string ShowAgentPreferences = "Agent Preferences";

        /// <summary> 
        /// Right allowing scheduling. 
        /// </summary> 
        public static readonly string ShowScheduleBidding = "ScheduleBidding";

        /// <summary> 
        /// right allowing display of agent rank in the Workforce Management Central client and other service reports
        /// </summary>
        public static readonly string ShowAgentRank = "ShowAgentRank";

        /// <summary>
        /// right allowing display of agent relative rank in the Workforce Management Central client and other service reports
        /// </summary>
        public static readonly string ShowAgentRelativeRank = "ShowAgentRelativeRank";

        /// <summary>
        /// right allowing an agent to submit requests to request time off via the WFM client and agent web
        /// </summary>
        public static readonly string CanSubmitTimeOff = "CanSubmitTimeOff";

        /// <summary>
        /// allows the creation of optimizer scheduling units
        /// </summary>
        public static readonly string CanCreateOptimizerSchedulingUnit = "CreateOptimizerSchedulingUnits";
        /// <summary>
        /// allows the deletion of optimizer scheduling units
        /// </summary>
        public static readonly string CanDeleteOptimizerSchedulingUnit = "DeleteOptimizerSchedulingUnits";

        /// <summary>
        /// allows viewing optimizer day classification
        /// </summary>
        public static readonly string CanViewOptimizerDayClassifications = "ViewOptimizerDayClassifications";
        /// <summary>
        /// allows modifying optimizer day classification
        /// </summary>
        public static readonly string CanModifyOptimizerDayClassifications = "ModifyOptimizerDayClassifications";
        /// <summary>
        /// allows adding optimizer day classification
        /// </summary>
        public static readonly string CanCreateOptimizerDayClassifications = "CreateOptimizerDayClassifications";
        /// <summary>
        /// allows deleting optimizer day classification
        /// </summary>
        public static readonly string CanDeleteOptimizerDayClassifications = "DeleteOptimizerDayClassifications";

        /// <summary>
        /// allows viewing of optimizer status to activity type mapping
        /// </summary>
        public static readonly string CanViewOptimizerStatusToActivityTypeMapping = "ViewOptimizerStatusToActivityTypeMapping";
        /// <summary>
        /// allows modification of optimizer status to activity type mapping
        /// </summary>
        public static readonly string CanModifyOptimizerStatusToActivityTypeMapping = "ModifyOptimizerStatusToActivityTypeMapping";

        /// <summary>
        /// allows creating optimizer activity codes
        /// </summary>
        public static readonly string CanCreateOptimizerActivityCodes = "CreateOptimizerActivityCodes";
        /// <summary>
        /// allows modification of optimizer activity codes
        /// </summary>
        public static readonly string CanModifyOptimizerActivityCodes = "ModifyOptimizerActivityCodes";
        /// <summary>
        /// allows viewing of optimizer activity codes
        /// </summary>
        public static readonly string CanViewOptimizerActivityCodes = "ViewOptimizerActivityCodes";
        /// <summary>
        /// allows deletion of optimizer activity codes
        /// </summary>
        public static readonly string CanDeleteOptimizerActivityCodes = "DeleteOptimizerActivityCodes";

        /// <summary>
        /// allows user access to trade shifts
        /// </summary>
        public static readonly string CanAccessOptimizerShiftTrading = "CanAccessOptimizerShiftTrading";

        /// <summary> 
        /// Right allowing the parking of a call. 
        /// </summary> 
        public static readonly string CanShowParkButton = "Show Park Button";

        /// <summary> 
        /// Right allowing parking of an interactions.
        /// </summary> 
        public static readonly string CanParkInteractions = "Can Park Interactions";

        /// <summary> 
        /// Right allowing you to pause a call. 
        /// </summary> 
        public static readonly string CanShowPauseButton = "Show Pause Button";

        /// <summary> 
        /// Right allowing you to pause a call. 
        /// </summary> 
        /// <dep>Used CanShowPauseButton instead</dep>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [Obsolete("Use CanShowPauseButton")]
        public static readonly string CanPauseInteraction = "Show Pause Button";

        /// <summary> 
        /// Right allowing you to pause interactions. 
        /// </summary> 
        public static readonly string CanPauseInteractions = "Can Pause Interactions";

        /// <summary> 
        /// Right allowing the picking up of a call. 
        /// </summary> 
        public static readonly string CanShowPickupButton = "Show Pickup Button";

        /// <summary> 
        /// Right allowing the picking up of a call. 
        /// </summary> 
        /// <dep>Used CanShowPickupButton instead</dep>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [Obsolete("Use CanShowPickupButton")]
        public static readonly string CanPickupInteraction = "Show Pickup Button";

        /// <summary> 
        /// Right allowing the picking up of interactions. 
        /// </summary> 
        public static readonly string CanPickupInteractions = "Can Pickup Interactions";

        /// <summary> 
        /// Right allowing private interactions. 
        /// </summary> 
        public static readonly string CanHavePrivateInteractions = "Show Private Button";

        /// <summary> 
        /// Right allowing recording of an interactions.
        /// </summary> 
        public static readonly string CanRecordInteraction = "Show Record Button";

        /// <summary>
        /// Right allowing the display of the ability to pause active recordings
        /// </summary>
        public static readonly string CanShowSecureRecordingPauseButton = "ShowSecureRecordingPauseButton";
        /// <summary>
        /// Right to pause / resume active recordings
        /// </summary>
        public static readonly string CanSecureRecordingPauseInteractions = "CanSecureRecordingPauseInteractions";

        /// <summary> 
        /// Right allowing transfer to voicemail. 
        /// </summary> 
        public static readonly string CanShowVoicemailButton = "Show Voice Mail Button";

        /// <summary> 
        /// Right allowing transfer to voicemail.
        /// </summary> 
        /// <dep>Used CanShowVoicemailButton instead</dep>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [Obsolete("Use CanShowVoicemailButton")]
        public static readonly string CanSendInteractionToVoicemail = "Show Voice Mail Button";

        /// <summary> 
        /// Right allowing transfer of interactions to voicemail. 
        /// </summary> 
        public static readonly string CanSendInteractionsToVoicemail = "Can Transfer Interactions to Voicemail";

        /// <summary> 
        /// Right allowing the notification of supervisors of technical problems. 
        /// </summary> 
        public static readonly string CanShowAssistanceButton = "Show ACD Help Button";

        /// <summary>
        /// Right allowing the notification of supervisors of technical problems.
        /// </summary> 
        /// <dep>Used CanShowAssistanceButton instead</dep>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [Obsolete("Use CanShowAssistanceButton")]
        public static readonly string CanGetAssistance = "Show ACD Help Button";

        /// <summary> 
        /// Right allowing the notification of supervisors of technical problems. 
        /// </summary> 
        public static readonly string CanRequestSupervisorAssistance = "Can Request Assistance From Supervisor";

        /// <summary> 
        /// Right allowing you to transfer a call. 
        /// </summary> 
        public static readonly string CanShowTransferButton = "Show Transfer Button";

        /// <summary>
        /// Right allowing you to transfer a call.
        /// </summary> 
        /// <dep>Used CanShowTransferButton instead</dep>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [Obsolete("Use CanShowTransferButton")]
        public static readonly string CanTransferInteraction = "Show Transfer Button";

        /// <summary> 
        /// Right allowing transfer of interactions. 
        /// </summary> 
        public static readonly string CanTransferInteractions = "Can Transfer Interactions";

        /// <summary> 
        /// Right allowing customization of the client.
        /// </summary> 
        public static readonly string CanCustomizeClient = "Customize Client";

        /// <summary> 
        /// Right that supports the persistent connection mode by the Connection Services 
        /// </summary> 
        public static readonly string PersistentConnection = "Persistent Connection";

        /// <summary> 
        /// Right allowing to subscribe monitoring items. 
        /// </summary> 
        public static readonly string ShowMonitorColumns = "Show Monitor Columns";

        /// <summary> 
        /// Right allowing access to owned interaction conferences through the IceLib API.
        /// </summary> 
        public static readonly string CanAccessOwnConferences = "Access Owned Interaction Conferences";

        /// <summary> 
        /// Right allowing access to all interaction conferences through the IceLib API.
        /// Also has the effect of converting owned conferences into read only conferences.
        /// </summary> 
        public static readonly string CanAccessAllConferences = "Access All Interaction Conferences";

        /// <summary> 
        /// Right allowing access to the agent rule tab. 
        /// </summary> 
        public static readonly string CanAccessPersonalRules = "Agent Rules Right";

        /// <summary> 
        /// Right allowing access to the response management tab. 
        /// </summary> 
        public static readonly string CanAccessResponseManagement = "Response Management Right";

        /// <summary> 
        /// Right allowing access to the Orbit Queue tab.
        /// </summary> 
        public static readonly string CanAccessOrbitQueue = "Orbit Queue Right";

        /// <summary> 
        /// Right allowing access to the workgroups. 
        /// </summary> 
        public static readonly string CanAccessWorkgroupProfilesTab = "Workgroups Profiles Tab Right";

        /// <summary> 
        /// Right allowing agents to create multiparty calls. 
        /// </summary> 
        public static readonly string CanCreateConferenceCalls = "Conference Calls Right";

        /// <summary> 
        /// Right allowing creation of speed buttons. 
        /// </summary> 
        public static readonly string CanCreateSpeedDials = "Speed Dials Right";

        /// <summary> 
        /// Right allowing creation of status notes. 
        /// </summary> 
        public static readonly string CanCreateStatusNotes = "Status Notes Right";

        /// <summary> 
        /// Right allowing access to the Track Interactions button on the Monitor client
        /// </summary> 
        public static readonly string CanAccessTrackerInteractions = "Allow Tracker Access";


        /// <summary> 
        /// Right allowing minimization of the client window to the task bar notification area. 
        /// </summary> 
        public static readonly string MinimizeClientToNotificationArea = "MinimizeClientToNotificationArea";


        /// <summary> 
        /// Right allowing the logout of users who are already logged into a client. 
        /// </summary> 
        public static readonly string AllowForceUserLogout = "ForceUserLogout";


        /// <summary>
        /// Name of the right to show the secure input button.
        /// </summary>
        public static readonly string CanShowSecureInputButton = "ShowSecureInputButton";

        /// <summary>
        /// Name of the right to start secure input.
        /// </summary>
        public static readonly string CanInitiateSecureInput = "CanInitiateSecureInput";

        /// <summary>
        /// Name of the right to allow intercom chat.
        /// </summary>
        public static readonly string AllowIntercomChat = "RightAllowIntercomChat";

        /// <summary>
        /// Name of the right to show the recording snippet button.
        /// </summary>
        public static readonly string CanShowRecordingSnipButton = "ShowRecordingSnippetButton";

        /// <summary>
        /// Name of the right to start a recording snippet.
        /// </summary>
        public static readonly string CanSnipRecording = "CanInitiateRecordingSnippet";

        /// <summary>
        /// Name of the cloud workforce engagement administrator right.
        /// </summary>
        public static readonly string CloudWorkforceEngagementAdministrator = "CloudWorkforceEngagementAdministrator";
    }
}
