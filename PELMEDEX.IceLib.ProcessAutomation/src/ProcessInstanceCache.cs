/*
 * Keeps the client-side state of one process instance and passes server notifications on to the
 * ProcessInstance objects watching it. Scalar properties, additional attributes, data and notes
 * are filled from notifier readers, property dictionaries and server replies, while tasks and
 * actions arrive through the Handle*Notification methods. Actions are also linked into a tree
 * whose top level is _ChildActions. Three lock objects split the state: _SyncRoot for properties,
 * attributes, tasks and data, _ActionsLock for the action dictionary and tree, and the _Watchers
 * dictionary for itself. Handlers change the cache under its lock, copy the watcher keys under the
 * _Watchers lock, and raise events on those copies after both locks are released. Watching starts
 * with StartWatchingImpl, which asks the server for the union of all watchers' settings, and ends
 * with StopWatchingImpl, which sends a stop request once the last watcher is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using Version = System.Version;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Several ProcessInstance objects can share one cache; each one registers as a key in
    /// _Watchers, and events for this instance are raised on every watcher that the handler's
    /// filter keeps.
    /// </summary>
    internal class ProcessInstanceCache
    {
        /// <summary>
        /// InitialData and DataDefinition start as objects built from only the item type and this
        /// ID, so their getters return something non-null before any data or definition
        /// notification replaces them.
        /// </summary>
        internal ProcessInstanceCache(ProcessManager processManager, string processInstanceId)
        {
            // The session ID is captured once here and not refreshed later, even though trace
            // scopes read the session through ProcessManager.Session each time.
            _SessionId = processManager.Session.SessionId;
            _ProcessManager = processManager;
            _Id = processInstanceId;
            _InitialData = new ProcessData(ProcessAutomationItemType.Process, processInstanceId);
            _ProcessDataDefinition = new ProcessDataDefinition(ProcessAutomationItemType.Process, processInstanceId);
        }

        #region Properties

        /// <summary>
        /// Gets the globally unique identifier of this process instance.
        /// </summary>
        public string Id
        {
            get { return _Id; }
        }

        /// <summary>
        /// Gets the process definition ID of this process instance.
        /// </summary>
        public string DefinitionId
        {
            get { return _DefinitionId; }
        }

        /// <summary>
        /// Indicate whether this instance of process is launched in testing mode. 
        /// </summary>
        public ProcessLaunchMode ProcessLaunchMode
        {
            get { return _ProcessLaunchMode; }
        }

        /// <summary>
        /// Gets the process instance's Numeric Id
        /// </summary>
        public long NumericId
        {
            get { return _NumericId; }
        }

        /// <summary>
        /// Gets the process name of this process instance.
        /// </summary>
        public string Name
        {
            get { return _Name; }
        }

        /// <summary>
        /// Gets the process instance description.
        /// </summary>
        public string Description
        {
            get { return _Description; }
        }

        /// <summary>
        /// Gets the current [status] of the process instance.
        /// </summary>
        public ProcessStatus Status
        {
            get { return _Status; }
        }

        /// <summary>
        /// Gets the version number associated with the process instance.
        /// </summary>
        public Version Version
        {
            // Version and the other launch properties below read from _ProcessLaunchDetails, whose
            // backing fields DiffCopy writes in place by reference; that object itself is never
            // replaced.
            get { return _ProcessLaunchDetails.Version; }
        }

        /// <summary>
        /// Gets or sets the name of the current state associated with this process instance.
        /// </summary>
        public string StateName
        {
            get { return _ProcessLaunchDetails.StateName; }
            // The setter writes straight into the shared launch-details object, the same field
            // that DiffCopy updates from StateName property notifications.
            internal set { _ProcessLaunchDetails.StateName = value; }
        }

        /// <summary>
        /// Gets the name associated with this instance launch.
        /// </summary>
        public string LaunchName
        {
            get { return _ProcessLaunchDetails.LaunchName; }
        }

        /// <summary>
        /// Gets the display name of the user who launched the process.
        /// </summary>
        public string LaunchingUserDisplayName
        {
            get { return _ProcessLaunchDetails.LaunchingUserDisplayName; }
        }

        /// <summary>
        /// Gets the <see cref="LaunchType"/> of this process instance.
        /// </summary>
        public LaunchType LaunchType
        {
            get { return _ProcessLaunchDetails.LaunchType; }
        }

        /// <summary>
        /// Gets the start time of the process in UTC time.
        /// </summary>
        public DateTime StartTime
        {
            get { return _ProcessLaunchDetails.StartTime; }
        }

        /// <summary>
        /// Gets the end time of the process in UTC time.
        /// </summary>
        public DateTime EndTime
        {
            get { return _ProcessLaunchDetails.EndTime; }
        }

        /// <summary>
        /// Gets or sets the process instance's details.
        /// </summary>
        public string DynamicDetails
        {
            // DiffCopy overwrites this value whenever a property dictionary carries
            // DynamicDetails, so a value set through the internal setter lasts only until the next
            // such update.
            get { return _DynamicDetails; }
            internal set { _DynamicDetails = value; }
        }

        /// <summary>
        /// Gets the exception name associated with a process being cancelled.
        /// If this is not unsuccessful this parameter is an empty string.
        /// </summary>
        public string CancelReason
        {
            get { return _CancelReason; }
        }
        #endregion

        /// <summary>
        /// Holds the first matching item from the most recent initial-data notification, or the
        /// constructor's placeholder if none has arrived yet.
        /// </summary>
        internal ProcessData InitialData
        {
            get { return _InitialData; }
        }

        /// <summary>
        /// Returns the live list that HandleDataUpdateNotification appends to. Callers see later
        /// updates appear in it, and no method in this class removes entries.
        /// </summary>
        internal List<ProcessData> DataUpdates
        {
            get { return _DataUpdates; }
        }

        /// <summary>
        /// Replaced as a whole by HandleDataDefinitionUpdateNotification; the object handed out
        /// earlier is not changed by a later definition.
        /// </summary>
        internal ProcessDataDefinition DataDefinition
        {
            get { return _ProcessDataDefinition; }
        }

        /// <summary>
        /// Never null: HandleDetailsReportNotification stores an empty string when the report it
        /// receives is null.
        /// </summary>
        internal string CachedDetailsReport
        {
            get { return _CachedDetailsReport; }
        }

        /// <summary>
        /// The action in progress is taken to be the first top-level entry in _ChildActions, so
        /// deeper actions are never returned here directly. The read happens under _ActionsLock
        /// because the action handlers clear and fill _ChildActions under the same lock.
        /// </summary>
        public ProcessAction ActionInProgress
        {
            get
            {
                lock (_ActionsLock)
                {
                    if (_ChildActions.Count == 0)
                    {
                        // No top-level action has been placed yet, or a full-snapshot action
                        // notification has just cleared the tree.
                        return null;
                    }
                        
                    return _ChildActions[0];
                }
            }
        }

        public List<ProcessAction> CachedActions
        {
            get
            {
                List<ProcessAction> tempList;
                lock (_ActionsLock)
                {
                    // The copy is taken under _ActionsLock, so callers can enumerate the result
                    // while notifications keep changing the dictionary. The values come out in
                    // case-insensitive order of action ID because the dictionary is sorted.
                    tempList = new List<ProcessAction>(_CachedActions.Values);
                }
                return tempList;
            }
        }

        /// <summary>
        /// This copy is made under _SyncRoot, which task notifications hold when they change the
        /// dictionary.
        /// </summary>
        public List<ProcessTask> CachedTasks
        { 
            // As with actions, the snapshot lists tasks sorted by ID, ignoring case.
            get { lock (_SyncRoot) { return new List<ProcessTask>(_CachedTasks.Values); } }
        }

        public List<ProcessNote> Notes
        {
            // Hands out the current list reference. SetNotes swaps in a new list on change, so a
            // caller holding an older list keeps seeing the old notes, while
            // GetNotesAndAssociatedInteractions first clears the existing list in place.
            get { return _Notes; }
        }

        public List<AssociatedInteraction> AssociatedInteractions
        {
            // Follows the same reference rules as Notes: SetRelatedInteractions replaces the list,
            // and GetNotesAndAssociatedInteractions clears it before refilling.
            get { return _AssociatedInteractions; }
        }

        public ProcessManager ProcessManager
        {
            get { return _ProcessManager; }
        }

        /// <summary>
        /// Parsed from the "Error-Id" additional attribute on each read. Keys are case-insensitive,
        /// so "error-id" also matches.
        /// </summary>
        public int ErrorId
        {
            get
            {
                lock (_SyncRoot)
                {
                    string tempErrorIdString;
                    if (!_AdditionalAttributes.TryGetValue(_ErrorIdKey, out tempErrorIdString))
                    {
                        // A missing attribute gives 0, the same value a failed parse gives, so
                        // callers cannot tell the two cases apart.
                        return 0;
                    }
                    Int32 tempErrorId = 0;
                    // Int32.TryParse rejects non-numbers and out-of-range values: "42" gives 42,
                    // while "abc" and "99999999999" both give 0.
                    if (!Int32.TryParse(tempErrorIdString, out tempErrorId))
                    {
                        return 0;
                    }

                    return tempErrorId;
                }
            }
        }

        public string ErrorMessage
        {
            get
            {
                lock (_SyncRoot)
                {
                    string tempErrorMessage;
                    if (!_AdditionalAttributes.TryGetValue(_ErrorMessageKey, out tempErrorMessage))
                    {
                        // A missing "Error-Message" attribute reads as an empty string rather than
                        // null.
                        return String.Empty;
                    }

                    return tempErrorMessage;
                }
            }
        }

        #region Initial values obtained from the Notifier
        /// <summary>
        /// Guards the scalar properties, additional attributes, the task dictionary, initial data,
        /// data updates, the data definition, notes, interactions and the cached details report.
        /// </summary>
        private readonly object _SyncRoot = new object();
        /// <summary>
        /// Guards _CachedActions and _ChildActions together, so the flat dictionary and the tree
        /// change as one step.
        /// </summary>
        private readonly object _ActionsLock = new object();
        private string _Id = String.Empty;
        private string _DefinitionId = String.Empty;
        private string _Name = String.Empty;
        private string _Description = String.Empty;
        /// <summary>
        /// The readonly field always refers to the same object, but DiffCopy overwrites its _Id and
        /// _Name fields in place by reference.
        /// </summary>
        private readonly ProcessStatus _Status = new ProcessStatus();
        private string _DynamicDetails = String.Empty;
        private string _CancelReason = String.Empty;
        private readonly ProcessLaunchDetails _ProcessLaunchDetails = new ProcessLaunchDetails();
        private List<ProcessNote> _Notes = new List<ProcessNote>();
        private List<AssociatedInteraction> _AssociatedInteractions = new List<AssociatedInteraction>();
        private readonly List<ProcessData> _DataUpdates = new List<ProcessData>();
        /// <summary>
        /// Keys are task IDs compared case-insensitively, so IDs that differ only in case share one
        /// entry. Because the dictionary is sorted, snapshots come out in ID order.
        /// </summary>
        private readonly SortedDictionary<string, ProcessTask> _CachedTasks = new SortedDictionary<string, ProcessTask>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Holds each action that was placed in the tree, at any depth, keyed by action ID. An
        /// action that fails placement is never added here.
        /// </summary>
        private readonly SortedDictionary<string, ProcessAction> _CachedActions = new SortedDictionary<string, ProcessAction>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// ReadFromNotifier keeps the first value seen for a key, while MergeAdditionalAttributes
        /// overwrites. Both the error ID and the error message are read from here.
        /// </summary>
        private readonly Dictionary<string, string> _AdditionalAttributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Holds only direct children of the process. Deeper actions hang beneath these and are
        /// reached through each action's own placement and removal methods.
        /// </summary>
        private readonly ProcessActionCollection _ChildActions = new ProcessActionCollection();

        /// <summary>
        /// Maps each watching ProcessInstance to the settings it asked for. The dictionary is also
        /// the lock object for every watcher change and snapshot.
        /// </summary>
        private readonly Dictionary<ProcessInstance, ProcessInstanceWatchSettings> _Watchers = new Dictionary<ProcessInstance, ProcessInstanceWatchSettings>();
        private string _CachedDetailsReport = String.Empty;
        #endregion

        /// <summary>
        /// Applies only the properties present in the dictionary; fields whose keys are missing
        /// keep their values. changed starts false and is passed by reference to each DoDiffCopy
        /// call, and the method returns whatever those calls leave in it.
        /// </summary>
        internal bool DiffCopy(Dictionary<ProcessInstanceProperty, string> properties)
        {
            bool changed = false;
            string value;

            lock (_SyncRoot)
            {
                if (properties.TryGetValue(ProcessInstanceProperty.Status, out value))
                {
                    // Passing the field by reference lets DoDiffCopy parse the string into the
                    // field's own type and write into _Status directly, without building a new
                    // status object.
                    ProcessMonitor.DoDiffCopy(value, ref _Status._Id, ref changed);
                }
                if (properties.TryGetValue(ProcessInstanceProperty.StatusName, out value))
                {
                    ProcessMonitor.DoDiffCopy(value, ref _Status._Name, ref changed);
                }
                if (properties.TryGetValue(ProcessInstanceProperty.Id, out value))
                {
                    ProcessMonitor.DoDiffCopy(value, ref _Id, ref changed);
                }
                if (properties.TryGetValue(ProcessInstanceProperty.ProcessLaunchMode, out value))
                {
                    ProcessMonitor.DoDiffCopy(value, ref _ProcessLaunchMode, ref changed);
                }
                if (properties.TryGetValue(ProcessInstanceProperty.NumericId, out value))
                {
                    ProcessMonitor.DoDiffCopy(value, ref _NumericId, ref changed);
                }
                if (properties.TryGetValue(ProcessInstanceProperty.DefinitionId, out value))
                {
                    ProcessMonitor.DoDiffCopy(value, ref _DefinitionId, ref changed);
                }
                if (properties.TryGetValue(ProcessInstanceProperty.Name, out value))
                {
                    ProcessMonitor.DoDiffCopy(value, ref _Name, ref changed);
                }
                if (properties.TryGetValue(ProcessInstanceProperty.Description, out value))
                {
                    ProcessMonitor.DoDiffCopy(value, ref _Description, ref changed);
                }
                if (properties.TryGetValue(ProcessInstanceProperty.Version, out value))
                {
                    // The launch details are updated field by field in the same way, so the
                    // Version, StateName, LaunchName and other getters see new values at once.
                    ProcessMonitor.DoDiffCopy(value, ref _ProcessLaunchDetails._Version, ref changed);
                }
                if (properties.TryGetValue(ProcessInstanceProperty.StateName, out value))
                {
                    ProcessMonitor.DoDiffCopy(value, ref _ProcessLaunchDetails._StateName, ref changed);
                }
                if (properties.TryGetValue(ProcessInstanceProperty.LaunchName, out value))
                {
                    ProcessMonitor.DoDiffCopy(value, ref _ProcessLaunchDetails._LaunchName, ref changed);
                }
                if (properties.TryGetValue(ProcessInstanceProperty.LaunchType, out value))
                {
                    ProcessMonitor.DoDiffCopy(value, ref _ProcessLaunchDetails._LaunchType, ref changed);
                }
                if (properties.TryGetValue(ProcessInstanceProperty.LaunchingUserDisplayName, out value))
                {
                    ProcessMonitor.DoDiffCopy(value, ref _ProcessLaunchDetails._LaunchingUserDisplayName, ref changed);
                }
                if (properties.TryGetValue(ProcessInstanceProperty.StartTime, out value))
                {
                    ProcessMonitor.DoDiffCopy(value, ref _ProcessLaunchDetails._StartTimeUtc, ref changed);
                }
                if (properties.TryGetValue(ProcessInstanceProperty.EndTime, out value))
                {
                    ProcessMonitor.DoDiffCopy(value, ref _ProcessLaunchDetails._EndTimeUtc, ref changed);
                }
                if (properties.TryGetValue(ProcessInstanceProperty.DynamicDetails, out value))
                {
                    ProcessMonitor.DoDiffCopy(value, ref _DynamicDetails, ref changed);
                }
                if (properties.TryGetValue(ProcessInstanceProperty.CancelReason, out value))
                {
                    ProcessMonitor.DoDiffCopy(value, ref _CancelReason, ref changed);
                }
            }

            return changed;
        }

        /// <summary>
        /// Replaces the list and returns true when the counts differ or any pair at the same index
        /// is not Equal. Order matters: the same notes in a new order count as a change. Two lists
        /// of equal length and equal elements, including two empty ones, give false and keep the
        /// old reference.
        /// </summary>
        internal bool SetNotes(List<ProcessNote> notes)
        {
            int counter;
            
            lock (_SyncRoot)
            {
                // Comparing counts first also makes the element loop below stay in range for both
                // lists.
                if (_Notes.Count != notes.Count)
                {
                    _Notes = notes;
                    return true;
                }

                for (counter = 0; counter < notes.Count; counter++)
                {
                    if (!_Notes[counter].Equals(notes[counter]))
                    {
                        _Notes = notes;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same rule as SetNotes: a change in length or a pairwise Equals failure replaces
        /// the list by reference, and otherwise the old list is kept and false is returned.
        /// </summary>
        internal bool SetRelatedInteractions(List<AssociatedInteraction> interactions)
        {
            int counter;

            lock (_SyncRoot)
            {
                if (_AssociatedInteractions.Count != interactions.Count)
                {
                    _AssociatedInteractions = interactions;
                    return true;
                }

                for (counter = 0; counter < interactions.Count; counter++)
                {
                    if (!_AssociatedInteractions[counter].Equals(interactions[counter]))
                    {
                        _AssociatedInteractions = interactions;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads a fixed sequence from the notifier stream: definition ID, a second string, name,
        /// description, an attribute count, then that many key/value string pairs. The order must
        /// match the stream exactly, or every later read is misaligned.
        /// </summary>
        internal void ReadFromNotifier(NotifierReader reader)
        {
            uint additionalAttributesCount;
            string additionalAttributeKey;
            string additionalAttributeValue;
            string name;

            lock (_SyncRoot)
            {
                _DefinitionId = reader.ReadString();
                // The instance name is read but not used
                name = reader.ReadString();
                
                _Name = reader.ReadString();
                _Description = reader.ReadString();
                // A count of zero skips the loop, so no attribute pairs are read.
                if ((additionalAttributesCount = reader.ReadUInt32()) > 0)
                {
                    for (uint counter = 0; counter < additionalAttributesCount; counter++)
                    {
                        additionalAttributeKey = reader.ReadString();
                        additionalAttributeValue = reader.ReadString();
                        // A key already present, from an earlier read, a merge, or an earlier pair
                        // in this same stream, keeps its existing value; the new value is read to
                        // keep the stream aligned but is then discarded.
                        if (!_AdditionalAttributes.ContainsKey(additionalAttributeKey))
                        {
                            _AdditionalAttributes.Add(additionalAttributeKey, additionalAttributeValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends a synchronous request keyed by instance ID, definition ID and launch name, then
        /// rebuilds both lists from the reply. The clearing happens after the send, so if the
        /// request throws, the current notes and interactions are left as they were.
        /// </summary>
        internal void GetNotesAndAssociatedInteractions()
        {
            _ProcessManager.Session.CheckSession();

            Message message = _ProcessManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetNotesAndAssociatedInteractions);
            message.Payload.Writer.Write(_Id).Write(_DefinitionId).Write(_ProcessLaunchDetails._LaunchName);
            Message response = _ProcessManager.Session.SendMessageAndThrowIfError(message);

            _Notes.Clear();
            _AssociatedInteractions.Clear();

            // The lists are passed by reference, so ProcessManager may fill them or swap in other
            // list objects. This method takes no lock around the clear and refill.
            _ProcessManager.ReadNotesAndAssociatedInteractions(response.Payload.Reader, ref _Notes, ref _AssociatedInteractions);
        }

        /// <summary>
        /// Reports whether this particular ProcessInstance has an entry in _Watchers, using the
        /// dictionary's key equality for ProcessInstance.
        /// </summary>
        public bool IsWatching(ProcessInstance pi)
        {
            ProcessInstanceWatchSettings tempValue;
            lock (_Watchers)
            {
                if (_Watchers.TryGetValue(pi, out tempValue))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Maps the public flags onto the wire bits: TasksAndActions is 1, Data is 2 and
        /// NotesAndRelatedInteractions is 4. For example, Data combined with
        /// NotesAndRelatedInteractions gives 6, and settings with none of the three flags give 0.
        /// </summary>
        private static int ToInternalProcessInstanceWatchSettings(ProcessInstanceWatchSettings watchSettings)
        {
            int internalProcessInstanceWatchSettings = 0;
            if ((watchSettings & ProcessInstanceWatchSettings.TasksAndActions) != 0)
            {
                internalProcessInstanceWatchSettings |= 1;
            }
            if ((watchSettings & ProcessInstanceWatchSettings.Data) != 0)
            {
                internalProcessInstanceWatchSettings |= 2;
            }
            if ((watchSettings & ProcessInstanceWatchSettings.NotesAndRelatedInteractions) != 0)
            {
                internalProcessInstanceWatchSettings |= 4;
            }
            return internalProcessInstanceWatchSettings;
        }

        /// <summary>
        /// Records pi as a watcher and contacts the server only when needed. The first watcher
        /// always triggers a request; later watchers trigger one only when they add flags that the
        /// current union lacks. The union only grows here, so a watcher asking for fewer flags
        /// never narrows what the server sends.
        /// </summary>
        internal void StartWatchingImpl(ProcessInstance pi, ProcessInstanceWatchSettings watchSettings)
        {
            TraceTopics.ProcessAutomation.status("watchSettings={}, Id={}, InstanceId={}", watchSettings, _Id, pi._InstanceId);

            try
            {
                lock (_Watchers)
                {
                    var session = _ProcessManager.Session;

                    session.CheckSession();

                    // An empty watcher list resets the union to this watcher's settings alone,
                    // dropping flags from earlier watchers that have all stopped.
                    if (_Watchers.Count == 0)
                    {
                        _Watchers[pi] = watchSettings;
                        _CurrentWatchSettings = watchSettings;

                        SendWatchRequest(session);
                    }
                    else
                    {
                        // An OR that changes the union means new flags. For example, with Data
                        // already watched, adding TasksAndActions widens the union and resends
                        // wire value 3, while adding Data again changes nothing and sends no
                        // request.
                        if ((_CurrentWatchSettings | watchSettings) != _CurrentWatchSettings)
                        {
                            _Watchers[pi] = watchSettings;
                            _CurrentWatchSettings |= watchSettings;

                            SendWatchRequest(session);
                        }
                        else
                        {
                            TraceTopics.ProcessAutomation.note("{} is already being watched. adding {} to the watcher list.", _Id, pi._InstanceId);
                            // Calling this again for the same pi replaces its stored settings
                            // without any server round trip.
                            _Watchers[pi] = watchSettings;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The lock is taken again because the earlier one was released as the exception
                // left the block. Removing the entry means a failed session check or send does not
                // leave pi listed as a watcher.
                lock (_Watchers)
                {
                    _Watchers.Remove(pi);
                }
                TraceTopics.ProcessAutomation.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Like StartWatchingImpl, this widens _CurrentWatchSettings and sends the combined
        /// settings.
        /// </summary>
        internal void ChangeWatchingImpl(ProcessInstance pi, ProcessInstanceWatchSettings watchSettings)
        {
            // Follows the same widening rule as StartWatchingImpl, but it cannot start watching on
            // its own.
            TraceTopics.ProcessAutomation.status("watchSettings={}, Id={}, InstanceId={}", watchSettings, _Id, pi._InstanceId);

            lock (_Watchers)
            {
                var session = _ProcessManager.Session;

                session.CheckSession();

                // With no watchers there is nothing to change: pi is not added and no request is
                // sent, so StartWatchingImpl must come first.
                if (_Watchers.Count == 0)
                {
                    TraceTopics.ProcessAutomation.note("{} is not being watched. ChangeWatch cannot be called at this point from {}.", _Id, pi._InstanceId);
                    return;
                }

                // A request that adds no new flags is only recorded for pi. If it asks for fewer
                // flags, the server keeps sending the wider union, and the per-watcher filters in
                // the data and task handlers decide who gets events.
                if ((_CurrentWatchSettings | watchSettings) == _CurrentWatchSettings)
                {
                    TraceTopics.ProcessAutomation.note("{} is already being watched. adding {} to the watcher list.", _Id, pi._InstanceId);
                    _Watchers[pi] = watchSettings;
                    return;
                }

                _Watchers[pi] = watchSettings;
                _CurrentWatchSettings |= watchSettings;

                SendWatchRequest(session);
            }
        }

        /// <summary>
        /// Asks the server to watch the instance with _CurrentWatchSettings.
        /// </summary>
        private void SendWatchRequest(Session session)
        {
            Message message = session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ProcessInstanceWatch);
            // The true flag marks this as a start or update request, followed by the wire bits of
            // the whole union rather than of any single watcher.
            message.Payload.Writer.Write(_Id).Write(_DefinitionId).Write(true).Write(ToInternalProcessInstanceWatchSettings(_CurrentWatchSettings));
            session.SendMessageAndThrowIfError(message);
        }

        /// <summary>
        /// Removes pi (a no-op if it is absent) and sends a stop request only when no watchers
        /// remain. An empty watcher list therefore still sends a stop, even if pi was never
        /// watching.
        /// </summary>
        internal void StopWatchingImpl(ProcessInstance pi)
        {
            TraceTopics.ProcessAutomation.status("InstanceId={}", pi._InstanceId);

            lock (_Watchers)
            {
                _Watchers.Remove(pi);

                if (_Watchers.Count == 0)
                {
                    Session session = _ProcessManager.Session;
                    // Without a live connection there is nothing to stop on the server, so the
                    // method returns quietly instead of letting the send fail.
                    if (session.ConnectionState != ConnectionState.Up)
                    {
                        TraceTopics.ProcessAutomation.status("Session.ConnectionState is not Up. Session is in the disconnected state. InstanceId={}", pi._InstanceId);
                        return;
                    }

                    Message message = session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ProcessInstanceWatch);
                    // A stop request carries the false flag and no watch bits.
                    // _CurrentWatchSettings is left as it is, and the next StartWatchingImpl
                    // resets it because the list is then empty.
                    message.Payload.Writer.Write(_Id).Write(_DefinitionId).Write(false);
                    session.SendMessageAndThrowIfError(message);
                }
            }
        }

        /// <summary>
        /// Raises the generic updated event on every watcher, whatever its settings.
        /// </summary>
        internal void NotifyIndividualWatchers()
        {
            using (TraceContext.SessionIdFromSession(ProcessManager.Session))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.verbose("Notifying individual watchers of the updated event");

                try
                {
                    List<ProcessInstance> processInstances = new List<ProcessInstance>();
                    lock (_Watchers)
                    {
                        // Copying the keys under the lock and raising events after it is released
                        // means a handler that starts or stops watching does not change the
                        // dictionary while it is being enumerated.
                        processInstances.AddRange(_Watchers.Keys);
                    }

                    foreach (ProcessInstance processInstance in processInstances)
                    {
                        processInstance.RaiseProcessInstanceUpdated();
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and rethrown, so a throwing handler stops any
                    // watchers later in the snapshot from being notified.
                    TraceTopics.ProcessAutomation.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Keeps only items for this process, then either replaces the initial data or appends to
        /// the update history, and notifies only watchers whose settings include Data. For example,
        /// with three items of which two match and initialData set, _InitialData becomes the first
        /// match and each data watcher receives that one item.
        /// </summary>
        internal void HandleDataUpdateNotification(List<ProcessData> processData, bool initialData)
        {
            using (TraceContext.SessionIdFromSession(ProcessManager.Session))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.verbose("Processing Data updated event. Count={}", processData.Count);

                try
                {
                    bool notify = false;
                    List<ProcessData> tempProcessData = new List<ProcessData>();
                    foreach (ProcessData data in processData)
                    {
                        // The item type must be Process, and the ID is compared to this instance's
                        // ID ignoring case, so items for other instances or for non-process items
                        // in the same batch are skipped.
                        if (data.ItemType != ProcessAutomationItemType.Process || String.Compare(_Id, data.ItemId, true) != 0)
                        {
                            continue;
                        }

                        tempProcessData.Add(data);
                    }

                    lock (_SyncRoot)
                    {
                        // A batch with no matching items changes nothing and raises no events.
                        if (tempProcessData.Count != 0)
                        {
                            if (initialData)
                            {
                                // Only the first matching item is stored; any further matches in
                                // an initial-data batch are ignored, both here and in the event
                                // raised below.
                                _InitialData = tempProcessData[0];
                            }
                            else
                            {
                                // Appends every matching item, so the history grows with each
                                // update notification.
                                _DataUpdates.AddRange(tempProcessData);
                            }

                            notify = true;
                        }
                    }

                    if (notify)
                    {
                        List<ProcessInstance> processInstances = new List<ProcessInstance>();
                        lock (_Watchers)
                        {
                            foreach (KeyValuePair<ProcessInstance, ProcessInstanceWatchSettings> watcher in _Watchers)
                            {
                                // Watchers that did not ask for Data are skipped here, even though
                                // the server sends data whenever any watcher asked for it.
                                if ((watcher.Value & ProcessInstanceWatchSettings.Data) == 0)
                                {
                                    TraceTopics.ProcessAutomation.note("Process Instance object {} is not watching data.", watcher.Key._InstanceId);
                                    continue;
                                }
                                processInstances.Add(watcher.Key);
                            }
                        }

                        foreach (ProcessInstance processInstance in processInstances)
                        {
                            if (initialData)
                            {
                                processInstance.RaiseInitialDataReceived(tempProcessData[0]);
                            }
                            else
                            {
                                processInstance.RaiseDataUpdated(tempProcessData);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.ProcessAutomation.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Replaces the stored data definition with one matching this process and raises the
        /// definition event on watchers that include Data.
        /// </summary>
        internal void HandleDataDefinitionUpdateNotification(List<ProcessDataDefinition> processDataDefinitions)
        {
            using (TraceContext.SessionIdFromSession(ProcessManager.Session))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.verbose("Processing Data definition updated event. Count={}", processDataDefinitions.Count);

                try
                {
                    bool notify = false;
                    ProcessDataDefinition tempProcessDataDefinition = null;
                    foreach (ProcessDataDefinition data in processDataDefinitions)
                    {
                        if (data.ItemType != ProcessAutomationItemType.Process || String.Compare(_Id, data.ItemId, true) != 0)
                        {
                            continue;
                        }

                        // The loop does not stop at a match, so when several definitions match,
                        // the last one in the list wins.
                        tempProcessDataDefinition = data;
                    }

                    lock (_SyncRoot)
                    {
                        if (tempProcessDataDefinition != null)
                        {
                            _ProcessDataDefinition = tempProcessDataDefinition;
                            notify = true;
                        }
                    }

                    if (notify && tempProcessDataDefinition != null)
                    {
                        List<ProcessInstance> processInstances = new List<ProcessInstance>();
                        lock (_Watchers)
                        {
                            foreach (KeyValuePair<ProcessInstance, ProcessInstanceWatchSettings> watcher in _Watchers)
                            {
                                if ((watcher.Value & ProcessInstanceWatchSettings.Data) == 0)
                                {
                                    TraceTopics.ProcessAutomation.note("Process Instance object {} is not watching data.", watcher.Key._InstanceId);
                                    continue;
                                }
                                processInstances.Add(watcher.Key);
                            }
                        }

                        foreach (ProcessInstance processInstance in processInstances)
                        {
                            processInstance.RaiseDataDefinitionUpdated(tempProcessDataDefinition);
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.ProcessAutomation.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stores the report and forwards it to every watcher without filtering by settings.
        /// </summary>
        internal void HandleDetailsReportNotification(ProcessManager processManager, string detailsReport)
        {
            using (TraceContext.SessionIdFromSession(ProcessManager.Session))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.verbose("Processing details report event {}", detailsReport); //can't simply add quotes around detailsReport because one can create infinite level outputs, so just output the string as is.

                try
                {
                    lock (_SyncRoot)
                    {
                        // The cache stores an empty string in place of null, but the event below
                        // passes on the original argument, which may be null.
                        _CachedDetailsReport = detailsReport ?? String.Empty;
                    }

                    List<ProcessInstance> processInstances = new List<ProcessInstance>();
                    lock (_Watchers)
                    {
                        processInstances.AddRange(_Watchers.Keys);
                    }

                    foreach (ProcessInstance processInstance in processInstances)
                    {
                        processInstance.RaiseNewDetailsReport(detailsReport);
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.ProcessAutomation.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Merges a batch of tasks into the cache. When existingItemsNotification is set, the batch
        /// is a full snapshot: the cache is cleared first and each task is reported as added.
        /// Otherwise a new ID is added and a known ID is diff-copied into the cached object, so
        /// callers keep the same task instance across updates.
        /// </summary>
        internal void HandleTaskUpdateNotification(List<ProcessTask> processTasks, bool existingItemsNotification)
        {
            using (TraceContext.SessionIdFromSession(ProcessManager.Session))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.verbose("Processing Tasks updated event {}", Internal.StreamHelpers.TraceArray("tasks=", processTasks.ToArray(), "\n"));

                try
                {
                    List<ProcessTask> addedTasks = new List<ProcessTask>();
                    List<ProcessTask> changedTasks = new List<ProcessTask>();
                    lock (_SyncRoot)
                    {
                        if (existingItemsNotification)
                        {
                            // Clearing first means tasks missing from the snapshot are dropped
                            // silently; no delete event is raised for them.
                            _CachedTasks.Clear();
                        }

                        foreach (ProcessTask task in processTasks)
                        {
                            // Make sure this task is associated with this PI
                            task.SetParentInfo(this);

                            ProcessTask cachedTask;
                            // The lookup ignores case, so an update whose ID differs from the
                            // cached one only in case still updates the existing entry.
                            if (_CachedTasks.TryGetValue(task.Id, out cachedTask))
                            {
                                //data altered diff copy the attributes
                                if (cachedTask.DiffCopy(task))
                                {
                                    changedTasks.Add(cachedTask);
                                    TraceTopics.ProcessAutomation.verbose("Task updated. {}", cachedTask);
                                }
                                else if (existingItemsNotification)
                                {
                                    addedTasks.Add(cachedTask);
                                    TraceTopics.ProcessAutomation.verbose("Task added. {}", cachedTask);
                                }
                                else
                                {
                                    TraceTopics.ProcessAutomation.note("Task updated, but no difference? {}", task);
                                }
                            }
                            else
                            {
                                addedTasks.Add(task);
                                // The incoming object itself becomes the cached instance, and
                                // later updates for this ID are copied into it.
                                _CachedTasks.Add(task.Id, task);
                                TraceTopics.ProcessAutomation.verbose("Task added. {}", task);
                            }
                        }
                    }

                    if (addedTasks.Count > 0)
                    {
                        List<ProcessInstance> processInstances = new List<ProcessInstance>();

                        lock (_Watchers)
                        {
                            foreach (KeyValuePair<ProcessInstance, ProcessInstanceWatchSettings> watcher in _Watchers)
                            {
                                // Added tasks go only to watchers that include TasksAndActions,
                                // while changed tasks below go to every watcher.
                                if ((watcher.Value & ProcessInstanceWatchSettings.TasksAndActions) == 0)
                                {
                                    TraceTopics.ProcessAutomation.note("Process Instance object {} is not watching tasks.", watcher.Key._InstanceId);
                                    continue;
                                }
                                processInstances.Add(watcher.Key);
                            }
                        }

                        foreach (ProcessInstance processInstance in processInstances)
                        {
                            processInstance.RaiseTasksAdded(addedTasks);
                        }
                    }

                    if (changedTasks.Count > 0)
                    {
                        List<ProcessInstance> processInstances = new List<ProcessInstance>();

                        lock (_Watchers)
                        {
                            processInstances.AddRange(_Watchers.Keys);
                        }

                        foreach (ProcessInstance processInstance in processInstances)
                        {
                            processInstance.RaiseTasksChanged(changedTasks);
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.ProcessAutomation.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes each listed task ID from the cache and reports the cached instances, not the
        /// incoming ones, as deleted to every watcher. Unknown IDs are logged and skipped.
        /// </summary>
        internal void HandleTaskDeleteNotification(List<ProcessTask> processTasks)
        {
            using (TraceContext.SessionIdFromSession(ProcessManager.Session))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.verbose("Processing Tasks deleted event {}", Internal.StreamHelpers.TraceArray("tasks=", processTasks.ToArray(), "\n"));

                try
                {
                    List<ProcessTask> deletedTasks = new List<ProcessTask>();
                    ProcessTask cachedTask;
                    lock (_SyncRoot)
                    {
                        foreach (ProcessTask task in processTasks)
                        {
                            if (_CachedTasks.TryGetValue(task.Id, out cachedTask))
                            {
                                // The cached object's own ID is used as the key, which the
                                // case-insensitive dictionary treats the same as the incoming ID.
                                _CachedTasks.Remove(cachedTask.Id);
                                deletedTasks.Add(cachedTask);
                                TraceTopics.ProcessAutomation.verbose("Task deleted. {}", task);
                                continue;
                            }
                            TraceTopics.ProcessAutomation.warning("Task deleted, but we did not have it in our cache? {}", task);
                        }
                    }

                    if (deletedTasks.Count > 0)
                    {
                        List<ProcessInstance> processInstances = new List<ProcessInstance>();

                        lock (_Watchers)
                        {
                            processInstances.AddRange(_Watchers.Keys);
                        }

                        foreach (ProcessInstance processInstance in processInstances)
                        {
                            processInstance.RaiseTasksDeleted(deletedTasks);
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.ProcessAutomation.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Merges actions the same way tasks are merged, with one more step: a new action must
        /// first be linked into the tree, and only actions that were placed are cached and
        /// reported. Added and changed actions are raised on every watcher without filtering by
        /// settings.
        /// </summary>
        internal void HandleActionUpdateNotification(List<ProcessAction> processActions, bool existingItemsNotification)
        {
            using (TraceContext.SessionIdFromSession(ProcessManager.Session))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.verbose("Processing Action updated event {}", Internal.StreamHelpers.TraceArray("actions=", processActions.ToArray(), "\n"));
                try
                {
                    List<ProcessAction> addedActions = new List<ProcessAction>();
                    List<ProcessAction> changedActions = new List<ProcessAction>();
                    
                    lock (_ActionsLock)
                    {
                        if (existingItemsNotification)
                        {
                            _CachedActions.Clear();
                            // A snapshot resets both the flat dictionary and the tree, since both
                            // describe the same set of actions and must stay in step.
                            _ChildActions.Clear();
                        }

                        foreach (ProcessAction action in processActions)
                        {
                            ProcessAction cachedAction;
                            if (_CachedActions.TryGetValue(action.Id, out cachedAction))
                            {
                                //data was altered diff copy the attributes
                                if (cachedAction.DiffCopy(action))
                                {
                                    changedActions.Add(cachedAction);
                                    TraceTopics.ProcessAutomation.verbose("Action updated. {}", cachedAction);
                                }
                                else
                                {
                                    TraceTopics.ProcessAutomation.warning("Action updated, but no change? {}", action);
                                }
                                // A known action is updated in place and never placed again, so a
                                // change to its parent hierarchy does not move it in the tree.
                                continue;
                            }

                            // PlaceActionInHierarchy takes _ActionsLock again on this same thread,
                            // which the monitor allows. Placement searches only actions already in
                            // the tree, so a parent must come before its child in the batch: with
                            // [child, parent], the child fails placement and is dropped, not
                            // retried.
                            if (!PlaceActionInHierarchy(action))
                            {
                                TraceTopics.ProcessAutomation.warning("Action added, but could not place it in hierarchy. {}", action);
                                continue;
                            }

                            addedActions.Add(action);
                            _CachedActions.Add(action.Id, action);
                            TraceTopics.ProcessAutomation.verbose("Action added. {}", action);
                        }
                    }

                    // The watcher snapshot is taken even when nothing was added or changed; it is
                    // simply unused in that case.
                    List<ProcessInstance> processInstances = new List<ProcessInstance>();

                    lock (_Watchers)
                    {
                        processInstances.AddRange(_Watchers.Keys);
                    }

                    if (addedActions.Count > 0)
                    {
                        if (processInstances.Count == 0)
                        {
                            TraceTopics.ProcessAutomation.note("How did we get Action Added notification when there are no watchers?");
                        }

                        foreach (ProcessInstance processInstance in processInstances)
                        {
                            processInstance.RaiseActionsAdded(addedActions);
                        }
                    }

                    if (changedActions.Count > 0)
                    {
                        if (processInstances.Count == 0)
                        {
                            TraceTopics.ProcessAutomation.note("How did we get Action changed notification when there are no watchers?");
                        }

                        foreach (ProcessInstance processInstance in processInstances)
                        {
                            processInstance.RaiseActionsChanged(changedActions);
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.ProcessAutomation.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes each known action from both the dictionary and the tree under _ActionsLock, then
        /// reports the cached instances as deleted to every watcher.
        /// </summary>
        internal void HandleActionDeleteNotification(List<ProcessAction> processActions)
        {
            using (TraceContext.SessionIdFromSession(ProcessManager.Session))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.verbose("Processing Action deleted event {}", Internal.StreamHelpers.TraceArray("actions=", processActions.ToArray(), "\n"));
                try
                {
                    List<ProcessAction> deletedActions = new List<ProcessAction>();
                    ProcessAction cachedAction;
                    lock (_ActionsLock)
                    {
                        foreach (ProcessAction action in processActions)
                        {
                            if (_CachedActions.TryGetValue(action.Id, out cachedAction))
                            {
                                _CachedActions.Remove(cachedAction.Id);
                                // RemoveFromHierarchy consumes the list it receives, so it gets a
                                // copy, which leaves the action's own _ParentHierarchy intact.
                                RemoveFromHierarchy(cachedAction, new List<string>(cachedAction._ParentHierarchy));
                                deletedActions.Add(cachedAction);
                                TraceTopics.ProcessAutomation.verbose("Action deleted. {}", action);
                                continue;
                            }

                            TraceTopics.ProcessAutomation.verbose("Action deleted. We don't have it in our cache? {}", action);
                        }
                    }

                    List<ProcessInstance> processInstances = new List<ProcessInstance>();

                    lock (_Watchers)
                    {
                        processInstances.AddRange(_Watchers.Keys);
                    }

                    if (deletedActions.Count > 0)
                    {
                        if (processInstances.Count == 0)
                        {
                            TraceTopics.ProcessAutomation.note("How did we get Action deleted notification when there are no watchers?");
                        }

                        foreach (ProcessInstance processInstance in processInstances)
                        {
                            processInstance.RaiseActionsDeleted(deletedActions);
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.ProcessAutomation.exception(ex);
                    throw;
                }
            }
        }

        // Recursive, be careful to make this component safe!!!!
        internal bool PlaceActionInHierarchy(ProcessAction processAction)
        {
            using (TraceContext.SessionIdFromSession(ProcessManager.Session))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.verbose("Placing '{}'/'{}' somewhere under the process '{}'. ScriptExecId={}, TaskExecId={}, StateExecId={}. {}", processAction.Id, processAction._NumericId, this.Id, processAction._ScriptExecId, processAction._TaskExecId, processAction._StateExecId, Internal.StreamHelpers.TraceArray("Parent info is ", processAction._ParentHierarchy.ToArray(), ","));

                // The objects are hanging off of the ProcessInstance
                
                List<string> tempParentHierarchy = new List<string>(processAction._ParentHierarchy);
                // The parent hierarchy lists ancestor numeric IDs from the top level down, and the
                // list is copied so that consuming entries leaves the action's own copy untouched.
                // An empty list means the action is a direct child of the process.
                if (tempParentHierarchy.Count == 0)
                {
                    lock (_ActionsLock)
                    {
                        // We about to add a direct child to the process
                        processAction.SetParentInfo(this, null, new List<string>());
                        _ChildActions.Add(processAction);
                        return true;
                    }
                }

                // Still in the hierarchy
                lock (_ActionsLock)
                {
                    // Only the top-level actions are searched here. For a hierarchy of ["7",
                    // "12"], the top-level action whose numeric ID equals "7" (ignoring case) is
                    // found, "7" is dropped, and that action is asked to place the new one under
                    // ["12"].
                    foreach (ProcessAction action in _ChildActions)
                    {
                        // The first top-level match wins, so a second top-level action with the
                        // same numeric ID is never reached.
                        if (String.Compare(action._NumericId, tempParentHierarchy[0], true) == 0)
                        {
                            // One level has dropped
                            tempParentHierarchy.RemoveAt(0);
                            // The first hierarchy entry has been consumed, so the matched action
                            // resolves the rest. If that placement returns false, the caller does
                            // not cache it.
                            return action.PlaceActionInHierarchy(this, tempParentHierarchy, processAction);
                        }
                    }
                    // No top-level action matches the first ancestor ID. The false result makes
                    // the caller drop the action without caching it.
                    TraceTopics.ProcessAutomation.warning("Could not place '{}'/'{}' anywhere under the process '{}'.", processAction.Id, processAction._NumericId, this.Id);
                    return false;
                }
            }
        }

        // Call this method only after PlaceActionInHierarchy has been called recursively which resulted is it being located in the hierarchy
        // Recursive, be careful to make this component safe!!!!
        internal bool RemoveFromHierarchy(ProcessAction processAction, List<string> parentInfo)
        {
            // Walks the same path as placement. parentInfo is consumed in place, which is why the
            // caller passes a copy.
            using (TraceContext.SessionIdFromSession(ProcessManager.Session))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.verbose("Removing '{}'/'{}' under '{}'. ScriptExecId={}, TaskExecId={}, StateExecId={}. {}", processAction.Id, processAction._NumericId, this.Id, processAction._ScriptExecId, processAction._TaskExecId, processAction._StateExecId, Internal.StreamHelpers.TraceArray("Parent info is ", parentInfo.ToArray(), ","));

                if (parentInfo.Count == 0)
                {
                    lock (_ActionsLock)
                    {
                        // The Remove result is ignored, so this returns true even if the action
                        // was not among the top-level children.
                        _ChildActions.Remove(processAction);
                        return true;
                    }
                }

                lock (_ActionsLock)
                {
                    foreach (ProcessAction action in _ChildActions)
                    {
                        // The first top-level action whose numeric ID matches the first entry,
                        // ignoring case, handles the rest of the path, and its result is returned
                        // unchanged.
                        if (String.Compare(action._NumericId, parentInfo[0], true) == 0)
                        {
                            // One level has dropped
                            parentInfo.RemoveAt(0);
                            // Actions placed deeper are removed through the child action.
                            return action.RemoveActionFromHierarchy(parentInfo, processAction);
                        }
                    }
                }

                // This point is reached only when no top-level action matches the first entry; the
                // warning and the false result come after the lock is released.
                TraceTopics.ProcessAutomation.warning("Could not find '{}'/'{}' anywhere under {}.", processAction.Id, processAction._NumericId, this.Id);
                return false;
            }
        }

        /// <summary>
        /// Unlike ReadFromNotifier, a merge overwrites existing keys, so the newest error ID or
        /// message replaces the old one. Keys that differ only in case are treated as the same key.
        /// </summary>
        internal void MergeAdditionalAttributes(Dictionary<string, string> additionalAttributes)
        {
            lock (_SyncRoot)
            {
                foreach (KeyValuePair<string, string> additionalAttribute in additionalAttributes)
                {
                    _AdditionalAttributes[additionalAttribute.Key] = additionalAttribute.Value;
                }
            }
        }

        private readonly ProcessManager _ProcessManager;
        /// <summary>
        /// Set once in the constructor from the session that was current at that time.
        /// </summary>
        internal Int64 _SessionId;

        /// <summary>
        /// These keys are looked up case-insensitively in _AdditionalAttributes by the ErrorId and
        /// ErrorMessage getters.
        /// </summary>
        internal static String _ErrorIdKey = "Error-Id";
        internal static String _ErrorMessageKey = "Error-Message";

        private Int64 _NumericId;
        private ProcessLaunchMode _ProcessLaunchMode;

        private ProcessData _InitialData;
        private ProcessDataDefinition _ProcessDataDefinition;
        /// <summary>
        /// Holds the union of watch flags last requested from the server. It only widens while
        /// watchers remain, and it is reset by the next StartWatchingImpl after the watcher list
        /// has become empty.
        /// </summary>
        private ProcessInstanceWatchSettings _CurrentWatchSettings;
    }
}
