// Part of the stand-in for the Interaction Center server: the people requests of part 010 (the
// display-name formats, directory lookups, the status message table, users' statuses and the
// statuses they may have, user entries, custom buttons, workgroups with their activations and
// details, user settings, licences, response management and voice prompts). Each is answered
// from the state loaded from people.txt and changed as the requests ask; the changes reach the
// sessions that watch them as the part's events. Its workgroups are the stand-in's one workgroup
// table: the other parts ask it for their queues, supervisors and members. Standing in for a
// licence server, it grants no licence.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.StandIn
{
    using Error = PELMEDEX.IceLib.Internal.Messages.Error;

    public partial class StandInServer
    {
        /// <summary>A status message of the status message table.</summary>
        private class PeopleStatusMessage
        {
            public string Key, Text, IconFile, Group, Flags;
            public int Id;
        }

        /// <summary>A user's status.</summary>
        private class PeopleUserStatus
        {
            public string UserId, Key, Notes = string.Empty, Forward = string.Empty, PresenceServer = string.Empty;
            public DateTime Until = DateTime.MinValue;
            public int SetFlags;
            public bool OnPhone;
            public DateTime OnPhoneChanged = DateTime.Now, StatusChanged = DateTime.Now;
            public string PreviousNotes = string.Empty, PreviousForward = string.Empty;
        }

        /// <summary>A workgroup with its members and whether each is activated in it.</summary>
        private class PeopleWorkgroup
        {
            public string Name, Extension, QueueType, Flags;
            public int WrapUpTimeout;
            public string[] Supervisors;
            public List<KeyValuePair<string, bool>> Members = new List<KeyValuePair<string, bool>>();
            public string[][] WrapUpCodes;

            public bool IsMember(string userId)
            {
                return Members.Any(m => string.Equals(m.Key, userId, StringComparison.OrdinalIgnoreCase));
            }

            public bool IsActivated(string userId)
            {
                return Members.Any(m => m.Value && string.Equals(m.Key, userId, StringComparison.OrdinalIgnoreCase));
            }
        }

        // Directory ids and column bits of the lookup request (request 486).
        private static readonly Dictionary<string, int> _LookupTypes = new Dictionary<string, int> { { "user", 37 }, { "station", 39 }, { "workgroup", 42 } };
        private const long LookupFirstName = 1L, LookupLastName = 2L, LookupExtension = 4L, LookupEntryId = 8L, LookupDepartment = 16L, LookupDisplayName = 67108864L;
        private const long LookupEntryTypeKey = 549755813888L, LookupComparisonKey = 1099511627776L, LookupStatusUri = 137438953472L;

        /// <summary>E_INVALIDARG: a request names something the server does not have.</summary>
        private const int InvalidArgument = unchecked((int)0x80070057);

        private readonly object _PeopleLock = new object();
        private readonly List<string> _DisplayFormats = new List<string>();
        private readonly List<PeopleStatusMessage> _StatusMessages = new List<PeopleStatusMessage>();
        private readonly Dictionary<string, PeopleUserStatus> _Statuses = new Dictionary<string, PeopleUserStatus>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string[]> _LookupEntries = new List<string[]>();
        private readonly Dictionary<string, string[]> _UserEntries = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string[]> _Buttons = new List<string[]>();
        private readonly List<string> _ButtonActivations = new List<string>();
        private readonly List<PeopleWorkgroup> _PeopleWorkgroups = new List<PeopleWorkgroup>();
        private readonly Dictionary<string, Dictionary<string, string[]>> _UserSettings = new Dictionary<string, Dictionary<string, string[]>>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _Licenses = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string[]> _ResponseItems = new List<string[]>();
        private readonly List<XMLRxDoc> _ResponseDocuments = new List<XMLRxDoc>();
        private readonly Dictionary<string, string> _UserResponseDocuments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _VoicePrompts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<string>> _AllowedStatuses = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        partial void StartPeople(string folder)
        {
            LoadPeople(Path.Combine(folder, "people.txt"));
            Answers(AnswerPeople,
                InternalThinManagerEventIds.eThinManagerReq_GetDisplayNameFormats,
                InternalThinManagerEventIds.eThinManagerReq_GetLookupEntries,
                InternalThinManagerEventIds.eThinManagerReq_GetStatusMessages,
                InternalThinManagerEventIds.eThinManagerReq_WatchStatusMessages,
                InternalThinManagerEventIds.eThinManagerReq_GetStatusMessage,
                InternalThinManagerEventIds.eThinManagerReq_GetCurrentStatus,
                InternalThinManagerEventIds.eThinManagerReq_ModifyUserWatchList,
                InternalThinManagerEventIds.eThinManagerReq_GetExtraStatusData,
                InternalThinManagerEventIds.eThinManagerReq_SetCurrentStatus,
                InternalThinManagerEventIds.eThinManagerReq_GetStatusMessageIds,
                InternalThinManagerEventIds.eThinManagerReq_GetUserEntries,
                InternalThinManagerEventIds.eThinManagerReq_WatchUserEntries,
                InternalThinManagerEventIds.eThinManagerReq_CustomButtonsConfig,
                InternalThinManagerEventIds.eThinManagerReq_CustomButtonsWatch,
                InternalThinManagerEventIds.eThinManagerReq_ExecuteButtonAction,
                InternalThinManagerEventIds.eThinManagerReq_GetUserSettings,
                InternalThinManagerEventIds.eThinManagerReq_SetUserSettings,
                InternalThinManagerEventIds.eThinManagerReq_WatchUserSettings,
                InternalThinManagerEventIds.eThinManagerReq_AgentActivationQuery,
                InternalThinManagerEventIds.eThinManagerReq_QueryUserWorkgroupsActivation,
                InternalThinManagerEventIds.eThinManagerReq_AgentActivationQueryAndWatchSelf,
                InternalThinManagerEventIds.eThinManagerReq_AgentActivateAgents,
                InternalThinManagerEventIds.eThinManagerReq_AgentActivationQuery2,
                InternalThinManagerEventIds.eThinManagerReq_AgentActivationWatchGroups,
                InternalThinManagerEventIds.eThinManagerReq_QueryWorkgroupDetails,
                250,
                251,
                InternalThinManagerEventIds.eThinManagerReq_RespMgmtGetData,
                InternalThinManagerEventIds.eThinManagerReq_RespMgmtSaveUserData,
                InternalThinManagerEventIds.eThinManagerReq_RespMgmtWatchChanges,
                InternalThinManagerEventIds.eThinManagerReq_ManageVoicePrompts);
        }

        /// <summary>Reads people.txt (its kinds of line are described at its top); a missing file leaves the state empty.</summary>
        private void LoadPeople(string file)
        {
            foreach (string[] f in DataLines(file))
            {
                switch (f[0].Trim())
                {
                    case "format":
                        _DisplayFormats.Add(f[1].Trim());
                        break;
                    case "statusmessage":
                        _StatusMessages.Add(new PeopleStatusMessage { Key = f[1], Text = f[2], IconFile = f[3], Group = f[4], Flags = f[5], Id = int.Parse(f[6], CultureInfo.InvariantCulture) });
                        break;
                    case "status":
                        _Statuses[f[1].Trim()] = new PeopleUserStatus { UserId = f[1].Trim(), Key = f[2], Notes = f[3], Forward = f[4], PresenceServer = f[5].Trim(), SetFlags = (f[3].Length > 0 ? 4 : 0) | (f[4].Length > 0 ? 8 : 0), OnPhone = OnThePhone(f[1].Trim()) };
                        break;
                    case "allowed":
                        _AllowedStatuses[f[1].Trim()] = f[2].Split(',').Select(k => k.Trim()).ToList();
                        break;
                    case "userentry":
                        _UserEntries[f[1].Trim()] = f.Skip(1).ToArray();
                        break;
                    case "button":
                        _Buttons.Add(f.Skip(1).ToArray());
                        break;
                    case "workgroup":
                        _PeopleWorkgroups.Add(new PeopleWorkgroup
                        {
                            Name = f[1].Trim(), Extension = f[2], QueueType = f[3], Flags = f[4],
                            Supervisors = f[5].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries),
                            Members = f[6].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(m => m.Split(':')).Select(m => new KeyValuePair<string, bool>(m[0], m[1] == "1")).ToList(),
                            WrapUpTimeout = int.Parse(f[7], CultureInfo.InvariantCulture),
                            WrapUpCodes = f[8].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Split(':')).ToArray()
                        });
                        break;
                    case "setting":
                        SettingsOf(f[1].Trim())[f[2].Trim()] = f[3].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        break;
                    case "license":
                        _Licenses.Add(f[1].Trim());
                        break;
                    case "response":
                        _ResponseItems.Add(new[] { f[1].Trim(), f[2], f[3] });
                        break;
                    case "responsedoc":
                        _ResponseDocuments.Add(new XMLRxDoc
                        {
                            Title = f[1], Description = f[2], Server = "standin", Guid = Guid.NewGuid().ToString(),
                            Items = f[3].Split(';').Select(i => i.Split(':')).Select(i => new XMLRxItem { Title = i[0], Name = i[0], Type = "message", Text = i[1], Guid = Guid.NewGuid().ToString(), Shortcut = string.Empty, Keywords = new string[0] }).ToList()
                        });
                        break;
                    case "entry":
                        _LookupEntries.Add(f.Skip(1).ToArray());
                        break;
                    default:
                        throw new InvalidDataException("Unknown line in " + file + ": " + string.Join("|", f));
                }
            }
        }

        private void AnswerPeople(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            switch ((int)request.EventID)
            {
                case InternalThinManagerEventIds.eThinManagerReq_GetDisplayNameFormats:
                    // The display-name formats come as event 541 after the reply.
                    Error.Success.SendTo(null, writer);
                    AfterReply(connection, () => Push(connection, InternalThinSessionEventIds.eThinSessionEvt_DisplayNameFormatsChange, w =>
                    {
                        lock (_PeopleLock)
                        {
                            w.Write(_DisplayFormats.Count);
                            foreach (string format in _DisplayFormats)
                            {
                                w.Write(format);
                            }
                        }
                    }));
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_GetLookupEntries:
                    AnswerLookup(reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_GetStatusMessages:
                    // The list, with a filter and whether to start the watch.
                    reader.ReadBoolean();
                    reader.ReadString();
                    connection.WatchingStatusMessages = reader.ReadBoolean();
                    Error.Success.SendTo(null, writer);
                    lock (_PeopleLock)
                    {
                        WriteStatusMessages(writer);
                    }
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_WatchStatusMessages:
                    connection.WatchingStatusMessages = reader.ReadBoolean();
                    Error.Success.SendTo(null, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_GetStatusMessage:
                    {
                        string key = reader.ReadString();
                        lock (_PeopleLock)
                        {
                            var message = _StatusMessages.FirstOrDefault(m => string.Equals(m.Key, key, StringComparison.OrdinalIgnoreCase));
                            if (message == null)
                            {
                                Failure(InternalHRESULTs.E_I3ERR_UNKNOWN_STATUS, "The status message is not known to this server: " + key).SendTo(null, writer);
                                break;
                            }
                            Error.Success.SendTo(null, writer);
                            WriteStatusMessage(writer, message);
                        }
                    }
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_GetCurrentStatus:
                    AnswerUserStatusQuery(reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_ModifyUserWatchList:
                    AnswerUserStatusWatch(connection, reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_GetExtraStatusData:
                    AnswerPreviousStatusInfo(reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_SetCurrentStatus:
                    AnswerSetUserStatus(connection, reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_GetUserEntries:
                    {
                        string[] userIds = reader.ReadStrings();
                        Error.Success.SendTo(null, writer);
                        lock (_PeopleLock)
                        {
                            var known = userIds.Where(u => _UserEntries.ContainsKey(u)).ToList();
                            writer.Write((uint)known.Count);
                            foreach (string userId in known)
                            {
                                WriteUserEntry(writer, userId);
                            }
                        }
                    }
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_WatchUserEntries:
                    // 1 and the users to add to the watch, or 0 to stop it.
                    lock (_PeopleLock)
                    {
                        if (reader.ReadInt32() == 0)
                        {
                            connection.WatchedUserEntries.Clear();
                        }
                        else
                        {
                            connection.WatchedUserEntries.UnionWith(reader.ReadStrings());
                        }
                    }
                    Error.Success.SendTo(null, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_CustomButtonsConfig:
                    Error.Success.SendTo(null, writer);
                    lock (_PeopleLock)
                    {
                        WriteButtons(writer);
                    }
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_CustomButtonsWatch:
                    connection.WatchingButtons = reader.ReadBoolean();
                    Error.Success.SendTo(null, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_ExecuteButtonAction:
                    {
                        var activate = new ExecuteButtonActionRequest();
                        activate.ReadFrom(null, reader);
                        var response = new ExecuteButtonActionResponse();
                        bool deactivated = false;
                        lock (_PeopleLock)
                        {
                            string[] button = _Buttons.FirstOrDefault(b => string.Equals(b[0], activate.ButtonId, StringComparison.OrdinalIgnoreCase));
                            if (button == null || button[2] != "1")
                            {
                                response.Error = Failure(InvalidArgument, "The custom button is not known to this server or is disabled: " + activate.ButtonId);
                            }
                            else
                            {
                                _ButtonActivations.Add(connection.User.Id + "|" + button[0] + "|" + activate.InteractionId.ToString(CultureInfo.InvariantCulture));
                                if (button[4] == "1")
                                {
                                    button[2] = "0";
                                    deactivated = true;
                                }
                            }
                        }
                        response.SendTo(null, writer);
                        if (deactivated)
                        {
                            AfterReply(connection, PushButtons);
                        }
                    }
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_GetUserSettings:
                    {
                        string[] names = reader.ReadStrings();
                        Error.Success.SendTo(null, writer);
                        lock (_PeopleLock)
                        {
                            writer.Write((uint)names.Length);
                            foreach (string name in names)
                            {
                                writer.Write(name).Write(UserSetting(connection.User.Id, name));
                            }
                        }
                    }
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_SetUserSettings:
                    AnswerSetUserSettings(connection, reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_WatchUserSettings:
                    connection.WatchingUserSettings = reader.ReadBoolean();
                    Error.Success.SendTo(null, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_AgentActivationQuery:
                    {
                        var pairs = new List<string[]>();
                        for (int i = reader.ReadInt32(); i > 0; i--)
                        {
                            pairs.Add(new[] { reader.ReadString(), reader.ReadString() });
                        }
                        Error.Success.SendTo(null, writer);
                        lock (_PeopleLock)
                        {
                            writer.Write(pairs.Count);
                            foreach (string[] pair in pairs)
                            {
                                var workgroup = WorkgroupNamed(pair[0]);
                                writer.Write(workgroup != null && workgroup.IsActivated(pair[1]));
                            }
                        }
                    }
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_QueryUserWorkgroupsActivation:
                    {
                        string userId = reader.ReadString();
                        Error.Success.SendTo(null, writer);
                        lock (_PeopleLock)
                        {
                            var memberOf = _PeopleWorkgroups.Where(w => w.IsMember(userId)).ToList();
                            var active = memberOf.Where(w => w.IsActivated(userId)).Select(w => w.Name).ToArray();
                            writer.Write(active);
                            writer.Write(memberOf.Select(w => w.Name).Except(active).ToArray());
                        }
                    }
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_AgentActivationQueryAndWatchSelf:
                    {
                        var query = new AgentActivationQueryAndWatchSelfRequest();
                        query.ReadFrom(null, reader);
                        var response = new AgentActivationQueryAndWatchSelfResponse();
                        lock (_PeopleLock)
                        {
                            connection.WatchingOwnActivations = query.StartWatch;
                            foreach (string name in query.WorkgroupsToQuery)
                            {
                                var workgroup = WorkgroupNamed(name);
                                response.AgentActivations.Add(workgroup != null && workgroup.IsActivated(query.UserId));
                            }
                        }
                        response.SendTo(null, writer);
                    }
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_AgentActivateAgents:
                    AnswerActivateAgents(connection, reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_AgentActivationQuery2:
                    {
                        string name = reader.ReadString();
                        lock (_PeopleLock)
                        {
                            var workgroup = WorkgroupNamed(name);
                            if (workgroup == null)
                            {
                                Failure(InvalidArgument, "The workgroup is not known to this server: " + name).SendTo(null, writer);
                                break;
                            }
                            Error.Success.SendTo(null, writer);
                            foreach (bool active in new[] { true, false })
                            {
                                var members = workgroup.Members.Where(m => m.Value == active).ToList();
                                writer.Write(members.Count);
                                foreach (var member in members)
                                {
                                    writer.Write(member.Key).Write(DisplayNameOf(member.Key));
                                }
                            }
                        }
                    }
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_AgentActivationWatchGroups:
                    {
                        string[] names = reader.ReadStrings();
                        bool start = reader.ReadBoolean();
                        lock (_PeopleLock)
                        {
                            string unknown = names.FirstOrDefault(n => WorkgroupNamed(n) == null);
                            if (unknown != null)
                            {
                                Failure(InvalidArgument, "The workgroup is not known to this server: " + unknown).SendTo(null, writer);
                                break;
                            }
                            if (start)
                            {
                                connection.WatchedActivationWorkgroups.UnionWith(names);
                            }
                            else
                            {
                                connection.WatchedActivationWorkgroups.ExceptWith(names);
                            }
                        }
                        Error.Success.SendTo(null, writer);
                        if (start)
                        {
                            // The watch starts with the activations as they are.
                            AfterReply(connection, () =>
                            {
                                foreach (string name in names)
                                {
                                    PushWorkgroupActivations(connection, WorkgroupNamed(name), null);
                                }
                            });
                        }
                    }
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_QueryWorkgroupDetails:
                    AnswerWorkgroupDetails(connection, reader, writer);
                    break;
                case 250:
                    AnswerLicenseOperation(connection, reader, writer);
                    break;
                case 251:
                    // Watching the licences the user holds: there are none, as the stand-in grants none.
                    connection.WatchingLicenses = reader.ReadBoolean();
                    if (connection.WatchingLicenses)
                    {
                        reader.ReadStrings();
                    }
                    Error.Success.SendTo(null, writer);
                    if (connection.WatchingLicenses)
                    {
                        writer.Write(new string[0]);
                    }
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_RespMgmtGetData:
                    AnswerResponses(reader.ReadString(), writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_RespMgmtSaveUserData:
                    AnswerSaveUserDocument(connection, reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_RespMgmtWatchChanges:
                    connection.WatchingResponses = reader.ReadBoolean();
                    Error.Success.SendTo(null, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_ManageVoicePrompts:
                    AnswerVoicePrompts(connection, reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_GetStatusMessageIds:
                    {
                        // Users to add to the watch, each with the keys of the statuses they may
                        // have, and users to remove (none of either stops the watch).
                        var watch = new GetStatusMessageIdsRequest();
                        watch.ReadFrom(null, reader);
                        var response = new GetStatusMessageIdsResponse();
                        lock (_PeopleLock)
                        {
                            string unknown = watch.UsersToAdd.FirstOrDefault(u => !_Statuses.ContainsKey(u));
                            if (unknown != null)
                            {
                                response.Error = Failure(InternalHRESULTs.E_I3ERR_UNKNOWN_USER, "The user is not known to this server: " + unknown);
                            }
                            else
                            {
                                ChangeWatch(connection.WatchedAllowedStatuses, watch.UsersToAdd, watch.UsersToRemove);
                                foreach (string userId in watch.UsersToAdd)
                                {
                                    response.StatusMessageDetails.Add(new UserStatusMessageDetails { StatusMessageKeys = AllowedStatusesOf(userId) });
                                }
                            }
                        }
                        response.SendTo(null, writer);
                    }
                    break;
            }
        }

        /// <summary>
        /// Key, text, icon file, group, nine flags, deleted and id, as the library reads a status
        /// message; the icon file is given as its address in the file store's HTTP listener.
        /// </summary>
        private void WriteStatusMessage(NotifierWriter writer, PeopleStatusMessage message)
        {
            string icon = message.IconFile.Length == 0 ? string.Empty : _HttpPrefix + message.IconFile;
            writer.Write(message.Key).Write(message.Text).Write(icon).Write(message.Group);
            foreach (char flag in "DTNSPFWAU")
            {
                writer.Write(message.Flags.IndexOf(flag) >= 0);
            }
            writer.Write(false).Write(message.Id);
        }

        /// <summary>The status message table: a count, then each message.</summary>
        private void WriteStatusMessages(NotifierWriter writer)
        {
            writer.Write((uint)_StatusMessages.Count);
            foreach (var message in _StatusMessages)
            {
                WriteStatusMessage(writer, message);
            }
        }

        /// <summary>Adds a status message to the table (as an administrator would) and tells the watching sessions (event 25).</summary>
        public void AddStatusMessage(string key, string text, string flags, int id)
        {
            var message = new PeopleStatusMessage { Key = key, Text = text, IconFile = string.Empty, Group = string.Empty, Flags = flags, Id = id };
            lock (_PeopleLock)
            {
                _StatusMessages.Add(message);
            }
            PushStatusMessages(InternalThinSessionEventIds.eThinSessionEvt_StatusMessageListAddStatuses, message);
        }

        /// <summary>Changes a status message's text and tells the watching sessions (event 27).</summary>
        public void ChangeStatusMessageText(string key, string text)
        {
            PeopleStatusMessage message;
            lock (_PeopleLock)
            {
                message = _StatusMessages.First(m => string.Equals(m.Key, key, StringComparison.OrdinalIgnoreCase));
                message.Text = text;
            }
            PushStatusMessages(InternalThinSessionEventIds.eThinSessionEvt_StatusMessageListModifyStatuses, message);
        }

        /// <summary>Deletes a status message from the table and tells the watching sessions (event 26).</summary>
        public void DeleteStatusMessage(string key)
        {
            PeopleStatusMessage message;
            lock (_PeopleLock)
            {
                message = _StatusMessages.First(m => string.Equals(m.Key, key, StringComparison.OrdinalIgnoreCase));
                _StatusMessages.Remove(message);
            }
            PushStatusMessages(InternalThinSessionEventIds.eThinSessionEvt_StatusMessageListDeleteStatuses, message);
        }

        /// <summary>
        /// Puts a new icon for a status message in the file store and tells the watching sessions
        /// (event 20: the whole table, then a flag for each message whose icon changed).
        /// </summary>
        public void ChangeStatusMessageIcon(string key, byte[] icon)
        {
            PeopleStatusMessage changed;
            lock (_PeopleLock)
            {
                changed = _StatusMessages.First(m => string.Equals(m.Key, key, StringComparison.OrdinalIgnoreCase));
            }
            PutFile(changed.IconFile, icon);
            foreach (var watcher in PeopleWatchers(c => c.WatchingStatusMessages))
            {
                Push(watcher, InternalThinSessionEventIds.eThinSessionEvt_StatusMessageListChanged, w =>
                {
                    lock (_PeopleLock)
                    {
                        WriteStatusMessages(w);
                        foreach (var message in _StatusMessages)
                        {
                            w.Write(message == changed);
                        }
                    }
                });
            }
        }

        /// <summary>The logged-in sessions that watch something, read under the people lock.</summary>
        private List<Connection> PeopleWatchers(Func<Connection, bool> watching)
        {
            lock (_PeopleLock)
            {
                return LoggedIn().Where(watching).ToList();
            }
        }

        private void PushStatusMessages(int eventId, PeopleStatusMessage message)
        {
            foreach (var watcher in PeopleWatchers(c => c.WatchingStatusMessages))
            {
                Push(watcher, eventId, w =>
                {
                    w.Write((uint)1);
                    WriteStatusMessage(w, message);
                });
            }
        }

        /// <summary>
        /// A lookup: directory ids, column bits and comparison flags, the lookup string, the most
        /// entries and whether users left out of the company directory count; the reply lists the
        /// entries matched (id, then key and value pairs) and whether more matched.
        /// </summary>
        private void AnswerLookup(NotifierReader reader, NotifierWriter writer)
        {
            var types = new HashSet<int>();
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                types.Add(reader.ReadInt32());
            }
            var columns = new List<long>();
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                columns.Add(reader.ReadInt64());
            }
            var comparisons = new List<int>();
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                comparisons.Add(reader.ReadInt32());
            }
            string lookup = reader.ReadString();
            int maxEntries = reader.ReadInt32();
            reader.ReadBoolean();

            var found = new List<KeyValuePair<string[], int>>();
            foreach (string[] entry in _LookupEntries)
            {
                int type;
                if (!_LookupTypes.TryGetValue(entry[0], out type) || !types.Contains(type))
                {
                    continue;
                }
                var values = LookupValues(entry);
                foreach (int comparison in comparisons)
                {
                    if (columns.Any(c => values.ContainsKey(c) && LookupMatches(values[c], lookup, comparison)))
                    {
                        found.Add(new KeyValuePair<string[], int>(entry, comparison));
                        break;
                    }
                }
            }

            Error.Success.SendTo(null, writer);
            var sent = found.Take(maxEntries > 0 ? maxEntries : found.Count).ToList();
            writer.Write((uint)sent.Count);
            foreach (var match in sent)
            {
                var values = LookupValues(match.Key);
                values[LookupStatusUri] = match.Key[1];
                values[LookupEntryTypeKey] = _LookupTypes[match.Key[0]].ToString(CultureInfo.InvariantCulture);
                values[LookupComparisonKey] = match.Value.ToString(CultureInfo.InvariantCulture);
                writer.Write(match.Key[1]);
                writer.Write((uint)values.Count);
                foreach (var value in values)
                {
                    writer.Write(value.Key).Write(value.Value);
                }
            }
            writer.Write(sent.Count < found.Count);
        }

        private static Dictionary<long, string> LookupValues(string[] entry)
        {
            var values = new Dictionary<long, string> { { LookupEntryId, entry[1] }, { LookupFirstName, entry[2] }, { LookupLastName, entry[3] }, { LookupDisplayName, entry[4] }, { LookupExtension, entry[5] }, { LookupDepartment, entry[6] } };
            foreach (var empty in values.Where(v => v.Value.Length == 0).Select(v => v.Key).ToList())
            {
                values.Remove(empty);
            }
            return values;
        }

        /// <summary>The comparison flags of a lookup: 1 exact, 2 starts with, 4 contains, 8 a wildcard pattern (a regular expression).</summary>
        private static bool LookupMatches(string value, string lookup, int comparison)
        {
            switch (comparison)
            {
                case 1:
                    return string.Equals(value, lookup, StringComparison.OrdinalIgnoreCase);
                case 2:
                    return value.StartsWith(lookup, StringComparison.OrdinalIgnoreCase);
                case 4:
                    return value.IndexOf(lookup, StringComparison.OrdinalIgnoreCase) >= 0;
                case 8:
                    return Regex.IsMatch(value, lookup, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                default:
                    return false;
            }
        }

        /// <summary>A user's status as the library reads it: key, notes, until, forward, on the phone and when, when set, stations, servers, presence servers and the set-fields mask.</summary>
        private void WriteUserStatus(NotifierWriter writer, PeopleUserStatus status)
        {
            var sessions = SessionsOf(status.UserId).ToList();
            writer.Write(status.Key).Write(status.Notes);
            StreamDateTime.Write(null, writer, status.Until, false);
            writer.Write(status.Forward).Write(status.OnPhone);
            StreamDateTime.Write(null, writer, status.OnPhoneChanged, false);
            StreamDateTime.Write(null, writer, status.StatusChanged, false);
            writer.Write(sessions.Select(c => c.Station).Where(s => !string.IsNullOrEmpty(s)).Distinct().ToArray());
            writer.Write(sessions.Count > 0 ? new[] { "standin" } : new string[0]);
            writer.Write(1).Write("__AGGREGATOR__").Write(status.PresenceServer);
            writer.Write(status.SetFlags);
        }

        /// <summary>A count and user ids; the reply counts the users found and those not, then the status or the error.</summary>
        private void AnswerUserStatusQuery(NotifierReader reader, NotifierWriter writer)
        {
            string[] userIds = reader.ReadStrings();
            Error.Success.SendTo(null, writer);
            lock (_PeopleLock)
            {
                var known = userIds.Where(u => _Statuses.ContainsKey(u)).ToList();
                writer.Write((uint)known.Count).Write((uint)(userIds.Length - known.Count));
                foreach (string userId in known)
                {
                    WriteUserStatus(writer, _Statuses[userId]);
                }
                foreach (string userId in userIds.Except(known))
                {
                    writer.Write("The user is not known to this server: " + userId);
                }
            }
        }

        /// <summary>Users to watch and users to stop watching (none of either stops the watch); the statuses of the added users follow as event 21.</summary>
        private void AnswerUserStatusWatch(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            string[] added = reader.ReadStrings();
            string[] removed = reader.ReadStrings();
            lock (_PeopleLock)
            {
                ChangeWatch(connection.WatchedStatuses, added, removed);
            }
            Error.Success.SendTo(null, writer);
            AfterReply(connection, () => PushUserStatuses(connection, added));
        }

        private void PushUserStatuses(Connection connection, IEnumerable<string> userIds)
        {
            List<PeopleUserStatus> statuses;
            lock (_PeopleLock)
            {
                statuses = userIds.Where(u => _Statuses.ContainsKey(u)).Select(u => _Statuses[u]).ToList();
            }
            if (statuses.Count == 0)
            {
                return;
            }
            Push(connection, InternalThinSessionEventIds.eThinSessionEvt_StatusChanged, w =>
            {
                lock (_PeopleLock)
                {
                    w.Write((uint)statuses.Count);
                    foreach (var status in statuses)
                    {
                        w.Write(status.UserId);
                        WriteUserStatus(w, status);
                    }
                }
            });
        }

        /// <summary>A flag and a user id; the reply lists the user's previous notes (2) and forward number (1).</summary>
        private void AnswerPreviousStatusInfo(NotifierReader reader, NotifierWriter writer)
        {
            reader.ReadBoolean();
            string userId = reader.ReadString();
            lock (_PeopleLock)
            {
                PeopleUserStatus status;
                if (!_Statuses.TryGetValue(userId, out status))
                {
                    Failure(InternalHRESULTs.E_I3ERR_UNKNOWN_USER, "The user is not known to this server: " + userId).SendTo(null, writer);
                    return;
                }
                Error.Success.SendTo(null, writer);
                writer.Write((uint)2);
                writer.Write(status.UserId).Write(2).Write(status.PreviousNotes);
                writer.Write(status.UserId).Write(1).Write(status.PreviousForward);
            }
        }

        /// <summary>
        /// Sets a user's status: user, key, notes, until, forward number, then fixed slots and the
        /// mask of the fields set. The sessions watching the user get event 21.
        /// </summary>
        private void AnswerSetUserStatus(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            string userId = reader.ReadString();
            string key = reader.ReadString();
            string notes = reader.ReadString();
            DateTime until = StreamDateTime.ReadRaw(reader);
            string forward = reader.ReadString();
            reader.ReadBoolean();
            StreamDateTime.ReadRaw(reader);
            StreamDateTime.ReadRaw(reader);
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            int flags = reader.ReadInt32();
            lock (_PeopleLock)
            {
                PeopleUserStatus status;
                if (!_Statuses.TryGetValue(userId, out status))
                {
                    Failure(InternalHRESULTs.E_I3ERR_UNKNOWN_USER, "The user is not known to this server: " + userId).SendTo(null, writer);
                    return;
                }
                if (!_StatusMessages.Any(m => string.Equals(m.Key, key, StringComparison.OrdinalIgnoreCase)))
                {
                    Failure(InternalHRESULTs.E_I3ERR_UNKNOWN_STATUS, "The status message is not known to this server: " + key).SendTo(null, writer);
                    return;
                }
                if (!AllowedStatusesOf(userId).Contains(key, StringComparer.OrdinalIgnoreCase))
                {
                    Failure(InternalHRESULTs.E_I3ERR_NO_RIGHTS, "The user may not have the status: " + key).SendTo(null, writer);
                    return;
                }
                status.PreviousNotes = status.Notes;
                status.PreviousForward = status.Forward;
                if (!string.Equals(status.Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    status.StatusChanged = DateTime.Now;
                }
                status.Key = key;
                status.Notes = notes;
                status.Forward = forward;
                status.Until = until;
                status.SetFlags = flags;
            }
            Error.Success.SendTo(null, writer);
            AfterReply(connection, () => PushUserStatusToWatchers(userId));
        }

        /// <summary>Sends a user's status to the sessions watching the user (event 21).</summary>
        private void PushUserStatusToWatchers(string userId)
        {
            foreach (var watcher in PeopleWatchers(c => c.WatchedStatuses.Contains(userId)))
            {
                PushUserStatuses(watcher, new[] { userId });
            }
        }

        /// <summary>A user's session started, changed station or ended: the stations and servers of the user's status follow (event 21).</summary>
        partial void StatusFollowsSessions(StandInUser user)
        {
            PushUserStatusToWatchers(user.Id);
        }

        /// <summary>Whether a connected call sits in the user's queue of the interaction store.</summary>
        private bool OnThePhone(string userId)
        {
            lock (_InteractionLock)
            {
                return _Interactions.Values.Any(i => i.Type == TypeCall && i.Get("Eic_State") == StateConnected && i.Queues.Contains(UserQueue(userId)));
            }
        }

        /// <summary>A call changed: the users whose queues held or hold it are on the phone while a connected call sits there; a change reaches their watchers (event 21).</summary>
        partial void OnPhoneFollows(StandInInteraction interaction, HashSet<string> queuesBefore, HashSet<string> queuesAfter)
        {
            if (interaction.Type != TypeCall)
            {
                return;
            }
            foreach (string userId in queuesBefore.Union(queuesAfter).Where(IsUserQueue).Select(QueueOwner))
            {
                bool onPhone = OnThePhone(userId);
                PeopleUserStatus status;
                lock (_PeopleLock)
                {
                    if (!_Statuses.TryGetValue(userId, out status) || status.OnPhone == onPhone)
                    {
                        continue;
                    }
                    status.OnPhone = onPhone;
                    status.OnPhoneChanged = DateTime.Now;
                }
                PushUserStatusToWatchers(userId);
            }
        }

        /// <summary>
        /// A user entry: the user id, the tagged fields (1 display name, 2 company, 4 department,
        /// 8 extension, 16 home site, 128 default workstation) and no further bytes. An entry
        /// without fields tells of a deleted user.
        /// </summary>
        private void WriteUserEntry(NotifierWriter writer, string userId)
        {
            string[] entry;
            _UserEntries.TryGetValue(userId, out entry);
            writer.Write(userId);
            if (entry == null)
            {
                writer.Write(0);
            }
            else
            {
                long[] tags = { 1L, 2L, 4L, 8L, 16L, 128L };
                writer.Write(tags.Length);
                for (int i = 0; i < tags.Length; i++)
                {
                    writer.Write(tags[i]).Write(entry[i + 1]);
                }
            }
            writer.Write(0);
        }

        /// <summary>Changes a user's department (as an administrator would) and tells the sessions watching the user's entry (event 422).</summary>
        public void SetUserDepartment(string userId, string department)
        {
            lock (_PeopleLock)
            {
                _UserEntries[userId][3] = department;
            }
            PushUserEntry(userId);
        }

        /// <summary>Deletes a user's entry and tells the sessions watching it (event 422 with no fields).</summary>
        public void DeleteUserEntry(string userId)
        {
            lock (_PeopleLock)
            {
                _UserEntries.Remove(userId);
            }
            PushUserEntry(userId);
        }

        private void PushUserEntry(string userId)
        {
            foreach (var watcher in PeopleWatchers(c => c.WatchedUserEntries.Contains(userId)))
            {
                Push(watcher, InternalThinSessionEventIds.eThinSessionEvt_UserEntryModified, w =>
                {
                    lock (_PeopleLock)
                    {
                        w.Write((uint)1);
                        WriteUserEntry(w, userId);
                    }
                });
            }
        }

        /// <summary>
        /// The custom buttons: the entries (a layout tag, then key, text, enabled, icon file and
        /// data, availability, deactivate after use, description, local application, action),
        /// then the display-notification flags, then the locations and interaction types.
        /// </summary>
        private void WriteButtons(NotifierWriter writer)
        {
            writer.Write((uint)_Buttons.Count);
            foreach (string[] b in _Buttons)
            {
                writer.Write("SSBSSDBSSD").Write(b[0]).Write(b[1]).Write(b[2] == "1").Write(string.Empty).Write(string.Empty);
                writer.Write(int.Parse(b[3], CultureInfo.InvariantCulture)).Write(b[4] == "1").Write(b[5]).Write(b[7]);
                writer.Write(int.Parse(b[6], CultureInfo.InvariantCulture));
            }
            writer.Write((uint)_Buttons.Count);
            foreach (string[] b in _Buttons)
            {
                writer.Write(b[10] == "1");
            }
            writer.Write((uint)_Buttons.Count);
            foreach (string[] b in _Buttons)
            {
                var locations = new List<int>();
                if (b[8].Contains("Queue"))
                {
                    locations.Add(1);
                }
                if (b[8].Contains("Interaction"))
                {
                    locations.Add(2);
                }
                writer.Write(locations.Count);
                foreach (int location in locations)
                {
                    writer.Write(location);
                }
                writer.Write(b[9].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        /// <summary>The custom buttons activated: user, button and interaction id, one an item.</summary>
        public string[] ButtonActivations
        {
            get { lock (_PeopleLock) return _ButtonActivations.ToArray(); }
        }

        /// <summary>Sends the custom buttons to the sessions watching them (event 92).</summary>
        private void PushButtons()
        {
            foreach (var watcher in PeopleWatchers(c => c.WatchingButtons))
            {
                Push(watcher, InternalThinSessionEventIds.eThinSessionEvt_CustomButtonDefs, w =>
                {
                    lock (_PeopleLock)
                    {
                        WriteButtons(w);
                    }
                });
            }
        }

        private Dictionary<string, string[]> SettingsOf(string userId)
        {
            Dictionary<string, string[]> settings;
            if (!_UserSettings.TryGetValue(userId, out settings))
            {
                settings = _UserSettings[userId] = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            }
            return settings;
        }

        /// <summary>
        /// A user setting's values; the workgroups the user belongs to ("Workgroups") and
        /// supervises ("Supervisors") come from the workgroups, the rest from people.txt.
        /// </summary>
        private string[] UserSetting(string userId, string name)
        {
            if (string.Equals(name, "Workgroups", StringComparison.OrdinalIgnoreCase))
            {
                return WorkgroupsOfMember(userId);
            }
            if (string.Equals(name, "Supervisors", StringComparison.OrdinalIgnoreCase))
            {
                return _PeopleWorkgroups.Where(w => w.Supervisors.Contains(userId, StringComparer.OrdinalIgnoreCase)).Select(w => w.Name).ToArray();
            }
            string[] values;
            return SettingsOf(userId).TryGetValue(name, out values) ? values : new string[0];
        }

        /// <summary>Sets the user's own settings (a count, then name and values); the user's sessions that watch settings get event 70.</summary>
        private void AnswerSetUserSettings(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            var names = new List<string>();
            var values = new List<string[]>();
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                names.Add(reader.ReadString());
                values.Add(reader.ReadStrings());
            }
            string userId = connection.User.Id;
            lock (_PeopleLock)
            {
                string derived = names.FirstOrDefault(n => n.Equals("Workgroups", StringComparison.OrdinalIgnoreCase) || n.Equals("Supervisors", StringComparison.OrdinalIgnoreCase));
                if (derived != null)
                {
                    Failure(InternalHRESULTs.E_I3ERR_NO_RIGHTS, "The setting comes from the workgroups and can't be set: " + derived).SendTo(null, writer);
                    return;
                }
                for (int i = 0; i < names.Count; i++)
                {
                    SettingsOf(userId)[names[i]] = values[i];
                }
            }
            Error.Success.SendTo(null, writer);
            AfterReply(connection, () => PushUserSettings(userId, names.ToArray()));
        }

        /// <summary>Sends changed settings of a user to the user's sessions that watch settings (event 70).</summary>
        private void PushUserSettings(string userId, string[] names)
        {
            foreach (var watcher in PeopleWatchers(c => c.WatchingUserSettings && string.Equals(c.User.Id, userId, StringComparison.OrdinalIgnoreCase)))
            {
                Push(watcher, InternalThinSessionEventIds.eThinSessionEvt_UserSettingsChanged, w =>
                {
                    lock (_PeopleLock)
                    {
                        w.Write(names.Length);
                        foreach (string name in names)
                        {
                            w.Write(name).Write(UserSetting(userId, name));
                        }
                    }
                });
            }
        }

        /// <summary>Changes a user's setting (as an administrator would) and tells the user's sessions that watch settings (event 70).</summary>
        public void SetUserSetting(string userId, string name, params string[] values)
        {
            lock (_PeopleLock)
            {
                SettingsOf(userId)[name] = values;
            }
            PushUserSettings(userId, new[] { name });
        }

        private PeopleWorkgroup WorkgroupNamed(string name)
        {
            return _PeopleWorkgroups.FirstOrDefault(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The workgroup table's name of a workgroup, or null where the table has none (or, asked for
        /// a queue, the workgroup has none). The stand-in's other parts take their workgroups from
        /// this one table.
        /// </summary>
        private string KnownWorkgroup(string name, bool withQueue)
        {
            lock (_PeopleLock)
            {
                var workgroup = WorkgroupNamed(name);
                return workgroup == null || (withQueue && !workgroup.Flags.Contains('Q')) ? null : workgroup.Name;
            }
        }

        /// <summary>Adds a workgroup, with no members yet, to the table or removes it, as the configuration store's workgroups come and go.</summary>
        private void ChangeWorkgroupTable(string name, string extension, bool hasQueue, bool add)
        {
            lock (_PeopleLock)
            {
                _PeopleWorkgroups.RemoveAll(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase));
                if (add)
                {
                    _PeopleWorkgroups.Add(new PeopleWorkgroup { Name = name, Extension = extension, QueueType = "ACD", Flags = hasQueue ? "QI" : "I", Supervisors = new string[0], WrapUpCodes = new string[0][] });
                }
            }
        }

        /// <summary>The workgroups that a user is a member of, in the table's order.</summary>
        private string[] WorkgroupsOfMember(string userId)
        {
            lock (_PeopleLock)
            {
                return _PeopleWorkgroups.Where(w => w.IsMember(userId)).Select(w => w.Name).ToArray();
            }
        }

        /// <summary>The supervisors of a workgroup (none where the table has no such workgroup).</summary>
        private string[] WorkgroupSupervisors(string name)
        {
            lock (_PeopleLock)
            {
                var workgroup = WorkgroupNamed(name);
                return workgroup == null ? new string[0] : workgroup.Supervisors;
            }
        }

        private string DisplayNameOf(string userId)
        {
            StandInUser user;
            return _Users.TryGetValue(userId, out user) ? user.DisplayName : userId;
        }

        /// <summary>
        /// Activates and deactivates users in a workgroup: the workgroup, then a count and the
        /// users to activate, a count and the users to deactivate. A user may change only their
        /// own activation unless they supervise the workgroup. The users' sessions that watch
        /// their activations get event 310, the watchers of the workgroup's activations event 312
        /// and the watchers of its details event 132.
        /// </summary>
        private void AnswerActivateAgents(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            string name = reader.ReadString();
            var changes = new List<KeyValuePair<string, bool>>();
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                changes.Add(new KeyValuePair<string, bool>(reader.ReadString(), true));
            }
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                changes.Add(new KeyValuePair<string, bool>(reader.ReadString(), false));
            }
            PeopleWorkgroup workgroup;
            lock (_PeopleLock)
            {
                workgroup = WorkgroupNamed(name);
                if (workgroup == null)
                {
                    Failure(InvalidArgument, "The workgroup is not known to this server: " + name).SendTo(null, writer);
                    return;
                }
                string stranger = changes.Select(c => c.Key).FirstOrDefault(u => !workgroup.IsMember(u));
                if (stranger != null)
                {
                    Failure(InvalidArgument, "The user is not a member of the workgroup: " + stranger).SendTo(null, writer);
                    return;
                }
                bool supervisor = workgroup.Supervisors.Contains(connection.User.Id, StringComparer.OrdinalIgnoreCase);
                if (!supervisor && changes.Any(c => !string.Equals(c.Key, connection.User.Id, StringComparison.OrdinalIgnoreCase)))
                {
                    Failure(InternalHRESULTs.E_I3ERR_NO_RIGHTS, "Only a supervisor of the workgroup may change other users' activations.").SendTo(null, writer);
                    return;
                }
                foreach (var change in changes)
                {
                    int index = workgroup.Members.FindIndex(m => string.Equals(m.Key, change.Key, StringComparison.OrdinalIgnoreCase));
                    workgroup.Members[index] = new KeyValuePair<string, bool>(workgroup.Members[index].Key, change.Value);
                }
            }
            Error.Success.SendTo(null, writer);
            AfterReply(connection, () =>
            {
                var users = changes.Select(c => c.Key).ToList();
                foreach (var watcher in PeopleWatchers(c => c.WatchingOwnActivations && users.Contains(c.User.Id, StringComparer.OrdinalIgnoreCase)))
                {
                    string userId = watcher.User.Id;
                    Push(watcher, InternalThinSessionEventIds.eThinSessionEvt_AgentActivated, w =>
                    {
                        lock (_PeopleLock)
                        {
                            w.Write(1).Write(userId).Write(workgroup.Name).Write(workgroup.IsActivated(userId));
                        }
                    });
                }
                foreach (var watcher in PeopleWatchers(c => c.WatchedActivationWorkgroups.Contains(workgroup.Name)))
                {
                    PushWorkgroupActivations(watcher, workgroup, users);
                }
                foreach (var watcher in PeopleWatchers(c => c.WatchedWorkgroups.Contains(workgroup.Name)))
                {
                    Push(watcher, InternalThinSessionEventIds.eThinSessionEvt_WorkgroupDetailsChanged, w =>
                    {
                        lock (_PeopleLock)
                        {
                            w.Write((uint)1);
                            WriteWorkgroupDetails(w, workgroup, WorkgroupActiveMembers);
                        }
                    });
                }
            });
        }

        /// <summary>Event 312: a count, then workgroup, user, display name and whether activated, for the users given (all members when null).</summary>
        private void PushWorkgroupActivations(Connection connection, PeopleWorkgroup workgroup, List<string> users)
        {
            Push(connection, InternalThinSessionEventIds.eThinSessionEvt_AgentActivationUpdate, w =>
            {
                lock (_PeopleLock)
                {
                    var members = workgroup.Members.Where(m => users == null || users.Contains(m.Key, StringComparer.OrdinalIgnoreCase)).ToList();
                    w.Write(members.Count);
                    foreach (var member in members)
                    {
                        w.Write(workgroup.Name).Write(member.Key).Write(DisplayNameOf(member.Key)).Write(member.Value);
                    }
                }
            });
        }

        private const long WorkgroupActiveMembers = 512;

        /// <summary>
        /// Workgroup details: the workgroups, a topic, whether to watch, two representation types
        /// and, for a query, the bits of the attributes wanted. A query is answered with the
        /// details of each workgroup; a watch alone with the error block only.
        /// </summary>
        private void AnswerWorkgroupDetails(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            string[] names = reader.ReadStrings();
            reader.ReadInt32();
            bool watch = reader.ReadBoolean();
            reader.ReadInt32();
            reader.ReadInt32();
            long? bits = reader.BaseStream.Position != reader.BaseStream.Length ? reader.ReadInt64() : (long?)null;
            lock (_PeopleLock)
            {
                string unknown = names.FirstOrDefault(n => WorkgroupNamed(n) == null);
                if (unknown != null)
                {
                    Failure(InvalidArgument, "The workgroup is not known to this server: " + unknown).SendTo(null, writer);
                    return;
                }
                if (watch)
                {
                    connection.WatchedWorkgroups.UnionWith(names);
                }
                else if (names.Length == 0)
                {
                    connection.WatchedWorkgroups.Clear();
                }
                else
                {
                    connection.WatchedWorkgroups.ExceptWith(names);
                }
                Error.Success.SendTo(null, writer);
                if (bits != null)
                {
                    writer.Write((uint)names.Length);
                    foreach (string name in names)
                    {
                        WriteWorkgroupDetails(writer, WorkgroupNamed(name), bits.Value);
                    }
                }
            }
        }

        /// <summary>The "Parameterized" form of a workgroup's details: the bits present, then each bit and its value.</summary>
        private void WriteWorkgroupDetails(NotifierWriter writer, PeopleWorkgroup workgroup, long bits)
        {
            writer.Write("Parameterized").Write(workgroup.Name).Write(bits);
            for (long bit = 1; bit <= 262144; bit <<= 1)
            {
                if ((bits & bit) == 0)
                {
                    continue;
                }
                writer.Write(bit);
                switch (bit)
                {
                    case 1: writer.Write(workgroup.Extension); break;
                    case 2: writer.Write(workgroup.Flags.Contains('Q')); break;
                    case 4: writer.Write(workgroup.Flags.Contains('M')); break;
                    case 8: writer.Write(workgroup.QueueType); break;
                    case 16: writer.Write(workgroup.Flags.Contains('A')); break;
                    case 32: writer.Write(workgroup.Flags.Contains('I')); break;
                    case 64: writer.Write(workgroup.Flags.Contains('W')); break;
                    case 128: writer.Write(workgroup.Supervisors); break;
                    case 256: writer.Write(workgroup.Members.Select(m => m.Key).ToArray()); break;
                    case WorkgroupActiveMembers: writer.Write(workgroup.Members.Where(m => m.Value).Select(m => m.Key).ToArray()); break;
                    case 1024: writer.Write(workgroup.WrapUpTimeout); break;
                    case 2048:
                        writer.Write(workgroup.WrapUpCodes.Length);
                        foreach (string[] code in workgroup.WrapUpCodes)
                        {
                            writer.Write(code[0]).Write(code[1]).Write(code[2]);
                        }
                        break;
                    case 65536: writer.Write(workgroup.Flags.Contains('R')); break;
                    case 131072: writer.Write(0); break;
                    case 262144: writer.Write(0); break;
                    default: writer.Write(string.Empty); break; // the ring tones
                }
            }
        }

        /// <summary>
        /// A licence operation: a count, then each licence's name and kind (0 query, 1 request,
        /// 2 replace, 4 release). Standing in for a licence server, the stand-in grants none: a
        /// licence asked for is unavailable (3), one queried or released is not assigned (2), and
        /// a licence it does not know is a feature unavailable (8). The user's sessions watching
        /// licences are then told the licences held (event 253: none).
        /// </summary>
        private void AnswerLicenseOperation(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            var requests = new List<KeyValuePair<string, int>>();
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                requests.Add(new KeyValuePair<string, int>(reader.ReadString(), reader.ReadInt32()));
            }
            Error.Success.SendTo(null, writer);
            writer.Write(requests.Count);
            lock (_PeopleLock)
            {
                foreach (var request in requests)
                {
                    int status = !_Licenses.Contains(request.Key) ? 8 : (request.Value == 1 || request.Value == 2) ? 3 : 2;
                    writer.Write(request.Key).Write(1).Write(status).Write(0);
                }
            }
            string userId = connection.User.Id;
            AfterReply(connection, () =>
            {
                foreach (var watcher in PeopleWatchers(c => c.WatchingLicenses && string.Equals(c.User.Id, userId, StringComparison.OrdinalIgnoreCase)))
                {
                    Push(watcher, 253, w => w.Write(new string[0]));
                }
            });
        }

        /// <summary>The responses a user has, as the XML of the library's RxData: the server documents, messages, URLs and files, and the user's own document.</summary>
        private void AnswerResponses(string userId, NotifierWriter writer)
        {
            var data = new XMLRxData { Server = "standin", InitCollapsed = false };
            lock (_PeopleLock)
            {
                if (!_Statuses.ContainsKey(userId))
                {
                    Failure(InternalHRESULTs.E_I3ERR_UNKNOWN_USER, "The user is not known to this server: " + userId).SendTo(null, writer);
                    return;
                }
                data.XMLServerDocs.AddRange(_ResponseDocuments);
                foreach (string[] item in _ResponseItems)
                {
                    var legacy = new XMLRxLegacyItem { Title = item[1], Text = item[2] };
                    (item[0] == "url" ? data.XMLUrls : item[0] == "file" ? data.XMLFiles : data.XMLMessages).Add(legacy);
                }
                string userDocument;
                if (_UserResponseDocuments.TryGetValue(userId, out userDocument))
                {
                    using (var text = new StringReader(userDocument))
                    {
                        data.XMLUserDoc = (XMLRxDoc)new XmlSerializer(typeof(XMLRxDoc)).Deserialize(text);
                    }
                }
            }
            using (var text = new StringWriter(CultureInfo.InvariantCulture))
            {
                new XmlSerializer(typeof(XMLRxData)).Serialize(text, data);
                Error.Success.SendTo(null, writer);
                writer.Write(text.ToString());
            }
        }

        /// <summary>
        /// Saves a user's own response document (1, the user, the document's XML); a user may save
        /// only their own. The user's sessions watching responses get event 421 (a plain-titled
        /// user document change).
        /// </summary>
        private void AnswerSaveUserDocument(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            reader.ReadInt32();
            string userId = reader.ReadString();
            string xml = reader.ReadString();
            XMLRxDoc document;
            try
            {
                using (var text = new StringReader(xml))
                {
                    document = (XMLRxDoc)new XmlSerializer(typeof(XMLRxDoc)).Deserialize(text);
                }
            }
            catch (InvalidOperationException ex)
            {
                Failure(InvalidArgument, "The response document is not valid: " + ex.Message).SendTo(null, writer);
                return;
            }
            if (!string.Equals(userId, connection.User.Id, StringComparison.OrdinalIgnoreCase))
            {
                Failure(InternalHRESULTs.E_I3ERR_NO_RIGHTS, "A user may save only their own response document.").SendTo(null, writer);
                return;
            }
            lock (_PeopleLock)
            {
                _UserResponseDocuments[userId] = xml;
            }
            Error.Success.SendTo(null, writer);
            AfterReply(connection, () =>
            {
                foreach (var watcher in PeopleWatchers(c => c.WatchingResponses && string.Equals(c.User.Id, userId, StringComparison.OrdinalIgnoreCase)))
                {
                    Push(watcher, InternalThinSessionEventIds.eThinSessionEvt_RxDataUpdated, w => w.Write(1).Write(1).Write(0).Write(1).Write(document.Title ?? string.Empty).Write(xml));
                }
            });
        }

        /// <summary>Adds an interaction message to the responses (as an administrator would) and tells the sessions watching responses (event 421).</summary>
        public void AddResponseMessage(string title, string text)
        {
            lock (_PeopleLock)
            {
                _ResponseItems.Add(new[] { "message", title, text });
            }
            foreach (var watcher in PeopleWatchers(c => c.WatchingResponses))
            {
                Push(watcher, InternalThinSessionEventIds.eThinSessionEvt_RxDataUpdated, w => w.Write(0).Write(1).Write(0).Write(1).Write(title).Write(text));
            }
        }

        /// <summary>
        /// Manages a user's voice prompt: its type (19 to 25, or 999 for all), the actions (1
        /// record, 2 commit, 4 preview, 8 clear, 16 cancel) and an async flag. Recording needs the
        /// session's station; a commit needs a recording, a preview a prompt.
        /// </summary>
        private void AnswerVoicePrompts(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            var request = new ManageVoicePromptsRequest();
            request.ReadFrom(null, reader);
            var response = new ManageVoicePromptsResponse();
            int type = (int)request.PromptType;
            int actions = (int)request.Actions;
            var types = type == 999 ? Enumerable.Range(19, 7).ToList() : new List<int> { type };
            lock (_PeopleLock)
            {
                foreach (int promptType in types)
                {
                    string key = connection.User.Id + "|" + promptType.ToString(CultureInfo.InvariantCulture);
                    string state;
                    _VoicePrompts.TryGetValue(key, out state);
                    state = state ?? string.Empty;
                    if ((actions & 1) != 0)
                    {
                        if (string.IsNullOrEmpty(connection.Station))
                        {
                            response.Error = Failure(InternalHRESULTs.E_I3ERR_UNKNOWN_STATION, "A voice prompt is recorded through a station; the session has none.");
                            break;
                        }
                        state = state.Replace("recording", string.Empty) + "recording";
                    }
                    if ((actions & 2) != 0)
                    {
                        if (!state.Contains("recording"))
                        {
                            response.Error = Failure(InvalidArgument, "There is no recording to commit.");
                            break;
                        }
                        state = "prompt";
                    }
                    if ((actions & 4) != 0 && state.Length == 0 && type != 999)
                    {
                        response.Error = Failure(InvalidArgument, "There is no voice prompt to preview.");
                        break;
                    }
                    if ((actions & 8) != 0)
                    {
                        state = state.Replace("prompt", string.Empty);
                    }
                    if ((actions & 16) != 0)
                    {
                        state = state.Replace("recording", string.Empty);
                    }
                    _VoicePrompts[key] = state;
                }
            }
            response.SendTo(null, writer);
        }

        /// <summary>Whether a user has a voice prompt of a type (19 to 25) committed, and whether one is being recorded.</summary>
        public string VoicePromptState(string userId, int promptType)
        {
            lock (_PeopleLock)
            {
                string state;
                return _VoicePrompts.TryGetValue(userId + "|" + promptType.ToString(CultureInfo.InvariantCulture), out state) ? state : string.Empty;
            }
        }

        /// <summary>The status keys a user may have (every key when people.txt names none for the user).</summary>
        private List<string> AllowedStatusesOf(string userId)
        {
            List<string> keys;
            return _AllowedStatuses.TryGetValue(userId, out keys) ? keys.ToList() : _StatusMessages.Select(m => m.Key).ToList();
        }

        /// <summary>Adds users to a watch of users and removes others; none of either stops the watch.</summary>
        private static void ChangeWatch(HashSet<string> watched, ICollection<string> added, ICollection<string> removed)
        {
            if (added.Count == 0 && removed.Count == 0)
            {
                watched.Clear();
            }
            watched.ExceptWith(removed);
            watched.UnionWith(added);
        }

        /// <summary>Changes the statuses a user may have (as an administrator would) and tells the sessions watching them (event 23).</summary>
        public void SetAllowedStatuses(string userId, params string[] keys)
        {
            lock (_PeopleLock)
            {
                _AllowedStatuses[userId] = keys.ToList();
            }
            foreach (var watcher in PeopleWatchers(c => c.WatchedAllowedStatuses.Contains(userId)))
            {
                Push(watcher, InternalThinSessionEventIds.eThinSessionEvt_UsersStatusMessageListChanged, w =>
                {
                    w.Write(userId).Write((uint)keys.Length);
                    foreach (string key in keys)
                    {
                        w.Write(key);
                    }
                });
            }
        }

        /// <summary>Brings a presence server up or down (as its outage would) and tells the sessions watching statuses (event 24).</summary>
        public void SetPresenceServerState(string name, bool up)
        {
            foreach (var watcher in PeopleWatchers(c => c.WatchedStatuses.Count > 0))
            {
                Push(watcher, InternalThinSessionEventIds.eThinSessionEvt_PresenceServerStateChanged, w => w.Write((uint)1).Write(name).Write(up));
            }
        }

        private partial class Connection
        {
            public bool WatchingStatusMessages;
            public HashSet<string> WatchedStatuses = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public HashSet<string> WatchedAllowedStatuses = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public HashSet<string> WatchedUserEntries = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public bool WatchingButtons;
            public bool WatchingUserSettings;
            public bool WatchingOwnActivations;
            public bool WatchingLicenses;
            public bool WatchingResponses;
            public HashSet<string> WatchedActivationWorkgroups = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public HashSet<string> WatchedWorkgroups = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }
    }
}
