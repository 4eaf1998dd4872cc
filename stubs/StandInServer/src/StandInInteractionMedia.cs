// Part of the stand-in for the Interaction Center server: the interaction media beside calls. It
// keeps chats (their member interactions, one in each member's user queue, and the transcript),
// e-mail messages (their XML in the file store, with their attachments), eFAQ servers and
// entries, and supervisor assistance requests, and answers part 002's requests for them: chats
// (370 to 372, 375 to 380), e-mail (390, 399 to 407), generic objects (360), callbacks (681, 431),
// eFAQ (270, 271, 482), agent help (410) and assistance (778 to 786). The interactions themselves
// live in the store of StandInInteractions.cs; changes reach the watching sessions as the part's
// events (chat 370 to 378, e-mail 390 and 397, eFAQ 460, agent help 410 and 411, assistance 732 to 740).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.StandIn
{
    using Error = PELMEDEX.IceLib.Internal.Messages.Error;

    /// <summary>A chat: its member interactions and its transcript.</summary>
    internal class StandInChat
    {
        public readonly List<StandInChatMember> Members = new List<StandInChatMember>();
        public readonly List<StandInChatLine> Lines = new List<StandInChatLine>();
    }

    internal class StandInChatMember
    {
        public uint InteractionId;
        public string DisplayName;
        public string UserId;
        public bool IsExternal;
    }

    internal class StandInChatLine
    {
        public StandInChatMember Member;
        public string Text;
        public DateTime Time;
    }

    public partial class StandInServer
    {
        private const string TypeChat = "Chat";
        private const string TypeGeneric = "EIC Generic Object";
        private const string TypeCallback = "Callback";
        private const string UserIdKey = "UserId";

        private readonly object _MediaLock = new object();
        /// <summary>The chats by the interaction id of each member.</summary>
        private readonly Dictionary<uint, StandInChat> _Chats = new Dictionary<uint, StandInChat>();

        partial void StartInteractionMedia(string folder)
        {
            LoadInteractionMedia(Path.Combine(folder, "interactionmedia.txt"));
            Answers(AnswerInteractionMedia,
                InternalThinManagerEventIds.eThinManagerReq_ChatCreate, InternalThinManagerEventIds.eThinManagerReq_ChatSetConversationWatch,
                InternalThinManagerEventIds.eThinManagerReq_ChatGetMembers, InternalThinManagerEventIds.eThinManagerReq_ChatSendText,
                InternalThinManagerEventIds.eThinManagerReq_ChatSendURL, InternalThinManagerEventIds.eThinManagerReq_ChatSendFile,
                InternalThinManagerEventIds.eThinManagerReq_ChatSetTypingIndicator, InternalThinManagerEventIds.eThinManagerReq_ChatModifyMembers,
                InternalThinManagerEventIds.eThinManagerReq_ChatModifyUsers,
                InternalThinManagerEventIds.eThinManagerReq_GenericObjectCreate, InternalThinManagerEventIds.eThinManagerReq_CreateCallbackInteraction,
                InternalThinManagerEventIds.eThinManagerReq_CallbackCompletion);
        }

        /// <summary>
        /// Reads interactionmedia.txt (the kinds of lines are described at its top). A missing
        /// file leaves the state empty.
        /// </summary>
        private void LoadInteractionMedia(string file)
        {
            if (!File.Exists(file))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                string[] fields = line.Split('|');
                switch (fields[0].Trim())
                {
                    default:
                        throw new InvalidDataException("Unknown line in " + file + ": " + line);
                }
            }
        }

        /// <summary>Answers the requests of the media; events that follow go out after the reply.</summary>
        private void AnswerInteractionMedia(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            _Answering = connection;
            try
            {
                switch ((int)request.EventID)
                {
                    case InternalThinManagerEventIds.eThinManagerReq_ChatCreate:
                        MakeChat(connection, reader, writer);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_ChatSetConversationWatch:
                        WatchChat(connection, reader, writer);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_ChatGetMembers:
                        GetChatMembers(reader, writer);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_ChatSendText:
                    case InternalThinManagerEventIds.eThinManagerReq_ChatSendURL:
                        SendChatText(reader, writer, (int)request.EventID);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_ChatSendFile:
                        SendChatFile(reader, writer);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_ChatSetTypingIndicator:
                        SetChatTyping(reader, writer);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_ChatModifyMembers:
                    case InternalThinManagerEventIds.eThinManagerReq_ChatModifyUsers:
                        AddChatMembers(reader, writer, (int)request.EventID == InternalThinManagerEventIds.eThinManagerReq_ChatModifyUsers);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_GenericObjectCreate:
                        MakeGeneric(reader, writer);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_CreateCallbackInteraction:
                        MakeCallback(connection, reader, writer);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_CallbackCompletion:
                        SetCallbackCompletion(reader, writer);
                        break;
                }
            }
            finally
            {
                _Answering = null;
            }
        }

        #region Chats

        /// <summary>The chat a member interaction belongs to, or null.</summary>
        private StandInChat ChatOf(uint interactionId)
        {
            lock (_MediaLock)
            {
                StandInChat chat;
                return _Chats.TryGetValue(interactionId, out chat) ? chat : null;
            }
        }

        /// <summary>A user's chat interaction in the user's queue, added to the chat as a member.</summary>
        private StandInChatMember AddChatMember(StandInChat chat, StandInUser user, StandInUser other, string state)
        {
            var interaction = NewInteraction(TypeChat, new Dictionary<string, string>
            {
                { "Eic_State", state }, { "Eic_CallDirection", state == StateConnected ? "O" : "I" }, { "Eic_CallType", "I" },
                { "Eic_LocalUserId", user.Id }, { "Eic_LocalName", user.DisplayName }, { "Eic_UserName", user.Id },
                { "Eic_RemoteName", other.DisplayName }, { "Eic_RemoteId", other.Id }
            }, UserQueue(user.Id));
            var member = new StandInChatMember { InteractionId = interaction.Id, DisplayName = user.DisplayName, UserId = user.Id };
            lock (_MediaLock)
            {
                chat.Members.Add(member);
                _Chats[member.InteractionId] = chat;
            }
            return member;
        }

        /// <summary>The target user (id or display name); the reply holds the caller's chat interaction.</summary>
        private void MakeChat(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            string target = reader.ReadString();
            var user = UserOf(target) ?? _Users.Values.FirstOrDefault(u => string.Equals(u.DisplayName, target, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                Failure(InternalHRESULTs.E_I3ERR_UNKNOWN_USER, string.Format(CultureInfo.InvariantCulture, "The user '{0}' is not known to this server.", target)).SendTo(null, writer);
                return;
            }
            var chat = new StandInChat();
            var own = AddChatMember(chat, connection.User, user, StateConnected);
            AddChatMember(chat, user, connection.User, StateAlerting);
            Error.Success.SendTo(null, writer);
            writer.Write(own.InteractionId);
        }

        /// <summary>Starts or stops the watch of a chat's conversation; a start gets the transcript.</summary>
        private void WatchChat(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            uint id = reader.ReadUInt32();
            bool start = reader.ReadBoolean();
            var chat = ChatOf(id);
            if (chat == null)
            {
                NotAChat(id).SendTo(null, writer);
                return;
            }
            lock (connection.ChatWatches)
            {
                if (start)
                {
                    connection.ChatWatches.Add(id);
                }
                else
                {
                    connection.ChatWatches.Remove(id);
                }
            }
            Error.Success.SendTo(null, writer);
            if (!start)
            {
                return;
            }
            List<StandInChatLine> lines;
            lock (_MediaLock)
            {
                lines = chat.Lines.ToList();
            }
            // The lines, then their times, then each line's properties.
            writer.Write(lines.Count);
            foreach (var line in lines)
            {
                writer.Write(line.Member.DisplayName).Write(line.Member.InteractionId).Write(line.Text);
            }
            foreach (var line in lines)
            {
                StreamDateTime.Write(null, writer, line.Time, false);
            }
            foreach (var line in lines)
            {
                WriteChatProperties(writer, line.Member);
            }
        }

        private void GetChatMembers(NotifierReader reader, NotifierWriter writer)
        {
            uint id = reader.ReadUInt32();
            var chat = ChatOf(id);
            if (chat == null)
            {
                NotAChat(id).SendTo(null, writer);
                return;
            }
            List<StandInChatMember> members;
            lock (_MediaLock)
            {
                members = chat.Members.ToList();
            }
            Error.Success.SendTo(null, writer);
            writer.Write((uint)members.Count);
            foreach (var member in members)
            {
                writer.Write(member.InteractionId).Write(member.DisplayName).Write(member.IsExternal);
            }
            foreach (var member in members)
            {
                WriteChatProperties(writer, member);
            }
        }

        /// <summary>A text or a URL: it joins the transcript and reaches the members' watchers.</summary>
        private void SendChatText(NotifierReader reader, NotifierWriter writer, int eventId)
        {
            uint id = reader.ReadUInt32();
            string text = reader.ReadString();
            var chat = ChatOf(id);
            if (chat == null)
            {
                NotAChat(id).SendTo(null, writer);
                return;
            }
            StandInChatLine line;
            lock (_MediaLock)
            {
                line = new StandInChatLine { Member = chat.Members.First(m => m.InteractionId == id), Text = text, Time = DateTime.UtcNow };
                chat.Lines.Add(line);
            }
            Error.Success.SendTo(null, writer);
            bool url = eventId == InternalThinManagerEventIds.eThinManagerReq_ChatSendURL;
            TellChat(chat, url ? InternalThinSessionEventIds.eThinSessionEvt_ChatNewURL : InternalThinSessionEventIds.eThinSessionEvt_ChatNewText, w =>
            {
                w.Write(line.Member.DisplayName).Write(line.Member.InteractionId).Write(text);
                if (url)
                {
                    WriteChatProperties(w, line.Member, new KeyValuePair<string, string>("TimeStamp", line.Time.ToString("o", CultureInfo.InvariantCulture)));
                }
                else
                {
                    StreamDateTime.Write(null, w, line.Time, false);
                    WriteChatProperties(w, line.Member);
                }
            }, 0);
        }

        /// <summary>A file that was put in the file store before: it joins the transcript by name.</summary>
        private void SendChatFile(NotifierReader reader, NotifierWriter writer)
        {
            uint id = reader.ReadUInt32();
            string remoteName = reader.ReadString();
            string displayName = reader.ReadString();
            var chat = ChatOf(id);
            if (chat == null)
            {
                NotAChat(id).SendTo(null, writer);
                return;
            }
            if (GetFile(remoteName) == null)
            {
                Failure(InternalHRESULTs.E_I3ERR_FILE_NOT_FOUND, string.Format(CultureInfo.InvariantCulture, "The file '{0}' was not uploaded.", remoteName)).SendTo(null, writer);
                return;
            }
            StandInChatLine line;
            lock (_MediaLock)
            {
                line = new StandInChatLine { Member = chat.Members.First(m => m.InteractionId == id), Text = displayName, Time = DateTime.UtcNow };
                chat.Lines.Add(line);
            }
            Error.Success.SendTo(null, writer);
            TellChat(chat, InternalThinSessionEventIds.eThinSessionEvt_ChatNewFile, w =>
            {
                w.Write(line.Member.DisplayName).Write(line.Member.InteractionId).Write(remoteName).Write(displayName);
                WriteChatProperties(w, line.Member);
            }, 0);
        }

        /// <summary>The member's typing state reaches the other members' watchers.</summary>
        private void SetChatTyping(NotifierReader reader, NotifierWriter writer)
        {
            uint id = reader.ReadUInt32();
            bool typing = reader.ReadBoolean();
            var chat = ChatOf(id);
            if (chat == null)
            {
                NotAChat(id).SendTo(null, writer);
                return;
            }
            StandInChatMember member;
            lock (_MediaLock)
            {
                member = chat.Members.First(m => m.InteractionId == id);
            }
            Error.Success.SendTo(null, writer);
            TellChat(chat, InternalThinSessionEventIds.eThinSessionEvt_ChatTypingIndicator, w =>
            {
                w.Write(member.InteractionId).Write(member.DisplayName).Write(typing);
                WriteChatProperties(w, member);
            }, id);
        }

        /// <summary>
        /// Interactions (by id) or users (each gets a chat interaction in the user queue) join the
        /// chat; each join reaches the members' watchers.
        /// </summary>
        private void AddChatMembers(NotifierReader reader, NotifierWriter writer, bool users)
        {
            uint id = reader.ReadUInt32();
            var ids = new List<uint>();
            var userIds = new List<string>();
            for (int count = reader.ReadInt32(); count > 0; --count)
            {
                if (users)
                {
                    userIds.Add(reader.ReadString());
                }
                else
                {
                    ids.Add(reader.ReadUInt32());
                }
            }
            var chat = ChatOf(id);
            if (chat == null)
            {
                NotAChat(id).SendTo(null, writer);
                return;
            }
            var unknownUser = userIds.FirstOrDefault(u => UserOf(u) == null);
            if (unknownUser != null)
            {
                Failure(InternalHRESULTs.E_I3ERR_UNKNOWN_USER, string.Format(CultureInfo.InvariantCulture, "The user '{0}' is not known to this server.", unknownUser)).SendTo(null, writer);
                return;
            }
            uint unknownId = ids.FirstOrDefault(i => FindInteraction(i) == null);
            if (unknownId != 0)
            {
                UnknownInteraction(unknownId).SendTo(null, writer);
                return;
            }
            StandInChatMember inviter;
            lock (_MediaLock)
            {
                inviter = chat.Members.First(m => m.InteractionId == id);
            }
            var inviterUser = UserOf(inviter.UserId);
            var added = new List<StandInChatMember>();
            foreach (string userId in userIds)
            {
                added.Add(AddChatMember(chat, UserOf(userId), inviterUser, StateAlerting));
            }
            foreach (uint memberId in ids)
            {
                var interaction = FindInteraction(memberId);
                var member = new StandInChatMember { InteractionId = memberId, UserId = interaction.Get("Eic_LocalUserId"), DisplayName = interaction.Get("Eic_LocalName") };
                var user = UserOf(member.UserId);
                if (user != null && member.DisplayName.Length == 0)
                {
                    member.DisplayName = user.DisplayName;
                }
                member.IsExternal = user == null;
                lock (_MediaLock)
                {
                    if (chat.Members.Any(m => m.InteractionId == memberId))
                    {
                        continue;
                    }
                    chat.Members.Add(member);
                    _Chats[memberId] = chat;
                }
                added.Add(member);
            }
            Error.Success.SendTo(null, writer);
            foreach (var member in added)
            {
                var joined = member;
                TellChat(chat, InternalThinSessionEventIds.eThinSessionEvt_ChatPartyAdded, w =>
                {
                    w.Write(joined.InteractionId).Write(joined.DisplayName).Write(joined.IsExternal);
                    WriteChatProperties(w, joined);
                }, 0);
            }
        }

        /// <summary>
        /// Sends a chat event to every session that watches one of the chat's member interactions
        /// (but the one left out): the watched id, then what the writer writes.
        /// </summary>
        private void TellChat(StandInChat chat, int eventId, Action<NotifierWriter> write, uint leaveOut)
        {
            List<uint> members;
            lock (_MediaLock)
            {
                members = chat.Members.Select(m => m.InteractionId).Where(m => m != leaveOut).ToList();
            }
            foreach (var watcher in LoggedIn())
            {
                List<uint> watched;
                lock (watcher.ChatWatches)
                {
                    watched = members.Where(watcher.ChatWatches.Contains).ToList();
                }
                foreach (uint member in watched)
                {
                    uint memberId = member;
                    Tell(watcher, eventId, w => { w.Write(memberId); write(w); });
                }
            }
        }

        /// <summary>A member's properties: the user id, then any others given.</summary>
        private static void WriteChatProperties(NotifierWriter writer, StandInChatMember member, params KeyValuePair<string, string>[] others)
        {
            writer.Write(1 + others.Length);
            writer.Write(UserIdKey).Write(member.UserId ?? string.Empty);
            foreach (var pair in others)
            {
                writer.Write(pair.Key).Write(pair.Value);
            }
        }

        private Error NotAChat(uint id)
        {
            return FindInteraction(id) == null ? UnknownInteraction(id)
                : Failure(InternalHRESULTs.E_I3ERR_BAD_INTERACTION_ID, string.Format(CultureInfo.InvariantCulture, "The interaction {0} is not a chat.", id));
        }

        #endregion

        #region Generic objects and callbacks

        private static readonly string[] WireStates = { string.Empty, StateAlerting, StateConnected, StateHeld, StateParked, StateInternalDisconnect, StateExternalDisconnect, StateMessaging, "S", "Y", StateOffering, StateProceeding };

        /// <summary>A generic object in the queue named, with the state, parties and attributes given.</summary>
        private void MakeGeneric(NotifierReader reader, NotifierWriter writer)
        {
            string queue = reader.ReadString();
            int state = reader.ReadInt32();
            int direction = reader.ReadInt32();
            int localType = reader.ReadInt32();
            string localLocation = reader.ReadString();
            int remoteType = reader.ReadInt32();
            string remoteName = reader.ReadString();
            string remoteId = reader.ReadString();
            var attributes = ReadPairs(reader);
            if (!KnownQueue(queue))
            {
                Failure(InternalHRESULTs.E_I3ERR_TS_QUEUE_NOT_FOUND, string.Format(CultureInfo.InvariantCulture, "The queue '{0}' is not known to this server.", queue)).SendTo(null, writer);
                return;
            }
            attributes["Eic_State"] = state > 0 && state < WireStates.Length ? WireStates[state] : StateConnected;
            attributes["Eic_CallDirection"] = direction == 2 ? "O" : "I";
            attributes["Eic_LocalPartyType"] = localType == 1 ? "I" : "E";
            attributes["Eic_LocalAddress"] = localLocation;
            attributes["Eic_CallType"] = remoteType == 1 ? "I" : "E";
            attributes["Eic_RemoteName"] = remoteName;
            attributes["Eic_RemoteId"] = remoteId;
            var interaction = NewInteraction(TypeGeneric, attributes, queue);
            Error.Success.SendTo(null, writer);
            writer.Write(interaction.Id);
        }

        /// <summary>A callback request in the queue named, with the attributes given (such as the number to call).</summary>
        private void MakeCallback(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            string queue = reader.ReadString();
            var attributes = ReadPairs(reader);
            if (!KnownQueue(queue))
            {
                Failure(InternalHRESULTs.E_I3ERR_TS_QUEUE_NOT_FOUND, string.Format(CultureInfo.InvariantCulture, "The queue '{0}' is not known to this server.", queue)).SendTo(null, writer);
                return;
            }
            if (!attributes.ContainsKey("Eic_State"))
            {
                attributes["Eic_State"] = StateAlerting;
            }
            attributes["Eic_CallDirection"] = "I";
            var interaction = NewInteraction(TypeCallback, attributes, queue);
            Error.Success.SendTo(null, writer);
            writer.Write(interaction.Id);
        }

        /// <summary>The callback's outcome: a flag, the completion (none, success, failure, retry) and custom values.</summary>
        private void SetCallbackCompletion(NotifierReader reader, NotifierWriter writer)
        {
            uint id = reader.ReadUInt32();
            reader.ReadBoolean();
            int completion = reader.ReadInt32();
            var custom = ReadPairs(reader);
            var interaction = FindInteraction(id);
            if (interaction == null || interaction.Type != TypeCallback)
            {
                (interaction == null ? UnknownInteraction(id) : Failure(InternalHRESULTs.E_I3ERR_BAD_INTERACTION_ID, string.Format(CultureInfo.InvariantCulture, "The interaction {0} is not a callback.", id))).SendTo(null, writer);
                return;
            }
            // The attribute holds the character code of S, F or R.
            string code = completion == 1 ? "S" : completion == 2 ? "F" : completion == 3 ? "R" : string.Empty;
            custom["Eic_CallbackCompletion"] = code.Length == 0 ? string.Empty : ((int)code[0]).ToString(CultureInfo.InvariantCulture);
            SetAttributes(id, custom);
            Error.Success.SendTo(null, writer);
        }

        /// <summary>A user or workgroup queue that the stand-in knows.</summary>
        private bool KnownQueue(string scopedName)
        {
            int colon = scopedName.IndexOf(':');
            if (colon < 0)
            {
                return false;
            }
            string type = scopedName.Substring(0, colon);
            string name = scopedName.Substring(colon + 1);
            return type.Equals("User Queue", StringComparison.OrdinalIgnoreCase) ? _Users.ContainsKey(name)
                : type.Equals("Workgroup Queue", StringComparison.OrdinalIgnoreCase) && _Workgroups.ContainsKey(name);
        }

        /// <summary>A count, then key and value pairs.</summary>
        private static Dictionary<string, string> ReadPairs(NotifierReader reader)
        {
            var pairs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int count = reader.ReadInt32(); count > 0; --count)
            {
                string key = reader.ReadString();
                pairs[key] = reader.ReadString();
            }
            return pairs;
        }

        #endregion

        private partial class Connection
        {
            /// <summary>The chat member interactions whose conversation this session watches.</summary>
            public readonly HashSet<uint> ChatWatches = new HashSet<uint>();
        }
    }
}
