// Part of the stand-in for the Interaction Center server: the people requests of part 010 (the
// display-name formats, directory lookups, the status message table, users' statuses and their
// watches). Each is answered from the state loaded from people.txt and changed as the requests
// ask; the changes reach the sessions that watch them as the part's events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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
        private readonly Dictionary<string, bool> _PresenceServers = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string[]> _LookupEntries = new List<string[]>();
        private readonly Dictionary<string, string[]> _UserEntries = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string[]> _Buttons = new List<string[]>();
        private readonly List<string> _ButtonActivations = new List<string>();
        private readonly Dictionary<string, List<string>> _AllowedStatuses = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        partial void StartPeople(string folder)
        {
            LoadPeople(Path.Combine(folder, "people.txt"));
            Answers(AnswerPeople, 627, 486, 23, 24, 29, 20, 25, 26, 22, 28, 832, 472, 471, 97, 98, 675);
        }

        /// <summary>Reads people.txt (its kinds of line are described at its top); a missing file leaves the state empty.</summary>
        private void LoadPeople(string file)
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
                string[] f = line.Split('|');
                switch (f[0].Trim())
                {
                    case "format":
                        _DisplayFormats.Add(f[1].Trim());
                        break;
                    case "statusmessage":
                        _StatusMessages.Add(new PeopleStatusMessage { Key = f[1], Text = f[2], IconFile = f[3], Group = f[4], Flags = f[5], Id = int.Parse(f[6], CultureInfo.InvariantCulture) });
                        break;
                    case "status":
                        _Statuses[f[1].Trim()] = new PeopleUserStatus { UserId = f[1].Trim(), Key = f[2], Notes = f[3], Forward = f[4], PresenceServer = f[5].Trim(), SetFlags = (f[3].Length > 0 ? 4 : 0) | (f[4].Length > 0 ? 8 : 0) };
                        break;
                    case "presence":
                        _PresenceServers[f[1].Trim()] = f[2].Trim() == "1";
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
                    case "entry":
                        _LookupEntries.Add(f.Skip(1).ToArray());
                        break;
                    default:
                        throw new InvalidDataException("Unknown line in " + file + ": " + line);
                }
            }
        }

        private void AnswerPeople(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            switch ((int)request.EventID)
            {
                case 627:
                    // The display-name formats come as event 541 after the reply.
                    Error.Success.SendTo(null, writer);
                    AfterReply(connection, () => Push(connection, 541, w =>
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
                case 486:
                    AnswerLookup(reader, writer);
                    break;
                case 23:
                    // The list; a longer request (a filter and a flag) also starts the watch. With
                    // false first it asks for the statuses a user may have.
                    if (!reader.ReadBoolean())
                    {
                        AnswerAllowedStatuses(reader.ReadString(), writer);
                        break;
                    }
                    if (reader.BaseStream.Position != reader.BaseStream.Length)
                    {
                        reader.ReadString();
                        connection.WatchingStatusMessages = reader.ReadBoolean();
                    }
                    Error.Success.SendTo(null, writer);
                    lock (_PeopleLock)
                    {
                        writer.Write((uint)_StatusMessages.Count);
                        foreach (var message in _StatusMessages)
                        {
                            WriteStatusMessage(writer, message);
                        }
                    }
                    break;
                case 24:
                    connection.WatchingStatusMessages = reader.ReadBoolean();
                    Error.Success.SendTo(null, writer);
                    break;
                case 29:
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
                case 20:
                    AnswerUserStatusQuery(reader, writer);
                    break;
                case 25:
                    AnswerUserStatusWatch(connection, reader, writer);
                    break;
                case 26:
                    AnswerPreviousStatusInfo(reader, writer);
                    break;
                case 22:
                    AnswerSetUserStatus(connection, reader, writer);
                    break;
                case 28:
                    AnswerAllowedStatusesWatch(connection, reader, writer);
                    break;
                case 472:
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
                case 471:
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
                case 97:
                    Error.Success.SendTo(null, writer);
                    lock (_PeopleLock)
                    {
                        WriteButtons(writer);
                    }
                    break;
                case 98:
                    connection.WatchingButtons = reader.ReadBoolean();
                    Error.Success.SendTo(null, writer);
                    break;
                case 675:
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
                case 832:
                    {
                        var watch = new GetStatusMessageIdsRequest();
                        watch.ReadFrom(null, reader);
                        var response = new GetStatusMessageIdsResponse();
                        lock (_PeopleLock)
                        {
                            ChangeAllowedStatusesWatch(connection, watch.UsersToAdd, watch.UsersToRemove);
                            foreach (string userId in watch.UsersToAdd)
                            {
                                response.StatusMessageDetails.Add(new UserStatusMessageDetails { StatusMessageKeys = AllowedStatusesOf(userId) });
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

        /// <summary>Adds a status message to the table (as an administrator would) and tells the watching sessions (event 25).</summary>
        public void AddStatusMessage(string key, string text, string flags, int id)
        {
            var message = new PeopleStatusMessage { Key = key, Text = text, IconFile = string.Empty, Group = string.Empty, Flags = flags, Id = id };
            lock (_PeopleLock)
            {
                _StatusMessages.Add(message);
            }
            PushStatusMessages(25, message);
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
            PushStatusMessages(27, message);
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
            PushStatusMessages(26, message);
        }

        private void PushStatusMessages(int eventId, PeopleStatusMessage message)
        {
            foreach (var watcher in LoggedIn().Where(c => c.WatchingStatusMessages))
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
            var sessions = LoggedIn().Where(c => string.Equals(c.User.Id, status.UserId, StringComparison.OrdinalIgnoreCase)).ToList();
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
            int count = reader.ReadInt32();
            var userIds = new List<string>();
            for (int i = 0; i < count; i++)
            {
                userIds.Add(reader.ReadString());
            }
            Error.Success.SendTo(null, writer);
            lock (_PeopleLock)
            {
                var known = userIds.Where(u => _Statuses.ContainsKey(u)).ToList();
                writer.Write((uint)known.Count).Write((uint)(userIds.Count - known.Count));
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
            var added = new List<string>();
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                added.Add(reader.ReadString());
            }
            var removed = new List<string>();
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                removed.Add(reader.ReadString());
            }
            lock (_PeopleLock)
            {
                if (added.Count == 0 && removed.Count == 0)
                {
                    connection.WatchedStatuses.Clear();
                }
                connection.WatchedStatuses.ExceptWith(removed);
                connection.WatchedStatuses.UnionWith(added);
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
            Push(connection, 21, w =>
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
            AfterReply(connection, () =>
            {
                foreach (var watcher in LoggedIn().Where(c => c.WatchedStatuses.Contains(userId)))
                {
                    PushUserStatuses(watcher, new[] { userId });
                }
            });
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
            foreach (var watcher in LoggedIn().Where(c => c.WatchedUserEntries.Contains(userId)))
            {
                Push(watcher, 422, w =>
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
            foreach (var watcher in LoggedIn().Where(c => c.WatchingButtons))
            {
                Push(watcher, 92, w =>
                {
                    lock (_PeopleLock)
                    {
                        WriteButtons(w);
                    }
                });
            }
        }

        /// <summary>The status keys a user may have (every key when people.txt names none for the user).</summary>
        private List<string> AllowedStatusesOf(string userId)
        {
            List<string> keys;
            return _AllowedStatuses.TryGetValue(userId, out keys) ? keys.ToList() : _StatusMessages.Select(m => m.Key).ToList();
        }

        /// <summary>A count and the status keys that the user may have.</summary>
        private void AnswerAllowedStatuses(string userId, NotifierWriter writer)
        {
            lock (_PeopleLock)
            {
                if (!_Statuses.ContainsKey(userId))
                {
                    Failure(InternalHRESULTs.E_I3ERR_UNKNOWN_USER, "The user is not known to this server: " + userId).SendTo(null, writer);
                    return;
                }
                Error.Success.SendTo(null, writer);
                var keys = AllowedStatusesOf(userId);
                writer.Write(keys.Count);
                foreach (string key in keys)
                {
                    writer.Write(key);
                }
            }
        }

        /// <summary>Users whose allowed statuses to watch and users to stop watching (none of either stops the watch).</summary>
        private void AnswerAllowedStatusesWatch(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            var added = new List<string>();
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                added.Add(reader.ReadString());
            }
            var removed = new List<string>();
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                removed.Add(reader.ReadString());
            }
            lock (_PeopleLock)
            {
                ChangeAllowedStatusesWatch(connection, added, removed);
            }
            Error.Success.SendTo(null, writer);
        }

        private static void ChangeAllowedStatusesWatch(Connection connection, List<string> added, List<string> removed)
        {
            if (added.Count == 0 && removed.Count == 0)
            {
                connection.WatchedAllowedStatuses.Clear();
            }
            connection.WatchedAllowedStatuses.ExceptWith(removed);
            connection.WatchedAllowedStatuses.UnionWith(added);
        }

        /// <summary>Changes the statuses a user may have (as an administrator would) and tells the sessions watching them (event 23).</summary>
        public void SetAllowedStatuses(string userId, params string[] keys)
        {
            List<Connection> watchers;
            lock (_PeopleLock)
            {
                _AllowedStatuses[userId] = keys.ToList();
                watchers = LoggedIn().Where(c => c.WatchedAllowedStatuses.Contains(userId)).ToList();
            }
            foreach (var watcher in watchers)
            {
                Push(watcher, 23, w =>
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
            lock (_PeopleLock)
            {
                _PresenceServers[name] = up;
            }
            foreach (var watcher in LoggedIn().Where(c => c.WatchedStatuses.Count > 0))
            {
                Push(watcher, 24, w => w.Write((uint)1).Write(name).Write(up));
            }
        }

        private partial class Connection
        {
            public bool WatchingStatusMessages;
            public HashSet<string> WatchedStatuses = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public HashSet<string> WatchedAllowedStatuses = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public HashSet<string> WatchedUserEntries = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public bool WatchingButtons;
        }
    }
}
