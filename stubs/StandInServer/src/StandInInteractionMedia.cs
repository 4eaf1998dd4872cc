// Part of the stand-in for the Interaction Center server: the interaction media beside calls. It
// keeps chats (their member interactions, one in each member's user queue, and the transcript),
// e-mail messages (their XML, in the library's own serialized form, and bodies; attachments in the
// file store), an e-mail address book, eFAQ servers and entries, and supervisor assistance
// requests, and answers part 002's requests for them: chats (370 to 372, 375 to 380), e-mail
// (390, 399 to 407), generic objects (360), callbacks (681, 431), eFAQ (270, 271, 482), agent help
// (410) and assistance (778 to 786). The interactions themselves live in the store of
// StandInInteractions.cs, which tells this file when one ends. Changes reach the watching sessions
// as the part's events: chat 370, 371, 372, 376, 377, 378; e-mail 390 and 397; eFAQ 460; agent
// help 410 and 411; assistance 732 to 737 and 740. Its starting state is interactionmedia.txt.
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

    /// <summary>A supervisor assistance request: who asked, about what, who took part and what was said.</summary>
    internal class StandInAssistance
    {
        public string Id;
        public DateTime Initiated;
        public string Workgroup;
        public string Station;
        public StandInUser Initiator;
        public uint InteractionId;
        public int State;
        /// <summary>The participants: user, and what they did (1 initiated, 2 ignored, 3 accepted).</summary>
        public readonly List<KeyValuePair<StandInUser, int>> Participants = new List<KeyValuePair<StandInUser, int>>();
        public readonly List<Tuple<DateTime, StandInUser, string>> History = new List<Tuple<DateTime, StandInUser, string>>();
    }

    /// <summary>An eFAQ server: its topics (name and description) and entries.</summary>
    internal class StandInEFaqServer
    {
        public string Name;
        public readonly List<KeyValuePair<string, string>> Topics = new List<KeyValuePair<string, string>>();
        public readonly List<StandInEFaqEntry> Entries = new List<StandInEFaqEntry>();
    }

    internal class StandInEFaqEntry
    {
        public string Id;
        public string Topic;
        public string Question;
        public string Answer;
        public int Used;
    }

    /// <summary>An e-mail message: its XML (in the library's own classes) and its bodies by content type.</summary>
    internal class StandInEmail
    {
        public PELMEDEX.IceLib.Internal.XmlEmailMessage Xml;
        public readonly List<KeyValuePair<string, string>> Bodies = new List<KeyValuePair<string, string>>();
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
        private readonly Dictionary<string, StandInAssistance> _Assistance = new Dictionary<string, StandInAssistance>(StringComparer.OrdinalIgnoreCase);
        private int _LastAssistanceId;
        private readonly List<StandInEFaqServer> _EFaqServers = new List<StandInEFaqServer>();
        /// <summary>The entries that each eFAQ query (by its id) returned.</summary>
        private readonly Dictionary<long, List<StandInEFaqEntry>> _EFaqQueries = new Dictionary<long, List<StandInEFaqEntry>>();
        private long _LastEFaqQuery;
        private const string TypeEmail = "Email Interaction";
        /// <summary>The e-mail messages by interaction id, and the attached messages by cookie.</summary>
        private readonly Dictionary<uint, StandInEmail> _Emails = new Dictionary<uint, StandInEmail>();
        private readonly Dictionary<string, StandInEmail> _AttachedMessages = new Dictionary<string, StandInEmail>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The address book that name resolution searches: address and display name.</summary>
        private readonly List<KeyValuePair<string, string>> _EmailAddresses = new List<KeyValuePair<string, string>>();
        private int _LastAttachment;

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
                InternalThinManagerEventIds.eThinManagerReq_CallbackCompletion,
                InternalThinManagerEventIds.eThinManagerReq_AgentHelpResponse,
                InternalThinManagerEventIds.eThinManagerReq_StartWatchAgentAssistanceList, InternalThinManagerEventIds.eThinManagerReq_StopWatchAgentAssistanceList,
                InternalThinManagerEventIds.eThinManagerReq_StartWatchAgentAssistanceItem, InternalThinManagerEventIds.eThinManagerReq_StopWatchAgentAssistanceItem,
                InternalThinManagerEventIds.eThinManagerReq_CreateAgentAssistanceRequest, InternalThinManagerEventIds.eThinManagerReq_CompleteAgentAssistanceRequest,
                InternalThinManagerEventIds.eThinManagerReq_AcceptAgentAssistanceRequest, InternalThinManagerEventIds.eThinManagerReq_IgnoreAgentAssistanceRequest,
                InternalThinManagerEventIds.eThinManagerReq_SendAgentAssistanceMessage,
                InternalThinManagerEventIds.eThinManagerReq_SetEFaqWatch, InternalThinManagerEventIds.eThinManagerReq_EFaqQuery,
                InternalThinManagerEventIds.eThinManagerReq_EFaqMarkUsed,
                InternalThinManagerEventIds.eThinManagerReq_EmailResolveName, InternalThinManagerEventIds.eThinManagerReq_EmailGetContents,
                InternalThinManagerEventIds.eThinManagerReq_EmailCreate2, InternalThinManagerEventIds.eThinManagerReq_EmailSave,
                InternalThinManagerEventIds.eThinManagerReq_EmailSend2, InternalThinManagerEventIds.eThinManagerReq_EmailDownloadAttachedMessage,
                InternalThinManagerEventIds.eThinManagerReq_EmailDownloadAttachment, InternalThinManagerEventIds.eThinManagerReq_EmailUploadAttachment,
                InternalThinManagerEventIds.eThinManagerReq_EmailRemoveAttachment, InternalThinManagerEventIds.eThinManagerReq_EmailDownloadAttachmentHttp);
        }

        /// <summary>
        /// Reads interactionmedia.txt (the kinds of lines are described at its top). A missing
        /// file leaves the state empty.
        /// </summary>
        private void LoadInteractionMedia(string file)
        {
            foreach (string[] fields in DataLines(file))
            {
                switch (fields[0].Trim())
                {
                    case "efaqserver":
                    {
                        var server = new StandInEFaqServer { Name = fields[1].Trim() };
                        foreach (string topic in fields.Skip(2))
                        {
                            int colon = topic.IndexOf(':');
                            server.Topics.Add(new KeyValuePair<string, string>(topic.Substring(0, colon).Trim(), topic.Substring(colon + 1).Trim()));
                        }
                        _EFaqServers.Add(server);
                        break;
                    }
                    case "efaqentry":
                        _EFaqServers.First(e => e.Name == fields[1].Trim()).Entries.Add(new StandInEFaqEntry { Topic = fields[2].Trim(), Id = fields[3].Trim(), Question = fields[4], Answer = fields[5] });
                        break;
                    case "email":
                    {
                        var interaction = new StandInInteraction { Id = uint.Parse(fields[1], CultureInfo.InvariantCulture) };
                        interaction.Attributes["Eic_ObjectType"] = TypeEmail;
                        interaction.Attributes["Eic_CallDirection"] = "I";
                        interaction.Attributes["Eic_RemoteName"] = fields[3];
                        interaction.Attributes["Eic_RemoteAddress"] = fields[4];
                        interaction.Attributes["Eic_Subject"] = fields[5];
                        StoreLoaded(interaction, fields[2]);
                        interaction.Attributes["Eic_Capabilities"] = EmailCapabilities(interaction.Get("Eic_Capabilities"), false);
                        _Emails[interaction.Id] = NewEmail(fields[3], fields[4], fields[5], fields[6]);
                        break;
                    }
                    case "emailfile":
                    {
                        string cookie = "attachment-" + (++_LastAttachment).ToString(CultureInfo.InvariantCulture);
                        PutFile(cookie, System.Text.Encoding.UTF8.GetBytes(fields[3]));
                        var files = _Emails[uint.Parse(fields[1], CultureInfo.InvariantCulture)].Xml.FileAttachmentList;
                        files.Add(new PELMEDEX.IceLib.Internal.XmlEmailFileAttachment { Name = fields[2], Id = (files.Count + 1).ToString(CultureInfo.InvariantCulture), Cookie = cookie });
                        break;
                    }
                    case "emailmessage":
                    {
                        string cookie = "message-" + (++_LastAttachment).ToString(CultureInfo.InvariantCulture);
                        _AttachedMessages[cookie] = NewEmail(fields[3], fields[4], fields[2], fields[5]);
                        _Emails[uint.Parse(fields[1], CultureInfo.InvariantCulture)].Xml.MessageAttachmentList.Add(new PELMEDEX.IceLib.Internal.XmlEmailMessageAttachment { Subject = fields[2], Cookie = cookie });
                        break;
                    }
                    case "emailaddress":
                        _EmailAddresses.Add(new KeyValuePair<string, string>(fields[1].Trim(), fields[2].Trim()));
                        break;
                    default:
                        throw new InvalidDataException("Unknown line in " + file + ": " + string.Join("|", fields));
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
                    case InternalThinManagerEventIds.eThinManagerReq_AgentHelpResponse:
                        AnswerHelpRequest(connection, reader, writer);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_SetEFaqWatch:
                        reader.ReadUInt16();
                        connection.EFaqWatch = reader.ReadBoolean();
                        Error.Success.SendTo(null, writer);
                        if (connection.EFaqWatch)
                        {
                            WriteEFaqServers(writer);
                        }
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_EFaqQuery:
                        QueryEFaq(reader, writer);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_EFaqMarkUsed:
                        MarkEFaqUsed(reader, writer);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_EmailResolveName:
                        ResolveEmailName(connection, reader, writer);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_EmailGetContents:
                    case InternalThinManagerEventIds.eThinManagerReq_EmailCreate2:
                    case InternalThinManagerEventIds.eThinManagerReq_EmailSave:
                    case InternalThinManagerEventIds.eThinManagerReq_EmailSend2:
                    case InternalThinManagerEventIds.eThinManagerReq_EmailDownloadAttachedMessage:
                    case InternalThinManagerEventIds.eThinManagerReq_EmailDownloadAttachment:
                    case InternalThinManagerEventIds.eThinManagerReq_EmailUploadAttachment:
                    case InternalThinManagerEventIds.eThinManagerReq_EmailRemoveAttachment:
                    case InternalThinManagerEventIds.eThinManagerReq_EmailDownloadAttachmentHttp:
                        AnswerEmail(connection, (int)request.EventID, reader, writer);
                        break;
                    default:
                        AnswerAssistance(connection, (int)request.EventID, reader, writer);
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
            if (chat == null && (start || FindInteraction(id) == null))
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
        /// Interactions (by id, leaving any chat they were in) or users (each gets a chat interaction
        /// in the user queue) join the chat; each join reaches the members' watchers.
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
                if (ChatOf(memberId) != chat)
                {
                    InteractionEnded(memberId);
                }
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

        /// <summary>Called by EndInteraction (StandInInteractions.cs) when an interaction ends.</summary>
        partial void InteractionEnded(uint id);

        /// <summary>A chat member whose interaction ends, or joins another chat, leaves the chat; the other members' watchers are told.</summary>
        partial void InteractionEnded(uint id)
        {
            var chat = ChatOf(id);
            StandInChatMember member;
            lock (_MediaLock)
            {
                member = chat == null ? null : chat.Members.FirstOrDefault(m => m.InteractionId == id);
                if (member == null)
                {
                    return;
                }
                chat.Members.Remove(member);
                _Chats.Remove(id);
            }
            TellChat(chat, InternalThinSessionEventIds.eThinSessionEvt_ChatPartyRemoved, w =>
            {
                w.Write(member.InteractionId);
                WriteChatProperties(w, member);
            }, 0);
        }

        private Error NotAChat(uint id)
        {
            return FindInteraction(id) == null ? UnknownInteraction(id)
                : Failure(InternalHRESULTs.E_I3ERR_BAD_INTERACTION_ID, string.Format(CultureInfo.InvariantCulture, "The interaction {0} is not in a chat.", id));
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
            var attributes = ReadDictionary(reader);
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
            var attributes = ReadDictionary(reader);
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
            var custom = ReadDictionary(reader);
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
                : type.Equals("Workgroup Queue", StringComparison.OrdinalIgnoreCase) && KnownWorkgroup(name, true) != null;
        }

        #endregion

        #region E-mail

        /// <summary>
        /// The interaction's capabilities with the e-mail ones: a draft that the user writes may
        /// be edited, a received message answered (reply, reply to all, forward).
        /// </summary>
        private static string EmailCapabilities(string capabilities, bool draft)
        {
            const long Edit = 1048576L, Reply = 2097152L, ReplyAll = 4194304L, Forward = 8388608L;
            long value;
            long.TryParse(capabilities, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return (value | (draft ? Edit : Reply | ReplyAll | Forward)).ToString(CultureInfo.InvariantCulture);
        }

        private static StandInEmail NewEmail(string senderName, string senderAddress, string subject, string body)
        {
            var email = new StandInEmail
            {
                Xml = new PELMEDEX.IceLib.Internal.XmlEmailMessage
                {
                    Subject = new PELMEDEX.IceLib.Internal.XmlEmailSubject { Subject = subject },
                    Sender = new PELMEDEX.IceLib.Internal.XmlEmailRecipient { Name = senderName, Address = senderAddress },
                    DateReceived = new PELMEDEX.IceLib.Internal.XmlEmailReceiveTime { ReceiveTime = AttributeTime(DateTime.UtcNow) }
                }
            };
            email.Bodies.Add(new KeyValuePair<string, string>("text/plain", body));
            return email;
        }

        /// <summary>The message's XML and bodies, as the library writes them: XML, a count, then content type and content.</summary>
        private static StandInEmail ReadEmail(NotifierReader reader)
        {
            string xml = reader.ReadString();
            var email = new StandInEmail();
            using (var text = new StringReader(xml))
            {
                email.Xml = (PELMEDEX.IceLib.Internal.XmlEmailMessage)new PELMEDEX.IceLib.Internal.XmlEmailMessageSerializer().Deserialize(text);
            }
            for (int count = reader.ReadInt32(); count > 0; --count)
            {
                string type = reader.ReadString();
                email.Bodies.Add(new KeyValuePair<string, string>(type, reader.ReadString()));
            }
            return email;
        }

        private void WriteEmail(NotifierWriter writer, uint id, StandInEmail email)
        {
            string xml;
            lock (_MediaLock)
            {
                email.Xml.Id = id.ToString(CultureInfo.InvariantCulture);
                email.Xml.EntityId = id.ToString(CultureInfo.InvariantCulture);
                using (var text = new StringWriter(CultureInfo.InvariantCulture))
                {
                    new PELMEDEX.IceLib.Internal.XmlEmailMessageSerializer().Serialize(text, email.Xml);
                    xml = text.ToString();
                }
                writer.Write(xml).Write(email.Bodies.Count);
                foreach (var body in email.Bodies)
                {
                    writer.Write(body.Key).Write(body.Value);
                }
            }
        }

        /// <summary>Tells the sessions that watch a message its new content (event 397: id, error block, content).</summary>
        private void TellEmailContent(uint id, StandInEmail email, Connection only)
        {
            foreach (var watcher in only == null ? LoggedIn().Where(c => c.EmailWatches.Contains(id)) : new[] { only })
            {
                Tell(watcher, InternalThinSessionEventIds.eThinSessionEvt_EmailContentUpdated, w =>
                {
                    w.Write(id);
                    Error.Success.SendTo(null, w);
                    WriteEmail(w, id, email);
                });
            }
        }

        private StandInEmail FindEmail(uint id)
        {
            lock (_MediaLock)
            {
                StandInEmail email;
                return _Emails.TryGetValue(id, out email) ? email : null;
            }
        }

        private void AnswerEmail(Connection connection, int requestId, NotifierReader reader, NotifierWriter writer)
        {
            if (requestId == InternalThinManagerEventIds.eThinManagerReq_EmailCreate2)
            {
                MakeEmail(connection, reader, writer);
                return;
            }
            uint id = reader.ReadUInt32();
            var email = FindEmail(id);
            if (email == null)
            {
                (FindInteraction(id) == null ? UnknownInteraction(id)
                    : Failure(InternalHRESULTs.E_I3ERR_POS_INVALID_INTERACTION, string.Format(CultureInfo.InvariantCulture, "The interaction {0} is not an e-mail.", id))).SendTo(null, writer);
                return;
            }
            switch (requestId)
            {
                case InternalThinManagerEventIds.eThinManagerReq_EmailGetContents:
                {
                    bool start = reader.ReadBoolean();
                    bool byEvent = start && reader.BaseStream.Position < reader.BaseStream.Length && reader.ReadBoolean();
                    lock (connection.EmailWatches)
                    {
                        if (start)
                        {
                            connection.EmailWatches.Add(id);
                        }
                        else
                        {
                            connection.EmailWatches.Remove(id);
                        }
                    }
                    Error.Success.SendTo(null, writer);
                    if (start)
                    {
                        WriteEmail(writer, id, email);
                    }
                    if (byEvent)
                    {
                        TellEmailContent(id, email, connection);
                    }
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_EmailSave:
                {
                    var saved = ReadEmail(reader);
                    lock (_MediaLock)
                    {
                        email.Xml = saved.Xml;
                        email.Bodies.Clear();
                        email.Bodies.AddRange(saved.Bodies);
                    }
                    Error.Success.SendTo(null, writer);
                    SetAttributes(id, new Dictionary<string, string> { { "Eic_Subject", saved.Xml.Subject == null ? string.Empty : saved.Xml.Subject.Subject } });
                    TellEmailContent(id, email, null);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_EmailSend2:
                {
                    int recipients;
                    lock (_MediaLock)
                    {
                        recipients = email.Xml.ToRecipientList.Count + email.Xml.CcRecipientList.Count + email.Xml.BccRecipientList.Count;
                    }
                    if (recipients == 0)
                    {
                        Failure(InternalHRESULTs.E_I3ERR_POS_INVALID_MSG, "The e-mail has no recipient.").SendTo(null, writer);
                        return;
                    }
                    Error.Success.SendTo(null, writer);
                    SetAttributes(id, new Dictionary<string, string> { { "Eic_EmailSent", "1" } });
                    EndInteraction(id, false);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_EmailDownloadAttachedMessage:
                {
                    reader.ReadString();
                    string cookie = reader.ReadString();
                    StandInEmail attached;
                    lock (_MediaLock)
                    {
                        attached = email.Xml.MessageAttachmentList.Any(m => m.Cookie == cookie) && _AttachedMessages.TryGetValue(cookie, out attached) ? attached : null;
                    }
                    if (attached == null)
                    {
                        Failure(InternalHRESULTs.E_I3ERR_POS_INVALID_ATTACHMENT, "The e-mail has no such attached message.").SendTo(null, writer);
                        return;
                    }
                    Error.Success.SendTo(null, writer);
                    WriteEmail(writer, 0, attached);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_EmailDownloadAttachment:
                case InternalThinManagerEventIds.eThinManagerReq_EmailDownloadAttachmentHttp:
                {
                    bool http = requestId == InternalThinManagerEventIds.eThinManagerReq_EmailDownloadAttachmentHttp;
                    string name = http ? null : reader.ReadString();
                    string cookie = reader.ReadString();
                    bool known;
                    lock (_MediaLock)
                    {
                        known = email.Xml.FileAttachmentList.Any(f => f.Cookie == cookie && (name == null || f.Name == name));
                    }
                    byte[] content = known ? GetFile(cookie) : null;
                    if (content == null)
                    {
                        Failure(InternalHRESULTs.E_I3ERR_POS_INVALID_ATTACHMENT, "The e-mail has no such attachment.").SendTo(null, writer);
                        return;
                    }
                    Error.Success.SendTo(null, writer);
                    if (http)
                    {
                        writer.Write(_HttpPrefix + Uri.EscapeDataString(cookie));
                    }
                    else
                    {
                        // A copy in the user's personal storage, which the library then downloads.
                        string copy = "PersonalStorage/" + connection.User.Id + "/" + name;
                        PutFile(copy, content);
                        writer.Write(copy);
                    }
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_EmailUploadAttachment:
                {
                    string name = reader.ReadString();
                    string serverName = reader.ReadString();
                    string contentId = reader.ReadString();
                    int files = serverName.IndexOf("/files/", StringComparison.Ordinal);
                    string stored = files >= 0 ? Uri.UnescapeDataString(serverName.Substring(files + "/files/".Length)) : serverName;
                    if (GetFile(stored) == null)
                    {
                        Failure(InternalHRESULTs.E_I3ERR_FILE_NOT_FOUND, string.Format(CultureInfo.InvariantCulture, "The file '{0}' was not uploaded.", serverName)).SendTo(null, writer);
                        return;
                    }
                    lock (_MediaLock)
                    {
                        var list = email.Xml.FileAttachmentList;
                        int index = list.Select(f => { int i; return int.TryParse(f.Id, out i) ? i : 0; }).DefaultIfEmpty(0).Max() + 1;
                        list.Add(new PELMEDEX.IceLib.Internal.XmlEmailFileAttachment { Name = name, Id = index.ToString(CultureInfo.InvariantCulture), ContentId = contentId, Cookie = stored });
                    }
                    Error.Success.SendTo(null, writer);
                    TellEmailContent(id, email, null);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_EmailRemoveAttachment:
                {
                    string name = reader.ReadString();
                    int removed;
                    lock (_MediaLock)
                    {
                        removed = email.Xml.FileAttachmentList.RemoveAll(f => f.Name == name);
                    }
                    if (removed == 0)
                    {
                        Failure(InternalHRESULTs.E_I3ERR_POS_INVALID_ATTACHMENT, string.Format(CultureInfo.InvariantCulture, "The e-mail has no attachment '{0}'.", name)).SendTo(null, writer);
                        return;
                    }
                    Error.Success.SendTo(null, writer);
                    TellEmailContent(id, email, null);
                    break;
                }
            }
        }

        /// <summary>
        /// A new e-mail (or a response to one) in the user's queue, on behalf of a workgroup when
        /// one is named, with the attributes and content given.
        /// </summary>
        private void MakeEmail(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            string workgroup = reader.ReadString();
            var attributes = ReadDictionary(reader);
            uint parent = reader.ReadUInt32();
            int responseType = reader.ReadInt32();
            var email = ReadEmail(reader);
            if (workgroup.Length > 0 && KnownWorkgroup(workgroup, false) == null)
            {
                Failure(InternalHRESULTs.E_I3ERR_TS_QUEUE_NOT_FOUND, string.Format(CultureInfo.InvariantCulture, "The workgroup '{0}' is not known to this server.", workgroup)).SendTo(null, writer);
                return;
            }
            if (parent != 0 && FindEmail(parent) == null)
            {
                Failure(InternalHRESULTs.E_I3ERR_POS_INVALID_INTERACTION, string.Format(CultureInfo.InvariantCulture, "The interaction {0} is not an e-mail.", parent)).SendTo(null, writer);
                return;
            }
            attributes["Eic_State"] = StateConnected;
            attributes["Eic_CallDirection"] = "O";
            attributes["Eic_EmailType"] = responseType.ToString(CultureInfo.InvariantCulture);
            attributes["Eic_Subject"] = email.Xml.Subject == null ? string.Empty : email.Xml.Subject.Subject;
            attributes["Eic_LocalUserId"] = connection.User.Id;
            if (workgroup.Length > 0)
            {
                attributes["Eic_WorkgroupName"] = workgroup;
            }
            if (parent != 0)
            {
                attributes["Eic_ParentEmailId"] = parent.ToString(CultureInfo.InvariantCulture);
            }
            var interaction = NewInteraction(TypeEmail, attributes, UserQueue(connection.User.Id));
            lock (_MediaLock)
            {
                _Emails[interaction.Id] = email;
            }
            SetAttributes(interaction.Id, new Dictionary<string, string> { { "Eic_Capabilities", EmailCapabilities(interaction.Get("Eic_Capabilities"), true) } });
            Error.Success.SendTo(null, writer);
            writer.Write(interaction.Id);
        }

        /// <summary>Searches the address book (address or name); the results follow as event 390.</summary>
        private void ResolveEmailName(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            string search = reader.ReadString();
            uint correlationId = reader.ReadUInt32();
            reader.ReadInt32();
            List<KeyValuePair<string, string>> found;
            lock (_MediaLock)
            {
                found = _EmailAddresses.Where(a => a.Key.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0 || a.Value.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            }
            Error.Success.SendTo(null, writer);
            Tell(connection, InternalThinSessionEventIds.eThinSessionEvt_EmailResolveResult, w =>
            {
                w.Write(search).Write(correlationId).Write(found.Count);
                foreach (var address in found)
                {
                    w.Write(address.Key).Write(address.Value).Write(string.Empty);
                }
                w.Write(false);
            });
        }

        #endregion

        #region eFAQ

        /// <summary>
        /// Adds an eFAQ server with its topics (name:description), or replaces the topics of one
        /// known, and tells the sessions that watch the server list.
        /// </summary>
        public void SetEFaqServer(string name, params string[] topics)
        {
            lock (_MediaLock)
            {
                var server = _EFaqServers.FirstOrDefault(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
                if (server == null)
                {
                    server = new StandInEFaqServer { Name = name };
                    _EFaqServers.Add(server);
                }
                server.Topics.Clear();
                server.Topics.AddRange(topics.Select(t => new KeyValuePair<string, string>(t.Split(':')[0], t.Substring(t.IndexOf(':') + 1))));
            }
            foreach (var watcher in LoggedIn().Where(c => c.EFaqWatch))
            {
                Push(watcher, InternalThinSessionEventIds.eThinSessionEvt_EFaqListChanged, WriteEFaqServers);
            }
        }

        /// <summary>The count of servers, then each one's name, a zero, and its topics (name, description, no attributes).</summary>
        private void WriteEFaqServers(NotifierWriter writer)
        {
            lock (_MediaLock)
            {
                writer.Write(_EFaqServers.Count);
                foreach (var server in _EFaqServers)
                {
                    writer.Write(server.Name).Write(0u).Write((uint)server.Topics.Count);
                    foreach (var topic in server.Topics)
                    {
                        writer.Write(topic.Key).Write(topic.Value).Write(0u);
                    }
                }
            }
        }

        /// <summary>
        /// Grades each entry of the topics asked for (all when none) by the share of the query's
        /// words found in its question and answer (up to 10); fetching entries takes the ids
        /// listed in the query. The answer is the results' XML.
        /// </summary>
        private void QueryEFaq(NotifierReader reader, NotifierWriter writer)
        {
            reader.ReadUInt16();
            string query = reader.ReadString();
            string serverName = reader.ReadString();
            reader.ReadString();
            double minimumGrade = reader.ReadDouble();
            reader.ReadDouble();
            int mode = reader.ReadInt32();
            int maximum = reader.ReadInt32();
            var topics = new List<string>();
            for (int count = reader.ReadInt32(); count > 0; --count)
            {
                topics.Add(reader.ReadString());
                reader.ReadInt32();
            }
            var words = query.Split(new[] { ' ', ',', ';', '?', '.', '*', '"' }, StringSplitOptions.RemoveEmptyEntries).Select(w => w.ToLowerInvariant()).Where(w => w != "and" && w != "or" && w != "not").ToList();
            List<KeyValuePair<StandInEFaqEntry, double>> results;
            long queryId;
            lock (_MediaLock)
            {
                var server = _EFaqServers.FirstOrDefault(e => string.Equals(e.Name, serverName, StringComparison.OrdinalIgnoreCase));
                if (server == null)
                {
                    Failure(InternalHRESULTs.E_I3ERR_FILE_NOT_FOUND, string.Format(CultureInfo.InvariantCulture, "The eFAQ server '{0}' is not known to this server.", serverName)).SendTo(null, writer);
                    return;
                }
                var entries = server.Entries.Where(e => topics.Count == 0 || topics.Contains(e.Topic, StringComparer.OrdinalIgnoreCase));
                if (mode == 4)
                {
                    results = entries.Where(e => words.Contains(e.Id.ToLowerInvariant())).Select(e => new KeyValuePair<StandInEFaqEntry, double>(e, 10)).ToList();
                }
                else
                {
                    results = entries.Select(e =>
                    {
                        var text = (e.Question + " " + e.Answer).ToLowerInvariant();
                        double grade = words.Count == 0 ? 0 : 10.0 * words.Count(text.Contains) / words.Count;
                        return new KeyValuePair<StandInEFaqEntry, double>(e, grade);
                    }).Where(r => r.Value > 0 && r.Value >= minimumGrade).OrderByDescending(r => r.Value).ThenByDescending(r => r.Key.Used).ToList();
                }
                if (maximum > 0)
                {
                    results = results.Take(maximum).ToList();
                }
                queryId = ++_LastEFaqQuery;
                _EFaqQueries[queryId] = results.Select(r => r.Key).ToList();
            }
            var xml = new System.Text.StringBuilder();
            using (var xmlWriter = System.Xml.XmlWriter.Create(xml, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                xmlWriter.WriteStartElement("RESULTS");
                xmlWriter.WriteAttributeString("query-id", queryId.ToString(CultureInfo.InvariantCulture));
                foreach (var result in results)
                {
                    xmlWriter.WriteStartElement("RESULT");
                    xmlWriter.WriteAttributeString("grade", result.Value.ToString(CultureInfo.CurrentCulture));
                    xmlWriter.WriteStartElement("ENTRY");
                    xmlWriter.WriteAttributeString("id", result.Key.Id);
                    xmlWriter.WriteElementString("QUESTION", result.Key.Question);
                    xmlWriter.WriteElementString("ANSWER", result.Key.Answer);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();
            }
            Error.Success.SendTo(null, writer);
            writer.Write(xml.ToString());
        }

        /// <summary>Counts an entry that a query returned as used; later queries rank it higher among equals.</summary>
        private void MarkEFaqUsed(NotifierReader reader, NotifierWriter writer)
        {
            reader.ReadUInt16();
            string serverName = reader.ReadString();
            string id = reader.ReadString();
            long queryId = reader.ReadInt64();
            lock (_MediaLock)
            {
                List<StandInEFaqEntry> returned;
                var entry = _EFaqQueries.TryGetValue(queryId, out returned) ? returned.FirstOrDefault(e => e.Id == id) : null;
                if (entry == null || !_EFaqServers.Any(s => string.Equals(s.Name, serverName, StringComparison.OrdinalIgnoreCase) && s.Entries.Contains(entry)))
                {
                    Failure(InternalHRESULTs.E_I3ERR_FILE_NOT_FOUND, string.Format(CultureInfo.InvariantCulture, "The entry '{0}' was not returned by eFAQ query {1}.", id, queryId)).SendTo(null, writer);
                    return;
                }
                entry.Used++;
            }
            Error.Success.SendTo(null, writer);
        }

        #endregion

        #region Assistance

        private const string AssistanceTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss";
        private const int ParticipantInitiated = 1;
        private const int ParticipantIgnored = 2;
        private const int ParticipantAccepted = 3;
        private const int AssistanceAccepted = 1;
        private const int AssistanceCompleted = 2;

        private static string AssistanceTime(DateTime utc)
        {
            return utc.ToString(AssistanceTimeFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>Whether a user supervises a workgroup (that of a request, say).</summary>
        private bool Supervises(string userId, string workgroup)
        {
            return WorkgroupSupervisors(workgroup).Contains(userId, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>The requests in a user's list: those the user sent, and open ones the user supervises and has not ignored.</summary>
        private bool InList(string userId, StandInAssistance item)
        {
            if (string.Equals(item.Initiator.Id, userId, StringComparison.OrdinalIgnoreCase))
            {
                return item.State != AssistanceCompleted;
            }
            return item.State != AssistanceCompleted && Supervises(userId, item.Workgroup)
                && !item.Participants.Any(p => p.Value == ParticipantIgnored && string.Equals(p.Key.Id, userId, StringComparison.OrdinalIgnoreCase));
        }

        private IceLib.Interactions.Internal.Messages.AssistanceRequestItem ToMessage(StandInAssistance item)
        {
            var message = new IceLib.Interactions.Internal.Messages.AssistanceRequestItem
            {
                AssistanceRequestId = item.Id, InitiationTime = AssistanceTime(item.Initiated), Workgroup = item.Workgroup, Station = item.Station,
                Extension = item.Station, InitiatingUser = item.Initiator.Id, InteractionId = item.InteractionId, State = item.State
            };
            message.Participants.AddRange(item.Participants.Select(p => new IceLib.Interactions.Internal.Messages.AssistanceRequestParticipant { UserName = p.Key.Id, DisplayName = p.Key.DisplayName, Action = p.Value }));
            message.History.AddRange(item.History.Select(h => new IceLib.Interactions.Internal.Messages.AssistanceRequestTextSnippet { Timestamp = AssistanceTime(h.Item1), UserName = h.Item2.Id, DisplayName = h.Item2.DisplayName, Text = h.Item3 }));
            return message;
        }

        /// <summary>A request id known here, or null with the refusal written.</summary>
        private StandInAssistance FindAssistance(string id, NotifierWriter writer)
        {
            lock (_MediaLock)
            {
                StandInAssistance item;
                if (id != null && _Assistance.TryGetValue(id, out item))
                {
                    return item;
                }
            }
            Failure(InternalHRESULTs.E_I3ERR_SUPERVISOR_ASSISTANCE_INVALID_PARAMETER, string.Format(CultureInfo.InvariantCulture, "The assistance request '{0}' is not known to this server.", id)).SendTo(null, writer);
            return null;
        }

        private void AnswerAssistance(Connection connection, int requestId, NotifierReader reader, NotifierWriter writer)
        {
            var user = connection.User;
            switch (requestId)
            {
                case InternalThinManagerEventIds.eThinManagerReq_StartWatchAgentAssistanceList:
                {
                    var response = new IceLib.Interactions.Internal.Messages.StartWatchAgentAssistanceListResponse();
                    lock (_MediaLock)
                    {
                        connection.AssistanceListWatch = true;
                        response.AssistanceRequests.AddRange(_Assistance.Values.Where(a => InList(user.Id, a)).Select(ToMessage));
                    }
                    response.SendTo(null, writer);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_StopWatchAgentAssistanceList:
                    connection.AssistanceListWatch = false;
                    Error.Success.SendTo(null, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_StartWatchAgentAssistanceItem:
                case InternalThinManagerEventIds.eThinManagerReq_StopWatchAgentAssistanceItem:
                {
                    bool start = requestId == InternalThinManagerEventIds.eThinManagerReq_StartWatchAgentAssistanceItem;
                    string id = start ? new IceLib.Interactions.Internal.Messages.StartWatchAgentAssistanceItemRequest().ReadFromAfterRequest(null, reader).AssistanceItemToWatch.AssistanceRequestId
                        : new IceLib.Interactions.Internal.Messages.StopWatchAgentAssistanceItemRequest().ReadFromAfterRequest(null, reader).AssistanceItemToWatch.AssistanceRequestId;
                    var item = FindAssistance(id, writer);
                    if (item == null)
                    {
                        return;
                    }
                    lock (_MediaLock)
                    {
                        if (start && !InList(user.Id, item) && !item.Participants.Any(p => p.Key == user))
                        {
                            Failure(InternalHRESULTs.E_I3ERR_SUPERVISOR_ASSISTANCE_INVALID_USER, "The user takes no part in this assistance request.").SendTo(null, writer);
                            return;
                        }
                        if (start)
                        {
                            connection.AssistanceWatches.Add(item.Id);
                            new IceLib.Interactions.Internal.Messages.StartWatchAgentAssistanceItemResponse { AssistanceRequestItem = ToMessage(item) }.SendTo(null, writer);
                        }
                        else
                        {
                            connection.AssistanceWatches.Remove(item.Id);
                            Error.Success.SendTo(null, writer);
                        }
                    }
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_CreateAgentAssistanceRequest:
                    CreateAssistance(connection, reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_AcceptAgentAssistanceRequest:
                case InternalThinManagerEventIds.eThinManagerReq_IgnoreAgentAssistanceRequest:
                {
                    bool accept = requestId == InternalThinManagerEventIds.eThinManagerReq_AcceptAgentAssistanceRequest;
                    string id = reader.ReadString();
                    string text = reader.ReadString();
                    var item = FindAssistance(id, writer);
                    if (item == null)
                    {
                        return;
                    }
                    if (!Supervises(user.Id, item.Workgroup) || item.State == AssistanceCompleted)
                    {
                        Failure(InternalHRESULTs.E_I3ERR_SUPERVISOR_ASSISTANCE_INVALID_USER, "Only a supervisor of the workgroup may answer an open assistance request.").SendTo(null, writer);
                        return;
                    }
                    Error.Success.SendTo(null, writer);
                    Participate(item, user, accept ? ParticipantAccepted : ParticipantIgnored);
                    if (accept)
                    {
                        if (item.State != AssistanceAccepted)
                        {
                            lock (_MediaLock)
                            {
                                item.State = AssistanceAccepted;
                            }
                            TellAssistanceState(item);
                        }
                        AddAssistanceMessage(item, user, text);
                    }
                    else
                    {
                        TellAssistanceList(item, InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestListItemRemoved, w => { }, c => string.Equals(c.User.Id, user.Id, StringComparison.OrdinalIgnoreCase));
                    }
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_SendAgentAssistanceMessage:
                {
                    string id = reader.ReadString();
                    string text = reader.ReadString();
                    var item = FindAssistance(id, writer);
                    if (item == null)
                    {
                        return;
                    }
                    if (!item.Participants.Any(p => p.Key == user && p.Value != ParticipantIgnored) || item.State == AssistanceCompleted)
                    {
                        Failure(InternalHRESULTs.E_I3ERR_SUPERVISOR_ASSISTANCE_INVALID_USER, "Only a participant may write to an open assistance request.").SendTo(null, writer);
                        return;
                    }
                    Error.Success.SendTo(null, writer);
                    AddAssistanceMessage(item, user, text);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_CompleteAgentAssistanceRequest:
                {
                    var item = FindAssistance(reader.ReadString(), writer);
                    if (item == null)
                    {
                        return;
                    }
                    if (!item.Participants.Any(p => p.Key == user && p.Value != ParticipantIgnored))
                    {
                        Failure(InternalHRESULTs.E_I3ERR_SUPERVISOR_ASSISTANCE_INVALID_USER, "Only a participant may complete an assistance request.").SendTo(null, writer);
                        return;
                    }
                    Error.Success.SendTo(null, writer);
                    List<Connection> listed = LoggedIn().Where(c => c.AssistanceListWatch && InList(c.User.Id, item)).ToList();
                    lock (_MediaLock)
                    {
                        item.State = AssistanceCompleted;
                    }
                    TellAssistanceState(item);
                    // The lists that held the request before it completed lose it.
                    TellAssistanceList(item, InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestListItemRemoved, w => { }, listed.Contains);
                    break;
                }
            }
        }

        /// <summary>
        /// A request from an agent about an interaction (or none): it goes to the workgroup's
        /// supervisors, as a list item and as the agent help request event. Without an interaction
        /// the workgroup is the agent's first one with a supervisor; the agent is not their own helper.
        /// </summary>
        private void CreateAssistance(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            var request = new IceLib.Interactions.Internal.Messages.CreateAgentAssistanceRequestRequest();
            request.ReadFromAfterRequest(null, reader);
            var user = connection.User;
            if (request.InteractionId != 0 && FindInteraction(request.InteractionId) == null)
            {
                UnknownInteraction(request.InteractionId).SendTo(null, writer);
                return;
            }
            string workgroup = request.InteractionId == 0 ? string.Empty : Attribute(request.InteractionId, "Eic_WorkgroupName");
            Func<string, bool> helped = w => WorkgroupSupervisors(w).Any(s => !string.Equals(s, user.Id, StringComparison.OrdinalIgnoreCase));
            if (workgroup.Length == 0)
            {
                workgroup = WorkgroupsOfMember(user.Id).FirstOrDefault(helped) ?? string.Empty;
            }
            if (!helped(workgroup))
            {
                Failure(InternalHRESULTs.E_I3ERR_SUPERVISOR_ASSISTANCE_INVALID_USER, "The user is in no workgroup with a supervisor other than the user.").SendTo(null, writer);
                return;
            }
            var item = new StandInAssistance { Initiated = DateTime.UtcNow, Workgroup = workgroup, Station = connection.Station ?? string.Empty, Initiator = user, InteractionId = request.InteractionId };
            item.Participants.Add(new KeyValuePair<StandInUser, int>(user, ParticipantInitiated));
            item.History.Add(Tuple.Create(item.Initiated, user, request.ProblemDescription ?? string.Empty));
            lock (_MediaLock)
            {
                item.Id = "AR" + (++_LastAssistanceId).ToString(CultureInfo.InvariantCulture);
                _Assistance[item.Id] = item;
            }
            new IceLib.Interactions.Internal.Messages.CreateAgentAssistanceRequestResponse { AssistanceRequestId = item.Id }.SendTo(null, writer);

            TellAssistanceList(item, InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestListItemAdded, w =>
                w.Write(AssistanceTime(item.Initiated)).Write(item.Workgroup).Write(item.Station).Write(item.Station).Write((uint)item.State)
                 .Write(item.InteractionId).Write(user.Id).Write(user.DisplayName).Write(AssistanceTime(item.Initiated)).Write(item.History[0].Item3), null);
            foreach (var supervisor in LoggedIn().Where(c => Supervises(c.User.Id, item.Workgroup)))
            {
                Tell(supervisor, InternalThinSessionEventIds.eThinSessionEvt_AgentHelpRequest, w => WriteHelpRequest(w, item.Workgroup, user.Id, item.Station, item.History[0].Item3, item.InteractionId));
            }
        }

        private static void WriteHelpRequest(NotifierWriter writer, string workgroup, string agent, string station, string description, uint interactionId)
        {
            writer.Write(workgroup).Write(agent).Write(station).Write(station).Write(description).Write(interactionId);
        }

        /// <summary>A supervisor's answer to an agent's help request reaches the agent's sessions.</summary>
        private void AnswerHelpRequest(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            string workgroup = reader.ReadString();
            string agent = reader.ReadString();
            string station = reader.ReadString();
            reader.ReadString();
            string description = reader.ReadString();
            uint interactionId = reader.ReadUInt32();
            bool willHelp = reader.ReadBoolean();
            string response = reader.ReadString();
            if (!Supervises(connection.User.Id, workgroup))
            {
                Failure(InternalHRESULTs.E_I3ERR_SUPERVISOR_ASSISTANCE_INVALID_USER, "Only a supervisor of the workgroup may answer a help request.").SendTo(null, writer);
                return;
            }
            if (UserOf(agent) == null)
            {
                Failure(InternalHRESULTs.E_I3ERR_UNKNOWN_USER, string.Format(CultureInfo.InvariantCulture, "The user '{0}' is not known to this server.", agent)).SendTo(null, writer);
                return;
            }
            Error.Success.SendTo(null, writer);
            string responder = connection.User.Id;
            foreach (var session in SessionsOf(agent))
            {
                Tell(session, InternalThinSessionEventIds.eThinSessionEvt_AgentHelpSupvResponse, w =>
                {
                    WriteHelpRequest(w, workgroup, agent, station, description, interactionId);
                    w.Write(willHelp).Write(responder).Write(response);
                });
            }
        }

        /// <summary>Adds or updates a participant and tells the request's watchers.</summary>
        private void Participate(StandInAssistance item, StandInUser user, int action)
        {
            bool known;
            lock (_MediaLock)
            {
                int index = item.Participants.FindIndex(p => p.Key == user);
                known = index >= 0;
                if (known)
                {
                    item.Participants[index] = new KeyValuePair<StandInUser, int>(user, action);
                }
                else
                {
                    item.Participants.Add(new KeyValuePair<StandInUser, int>(user, action));
                }
            }
            TellAssistanceItem(item, known ? InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestItemParticipantUpdated : InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestItemParticipantAdded,
                w => w.Write(user.Id).Write(user.DisplayName).Write((uint)action));
        }

        private void AddAssistanceMessage(StandInAssistance item, StandInUser user, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            var line = Tuple.Create(DateTime.UtcNow, user, text);
            lock (_MediaLock)
            {
                item.History.Add(line);
            }
            TellAssistanceItem(item, InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestItemMessageAdded, w => w.Write(AssistanceTime(line.Item1)).Write(user.Id).Write(text));
        }

        private void TellAssistanceState(StandInAssistance item)
        {
            TellAssistanceItem(item, InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestItemStateChanged, w => w.Write((uint)item.State));
            TellAssistanceList(item, InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestListItemStateChanged, w => w.Write((uint)item.State), null);
        }

        /// <summary>An item event to the sessions that watch the request: its id, then what the writer writes.</summary>
        private void TellAssistanceItem(StandInAssistance item, int eventId, Action<NotifierWriter> write)
        {
            foreach (var watcher in LoggedIn().Where(c => c.AssistanceWatches.Contains(item.Id)))
            {
                Tell(watcher, eventId, w => { w.Write(item.Id); write(w); });
            }
        }

        /// <summary>A list event to the sessions whose watched list holds the request: the user, the id, then what the writer writes.</summary>
        private void TellAssistanceList(StandInAssistance item, int eventId, Action<NotifierWriter> write, Func<Connection, bool> which)
        {
            foreach (var watcher in LoggedIn().Where(c => c.AssistanceListWatch && (which == null ? InList(c.User.Id, item) : which(c))))
            {
                var session = watcher;
                Tell(session, eventId, w => { w.Write(session.User.Id).Write(item.Id); write(w); });
            }
        }

        #endregion

        private partial class Connection
        {
            /// <summary>The e-mail messages whose content this session watches.</summary>
            public readonly HashSet<uint> EmailWatches = new HashSet<uint>();
            /// <summary>Whether this session watches the eFAQ server list.</summary>
            public bool EFaqWatch;
            /// <summary>Whether this session watches its assistance list.</summary>
            public bool AssistanceListWatch;
            /// <summary>The assistance requests this session watches.</summary>
            public readonly HashSet<string> AssistanceWatches = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            /// <summary>The chat member interactions whose conversation this session watches.</summary>
            public readonly HashSet<uint> ChatWatches = new HashSet<uint>();
        }
    }
}
