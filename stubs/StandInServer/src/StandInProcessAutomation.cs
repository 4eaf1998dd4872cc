// Part of the stand-in for the Interaction Center server: its process automation server. It
// answers the process manager's requests: the processes a user may launch (652) and the watch on
// them (653, answered with event 605 and again whenever they change), launching a process (654),
// cancelling process instances by instance id (659) or by numeric id (697), whether a process
// runs (703) and the watch on the saved process definitions that a user sees (667, with event 621
// when the list is replaced and 622 when definitions change: a process designer sees them all,
// another user those he may launch). Its process definitions (each with the users that may launch
// it and the older versions that may still be launched), its process designers, process instances
// and their work items come from processautomation.txt beside server.txt, and requests change them.
// A work item is a "Work Item" interaction in its user's queue in the interaction store
// (StandInInteractions.cs); it ends when its instance is cancelled.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.ProcessAutomation;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.StandIn
{
    using Error = PELMEDEX.IceLib.Internal.Messages.Error;

    public partial class StandInServer
    {
        // The definition list's request and events, which ProcessDefinitionList names by number.
        private const int WatchProcessDefinitionsRequest = 667;
        private const int ProcessDefinitionsListChangedEvent = 621;
        private const int ProcessDefinitionChangedEvent = 622;

        // The wire codes of a user's launch and of a user's debug launch (ProcessMonitor.ConvertToLaunchType).
        private const int UserLaunchType = 1;
        private const int UserTestLaunchType = 5;

        // The wire codes of the instance statuses (ProcessMonitor.ConvertToFlowStatus).
        private static readonly Dictionary<string, int> _FlowStatusCodes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "running", 2 }, { "error", 3 }, { "completed", 4 }, { "cancelled", 5 }, { "queued", 10 }
        };

        /// <summary>A saved process definition and the users that may launch it ("*" for all).</summary>
        private class StandInProcessDefinition
        {
            public string Id;
            public string Name;
            public string Description;
            public string Version;
            /// <summary>The older versions that may still be launched.</summary>
            public List<string> OlderVersions = new List<string>();
            public HashSet<string> Launchers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            public bool LaunchableBy(string userId)
            {
                return Launchers.Contains("*") || Launchers.Contains(userId);
            }
        }

        /// <summary>A process instance: its definition, status and times.</summary>
        private class StandInProcessInstance
        {
            public string Id;
            public long NumericId;
            public StandInProcessDefinition Definition;
            /// <summary>The version launched, the launch mode (1 regular, 2 debug) and whether it is a debug launch.</summary>
            public string Version;
            public int LaunchMode = 1;
            public bool Debug;
            public string Status;
            public string LaunchedBy;
            public string StartTime = string.Empty;
            public string EndTime = string.Empty;
            public string CancelReason = string.Empty;
            /// <summary>The interaction ids of the instance's work items.</summary>
            public List<uint> WorkItems = new List<uint>();

            public bool IsRunning
            {
                get { return Status == "running" || Status == "queued"; }
            }
        }

        private readonly List<StandInProcessDefinition> _ProcessDefinitions = new List<StandInProcessDefinition>();
        private readonly List<StandInProcessInstance> _ProcessInstances = new List<StandInProcessInstance>();
        private readonly HashSet<string> _ProcessDesigners = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly object _ProcessLock = new object();
        private long _LastProcessNumericId = 1000;

        partial void StartProcessAutomation(string folder)
        {
            LoadProcessAutomationState(Path.Combine(folder, "processautomation.txt"));
            Answers(AnswerProcessAutomation,
                (int)Request.IPA_GET_LAUNCHABLE_PROCESSES,
                (int)Request.IPA_SET_LAUNCHABLE_PROCESSES_WATCH,
                (int)Request.IPA_LAUNCH_PROCESS_REQUEST,
                (int)Request.IPA_CANCEL_RUNNING_PROCESS_REQUEST,
                (int)Request.IPA_CANCEL_PROCESS_INSTANCES,
                (int)Request.IPA_DOES_PROCESS_DEFINITION_EXIST,
                WatchProcessDefinitionsRequest);
        }

        /// <summary>Reads processautomation.txt (its header says what each line means); a missing file leaves the state empty.</summary>
        private void LoadProcessAutomationState(string stateFile)
        {
            foreach (string[] fields in DataLines(stateFile).Select(line => line.Select(f => f.Trim()).ToArray()))
            {
                switch (fields[0])
                {
                    case "definition":
                        var definition = new StandInProcessDefinition { Id = fields[1], Name = fields[2], Description = fields[3], Version = fields[4] };
                        definition.Launchers.UnionWith(fields[5].Split(',').Select(u => u.Trim()).Where(u => u.Length > 0));
                        _ProcessDefinitions.Add(definition);
                        break;
                    case "version":
                        _ProcessDefinitions.First(d => d.Id == fields[1]).OlderVersions.Add(fields[2]);
                        break;
                    case "designer":
                        _ProcessDesigners.Add(fields[1]);
                        break;
                    case "instance":
                        var launched = _ProcessDefinitions.First(d => d.Id == fields[3]);
                        var instance = new StandInProcessInstance
                        {
                            Id = fields[1],
                            NumericId = long.Parse(fields[2], CultureInfo.InvariantCulture),
                            Definition = launched,
                            Version = launched.Version,
                            Status = fields[4].ToLowerInvariant(),
                            LaunchedBy = fields[5],
                            StartTime = fields[6],
                            EndTime = fields.Length > 7 ? fields[7] : string.Empty
                        };
                        if (!_FlowStatusCodes.ContainsKey(instance.Status))
                        {
                            throw new InvalidDataException("Unknown process status in " + stateFile + ": " + string.Join("|", fields));
                        }
                        _ProcessInstances.Add(instance);
                        _LastProcessNumericId = Math.Max(_LastProcessNumericId, instance.NumericId);
                        break;
                    case "workitem":
                        AddWorkItem(_ProcessInstances.First(i => i.Id == fields[1]), fields[2], fields[3], fields[4],
                            DateTime.ParseExact(fields[5], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), fields[6] == "1");
                        break;
                    default:
                        throw new InvalidDataException("Unknown line in " + stateFile + ": " + string.Join("|", fields));
                }
            }
        }

        /// <summary>Puts a work item of an instance in the user's queue, with the attributes a WorkItemInteraction reads.</summary>
        private void AddWorkItem(StandInProcessInstance instance, string userId, string category, string description, DateTime dueUtc, bool transferable)
        {
            var attributes = new Dictionary<string, string>
            {
                { WorkItemInteractionAttributeName.ProcessInstanceId, instance.Id },
                { WorkItemInteractionAttributeName.ProcessNumericId, instance.NumericId.ToString(CultureInfo.InvariantCulture) },
                { WorkItemInteractionAttributeName.ProcessDefinitionId, instance.Definition.Id },
                { WorkItemInteractionAttributeName.WorkItemCategory, category },
                { WorkItemInteractionAttributeName.WorkItemDescription, description },
                { WorkItemInteractionAttributeName.WorkItemDueDate, AttributeTime(dueUtc) },
                { WorkItemInteractionAttributeName.WorkItemInitiationTime, AttributeTime(DateTime.ParseExact(instance.StartTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)) },
                { WorkItemInteractionAttributeName.WorkItemIsTransferable, transferable ? "1" : "0" },
                { WorkItemInteractionAttributeName.WorkItemError, string.Empty }
            };
            instance.WorkItems.Add(NewInteraction("Work Item", attributes, UserQueue(userId)).Id);
        }

        /// <summary>
        /// Saves a process definition (as a designer publishing it would): a new one is added, a
        /// known one changed. Sessions watching the saved definitions that see it get it in event
        /// 622, those that saw it and no longer do their new list in event 621, and the
        /// launchable-process watchers whose list it changes get their new list in event 605.
        /// </summary>
        public void SaveProcessDefinition(string id, string name, string description, string version, params string[] launchers)
        {
            StandInProcessDefinition saved;
            var watchers = LoggedIn().Where(c => c.ProcessDefinitionsWatchUser != null).ToList();
            List<Connection> sawIt;
            lock (_ProcessLock)
            {
                saved = _ProcessDefinitions.FirstOrDefault(d => d.Id == id);
                if (saved == null)
                {
                    saved = new StandInProcessDefinition { Id = id };
                    _ProcessDefinitions.Add(saved);
                }
                sawIt = watchers.Where(c => SeesProcessDefinition(c.ProcessDefinitionsWatchUser, saved)).ToList();
                saved.Name = name;
                saved.Description = description;
                saved.Version = version;
                saved.Launchers.Clear();
                saved.Launchers.UnionWith(launchers);
            }
            foreach (var watcher in watchers)
            {
                string userId = watcher.ProcessDefinitionsWatchUser;
                if (SeesProcessDefinition(userId, saved))
                {
                    Push(watcher, ProcessDefinitionChangedEvent, w => WriteProcessDefinitions(w, new[] { saved }));
                }
                else if (sawIt.Contains(watcher))
                {
                    PushSavedProcessDefinitions(watcher, userId);
                }
            }
            TellLaunchableProcessWatchers();
        }

        /// <summary>
        /// Deletes a saved process definition; the watchers that saw it get their remaining list in
        /// event 621 and the launchable-process watchers their new list in event 605. False when it
        /// is not known.
        /// </summary>
        public bool DeleteProcessDefinition(string id)
        {
            var watchers = LoggedIn().Where(c => c.ProcessDefinitionsWatchUser != null).ToList();
            List<Connection> sawIt;
            lock (_ProcessLock)
            {
                var deleted = _ProcessDefinitions.FirstOrDefault(d => d.Id == id);
                if (deleted == null)
                {
                    return false;
                }
                sawIt = watchers.Where(c => SeesProcessDefinition(c.ProcessDefinitionsWatchUser, deleted)).ToList();
                _ProcessDefinitions.Remove(deleted);
            }
            foreach (var watcher in sawIt)
            {
                PushSavedProcessDefinitions(watcher, watcher.ProcessDefinitionsWatchUser);
            }
            TellLaunchableProcessWatchers();
            return true;
        }

        /// <summary>The status of a process instance ("running", "cancelled", ...), or null when it is not known.</summary>
        public string ProcessInstanceStatus(string instanceId)
        {
            lock (_ProcessLock)
            {
                var instance = _ProcessInstances.FirstOrDefault(i => string.Equals(i.Id, instanceId, StringComparison.OrdinalIgnoreCase));
                return instance == null ? null : instance.Status;
            }
        }

        private void AnswerProcessAutomation(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            switch ((int)request.EventID)
            {
                case (int)Request.IPA_GET_LAUNCHABLE_PROCESSES:
                {
                    string userId = reader.ReadString();
                    if (!_Users.ContainsKey(userId))
                    {
                        Failure(InternalHRESULTs.E_I3ERR_UNKNOWN_USER, "The user is not known to this server.").SendTo(null, writer);
                        return;
                    }
                    Error.Success.SendTo(null, writer);
                    WriteProcessDefinitions(writer, LaunchableProcesses(userId));
                    break;
                }
                case (int)Request.IPA_SET_LAUNCHABLE_PROCESSES_WATCH:
                {
                    string userId = reader.ReadString();
                    bool watch = reader.ReadBoolean();
                    connection.LaunchableProcessesWatchUser = watch ? userId : null;
                    Error.Success.SendTo(null, writer);
                    if (watch)
                    {
                        // The watch starts with the current list, as each change later brings the new one.
                        AfterReply(connection, () => PushLaunchableProcesses(connection, userId));
                    }
                    break;
                }
                case WatchProcessDefinitionsRequest:
                {
                    string userId = reader.ReadString();
                    bool watch = reader.ReadBoolean();
                    if (!_Users.ContainsKey(userId))
                    {
                        Failure(InternalHRESULTs.E_I3ERR_UNKNOWN_USER, "The user is not known to this server.").SendTo(null, writer);
                        return;
                    }
                    connection.ProcessDefinitionsWatchUser = watch ? userId : null;
                    Error.Success.SendTo(null, writer);
                    if (watch)
                    {
                        WriteProcessDefinitions(writer, SavedProcessDefinitions(userId));
                    }
                    break;
                }
                case (int)Request.IPA_LAUNCH_PROCESS_REQUEST:
                    LaunchProcess(connection, reader, writer);
                    break;
                case (int)Request.IPA_CANCEL_RUNNING_PROCESS_REQUEST:
                case (int)Request.IPA_CANCEL_PROCESS_INSTANCES:
                    // The work items that a cancel ends are told to this session after the reply.
                    _Answering = connection;
                    try
                    {
                        CancelProcessInstances(request.EventID == (uint)Request.IPA_CANCEL_PROCESS_INSTANCES, reader, writer);
                    }
                    finally
                    {
                        _Answering = null;
                    }
                    break;
                case (int)Request.IPA_DOES_PROCESS_DEFINITION_EXIST:
                {
                    // Whether an instance of the definition is running, as CheckForRunningProcess asks.
                    string definitionId = reader.ReadString();
                    bool running;
                    lock (_ProcessLock)
                    {
                        running = _ProcessInstances.Any(i => i.IsRunning && string.Equals(i.Definition.Id, definitionId, StringComparison.OrdinalIgnoreCase));
                    }
                    Error.Success.SendTo(null, writer);
                    writer.Write(running);
                    break;
                }
            }
        }

        /// <summary>Whether the user sees the saved definition: a process designer sees each, another user those he may launch.</summary>
        private bool SeesProcessDefinition(string userId, StandInProcessDefinition definition)
        {
            return _ProcessDesigners.Contains(userId) || definition.LaunchableBy(userId);
        }

        private List<StandInProcessDefinition> SavedProcessDefinitions(string userId)
        {
            lock (_ProcessLock)
            {
                return _ProcessDefinitions.Where(d => SeesProcessDefinition(userId, d)).ToList();
            }
        }

        /// <summary>Event 621: the saved definitions the user sees.</summary>
        private void PushSavedProcessDefinitions(Connection connection, string userId)
        {
            var saved = SavedProcessDefinitions(userId);
            Push(connection, ProcessDefinitionsListChangedEvent, w => WriteProcessDefinitions(w, saved));
        }

        private List<StandInProcessDefinition> LaunchableProcesses(string userId)
        {
            lock (_ProcessLock)
            {
                return _ProcessDefinitions.Where(d => d.LaunchableBy(userId)).ToList();
            }
        }

        /// <summary>Event 605: the user id, then the processes the user may launch.</summary>
        private void PushLaunchableProcesses(Connection connection, string userId)
        {
            var launchable = LaunchableProcesses(userId);
            Push(connection, (int)NotificationMessage.IPA_NOTIFY_PROCESS_AUTOMATION_SERVER_STATE_CHANGE, w =>
            {
                w.Write(userId);
                WriteProcessDefinitions(w, launchable);
            });
        }

        private void TellLaunchableProcessWatchers()
        {
            foreach (var watcher in LoggedIn().Where(c => c.LaunchableProcessesWatchUser != null))
            {
                PushLaunchableProcesses(watcher, watcher.LaunchableProcessesWatchUser);
            }
        }

        /// <summary>The definitions as ProcessDefinition reads them: id, name, description and attributes.</summary>
        private static void WriteProcessDefinitions(NotifierWriter writer, ICollection<StandInProcessDefinition> definitions)
        {
            writer.Write((uint)definitions.Count);
            foreach (var definition in definitions)
            {
                writer.Write(definition.Id).Write(definition.Name).Write(definition.Description);
                writer.Write(1u).Write("PublishedVersion").Write(definition.Version);
            }
        }

        /// <summary>
        /// Launches a process the user may launch, found by definition id or else by name (as
        /// WriteLaunchParametersToMessage writes them), in the version asked for (the published one
        /// when none is) and the launch mode asked for, and answers with the new running instance.
        /// An input document that is not XML or a version the definition does not have is refused.
        /// </summary>
        private void LaunchProcess(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            string definitionId = reader.ReadString();
            string name = reader.ReadString();
            string input = reader.ReadString();
            reader.ReadUInt32();    // the associated interaction
            string version = reader.ReadString();
            int launchMode = reader.ReadInt32();
            bool debug = reader.ReadBoolean();
            if (input.Length > 0)
            {
                try
                {
                    new XmlDocument().LoadXml(input);
                }
                catch (XmlException e)
                {
                    Failure(InternalHRESULTs.E_I3ERR_IPA_INVALID_INPUT, "The input document is not XML: " + e.Message).SendTo(null, writer);
                    return;
                }
            }

            StandInProcessInstance instance;
            lock (_ProcessLock)
            {
                var definition = _ProcessDefinitions.FirstOrDefault(d => d.LaunchableBy(connection.User.Id)
                    && (definitionId.Length > 0 ? string.Equals(d.Id, definitionId, StringComparison.OrdinalIgnoreCase) : string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase)));
                if (definition == null)
                {
                    Failure(InternalHRESULTs.E_I3ERR_IPA_ERROR, string.Format(CultureInfo.InvariantCulture, "No process '{0}' may be launched by {1}.", definitionId.Length > 0 ? definitionId : name, connection.User.Id)).SendTo(null, writer);
                    return;
                }
                string launched = version.Length == 0 ? definition.Version
                    : new[] { definition.Version }.Concat(definition.OlderVersions).FirstOrDefault(v => SameVersion(v, version));
                if (launched == null)
                {
                    Failure(InternalHRESULTs.E_I3ERR_IPA_FLOW_VERSION, string.Format(CultureInfo.InvariantCulture, "The process '{0}' has no version {1}.", definition.Name, version)).SendTo(null, writer);
                    return;
                }
                instance = new StandInProcessInstance
                {
                    Id = Guid.NewGuid().ToString(),
                    NumericId = ++_LastProcessNumericId,
                    Definition = definition,
                    Version = launched,
                    LaunchMode = launchMode,
                    Debug = debug,
                    Status = "running",
                    LaunchedBy = connection.User.Id,
                    StartTime = UtcNowText()
                };
                _ProcessInstances.Add(instance);
            }
            Error.Success.SendTo(null, writer);
            writer.Write(0u).Write(0u).Write(1u);
            WriteProcessInstance(writer, instance);
        }

        /// <summary>Whether two versions are the same, one perhaps with more fields ("2.1.0.0" and "2.1").</summary>
        private static bool SameVersion(string first, string second)
        {
            const string trailingZeros = @"(\.0)+$";
            return Regex.Replace(first, trailingZeros, string.Empty) == Regex.Replace(second, trailingZeros, string.Empty);
        }

        /// <summary>An instance as DecodeProcessInstanceNotification reads it, with no notes, interactions or attributes.</summary>
        private void WriteProcessInstance(NotifierWriter writer, StandInProcessInstance instance)
        {
            StandInUser launcher;
            _Users.TryGetValue(instance.LaunchedBy, out launcher);
            writer.Write(_FlowStatusCodes[instance.Status]).Write(CultureInfo.InvariantCulture.TextInfo.ToTitleCase(instance.Status));
            writer.Write(instance.Id).Write(instance.Definition.Id).Write(instance.LaunchMode).Write(instance.NumericId);
            writer.Write(instance.Definition.Name).Write(instance.Definition.Description).Write(instance.Version);
            writer.Write(string.Empty).Write(instance.LaunchedBy).Write(instance.Debug ? UserTestLaunchType : UserLaunchType).Write(launcher == null ? instance.LaunchedBy : launcher.DisplayName);
            writer.Write(instance.StartTime).Write(instance.EndTime).Write(instance.CancelReason).Write(string.Empty);
            writer.Write(0u).Write(0u).Write(0u);
        }

        /// <summary>
        /// Cancels instances given by instance id (659) or by numeric id (697), each with its
        /// reason; each gets code 0 when it was running, or an error code and text. The work items
        /// of the instances cancelled end.
        /// </summary>
        private void CancelProcessInstances(bool byNumericId, NotifierReader reader, NotifierWriter writer)
        {
            int count = reader.ReadInt32();
            var results = new List<KeyValuePair<int, string>>();
            var endedWorkItems = new List<uint>();
            lock (_ProcessLock)
            {
                for (int i = 0; i < count; ++i)
                {
                    StandInProcessInstance instance;
                    string key;
                    if (byNumericId)
                    {
                        long numericId = reader.ReadInt64();
                        key = numericId.ToString(CultureInfo.InvariantCulture);
                        instance = _ProcessInstances.FirstOrDefault(p => p.NumericId == numericId);
                    }
                    else
                    {
                        key = reader.ReadString();
                        instance = _ProcessInstances.FirstOrDefault(p => string.Equals(p.Id, key, StringComparison.OrdinalIgnoreCase));
                    }
                    string reason = reader.ReadString();
                    if (instance == null)
                    {
                        results.Add(new KeyValuePair<int, string>(InternalHRESULTs.E_I3ERR_IPA_INVALID_PROCESS_INSTANCEID, "No process instance " + key + "."));
                    }
                    else if (!instance.IsRunning)
                    {
                        results.Add(new KeyValuePair<int, string>(InternalHRESULTs.E_I3ERR_IPA_ERROR, "The process instance " + key + " is " + instance.Status + "."));
                    }
                    else
                    {
                        instance.Status = "cancelled";
                        instance.CancelReason = reason;
                        instance.EndTime = UtcNowText();
                        results.Add(new KeyValuePair<int, string>(0, string.Empty));
                        endedWorkItems.AddRange(instance.WorkItems);
                    }
                }
            }
            foreach (uint workItem in endedWorkItems)
            {
                EndInteraction(workItem, false);
            }
            Error.Success.SendTo(null, writer);
            writer.Write((uint)results.Count);
            foreach (var result in results)
            {
                writer.Write(result.Key);
                if (result.Key < 0)
                {
                    writer.Write(result.Value);
                }
            }
        }

        private partial class Connection
        {
            public volatile string LaunchableProcessesWatchUser;
            public volatile string ProcessDefinitionsWatchUser;
        }
    }
}
