// Part of the stand-in for the Interaction Center server: interactions and the queues they sit in.
// It keeps interactions (id, type, attributes such as Eic_State, Eic_Capabilities, Eic_RemoteName,
// the queues by scoped name such as "User Queue:alice"), conferences and consult transfers, and
// answers the interaction requests of part 002 from them: make call (92, 429), station and remote
// number connections (100, 101), interaction attributes (47 to 50), actions (90), call audio
// (94, 99, 102), secure input (812), consult transfer (800 to 803), conferences (44, 46, 804),
// phone number details (134), wrap-up (810), queue watches and contents (40 to 43), attribute
// monitors (56), alerting (54, 55), screen pops (53) and call history (51, 52). Each change reaches
// the sessions that watch it as the part's events: queue contents as event 39, interactions as 47,
// 48 and 50, auto-answer 51, history 52, screen pops 53, alerting 54, attribute monitors 55 to 57,
// wave play 95 and recording snippets 759; a session that watches an interaction that is routed
// out of its user's queue gets event 49 (lost rights). It keeps no rights of queues or monitors,
// so it sends no events 43 and 58. A conference's parties show in the queues that hold them as
// conference items (44 to 46, and in a queue's contents), under the conference's lowest party there.
//
// The store, for the other part files (chat, e-mail, callbacks, work items, voicemail, tracker):
//   StandInInteraction NewInteraction(string type, IDictionary<string, string> attributes, params string[] queues)
//       makes an interaction of a type ("Call", "Chat", "Email Interaction", "Work Item", ...) with
//       the attributes given (Eic_ObjectType the type, Eic_State filled in where missing, Eic_Capabilities from them),
//       puts it in the queues named (UserQueue(user) or any scoped name) and tells their watchers.
//   StandInInteraction FindInteraction(uint id)      the interaction, or null.
//   string Attribute(uint id, string name)           an attribute's value ("" when unset or unknown).
//   void SetAttributes(uint id, IDictionary<string, string> changes)
//       stores the values and tells the watchers of the interaction, of its queues and of the
//       attribute monitors it enters, leaves or changes in.
//   void EndInteraction(uint id, bool external)      disconnects it (state I, or E), takes it out of its
//       queues, writes the users' call history and tells the watchers that it was deallocated.
//   static string UserQueue(string userId)           "User Queue:<user>"; IsUserQueue(queue) tells one.
// All of them take the store's lock (_InteractionLock) themselves; events to the session whose
// request is being answered in this file go out after the reply. A call to a user's id, station or
// queue alerts in that user's queue (peer of the caller's call), to a workgroup in its queue;
// request 429 (a callback's call) is answered here too. It lists the features of a current server
// (server.txt): a call made for a callback is linked to it (Eic_CallbackAssociatedCallId) here,
// and a change of a queue's columns that adds none lists no contents.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.StandIn
{
    using Error = PELMEDEX.IceLib.Internal.Messages.Error;

    /// <summary>An interaction of the stand-in: its attributes and the queues that hold it.</summary>
    internal class StandInInteraction
    {
        public uint Id;
        public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly HashSet<string> Queues = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The other end of a call between two users (0 when none).</summary>
        public uint Peer;
        /// <summary>The users (besides the queues' owners) whose call history gets it when it ends.</summary>
        public readonly HashSet<string> Users = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public DateTime Begin = DateTime.UtcNow;
        public bool Ended;

        public string Type
        {
            get { return Get("Eic_ObjectType"); }
        }

        public string Get(string name)
        {
            string value;
            return Attributes.TryGetValue(name, out value) ? value : string.Empty;
        }
    }

    public partial class StandInServer
    {
        private const string TypeCall = "Call";
        private const string UserQueuePrefix = "User Queue:";
        private const string StateAlerting = "A";
        private const string StateConnected = "C";
        private const string StateHeld = "H";
        private const string StateMessaging = "M";
        private const string StateOffering = "O";
        private const string StateParked = "P";
        private const string StateProceeding = "R";
        private const string StateInternalDisconnect = "I";
        private const string StateExternalDisconnect = "E";

        private readonly object _InteractionLock = new object();
        private readonly Dictionary<uint, StandInInteraction> _Interactions = new Dictionary<uint, StandInInteraction>();
        /// <summary>Conferences by id: their parties.</summary>
        private readonly Dictionary<uint, List<uint>> _Conferences = new Dictionary<uint, List<uint>>();
        /// <summary>Consult transfers: the caller's interaction id to the consult call's.</summary>
        private readonly Dictionary<uint, uint> _Consults = new Dictionary<uint, uint>();
        /// <summary>Each user's call history: the ended interactions, newest last.</summary>
        private readonly Dictionary<string, List<StandInInteraction>> _History = new Dictionary<string, List<StandInInteraction>>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _AutoAnswer = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private ScreenPopEvent _ScreenPop;
        private uint _LastInteractionId = 1000000;

        /// <summary>The connection whose request this thread answers now; its events wait for the reply.</summary>
        [ThreadStatic]
        private static Connection _Answering;

        partial void StartInteractions(string folder)
        {
            LoadInteractions(Path.Combine(folder, "interactions.txt"));
            Answers(AnswerInteractions,
                InternalThinManagerEventIds.eThinManagerReq_QueueStartWatch, InternalThinManagerEventIds.eThinManagerReq_QueueStopWatch,
                InternalThinManagerEventIds.eThinManagerReq_QueueChangeCols, InternalThinManagerEventIds.eThinManagerReq_QueueGetContents,
                InternalThinManagerEventIds.eThinManagerReq_ConfAddParties, InternalThinManagerEventIds.eThinManagerReq_ConfGetParties,
                InternalThinManagerEventIds.eThinManagerReq_InteractionStartWatch, InternalThinManagerEventIds.eThinManagerReq_InteractionStopWatch,
                InternalThinManagerEventIds.eThinManagerReq_GetInteractionAttributes, InternalThinManagerEventIds.eThinManagerReq_SetInteractionAttributes,
                InternalThinManagerEventIds.eThinManagerReq_HistGetCallHistory, InternalThinManagerEventIds.eThinManagerReq_HistWatchCallHistory,
                InternalThinManagerEventIds.eThinManagerReq_ScreenPopWatch, InternalThinManagerEventIds.eThinManagerReq_QueueSetAlerting,
                InternalThinManagerEventIds.eThinManagerReq_WatchInteractionAlert, InternalThinManagerEventIds.eThinManagerReq_AttributeMonitor,
                InternalThinManagerEventIds.eThinManagerReq_ExecuteAction, InternalThinManagerEventIds.eThinManagerReq_MakeCall,
                InternalThinManagerEventIds.eThinManagerReq_PlayDigits, InternalThinManagerEventIds.eThinManagerReq_PlayWavAudio,
                InternalThinManagerEventIds.eThinManagerReq_MakeStationConnection, InternalThinManagerEventIds.eThinManagerReq_MakeRemoteNumberConnection,
                InternalThinManagerEventIds.eThinManagerReq_StopWavAudio, InternalThinManagerEventIds.eThinManagerReq_QueryNumberDetails2,
                InternalThinManagerEventIds.eThinManagerReq_CallbackMakeCall, InternalThinManagerEventIds.eThinManagerReq_ConsultTransferMake,
                InternalThinManagerEventIds.eThinManagerReq_ConsultTransferSpeakTo, InternalThinManagerEventIds.eThinManagerReq_ConsultTransferConclude,
                InternalThinManagerEventIds.eThinManagerReq_ConsultTransferCancel, InternalThinManagerEventIds.eThinManagerReq_ConferenceAddPartyByDialString,
                InternalThinManagerEventIds.eThinManagerReq_SetWrapupCode, InternalThinManagerEventIds.eThinManagerReq_InitiateSecureInput);
        }

        /// <summary>
        /// Reads interactions.txt: 'interaction|id|type|queue,queue|name=value|...' lines are
        /// interactions in the queues named (a bare user name means that user's queue), 'autoanswer|user' lines
        /// the users whose calls are answered at once, and a 'screenpop|action|executable|application|topic|command,command'
        /// line the screen pop that a pickup raises. A missing file leaves the store empty.
        /// </summary>
        private void LoadInteractions(string file)
        {
            foreach (string[] fields in DataLines(file))
            {
                switch (fields[0].Trim())
                {
                    case "interaction":
                    {
                        var interaction = new StandInInteraction { Id = uint.Parse(fields[1], CultureInfo.InvariantCulture) };
                        interaction.Attributes["Eic_ObjectType"] = fields[2].Trim();
                        foreach (string field in fields.Skip(4))
                        {
                            int equals = field.IndexOf('=');
                            interaction.Attributes[field.Substring(0, equals).Trim()] = field.Substring(equals + 1);
                        }
                        StoreLoaded(interaction, fields[3]);
                        break;
                    }
                    case "autoanswer":
                        _AutoAnswer.Add(fields[1].Trim());
                        break;
                    case "screenpop":
                        _ScreenPop = new ScreenPopEvent
                        {
                            ActionName = fields[1], ExecutableName = fields[2], ApplicationName = fields[3], TopicName = fields[4],
                            Commands = fields[5].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList()
                        };
                        break;
                    default:
                        throw new InvalidDataException("Unknown line in " + file + ": " + string.Join("|", fields));
                }
            }
        }

        #region The store

        internal static string UserQueue(string userId)
        {
            return UserQueuePrefix + userId;
        }

        /// <summary>Whether a queue is a user's own.</summary>
        internal static bool IsUserQueue(string queue)
        {
            return queue.StartsWith(UserQueuePrefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The user whose own queue this is, or null for another queue.</summary>
        internal static string QueueOwner(string queue)
        {
            return IsUserQueue(queue) ? queue.Substring(UserQueuePrefix.Length) : null;
        }

        internal StandInInteraction FindInteraction(uint id)
        {
            lock (_InteractionLock)
            {
                StandInInteraction interaction;
                return _Interactions.TryGetValue(id, out interaction) ? interaction : null;
            }
        }

        internal string Attribute(uint id, string name)
        {
            lock (_InteractionLock)
            {
                var interaction = FindInteraction(id);
                return interaction == null ? string.Empty : interaction.Get(name);
            }
        }

        internal StandInInteraction NewInteraction(string type, IDictionary<string, string> attributes, params string[] queues)
        {
            var interaction = new StandInInteraction();
            foreach (var pair in attributes ?? new Dictionary<string, string>())
            {
                interaction.Attributes[pair.Key] = pair.Value;
            }
            interaction.Attributes["Eic_ObjectType"] = type;
            lock (_InteractionLock)
            {
                interaction.Id = ++_LastInteractionId;
                Complete(interaction);
                _Interactions[interaction.Id] = interaction;
            }
            Update(interaction, i => i.Queues.UnionWith(queues));
            return interaction;
        }

        internal void SetAttributes(uint id, IDictionary<string, string> changes)
        {
            var interaction = FindInteraction(id);
            if (interaction != null)
            {
                Update(interaction, i => Assign(i, changes));
            }
        }

        internal void EndInteraction(uint id, bool external)
        {
            var interaction = FindInteraction(id);
            if (interaction == null || interaction.Ended)
            {
                return;
            }
            var users = new HashSet<string>(interaction.Users, StringComparer.OrdinalIgnoreCase);
            users.UnionWith(UsersOf(interaction));
            Update(interaction, i =>
            {
                i.Ended = true;
                SetState(i, external ? StateExternalDisconnect : StateInternalDisconnect);
                i.Attributes["Eic_TerminationTime"] = AttributeTime(DateTime.UtcNow);
                i.Queues.Clear();
            });
            foreach (string user in users)
            {
                AddHistory(user, interaction);
            }
            foreach (var watcher in InteractionWatchers(id))
            {
                Tell(watcher, InternalThinSessionEventIds.eThinSessionEvt_InteractionDeallocated, w => w.Write(id));
            }
            InteractionEnded(id);
        }

        /// <summary>
        /// Stores an interaction read from a data file in the queues named ('queue,queue'; a bare
        /// user name means that user's queue), completed, without telling anyone.
        /// </summary>
        private void StoreLoaded(StandInInteraction interaction, string queues)
        {
            foreach (string queue in queues.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                interaction.Queues.Add(queue.Contains(":") ? queue.Trim() : UserQueue(queue.Trim()));
            }
            Complete(interaction);
            _Interactions[interaction.Id] = interaction;
            _LastInteractionId = Math.Max(_LastInteractionId, interaction.Id);
        }

        /// <summary>Fills in the state and times where the attributes have none, and the capabilities of the type in that state.</summary>
        private static void Complete(StandInInteraction interaction)
        {
            if (!interaction.Attributes.ContainsKey("Eic_State"))
            {
                interaction.Attributes["Eic_State"] = StateAlerting;
            }
            if (!interaction.Attributes.ContainsKey("Eic_InitiationTime"))
            {
                interaction.Attributes["Eic_InitiationTime"] = AttributeTime(interaction.Begin);
            }
            interaction.Attributes["Eic_Capabilities"] = Capabilities(interaction.Type, interaction.Get("Eic_State")).ToString(CultureInfo.InvariantCulture);
        }

        private static string AttributeTime(DateTime utc)
        {
            return DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToString("yyyyMMddHHmmssK", CultureInfo.InvariantCulture);
        }

        /// <summary>What a user may do with an interaction of a type in a state.</summary>
        private static long Capabilities(string type, string state)
        {
            const int Recording = InternalInteractionCapability.CAPABILITY_RECORD | InternalInteractionCapability.CAPABILITY_PAUSE | InternalInteractionCapability.CAPABILITY_PRIVATE
                | InternalInteractionCapability.CAPABILITY_LISTEN | InternalInteractionCapability.CAPABILITY_JOIN | InternalInteractionCapability.CAPABILITY_REQUEST_HELP
                | InternalInteractionCapability.CAPABILITY_SECURE_RECORDING_PAUSE | InternalInteractionCapability.CAPABILITY_RECORDING_SNIPPET;
            const int Routing = InternalInteractionCapability.CAPABILITY_DISCONNECT | InternalInteractionCapability.CAPABILITY_TRANSFER | InternalInteractionCapability.CAPABILITY_PARK;
            long caps = 0;
            bool call = type == TypeCall;
            switch (state)
            {
                case StateAlerting:
                case StateOffering:
                    caps = Routing | InternalInteractionCapability.CAPABILITY_PICKUP;
                    if (call)
                    {
                        caps |= InternalInteractionCapability.CAPABILITY_MESSAGING | InternalInteractionCapability.CAPABILITY_TRANSFER_MSG;
                    }
                    break;
                case StateConnected:
                    caps = Routing | Recording | InternalInteractionCapability.CAPABILITY_HOLD | InternalInteractionCapability.CAPABILITY_CONSULT
                        | InternalInteractionCapability.CAPABILITY_CONFERENCEABLE | unchecked((long)(uint)InternalInteractionCapability.CAPABILITY_COACHING);
                    if (call)
                    {
                        caps |= InternalInteractionCapability.CAPABILITY_MUTE | InternalInteractionCapability.CAPABILITY_MESSAGING
                            | InternalInteractionCapability.CAPABILITY_TRANSFER_MSG | InternalInteractionCapability.CAPABILITY_SECURE_INPUT;
                    }
                    break;
                case StateHeld:
                    caps = Routing | InternalInteractionCapability.CAPABILITY_PICKUP | InternalInteractionCapability.CAPABILITY_HOLD
                        | InternalInteractionCapability.CAPABILITY_CONSULT | InternalInteractionCapability.CAPABILITY_CONFERENCEABLE;
                    break;
                case StateParked:
                    caps = InternalInteractionCapability.CAPABILITY_PICKUP | InternalInteractionCapability.CAPABILITY_DISCONNECT;
                    break;
                case StateProceeding:
                case StateMessaging:
                    caps = InternalInteractionCapability.CAPABILITY_DISCONNECT;
                    break;
            }
            return caps;
        }

        private static void SetState(StandInInteraction interaction, string state)
        {
            interaction.Attributes["Eic_State"] = state;
            interaction.Attributes["Eic_Capabilities"] = Capabilities(interaction.Type, state).ToString(CultureInfo.InvariantCulture);
            if (state == StateConnected && interaction.Get("Eic_ConnectTime").Length == 0)
            {
                interaction.Attributes["Eic_ConnectTime"] = AttributeTime(DateTime.UtcNow);
            }
        }

        private static void Assign(StandInInteraction interaction, IDictionary<string, string> changes)
        {
            foreach (var pair in changes)
            {
                if (string.Equals(pair.Key, "Eic_State", StringComparison.OrdinalIgnoreCase))
                {
                    SetState(interaction, pair.Value);
                }
                else
                {
                    interaction.Attributes[pair.Key] = pair.Value;
                }
            }
        }

        /// <summary>
        /// Changes an interaction under the store's lock and tells, by event, the sessions that
        /// watch it, its queues (before and after) and the attribute monitors it matches.
        /// </summary>
        private void Update(StandInInteraction interaction, Action<StandInInteraction> change)
        {
            Dictionary<string, string> before;
            HashSet<string> queuesBefore;
            Dictionary<string, string> after;
            HashSet<string> queuesAfter;
            lock (_InteractionLock)
            {
                before = new Dictionary<string, string>(interaction.Attributes, StringComparer.OrdinalIgnoreCase);
                queuesBefore = new HashSet<string>(interaction.Queues, StringComparer.OrdinalIgnoreCase);
                change(interaction);
                after = new Dictionary<string, string>(interaction.Attributes, StringComparer.OrdinalIgnoreCase);
                queuesAfter = new HashSet<string>(interaction.Queues, StringComparer.OrdinalIgnoreCase);
            }
            var changed = new HashSet<string>(after.Where(p => { string old; return !before.TryGetValue(p.Key, out old) || old != p.Value; }).Select(p => p.Key), StringComparer.OrdinalIgnoreCase);
            uint id = interaction.Id;
            foreach (var watcher in LoggedIn())
            {
                // The interaction's own watchers get the watched attributes that changed.
                HashSet<string> watched;
                lock (watcher.InteractionWatches)
                {
                    watcher.InteractionWatches.TryGetValue(id, out watched);
                    watched = watched == null ? null : new HashSet<string>(watched, StringComparer.OrdinalIgnoreCase);
                }
                if (watched != null)
                {
                    var names = changed.Where(watched.Contains).ToList();
                    if (names.Count > 0)
                    {
                        Tell(watcher, InternalThinSessionEventIds.eThinSessionEvt_InteractionUpdated, w => { w.Write(id); WriteAttributes(w, names, after); });
                    }
                }
                TellQueueWatcher(watcher, id, before, after, changed, queuesBefore, queuesAfter);
                TellMonitorWatcher(watcher, id, interaction.Ended, before, after, changed);
                // Routed out of the user's own queue while it goes on elsewhere: the user's watch loses its rights.
                string own = UserQueue(watcher.User.Id);
                if (watched != null && !interaction.Ended && queuesBefore.Contains(own) && !queuesAfter.Contains(own))
                {
                    Tell(watcher, InternalThinSessionEventIds.eThinSessionEvt_InteractionLostRights, w => w.Write(id));
                }
            }
            TellAlerting(interaction, before, after, queuesBefore, queuesAfter);
            QueueStatisticsFollow(queuesBefore, queuesAfter);
            OnPhoneFollows(interaction, queuesBefore, queuesAfter);
        }

        /// <summary>Called by Update when an interaction has changed: the queue statistics follow the store (StandInStatistics.cs).</summary>
        partial void QueueStatisticsFollow(HashSet<string> queuesBefore, HashSet<string> queuesAfter);

        /// <summary>Called by Update when an interaction has changed: the users' on-the-phone statuses follow it (StandInPeople.cs).</summary>
        partial void OnPhoneFollows(StandInInteraction interaction, HashSet<string> queuesBefore, HashSet<string> queuesAfter);

        /// <summary>Sends an event now, or after the reply when it goes to the session being answered.</summary>
        private void Tell(Connection connection, int eventId, Action<NotifierWriter> write)
        {
            if (connection == _Answering)
            {
                AfterReply(connection, () => Push(connection, eventId, write));
            }
            else
            {
                Push(connection, eventId, write);
            }
        }

        /// <summary>The sessions that watch an interaction.</summary>
        private IEnumerable<Connection> InteractionWatchers(uint id)
        {
            return LoggedIn().Where(c => { lock (c.InteractionWatches) return c.InteractionWatches.ContainsKey(id); });
        }

        private static string NameOf(AttributeKey key, int id)
        {
            return key == null ? "#" + id.ToString(CultureInfo.InvariantCulture) : key.Name;
        }

        private static string ReadKeyName(NotifierReader reader)
        {
            long position = reader.BaseStream.Position;
            int id = reader.ReadInt32();
            reader.BaseStream.Position = position;
            return NameOf(AttributeKey.ReadAttributeKey(reader), id);
        }

        private static List<string> ReadKeyNames(NotifierReader reader)
        {
            var names = new List<string>();
            for (int count = reader.ReadInt32(); count > 0; --count)
            {
                names.Add(ReadKeyName(reader));
            }
            return names;
        }

        private static string NameOf(AttributeKeyMsg key)
        {
            return key.KeyId == -1 ? key.KeyName : NameOf(AttributeKey.GetKey(key.KeyId), key.KeyId);
        }

        private static AttributeKeyMsg KeyMsg(string name)
        {
            var key = AttributeKey.GetKey(name);
            var message = new AttributeKeyMsg { KeyId = key.Id };
            if (key.Id == -1)
            {
                message.KeyName = key.Name;
            }
            return message;
        }

        /// <summary>A count, then each attribute's key and value.</summary>
        private static void WriteAttributes(NotifierWriter writer, ICollection<string> names, IDictionary<string, string> values)
        {
            writer.Write((uint)names.Count);
            foreach (string name in names)
            {
                string value;
                AttributeKey.WriteKey(writer, AttributeKey.GetKey(name));
                writer.Write(values.TryGetValue(name, out value) ? value : string.Empty);
            }
        }

        private static List<AttributeNameValuePair> Pairs(IEnumerable<string> names, IDictionary<string, string> values)
        {
            return names.Select(name =>
            {
                string value;
                return new AttributeNameValuePair { Key = KeyMsg(name), Value = values.TryGetValue(name, out value) ? value : string.Empty };
            }).ToList();
        }

        private Error UnknownInteraction(uint id)
        {
            return Failure(InternalHRESULTs.E_I3ERR_BAD_INTERACTION_ID, string.Format(CultureInfo.InvariantCulture, "The interaction {0} is not known to this server.", id));
        }

        #endregion

        /// <summary>Answers the interaction requests; events that follow go out after the reply.</summary>
        private void AnswerInteractions(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            _Answering = connection;
            try
            {
                switch ((int)request.EventID)
                {
                    case InternalThinManagerEventIds.eThinManagerReq_GetInteractionAttributes:
                        GetAttributes(reader, writer);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_InteractionStartWatch:
                        WatchInteractions(connection, reader, writer, true);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_InteractionStopWatch:
                        WatchInteractions(connection, reader, writer, false);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_SetInteractionAttributes:
                        SetAttributes(reader, writer);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_MakeCall:
                        MakeCall(connection, reader, writer, false);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_CallbackMakeCall:
                        MakeCall(connection, reader, writer, true);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_MakeStationConnection:
                    case InternalThinManagerEventIds.eThinManagerReq_MakeRemoteNumberConnection:
                        MakeConnection(connection, reader, writer, (int)request.EventID == InternalThinManagerEventIds.eThinManagerReq_MakeStationConnection);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_QueueStartWatch:
                        WatchQueue(connection, reader, writer);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_QueueChangeCols:
                        ChangeQueueColumns(connection, reader, writer);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_QueueStopWatch:
                        lock (connection.QueueWatches)
                        {
                            for (int count = reader.ReadInt32(); count > 0; --count)
                            {
                                connection.QueueWatches.Remove(reader.ReadString());
                            }
                        }
                        Error.Success.SendTo(null, writer);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_QueueGetContents:
                        GetQueueContents(reader, writer);
                        break;
                    default:
                        AnswerInteractionJobs(connection, (int)request.EventID, reader, writer);
                        break;
                }
            }
            finally
            {
                _Answering = null;
            }
        }


        #region Attributes

        /// <summary>The id and keys asked for; the reply gives each key with its value ("" when unset).</summary>
        private void GetAttributes(NotifierReader reader, NotifierWriter writer)
        {
            uint id = reader.ReadUInt32();
            var names = ReadKeyNames(reader);
            var interaction = FindInteraction(id);
            if (interaction == null)
            {
                UnknownInteraction(id).SendTo(null, writer);
                return;
            }
            Error.Success.SendTo(null, writer);
            lock (_InteractionLock)
            {
                WriteAttributes(writer, names, interaction.Attributes);
            }
        }

        /// <summary>
        /// Starts (with the keys, which replace those watched before) or stops the watch of each
        /// interaction; the reply holds the overall error, then one error per interaction.
        /// </summary>
        private void WatchInteractions(Connection connection, NotifierReader reader, NotifierWriter writer, bool start)
        {
            var ids = new List<uint>();
            for (int count = reader.ReadInt32(); count > 0; --count)
            {
                ids.Add(reader.ReadUInt32());
            }
            var names = start ? ReadKeyNames(reader) : new List<string>();
            var errors = new List<Error>();
            foreach (uint id in ids)
            {
                if (FindInteraction(id) == null)
                {
                    errors.Add(UnknownInteraction(id));
                    continue;
                }
                lock (connection.InteractionWatches)
                {
                    if (start)
                    {
                        connection.InteractionWatches[id] = new HashSet<string>(names, StringComparer.OrdinalIgnoreCase);
                    }
                    else
                    {
                        connection.InteractionWatches.Remove(id);
                    }
                }
                errors.Add(Error.Success);
            }
            if (start && errors.Count == 1 && errors[0].IsInError)
            {
                errors[0].SendTo(null, writer);
                return;
            }
            Error.Success.SendTo(null, writer);
            if (start)
            {
                writer.Write(errors.Count);
                foreach (var error in errors)
                {
                    error.SendTo(null, writer);
                }
            }
        }

        /// <summary>
        /// The id, then each key with its value and how it applies (replace, append, or append after
        /// a delimiter when the value so far is not empty).
        /// </summary>
        private void SetAttributes(NotifierReader reader, NotifierWriter writer)
        {
            uint id = reader.ReadUInt32();
            var interaction = FindInteraction(id);
            if (interaction == null)
            {
                UnknownInteraction(id).SendTo(null, writer);
                return;
            }
            var sets = new List<Tuple<string, string, int, string>>();
            for (int count = reader.ReadInt32(); count > 0; --count)
            {
                string name = ReadKeyName(reader);
                string value = reader.ReadString();
                int mode = reader.ReadInt32();
                string delimiter = mode == 2 ? reader.ReadString() : string.Empty;
                sets.Add(Tuple.Create(name, value, mode, delimiter));
            }
            Update(interaction, i =>
            {
                foreach (var set in sets)
                {
                    string old = i.Get(set.Item1);
                    string value = set.Item3 == 0 ? set.Item2 : old.Length == 0 ? set.Item2 : old + set.Item4 + set.Item2;
                    Assign(i, new Dictionary<string, string> { { set.Item1, value } });
                }
            });
            // The overall error, then one for each attribute.
            Error.Success.SendTo(null, writer);
            writer.Write(sets.Count);
            foreach (var set in sets)
            {
                Error.Success.SendTo(null, writer);
            }
        }

        #endregion

        #region Making calls

        /// <summary>The user that a call target names (user id, station extension or user queue), or null.</summary>
        private StandInUser UserOf(string target)
        {
            string name = QueueOwner(target) ?? target;
            StandInUser user;
            if (_Users.TryGetValue(name, out user))
            {
                return user;
            }
            return _Users.Values.FirstOrDefault(u => string.Equals(u.Station, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The workgroup with a queue that a target names (its name or its queue), or null.</summary>
        private string WorkgroupOf(string target)
        {
            string name = target.StartsWith("Workgroup Queue:", StringComparison.OrdinalIgnoreCase) ? target.Substring("Workgroup Queue:".Length) : target;
            return KnownWorkgroup(name, true);
        }

        private static bool IsDialable(string target)
        {
            return target.Length > 0 && target.Any(char.IsDigit) && target.All(c => char.IsDigit(c) || " +-().*#".IndexOf(c) >= 0);
        }

        /// <summary>
        /// Places a call from a session's user to a target: another user's call alerts in that
        /// user's queue (or is answered at once for an auto-answer user), a workgroup's in the
        /// workgroup's queue, and this side proceeds until then; an outside number answers at once. Returns null with the error written when
        /// the call cannot be placed.
        /// </summary>
        private StandInInteraction PlaceCall(Connection connection, string target, IDictionary<string, string> attributes, out Error error)
        {
            error = Error.Success;
            if (string.IsNullOrEmpty(connection.Station))
            {
                error = Failure(InternalHRESULTs.E_I3ERR_TS_STATION_NOT_ACTIVE, "The session has no station to place the call from.");
                return null;
            }
            var callee = UserOf(target);
            string workgroup = WorkgroupOf(target);
            if (callee == null && workgroup == null && !IsDialable(target))
            {
                error = Failure(InternalHRESULTs.E_I3ERR_TS_INVALID_STATION, "The target cannot be dialed: " + target);
                return null;
            }
            var user = connection.User;
            var mine = new Dictionary<string, string>(attributes, StringComparer.OrdinalIgnoreCase);
            mine["Eic_CallDirection"] = "O";
            mine["Eic_CallType"] = callee == null && workgroup == null ? "E" : "I";
            mine["Eic_RemoteAddress"] = callee == null ? target : callee.Station;
            mine["Eic_RemoteName"] = callee == null ? workgroup ?? target : callee.DisplayName;
            mine["Eic_RemoteId"] = callee == null ? string.Empty : callee.Id;
            mine["Eic_LocalAddress"] = connection.Station;
            mine["Eic_LocalName"] = user.DisplayName;
            mine["Eic_LocalUserId"] = user.Id;
            mine["Eic_UserName"] = user.Id;
            mine["Eic_State"] = callee == null && workgroup == null ? StateConnected : StateProceeding;
            var call = NewInteraction(TypeCall, mine, UserQueue(user.Id));
            if (workgroup != null)
            {
                // It alerts in the workgroup's queue until a member picks it up.
                var queued = NewInteraction(TypeCall, new Dictionary<string, string>
                {
                    { "Eic_CallDirection", "I" }, { "Eic_CallType", "I" }, { "Eic_RemoteAddress", connection.Station }, { "Eic_RemoteName", user.DisplayName },
                    { "Eic_RemoteId", user.Id }, { "Eic_WorkgroupName", workgroup }, { "Eic_State", StateAlerting }
                }, "Workgroup Queue:" + workgroup);
                lock (_InteractionLock)
                {
                    call.Peer = queued.Id;
                    queued.Peer = call.Id;
                }
            }
            if (callee != null)
            {
                bool autoAnswer = _AutoAnswer.Contains(callee.Id);
                var theirs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    { "Eic_CallDirection", "I" }, { "Eic_CallType", "I" },
                    { "Eic_RemoteAddress", connection.Station }, { "Eic_RemoteName", user.DisplayName }, { "Eic_RemoteId", user.Id },
                    { "Eic_LocalAddress", callee.Station }, { "Eic_LocalName", callee.DisplayName },
                    { "Eic_LocalUserId", callee.Id }, { "Eic_UserName", callee.Id },
                    { "Eic_State", autoAnswer ? StateConnected : StateAlerting }
                };
                var incoming = NewInteraction(TypeCall, theirs, UserQueue(callee.Id));
                lock (_InteractionLock)
                {
                    call.Peer = incoming.Id;
                    incoming.Peer = call.Id;
                }
                if (autoAnswer)
                {
                    SetAttributes(call.Id, new Dictionary<string, string> { { "Eic_State", StateConnected } });
                    foreach (var session in SessionsOf(callee.Id))
                    {
                        Tell(session, InternalThinSessionEventIds.eThinSessionEvt_InteractionAutoAnswer, w => w.Write(incoming.Id));
                    }
                }
            }
            return call;
        }

        /// <summary>
        /// Request 92: target, workgroup, attributes, stage, analysis, callback id; or 429: callback
        /// id, target, attributes. The reply is the error, then the new call's id (and on failure
        /// the failure code with no ISDN cause).
        /// </summary>
        private void MakeCall(Connection connection, NotifierReader reader, NotifierWriter writer, bool callback)
        {
            uint callbackId = callback ? reader.ReadUInt32() : 0;
            string target = reader.ReadString();
            string workgroup = callback ? string.Empty : reader.ReadString();
            var attributes = ReadDictionary(reader);
            if (!string.IsNullOrEmpty(workgroup))
            {
                attributes["Eic_WorkgroupName"] = workgroup;
            }
            if (!callback)
            {
                reader.ReadUInt32();
                reader.ReadInt32();
                callbackId = reader.ReadUInt32();
            }
            if (callbackId != 0)
            {
                if (FindInteraction(callbackId) == null)
                {
                    WriteCallFailure(writer, UnknownInteraction(callbackId));
                    return;
                }
                attributes["Eic_CallbackInteractionId"] = callbackId.ToString(CultureInfo.InvariantCulture);
            }
            Error error;
            var call = PlaceCall(connection, target, attributes, out error);
            if (call == null)
            {
                WriteCallFailure(writer, error);
                return;
            }
            if (callbackId != 0)
            {
                // The server lists CallbackImprovements: it links the callback to its call itself.
                SetAttributes(callbackId, new Dictionary<string, string> { { "Eic_CallbackAssociatedCallId", call.Id.ToString(CultureInfo.InvariantCulture) } });
            }
            Error.Success.SendTo(null, writer);
            writer.Write(call.Id);
        }

        private static void WriteCallFailure(NotifierWriter writer, Error error)
        {
            error.SendTo(null, writer);
            writer.Write(0u).Write(error.ErrorCode).Write(0u);
        }

        /// <summary>
        /// Requests 100 and 101: a station (which must be known) or a remote number, and a flag. The
        /// station connection is a call to it that the session's user holds, connected at once.
        /// </summary>
        private void MakeConnection(Connection connection, NotifierReader reader, NotifierWriter writer, bool station)
        {
            string target = reader.ReadString();
            reader.ReadBoolean();
            bool known = station ? StationKnown(target) : IsDialable(target);
            if (!known)
            {
                WriteCallFailure(writer, Failure(InternalHRESULTs.E_I3ERR_TS_INVALID_STATION, (station ? "The station is not known to this server: " : "The number cannot be dialed: ") + target));
                return;
            }
            var user = connection.User;
            var call = NewInteraction(TypeCall, new Dictionary<string, string>
            {
                { "Eic_CallDirection", "O" }, { "Eic_CallType", station ? "I" : "E" }, { "Eic_RemoteAddress", target }, { "Eic_RemoteName", target },
                { "Eic_LocalAddress", target }, { "Eic_LocalUserId", user.Id }, { "Eic_UserName", user.Id }, { "Eic_LocalName", user.DisplayName },
                { "Eic_StationName", station ? target : string.Empty }, { "Eic_State", StateConnected }
            }, UserQueue(user.Id));
            Error.Success.SendTo(null, writer);
            writer.Write(call.Id);
        }

        #endregion

        #region Queues

        /// <summary>The names of the keys watched, with the interactions' type, as the client makes each one from it.</summary>
        private static List<string> WatchedNames(IEnumerable<AttributeKeyMsg> keys)
        {
            var names = keys.Select(NameOf).ToList();
            if (!names.Contains("Eic_ObjectType", StringComparer.OrdinalIgnoreCase))
            {
                names.Add("Eic_ObjectType");
            }
            return names;
        }

        private List<StandInInteraction> InQueue(string scopedName)
        {
            lock (_InteractionLock)
            {
                return _Interactions.Values.Where(i => i.Queues.Contains(scopedName)).OrderBy(i => i.Id).ToList();
            }
        }

        /// <summary>
        /// The queue's interactions with the columns named: the parties of a conference (Eic_ConferenceId)
        /// as conference items, the others as plain items.
        /// </summary>
        private List<InteractionContent> Contents(string scopedName, List<string> names, out List<QueueContentsConferenceItemAttributes> conferenceItems)
        {
            var contents = new List<InteractionContent>();
            conferenceItems = new List<QueueContentsConferenceItemAttributes>();
            lock (_InteractionLock)
            {
                foreach (var i in InQueue(scopedName))
                {
                    uint conferenceId;
                    uint parent = ConferenceParent(i.Id, i.Attributes, scopedName, out conferenceId);
                    if (parent == 0)
                    {
                        contents.Add(new InteractionContent { InteractionType = i.Type, WireId = i.Id, Attributes = Pairs(names, i.Attributes) });
                    }
                    else
                    {
                        conferenceItems.Add(new QueueContentsConferenceItemAttributes { WireId = parent, ConferenceItemWireId = i.Id, ConferenceWireId = conferenceId, Attributes = Pairs(names, i.Attributes) });
                    }
                }
            }
            return contents;
        }

        /// <summary>
        /// The parent in a queue of an interaction that is a conference's party (its lowest party
        /// in the queue, counting the interaction as in it), with the conference's id; 0 when it is
        /// in no conference.
        /// </summary>
        private uint ConferenceParent(uint id, IDictionary<string, string> attributes, string queue, out uint conferenceId)
        {
            conferenceId = 0;
            string value;
            uint conference;
            if (!attributes.TryGetValue("Eic_ConferenceId", out value) || !uint.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out conference))
            {
                return 0;
            }
            lock (_InteractionLock)
            {
                List<uint> parties;
                if (!_Conferences.TryGetValue(conference, out parties))
                {
                    return 0;
                }
                conferenceId = conference;
                return parties.Concat(new[] { id }).Where(p => p == id || (_Interactions.ContainsKey(p) && _Interactions[p].Queues.Contains(queue))).Min();
            }
        }

        /// <summary>Request 40: the queue with its columns, and whether its contents are wanted.</summary>
        private void WatchQueue(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            var start = new QueueStartWatchRequest();
            start.ReadFrom(null, reader);
            var names = WatchedNames(start.Queue.Attributes);
            lock (connection.QueueWatches)
            {
                connection.QueueWatches[start.Queue.Name] = names;
            }
            var response = new QueueStartWatchResponse { StartWatchResult = new QueueWatchResult { ResultCode = 0, ResultText = string.Empty } };
            if (start.GetContents)
            {
                List<QueueContentsConferenceItemAttributes> conferenceItems;
                response.Interactions = Contents(start.Queue.Name, names, out conferenceItems);
                response.ConferenceItems = conferenceItems;
            }
            response.SendTo(null, writer);
        }

        /// <summary>Request 42: the queue's new columns; the reply lists its interactions with them when a column is added.</summary>
        private void ChangeQueueColumns(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            var change = new QueueChangeColsRequest();
            change.ReadFrom(null, reader);
            string queue = change.QueueToChangeColumns.Name;
            var names = WatchedNames(change.QueueToChangeColumns.Attributes);
            bool added;
            lock (connection.QueueWatches)
            {
                if (!connection.QueueWatches.ContainsKey(queue))
                {
                    new QueueChangeColsResponse { Error = Failure(InternalHRESULTs.E_I3ERR_TS_INVALID_QUEUE, "The queue is not watched: " + queue) }.SendTo(null, writer);
                    return;
                }
                added = names.Except(connection.QueueWatches[queue], StringComparer.OrdinalIgnoreCase).Any();
                connection.QueueWatches[queue] = names;
            }
            // The server lists CategorizedQueueContentsChangedMessaging: when no column is added,
            // the session has every value it watches and the reply lists nothing.
            var conferenceItems = new List<QueueContentsConferenceItemAttributes>();
            new QueueChangeColsResponse
            {
                Interactions = added ? Contents(queue, names, out conferenceItems) : new List<InteractionContent>(),
                ConferenceItems = conferenceItems
            }.SendTo(null, writer);
        }

        /// <summary>
        /// Request 43: queue and keys; the reply is a count, then each interaction's type, id and
        /// attributes (the plain items: a conference's parties are its conference items).
        /// </summary>
        private void GetQueueContents(NotifierReader reader, NotifierWriter writer)
        {
            string queue = reader.ReadString();
            var names = ReadKeyNames(reader);
            Error.Success.SendTo(null, writer);
            lock (_InteractionLock)
            {
                uint conferenceId;
                var contents = InQueue(queue).Where(i => ConferenceParent(i.Id, i.Attributes, queue, out conferenceId) == 0).ToList();
                writer.Write((uint)contents.Count);
                foreach (var interaction in contents)
                {
                    writer.Write(interaction.Type).Write(interaction.Id);
                    WriteAttributes(writer, names, interaction.Attributes);
                }
            }
        }

        /// <summary>
        /// Tells a session's queue watches what an interaction's change did to them: event 39 for
        /// plain items, and for a conference's parties conference items added (46), updated (44)
        /// and removed (45).
        /// </summary>
        private void TellQueueWatcher(Connection watcher, uint id, Dictionary<string, string> before, Dictionary<string, string> after,
            HashSet<string> changed, HashSet<string> queuesBefore, HashSet<string> queuesAfter)
        {
            List<KeyValuePair<string, List<string>>> watches;
            lock (watcher.QueueWatches)
            {
                watches = watcher.QueueWatches.ToList();
            }
            foreach (var watch in watches)
            {
                bool was = queuesBefore.Contains(watch.Key);
                bool now = queuesAfter.Contains(watch.Key);
                var names = watch.Value;
                string queue = watch.Key;
                uint conferenceBefore = 0, conferenceAfter = 0;
                uint parentBefore = was ? ConferenceParent(id, before, queue, out conferenceBefore) : 0;
                uint parentAfter = now ? ConferenceParent(id, after, queue, out conferenceAfter) : 0;
                if (parentBefore != 0 || parentAfter != 0)
                {
                    if (parentBefore == 0)
                    {
                        // The library moves a plain item that becomes a conference item itself.
                        Tell(watcher, InternalThinSessionEventIds.eThinSessionEvt_QueueConferenceItemAdded,
                            w => { w.Write(queue).Write(parentAfter).Write(id).Write(conferenceAfter); WriteAttributes(w, names, after); });
                    }
                    else if (parentAfter == 0)
                    {
                        Tell(watcher, InternalThinSessionEventIds.eThinSessionEvt_QueueConferenceItemRemoved,
                            w => w.Write(queue).Write(parentBefore).Write(id).Write(conferenceBefore));
                    }
                    else if (names.Any(changed.Contains))
                    {
                        var changedNames = names.Where(changed.Contains).ToList();
                        Tell(watcher, InternalThinSessionEventIds.eThinSessionEvt_QueueConferenceItemUpdated,
                            w => { w.Write(queue).Write(parentAfter).Write(id).Write(conferenceAfter); WriteAttributes(w, changedNames, after); });
                    }
                    if (parentAfter != 0 || !now)
                    {
                        continue;
                    }
                    // Out of its conference but still in the queue: a plain item again.
                    was = false;
                }
                var update = new QueueContentsChangedEvent { QueueName = watch.Key };
                if (!was && now)
                {
                    update.ItemsAdded.Add(new QueueContentsItemAttributes { WireId = id, Attributes = Pairs(names, after) });
                }
                else if (was && !now)
                {
                    update.ItemsRemoved.Add(new QueueContentsItem { WireId = id });
                }
                else if (was && names.Any(changed.Contains))
                {
                    update.ItemsChanged.Add(new QueueContentsItemAttributes { WireId = id, Attributes = Pairs(names.Where(changed.Contains), after) });
                }
                else
                {
                    continue;
                }
                Tell(watcher, InternalThinSessionEventIds.eThinSessionEvt_QueueContentsChanged, w => update.SendTo(null, w));
            }
        }

        #endregion

        #region Actions, audio, consult transfers, conferences and the other jobs

        private void AnswerInteractionJobs(Connection connection, int requestId, NotifierReader reader, NotifierWriter writer)
        {
            switch (requestId)
            {
                case InternalThinManagerEventIds.eThinManagerReq_ExecuteAction:
                    ExecuteAction(connection, reader).SendTo(null, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_PlayDigits:
                {
                    uint id = reader.ReadUInt32();
                    reader.ReadString();
                    ConnectedCall(id).SendTo(null, writer);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_PlayWavAudio:
                    PlayWave(reader).SendTo(null, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_StopWavAudio:
                {
                    uint id = reader.ReadUInt32();
                    (FindInteraction(id) == null ? UnknownInteraction(id) : Error.Success).SendTo(null, writer);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_QueryNumberDetails2:
                    QueryNumbers(reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_ConsultTransferMake:
                    MakeConsult(connection, reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_ConsultTransferSpeakTo:
                case InternalThinManagerEventIds.eThinManagerReq_ConsultTransferConclude:
                case InternalThinManagerEventIds.eThinManagerReq_ConsultTransferCancel:
                    ChangeConsult(connection, requestId, reader).SendTo(null, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_ConfAddParties:
                    AddParties(reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_ConfGetParties:
                {
                    var get = new ConfGetPartiesRequest();
                    get.ReadFrom(null, reader);
                    lock (_InteractionLock)
                    {
                        List<uint> conference;
                        if (!_Conferences.TryGetValue(get.ConferenceId, out conference))
                        {
                            new ConfGetPartiesResponse { Error = Failure(InternalHRESULTs.E_I3ERR_TS_CONF_DOESNT_EXIST, "The conference is not known to this server.") }.SendTo(null, writer);
                            break;
                        }
                        new ConfGetPartiesResponse { Interactions = conference.Where(p => !_Interactions[p].Ended).ToList() }.SendTo(null, writer);
                    }
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_ConferenceAddPartyByDialString:
                    InviteParty(connection, reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_SetWrapupCode:
                {
                    var wrapup = new SetWrapupCodeRequest();
                    wrapup.ReadFrom(null, reader);
                    var interaction = FindInteraction(wrapup.InteractionIdToSetWrapup);
                    if (interaction == null || FindInteraction(wrapup.InteractionId) == null)
                    {
                        new SetWrapupCodeResponse { Error = UnknownInteraction(interaction == null ? wrapup.InteractionIdToSetWrapup : wrapup.InteractionId) }.SendTo(null, writer);
                        break;
                    }
                    // The assignments are kept as one compound value, '|' between them.
                    Update(interaction, i =>
                    {
                        string set = i.Get("Eic_WrapUpCodeSet");
                        i.Attributes["Eic_WrapUpCodeSet"] = set.Length == 0 ? wrapup.WrapupAttributeValue : set + "|" + wrapup.WrapupAttributeValue;
                    });
                    new SetWrapupCodeResponse().SendTo(null, writer);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_InitiateSecureInput:
                {
                    var secure = new InitiateSecureInputRequest();
                    secure.ReadFrom(null, reader);
                    var error = ConnectedCall(secure.InteractionId);
                    if (error.IsInError || string.IsNullOrEmpty(secure.IvrHandlerName))
                    {
                        new InitiateSecureInputResponse { Error = error.IsInError ? error : Failure(InternalHRESULTs.E_I3ERR_POS_INVALID_INTERACTION_STATE, "No IVR handler was named.") }.SendTo(null, writer);
                        break;
                    }
                    string transaction = Guid.NewGuid().ToString("N");
                    SetAttributes(secure.InteractionId, new Dictionary<string, string> { { "Eic_SecureInputTransactionId", transaction }, { "Eic_SecureInputHandler", secure.IvrHandlerName } });
                    new InitiateSecureInputResponse { TransactionId = transaction }.SendTo(null, writer);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_HistGetCallHistory:
                    GetHistory(connection, reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_HistWatchCallHistory:
                    connection.HistoryWatch = reader.ReadBoolean();
                    Error.Success.SendTo(null, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_ScreenPopWatch:
                {
                    var watch = new ScreenPopWatchRequest();
                    watch.ReadFrom(null, reader);
                    connection.ScreenPopWatch = watch.StartWatch;
                    new ScreenPopWatchResponse().SendTo(null, writer);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_QueueSetAlerting:
                {
                    var alerting = new QueueSetAlertingRequest();
                    alerting.ReadFrom(null, reader);
                    lock (connection.AlertingQueues)
                    {
                        foreach (string queue in alerting.ScopedQueueNames)
                        {
                            if (alerting.Enabled)
                            {
                                connection.AlertingQueues.Add(queue);
                            }
                            else
                            {
                                connection.AlertingQueues.Remove(queue);
                            }
                        }
                    }
                    new QueueSetAlertingResponse().SendTo(null, writer);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_WatchInteractionAlert:
                    connection.AlertingWatch = reader.ReadBoolean();
                    Error.Success.SendTo(null, writer);
                    if (connection.AlertingWatch)
                    {
                        // The user, then what alerts in the user's queue now.
                        writer.Write(connection.User.Id);
                        lock (_InteractionLock)
                        {
                            var alerting = InQueue(UserQueue(connection.User.Id)).Where(i => i.Get("Eic_State") == StateAlerting).ToList();
                            writer.Write(alerting.Count);
                            foreach (var interaction in alerting)
                            {
                                WriteStartAlerting(writer, interaction.Id, interaction.Attributes, 1, null);
                            }
                        }
                    }
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_AttributeMonitor:
                    WatchAttributeMonitor(connection, reader, writer);
                    break;
            }
        }

        private Error ConnectedCall(uint id)
        {
            var interaction = FindInteraction(id);
            if (interaction == null)
            {
                return UnknownInteraction(id);
            }
            if (interaction.Type != TypeCall || interaction.Get("Eic_State") != StateConnected)
            {
                return Failure(InternalHRESULTs.E_I3ERR_POS_INVALID_INTERACTION_STATE, "The interaction is not a connected call.");
            }
            return Error.Success;
        }

        /// <summary>How long a play of request 99 takes before event 95 goes out.</summary>
        private const int PlayRunMilliseconds = 1000;

        /// <summary>
        /// Request 99: the call, a file in the server's store and whether digits stop it. The play
        /// takes its time; then event 95 tells the call's watchers.
        /// </summary>
        private Error PlayWave(NotifierReader reader)
        {
            uint id = reader.ReadUInt32();
            string file = reader.ReadString();
            reader.ReadBoolean();
            var error = ConnectedCall(id);
            if (error.IsInError)
            {
                return error;
            }
            if (GetFile(file) == null)
            {
                return Failure(InternalHRESULTs.E_I3ERR_FILE_NOT_FOUND, "The file is not on this server: " + file);
            }
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                System.Threading.Thread.Sleep(PlayRunMilliseconds);
                foreach (var watcher in InteractionWatchers(id))
                {
                    Tell(watcher, InternalThinSessionEventIds.eThinSessionEvt_PlayWavAudioResult, w => w.Write(id).Write(file));
                }
            });
            return Error.Success;
        }

        /// <summary>
        /// Request 90: a flag, the interaction, the capability bit of the action and the action's
        /// own fields. The interaction must offer the action now; it then changes as the action means.
        /// </summary>
        private Error ExecuteAction(Connection connection, NotifierReader reader)
        {
            reader.ReadBoolean();
            uint id = reader.ReadUInt32();
            uint action = reader.ReadUInt32();
            var interaction = FindInteraction(id);
            if (interaction == null)
            {
                return UnknownInteraction(id);
            }
            long capabilities;
            long.TryParse(interaction.Get("Eic_Capabilities"), NumberStyles.Integer, CultureInfo.InvariantCulture, out capabilities);
            if ((capabilities & action) == 0)
            {
                return Failure(InternalHRESULTs.E_I3ERR_POS_INVALID_INTERACTION_STATE, "The interaction does not allow this action now.");
            }
            string user = connection.User.Id;
            switch ((int)action)
            {
                case InternalInteractionCapability.CAPABILITY_PICKUP:
                    Pickup(connection, interaction);
                    break;
                case InternalInteractionCapability.CAPABILITY_DISCONNECT:
                    Disconnect(interaction);
                    break;
                case InternalInteractionCapability.CAPABILITY_HOLD:
                    Update(interaction, i => SetState(i, TurnsOn(reader) ? StateHeld : StateConnected));
                    break;
                case InternalInteractionCapability.CAPABILITY_MUTE:
                    SetAttributes(id, new Dictionary<string, string> { { "Eic_Muted", TurnsOn(reader) ? "1" : "0" } });
                    break;
                case InternalInteractionCapability.CAPABILITY_PRIVATE:
                    SetAttributes(id, new Dictionary<string, string> { { "Eic_Private", TurnsOn(reader) ? "1" : "0" } });
                    break;
                case InternalInteractionCapability.CAPABILITY_RECORD:
                {
                    bool on = TurnsOn(reader);
                    string list = reader.ReadBoolean() ? "Eic_RecordersSupv" : "Eic_Recorders";
                    Update(interaction, i => i.Attributes[list] = Toggled(i.Get(list), user, on, string.Empty));
                    break;
                }
                case InternalInteractionCapability.CAPABILITY_PAUSE:
                {
                    bool on = TurnsOn(reader);
                    string list = Members(interaction.Get("Eic_Recorders")).Any(m => Owner(m) == user.ToLowerInvariant()) ? "Eic_Recorders" : "Eic_RecordersSupv";
                    if (!Members(interaction.Get(list)).Any(m => Owner(m) == user.ToLowerInvariant()))
                    {
                        return Failure(InternalHRESULTs.E_I3ERR_POS_INVALID_INTERACTION_STATE, "The user does not record the interaction.");
                    }
                    Update(interaction, i => i.Attributes[list] = Toggled(i.Get(list), user, true, on ? ":paused" : string.Empty));
                    break;
                }
                case InternalInteractionCapability.CAPABILITY_LISTEN:
                case InternalInteractionCapability.CAPABILITY_COACHING:
                {
                    bool on = TurnsOn(reader);
                    string list = reader.ReadBoolean() ? "Eic_MonitorsSupv" : "Eic_Monitors";
                    string suffix = (int)action == InternalInteractionCapability.CAPABILITY_COACHING ? ":coach" : string.Empty;
                    Update(interaction, i => i.Attributes[list] = Toggled(i.Get(list), user, on, suffix));
                    break;
                }
                case InternalInteractionCapability.CAPABILITY_JOIN:
                    Update(interaction, i =>
                    {
                        i.Users.Add(user);
                        i.Queues.Add(UserQueue(user));
                        i.Attributes["Eic_UserName"] = Toggled(i.Get("Eic_UserName"), user, true, string.Empty);
                        SetState(i, StateConnected);
                    });
                    break;
                case InternalInteractionCapability.CAPABILITY_PARK:
                {
                    string target = reader.ReadString();
                    var parkedAt = UserOf(target);
                    string orbit = parkedAt == null ? target : parkedAt.Id;
                    Update(interaction, i =>
                    {
                        i.Users.UnionWith(UsersOf(i));
                        i.Queues.RemoveWhere(IsUserQueue);
                        i.Queues.Add("Orbit Queue:" + orbit);
                        i.Attributes["Eic_OrbitName"] = orbit;
                        SetState(i, StateParked);
                    });
                    break;
                }
                case InternalInteractionCapability.CAPABILITY_TRANSFER:
                    return Transfer(interaction, reader.ReadString());
                case InternalInteractionCapability.CAPABILITY_CONSULT:
                {
                    uint consultId = reader.ReadUInt32();
                    var consult = FindInteraction(consultId);
                    if (consult == null)
                    {
                        return UnknownInteraction(consultId);
                    }
                    return Transfer(interaction, PartyOf(consult), consult);
                }
                case InternalInteractionCapability.CAPABILITY_MESSAGING:
                {
                    // With a target, the interaction goes to that user's voicemail; without, to the user's own.
                    string target = reader.BaseStream.Position < reader.BaseStream.Length ? reader.ReadString() : user;
                    var mailbox = UserOf(target);
                    if (mailbox == null)
                    {
                        return Failure(InternalHRESULTs.E_I3ERR_TS_INVALID_STATION, "The target has no voicemail: " + target);
                    }
                    ToVoicemail(interaction, mailbox.Id);
                    break;
                }
                case InternalInteractionCapability.CAPABILITY_REQUEST_HELP:
                    SetAttributes(id, new Dictionary<string, string> { { "Eic_HelpRequest", reader.ReadString() } });
                    break;
                case InternalInteractionCapability.CAPABILITY_SECURE_RECORDING_PAUSE:
                {
                    // The change flag resumes the recording; the undo flag pauses it for the timeout (-1: until resumed).
                    bool resume = TurnsOn(reader);
                    int timeout = reader.ReadInt32();
                    SetAttributes(id, new Dictionary<string, string> { { "Eic_SecureRecordingPaused", resume ? string.Empty : timeout.ToString(CultureInfo.InvariantCulture) } });
                    break;
                }
                case InternalInteractionCapability.CAPABILITY_RECORDING_SNIPPET:
                    return RecordSnippet(connection, interaction, TurnsOn(reader));
                default:
                    return Failure(InternalHRESULTs.E_I3ERR_POS_INVALID_INTERACTION_STATE, "The stand-in does not take this action.");
            }
            return Error.Success;
        }

        /// <summary>The toggle word of an action: the change flag turns on, the undo flag off.</summary>
        private static bool TurnsOn(NotifierReader reader)
        {
            return (reader.ReadUInt32() & 2u) != 0;
        }

        private static IEnumerable<string> Members(string list)
        {
            return list.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static string Owner(string member)
        {
            return member.Split(':')[0].Trim().ToLowerInvariant();
        }

        /// <summary>A '|' list of users ("user:suffix") with the user added (with the suffix) or taken out.</summary>
        private static string Toggled(string list, string user, bool on, string suffix)
        {
            var members = Members(list).Where(m => Owner(m) != user.ToLowerInvariant()).ToList();
            if (on)
            {
                members.Add(user + suffix);
            }
            return string.Join("|", members);
        }

        private static List<string> UsersOf(StandInInteraction interaction)
        {
            return interaction.Queues.Where(IsUserQueue).Select(QueueOwner).ToList();
        }

        /// <summary>Answers an interaction: connected (and its caller with it), in the user's queue; a screen pop follows.</summary>
        private void Pickup(Connection connection, StandInInteraction interaction)
        {
            string user = connection.User.Id;
            Update(interaction, i =>
            {
                i.Queues.RemoveWhere(q => q.StartsWith("Orbit Queue:", StringComparison.OrdinalIgnoreCase) || (q.StartsWith("Workgroup Queue:", StringComparison.OrdinalIgnoreCase)));
                i.Queues.Add(UserQueue(user));
                i.Attributes["Eic_LocalUserId"] = user;
                i.Attributes["Eic_UserName"] = user;
                SetState(i, StateConnected);
            });
            var peer = interaction.Peer == 0 ? null : FindInteraction(interaction.Peer);
            if (peer != null && !peer.Ended && peer.Get("Eic_State") == StateProceeding)
            {
                Update(peer, i => SetState(i, StateConnected));
            }
            if (_ScreenPop != null)
            {
                var pop = new ScreenPopEvent
                {
                    CallId = interaction.Id, ActionName = _ScreenPop.ActionName, ExecutableName = _ScreenPop.ExecutableName,
                    ApplicationName = _ScreenPop.ApplicationName, TopicName = _ScreenPop.TopicName, Commands = _ScreenPop.Commands
                };
                foreach (var session in SessionsOf(user).Where(c => c.ScreenPopWatch))
                {
                    Tell(session, InternalThinSessionEventIds.eThinSessionEvt_ScreenPop, w => pop.SendTo(null, w));
                }
            }
        }

        /// <summary>Ends an interaction and its other end, which sees the far side hang up.</summary>
        private void Disconnect(StandInInteraction interaction)
        {
            EndInteraction(interaction.Id, false);
            if (interaction.Peer != 0)
            {
                EndInteraction(interaction.Peer, true);
            }
        }

        private void ToVoicemail(StandInInteraction interaction, string mailbox)
        {
            var users = UsersOf(interaction);
            Update(interaction, i =>
            {
                i.Users.UnionWith(users);
                i.Attributes["Eic_VoicemailTarget"] = mailbox;
                SetState(i, StateMessaging);
                i.Queues.Clear();
            });
            LeaveVoicemail(mailbox, interaction);
        }

        /// <summary>
        /// Sends an interaction on to a target: another user's or a workgroup's queue, where it
        /// alerts, or an outside number, which takes it off this server's users. A consult call given with it ends.
        /// </summary>
        private Error Transfer(StandInInteraction interaction, string target, StandInInteraction consult = null)
        {
            var to = UserOf(target);
            string workgroup = to == null ? WorkgroupOf(target) : null;
            if (to == null && workgroup == null && !IsDialable(target))
            {
                return Failure(InternalHRESULTs.E_I3ERR_TS_INVALID_STATION, "The target cannot be reached: " + target);
            }
            if (consult != null)
            {
                Disconnect(consult);
                lock (_InteractionLock)
                {
                    _Consults.Remove(interaction.Id);
                }
            }
            var from = UsersOf(interaction);
            if (workgroup != null)
            {
                Update(interaction, i =>
                {
                    i.Users.UnionWith(from);
                    i.Queues.RemoveWhere(IsUserQueue);
                    i.Queues.Add("Workgroup Queue:" + workgroup);
                    i.Attributes["Eic_WorkgroupName"] = workgroup;
                    SetState(i, StateAlerting);
                });
                return Error.Success;
            }
            if (to == null)
            {
                Update(interaction, i => i.Users.UnionWith(from));
                EndInteraction(interaction.Id, false);
                return Error.Success;
            }
            Update(interaction, i =>
            {
                i.Users.UnionWith(from);
                i.Queues.RemoveWhere(IsUserQueue);
                i.Queues.Add(UserQueue(to.Id));
                i.Attributes["Eic_LocalUserId"] = to.Id;
                i.Attributes["Eic_UserName"] = to.Id;
                i.Attributes["Eic_LocalName"] = to.DisplayName;
                i.Attributes["Eic_LocalAddress"] = to.Station;
                i.Attributes["Eic_ConsultCallId"] = string.Empty;
                i.Attributes["Eic_ConsultCallSpeakTo"] = string.Empty;
                SetState(i, StateAlerting);
            });
            return Error.Success;
        }

        /// <summary>The party at the other end of a call: its user, else its address.</summary>
        private static string PartyOf(StandInInteraction call)
        {
            string user = call.Get("Eic_RemoteId");
            return user.Length > 0 ? user : call.Get("Eic_RemoteAddress");
        }

        /// <summary>
        /// Starts or ends a snippet of the interaction's recording; an ended snippet is listed in
        /// Eic_IRRelatedSnippetRecordings (id|user|time) and its id reaches the watchers (event 759).
        /// </summary>
        private Error RecordSnippet(Connection connection, StandInInteraction interaction, bool on)
        {
            string user = connection.User.Id;
            if (on)
            {
                SetAttributes(interaction.Id, new Dictionary<string, string> { { "Eic_IRSnippetRecording", user } });
                return Error.Success;
            }
            if (interaction.Get("Eic_IRSnippetRecording").Length == 0)
            {
                return Failure(InternalHRESULTs.E_I3ERR_POS_INVALID_INTERACTION_STATE, "No snippet is being recorded.");
            }
            var snippet = Guid.NewGuid();
            Update(interaction, i =>
            {
                string list = i.Get("Eic_IRRelatedSnippetRecordings");
                string entry = snippet.ToString() + "|" + user + "|" + DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
                i.Attributes["Eic_IRRelatedSnippetRecordings"] = list.Length == 0 ? entry : list + "|" + entry;
                i.Attributes["Eic_IRSnippetRecording"] = string.Empty;
            });
            foreach (var watcher in InteractionWatchers(interaction.Id))
            {
                Tell(watcher, InternalThinSessionEventIds.eThinSessionEvt_RecordingSnippetCreated, w =>
                {
                    w.Write(interaction.Id);
                    var ion = new PELMEDEX.Ion.Serialization.BinaryWriter(w.BaseStream);
                    ion.WriteMarkerStart();
                    ion.Write(snippet);
                    ion.WriteMarkerEnd();
                });
            }
            return Error.Success;
        }

        /// <summary>
        /// Request 800: the caller's interaction, the target, the stage and attributes. The caller is
        /// held while the agent speaks with the consult call; the reply is the consult call's id.
        /// </summary>
        private void MakeConsult(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            uint callerId = reader.ReadUInt32();
            string target = reader.ReadString();
            reader.ReadInt32();
            var attributes = ReadDictionary(reader);
            var caller = FindInteraction(callerId);
            if (caller == null || caller.Ended)
            {
                UnknownInteraction(callerId).SendTo(null, writer);
                return;
            }
            Error error;
            var consult = PlaceCall(connection, target, attributes, out error);
            if (consult == null)
            {
                error.SendTo(null, writer);
                return;
            }
            lock (_InteractionLock)
            {
                _Consults[callerId] = consult.Id;
            }
            Update(caller, i =>
            {
                i.Attributes["Eic_ConsultCallId"] = consult.Id.ToString(CultureInfo.InvariantCulture);
                i.Attributes["Eic_ConsultCallSpeakTo"] = "consult";
                SetState(i, StateHeld);
            });
            Error.Success.SendTo(null, writer);
            writer.Write(consult.Id);
        }

        /// <summary>
        /// Requests 801 (the caller's interaction and who speaks: bit 2 the caller, bit 4 the consult
        /// call; the one left out is held), 802 (the caller goes to the consult call's party) and 803
        /// (the caller comes back; the client then disconnects the consult call).
        /// </summary>
        private Error ChangeConsult(Connection connection, int requestId, NotifierReader reader)
        {
            uint callerId = reader.ReadUInt32();
            uint consultId;
            lock (_InteractionLock)
            {
                if (!_Consults.TryGetValue(callerId, out consultId))
                {
                    return Failure(InternalHRESULTs.E_I3ERR_TS_CALL_DOESNT_EXIST, "The interaction has no consult transfer.");
                }
            }
            var caller = FindInteraction(callerId);
            var consult = FindInteraction(consultId);
            switch (requestId)
            {
                case InternalThinManagerEventIds.eThinManagerReq_ConsultTransferSpeakTo:
                {
                    int speakers = reader.ReadInt32();
                    bool withCaller = (speakers & 2) != 0;
                    bool withConsult = (speakers & 4) != 0;
                    string speakTo = withCaller && withConsult ? "caller|consult" : withCaller ? "caller" : withConsult ? "consult" : "none";
                    Update(caller, i =>
                    {
                        i.Attributes["Eic_ConsultCallSpeakTo"] = speakTo;
                        SetState(i, withCaller ? StateConnected : StateHeld);
                    });
                    if (!consult.Ended)
                    {
                        Update(consult, i => SetState(i, withConsult ? StateConnected : StateHeld));
                    }
                    return Error.Success;
                }
                case InternalThinManagerEventIds.eThinManagerReq_ConsultTransferConclude:
                {
                    var error = Transfer(caller, PartyOf(consult), consult);
                    if (!error.IsInError)
                    {
                        // The consult call has turned into the transferred one (event 50 to its watchers).
                        foreach (var watcher in InteractionWatchers(consultId))
                        {
                            Tell(watcher, InternalThinSessionEventIds.eThinSessionEvt_InteractionConsultMorphed, w => w.Write(consultId).Write(callerId));
                        }
                    }
                    return error;
                }
                default:
                    // The consult call stays up; the client disconnects it.
                    lock (_InteractionLock)
                    {
                        _Consults.Remove(callerId);
                    }
                    Update(caller, i =>
                    {
                        i.Attributes["Eic_ConsultCallId"] = string.Empty;
                        i.Attributes["Eic_ConsultCallSpeakTo"] = string.Empty;
                        SetState(i, StateConnected);
                    });
                    return Error.Success;
            }
        }

        /// <summary>
        /// Request 44: the conference's type, its id (0 for a new one) and the interactions, which
        /// join it connected; the reply is the conference's id.
        /// </summary>
        private void AddParties(NotifierReader reader, NotifierWriter writer)
        {
            var add = new ConfAddPartiesRequest();
            add.ReadFrom(null, reader);
            uint conferenceId = add.ConferenceId;
            var parties = add.Interactions.Select(FindInteraction).ToList();
            if (parties.Any(p => p == null || p.Ended || p.Type != add.ConferenceType))
            {
                new ConfAddPartiesResponse { Error = Failure(InternalHRESULTs.E_I3ERR_BAD_INTERACTION_ID, "Each party must be a live interaction of the conference's type.") }.SendTo(null, writer);
                return;
            }
            lock (_InteractionLock)
            {
                if (conferenceId == 0)
                {
                    conferenceId = ++_LastInteractionId;
                    _Conferences[conferenceId] = new List<uint>();
                }
                else if (!_Conferences.ContainsKey(conferenceId))
                {
                    new ConfAddPartiesResponse { Error = Failure(InternalHRESULTs.E_I3ERR_TS_CONF_DOESNT_EXIST, "The conference is not known to this server.") }.SendTo(null, writer);
                    return;
                }
                _Conferences[conferenceId].AddRange(add.Interactions.Except(_Conferences[conferenceId]));
            }
            foreach (var party in parties)
            {
                Update(party, i =>
                {
                    i.Attributes["Eic_ConferenceId"] = conferenceId.ToString(CultureInfo.InvariantCulture);
                    SetState(i, StateConnected);
                });
            }
            new ConfAddPartiesResponse { ConferenceId = conferenceId }.SendTo(null, writer);
        }

        /// <summary>
        /// Request 804: a conference (flag set) or an interaction, the target and the stage. A new
        /// call to the target joins the conference, or makes one with the interaction.
        /// </summary>
        private void InviteParty(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            uint to = reader.ReadUInt32();
            bool isConference = reader.ReadBoolean();
            string target = reader.ReadString();
            reader.ReadInt32();
            uint conferenceId = to;
            lock (_InteractionLock)
            {
                if (isConference ? !_Conferences.ContainsKey(to) : !_Interactions.ContainsKey(to))
                {
                    (isConference ? Failure(InternalHRESULTs.E_I3ERR_TS_CONF_DOESNT_EXIST, "The conference is not known to this server.") : UnknownInteraction(to)).SendTo(null, writer);
                    return;
                }
                if (!isConference)
                {
                    conferenceId = ++_LastInteractionId;
                    _Conferences[conferenceId] = new List<uint> { to };
                }
            }
            Error error;
            var call = PlaceCall(connection, target, new Dictionary<string, string>(), out error);
            if (call == null)
            {
                error.SendTo(null, writer);
                return;
            }
            lock (_InteractionLock)
            {
                _Conferences[conferenceId].Add(call.Id);
            }
            foreach (uint party in new[] { to, call.Id }.Where(p => p != conferenceId))
            {
                SetAttributes(party, new Dictionary<string, string> { { "Eic_ConferenceId", conferenceId.ToString(CultureInfo.InvariantCulture) } });
            }
            Error.Success.SendTo(null, writer);
            writer.Write(call.Id);
        }

        /// <summary>
        /// Request 134: numbers; each comes back as raw, normalized and display text, classification,
        /// whether it can be dialed, the queue it reaches (a user's station), voicemail, internal,
        /// classifications, and then for all of them the extension details.
        /// </summary>
        private void QueryNumbers(NotifierReader reader, NotifierWriter writer)
        {
            var query = new QueryNumberDetails2Request();
            query.ReadFrom(null, reader);
            Error.Success.SendTo(null, writer);
            writer.Write((uint)query.PhoneNumbers.Count);
            var users = new List<StandInUser>();
            foreach (string number in query.PhoneNumbers)
            {
                var user = _Users.Values.FirstOrDefault(u => string.Equals(u.Station, number.Trim(), StringComparison.OrdinalIgnoreCase));
                users.Add(user);
                string digits = new string(number.Where(char.IsDigit).ToArray());
                bool dialable = user != null || IsDialable(number);
                string classification = user != null ? "Intercom" : !dialable ? "Invalid" : digits.Length > 7 ? "Long Distance" : "Local";
                string normalized = user != null ? user.Station : digits.Length == 10 ? "+1" + digits : digits.Length == 11 && digits[0] == '1' ? "+" + digits : digits;
                writer.Write(number).Write(dialable ? normalized : string.Empty).Write(user != null ? user.DisplayName + " (" + user.Station + ")" : number.Trim());
                writer.Write(classification).Write(dialable).Write(user != null ? "User Queue" : string.Empty).Write(user != null ? user.Id : string.Empty);
                writer.Write(user != null).Write(user != null);
                writer.Write(1u).Write(classification);
            }
            foreach (var user in users)
            {
                writer.Write(user == null ? 0u : 2u);
                if (user != null)
                {
                    writer.Write("extension").Write(user.Station).Write("auto-dial-extension").Write("1");
                }
            }
        }

        #endregion

        #region Alerting, attribute monitors and call history

        /// <summary>One StartAlerting entry: id, action 1, alert type, auto-answer, caller, and the monitored queue if any.</summary>
        private static void WriteStartAlerting(NotifierWriter writer, uint id, IDictionary<string, string> attributes, int alertType, string queue)
        {
            string name, address;
            attributes.TryGetValue("Eic_RemoteName", out name);
            attributes.TryGetValue("Eic_RemoteAddress", out address);
            writer.Write(id).Write(1).Write(alertType).Write(false).Write(name ?? string.Empty).Write(address ?? string.Empty);
            writer.Write(queue == null ? 0 : 1);
            if (queue != null)
            {
                writer.Write(queue);
            }
        }

        /// <summary>
        /// Event 54 to the users whose queue an interaction starts or stops alerting in (when they
        /// watch alerting), and to the sessions that asked to be alerted for that queue.
        /// </summary>
        private void TellAlerting(StandInInteraction interaction, Dictionary<string, string> before, Dictionary<string, string> after,
            HashSet<string> queuesBefore, HashSet<string> queuesAfter)
        {
            string was, now;
            before.TryGetValue("Eic_State", out was);
            after.TryGetValue("Eic_State", out now);
            foreach (string queue in queuesBefore.Union(queuesAfter, StringComparer.OrdinalIgnoreCase))
            {
                bool alertedBefore = was == StateAlerting && queuesBefore.Contains(queue);
                bool alertsNow = now == StateAlerting && queuesAfter.Contains(queue);
                if (alertedBefore == alertsNow)
                {
                    continue;
                }
                string owner = QueueOwner(queue);
                foreach (var session in LoggedIn())
                {
                    bool own = session.AlertingWatch && owner != null && string.Equals(session.User.Id, owner, StringComparison.OrdinalIgnoreCase);
                    bool monitored;
                    lock (session.AlertingQueues)
                    {
                        monitored = session.AlertingQueues.Contains(queue);
                    }
                    if (!own && !monitored)
                    {
                        continue;
                    }
                    string userId = session.User.Id;
                    uint id = interaction.Id;
                    Tell(session, InternalThinSessionEventIds.eThinSessionEvt_InteractionAlert, w =>
                    {
                        w.Write(userId).Write(1);
                        if (alertsNow)
                        {
                            WriteStartAlerting(w, id, after, own ? 1 : queue.StartsWith("Workgroup Queue:", StringComparison.OrdinalIgnoreCase) ? 3 : 1, own ? null : queue);
                        }
                        else
                        {
                            w.Write(id).Write(2);
                        }
                    });
                }
            }
        }

        private static string MonitorKey(string attribute, string value)
        {
            return attribute.ToLowerInvariant() + "\n" + value;
        }

        private static bool Matches(string monitorKey, IDictionary<string, string> attributes, bool ended)
        {
            int split = monitorKey.IndexOf('\n');
            string value;
            return !ended && attributes.TryGetValue(monitorKey.Substring(0, split), out value) && string.Equals(value, monitorKey.Substring(split + 1), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Request 56: start (with the attributes to watch) or stop watching the interactions whose
        /// attribute has a value; the start reply lists them with those attributes.
        /// </summary>
        private void WatchAttributeMonitor(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            long position = reader.BaseStream.Position;
            bool start = reader.ReadBoolean();
            reader.BaseStream.Position = position;
            AttributeMonitorRequest monitor = start ? new AttributeMonitorStartWatchRequest() : new AttributeMonitorRequest();
            monitor.ReadFrom(null, reader);
            string attribute = NameOf(monitor.MonitorAttributeName);
            string key = MonitorKey(attribute, monitor.MonitorAttributeValue);
            if (!start)
            {
                lock (connection.AttributeMonitors)
                {
                    connection.AttributeMonitors.Remove(key);
                }
                Error.Success.SendTo(null, writer);
                return;
            }
            // The interactions' type goes with them, as the client makes each one from it.
            var names = WatchedNames(((AttributeMonitorStartWatchRequest)monitor).WatchedAttributes);
            lock (connection.AttributeMonitors)
            {
                connection.AttributeMonitors[key] = new KeyValuePair<AttributeKeyMsg, List<string>>(monitor.MonitorAttributeName, names);
            }
            var response = new AttributeMonitorResponse();
            lock (_InteractionLock)
            {
                foreach (var interaction in _Interactions.Values.Where(i => Matches(key, i.Attributes, i.Ended)).OrderBy(i => i.Id))
                {
                    response.Interactions.Add(new InteractionAttributes { WireId = interaction.Id, Attributes = Pairs(names, interaction.Attributes) });
                }
            }
            response.SendTo(null, writer);
        }

        /// <summary>Events 55 (now matches), 56 (no longer) and 57 (watched attributes changed) to a session's monitors.</summary>
        private void TellMonitorWatcher(Connection watcher, uint id, bool ended, Dictionary<string, string> before, Dictionary<string, string> after, HashSet<string> changed)
        {
            List<KeyValuePair<string, KeyValuePair<AttributeKeyMsg, List<string>>>> monitors;
            lock (watcher.AttributeMonitors)
            {
                monitors = watcher.AttributeMonitors.ToList();
            }
            foreach (var monitor in monitors)
            {
                bool was = Matches(monitor.Key, before, false);
                bool now = Matches(monitor.Key, after, ended);
                var names = monitor.Value.Value;
                var monitorId = new AttributeMonitorWireId { AttributeName = monitor.Value.Key, AttributeValue = monitor.Key.Substring(monitor.Key.IndexOf('\n') + 1) };
                var item = new List<InteractionAttributes> { new InteractionAttributes { WireId = id, Attributes = Pairs(names, now ? after : before) } };
                if (!was && now)
                {
                    var added = new AttributeMonitorAttributeSetEvent { MonitorId = monitorId, Interactions = item };
                    Tell(watcher, InternalThinSessionEventIds.eThinSessionEvt_AttributeMonitorAttributeSet, w => added.SendTo(null, w));
                }
                else if (was && !now)
                {
                    var removed = new AttributeMonitorAttributeUnsetEvent { MonitorId = monitorId, Interactions = item };
                    Tell(watcher, InternalThinSessionEventIds.eThinSessionEvt_AttributeMonitorAttributeUnset, w => removed.SendTo(null, w));
                }
                else if (now && names.Any(changed.Contains))
                {
                    item[0].Attributes = Pairs(names.Where(n => changed.Contains(n) || n == "Eic_ObjectType"), after);
                    var updated = new AttributeMonitorUpdateEvent { MonitorId = monitorId, Interactions = item };
                    Tell(watcher, InternalThinSessionEventIds.eThinSessionEvt_AttributeMonitorUpdate, w => updated.SendTo(null, w));
                }
            }
        }

        private static readonly string[] HistoryAttributes =
        {
            "Eic_CallDirection", "CallLog", "Eic_LocalAddress", "Eic_LocalId", "Eic_LocalName", "Eic_RemoteAddress", "Eic_RemoteId", "Eic_RemoteName", "Eic_Note"
        };

        /// <summary>A history item: id, attributes, begin and end times, and flag 1 when it was connected.</summary>
        private static void WriteHistoryItem(NotifierWriter writer, StandInInteraction interaction)
        {
            writer.Write(interaction.Id);
            WriteAttributes(writer, HistoryAttributes.Where(interaction.Attributes.ContainsKey).ToList(), interaction.Attributes);
            StreamDateTime.Write(null, writer, interaction.Begin, false);
            StreamDateTime.Write(null, writer, DateTime.UtcNow, false);
            writer.Write(interaction.Get("Eic_ConnectTime").Length > 0 ? 1u : 0u);
        }

        private void AddHistory(string user, StandInInteraction interaction)
        {
            lock (_InteractionLock)
            {
                List<StandInInteraction> history;
                if (!_History.TryGetValue(user, out history))
                {
                    history = _History[user] = new List<StandInInteraction>();
                }
                history.Add(interaction);
            }
            foreach (var session in SessionsOf(user).Where(c => c.HistoryWatch))
            {
                Tell(session, InternalThinSessionEventIds.eThinSessionEvt_HistNewCallHistoryItem, w => { lock (_InteractionLock) WriteHistoryItem(w, interaction); });
            }
        }

        /// <summary>Request 51: a time span, flags and limits; the reply lists the user's ended interactions in it, newest first.</summary>
        private void GetHistory(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            DateTime from = StreamDateTime.Read(null, reader, false);
            DateTime to = StreamDateTime.Read(null, reader, false);
            reader.ReadInt32();
            int maxItems = reader.ReadInt32();
            Error.Success.SendTo(null, writer);
            lock (_InteractionLock)
            {
                List<StandInInteraction> history;
                _History.TryGetValue(connection.User.Id, out history);
                var items = (history ?? new List<StandInInteraction>()).Where(i => (from == DateTime.MinValue || i.Begin >= from.ToUniversalTime()) && (to == DateTime.MinValue || to == DateTime.MaxValue || i.Begin <= to.ToUniversalTime()))
                    .Reverse().Take(maxItems < 0 ? int.MaxValue : maxItems).ToList();
                writer.Write(items.Count);
                foreach (var item in items)
                {
                    WriteHistoryItem(writer, item);
                }
            }
        }

        #endregion

        private partial class Connection
        {
            /// <summary>Watched interactions and the attributes watched on each.</summary>
            public readonly Dictionary<uint, HashSet<string>> InteractionWatches = new Dictionary<uint, HashSet<string>>();
            /// <summary>Watched queues by scoped name and their columns.</summary>
            public readonly Dictionary<string, List<string>> QueueWatches = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            /// <summary>Attribute monitors (attribute and value) with their key and watched attributes.</summary>
            public readonly Dictionary<string, KeyValuePair<AttributeKeyMsg, List<string>>> AttributeMonitors = new Dictionary<string, KeyValuePair<AttributeKeyMsg, List<string>>>();
            /// <summary>Queues whose alerting interactions this session is told of.</summary>
            public readonly HashSet<string> AlertingQueues = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public bool AlertingWatch;
            public bool ScreenPopWatch;
            public bool HistoryWatch;
        }
    }
}
