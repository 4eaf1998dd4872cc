// Part of the stand-in for the Interaction Center server: the directories of a session's
// DirectoriesManager. It answers the directory list with its schemas (and the groups still
// loading), the speed dial and tracker directory requests (a tracker directory lists the tracker's
// individuals of StandInTracker.cs that pass its filter), the row queries of a whole directory
// (with the hash check against the client's local cache), the contact edits (by each contact's
// rights), speed dial links and refreshes, and the filtered, sorted and paged views. Its state comes
// from directories.txt; the requests change it, and the sessions that watch the list, a directory
// or a view are told by event.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.StandIn
{
    using Error = PELMEDEX.IceLib.Internal.Messages.Error;

    public partial class StandInServer
    {
        // Wire values of the directory categories, display types and rights that the library reads.
        private static readonly Dictionary<string, uint> _DirCategories = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            { "Company", 15 }, { "Workgroup", 16 }, { "General", 17 }, { "StationGroup", 18 }, { "SpeedDial", 19 }, { "GroupAndProfile", 20 }, { "Tracker", 21 }
        };
        private static readonly Dictionary<string, uint> _DirDisplayTypes = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            { "List", 5 }, { "Filter", 6 }, { "Speed", 7 }, { "Tracker", 8 }
        };
        private static readonly Dictionary<string, uint> _DirRights = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            { "Read", 1 }, { "Create", 2 }, { "Update", 4 }, { "Delete", 8 }, { "Rename", 16 }, { "Admin", 32 }, { "PrimaryNumber", 16384 }
        };
        private const uint DirCategorySpeedDial = 19;
        private const uint DirCategoryTracker = 21;
        private const long DirIndexField = 274877906944L;

        private readonly object _DirLock = new object();
        private readonly List<KeyValuePair<string, ContactProperty[]>> _DirSchemas = new List<KeyValuePair<string, ContactProperty[]>>();
        private readonly List<StandInDirectory> _Directories = new List<StandInDirectory>();
        private readonly List<string> _DirPendingGroups = new List<string>();
        private int _DirLastId = 1000;

        private class StandInDirectory
        {
            public string Id;
            public string DisplayName;
            public uint Category;
            public uint DisplayType;
            public bool IsPrivate;
            public string Owner = string.Empty;
            public uint Rights;
            public string SchemaId;
            public bool CanRefresh;
            public Dictionary<string, string> TrackerSettings = new Dictionary<string, string>();
            public Dictionary<string, string> TrackerAttributes = new Dictionary<string, string>();
            public List<StandInContact> Contacts = new List<StandInContact>();

            public string PendingGroup
            {
                get { return Category + "|" + (IsPrivate ? "1" : "0"); }
            }
        }

        private class StandInContact
        {
            public string Id;
            public SortedDictionary<long, string> Fields = new SortedDictionary<long, string>();
            public string LinkDirectory;
            public string LinkEntry;

            public StandInContact Copy()
            {
                return new StandInContact { Id = Id, Fields = new SortedDictionary<long, string>(Fields), LinkDirectory = LinkDirectory, LinkEntry = LinkEntry };
            }
        }

        /// <summary>A filtered and sorted view of a directory that a session made.</summary>
        private class StandInDirectoryFilter
        {
            public uint FilterId;
            public uint SortId;
            public string DirectoryId;
            public ContactFilterItem Filter;
            public List<ContactSortItem> Sort = new List<ContactSortItem>();
            public bool Watching;
            public int Start;
            public int Count;
        }

        partial void StartDirectories(string folder)
        {
            LoadDirectories(Path.Combine(folder, "directories.txt"));
            Answers(AnswerDirectories,
                InternalThinManagerEventIds.eThinManagerReq_GetDirectoryConfig,
                InternalThinManagerEventIds.eThinManagerReq_GetDirectoryRows,
                InternalThinManagerEventIds.eThinManagerReq_DirectoryDataSubscribe,
                InternalThinManagerEventIds.eThinManagerReq_DirectoryUpdateContact,
                InternalThinManagerEventIds.eThinManagerReq_WatchAvailableDirectories,
                InternalThinManagerEventIds.eThinManagerReq_DirectoryDeleteContact,
                InternalThinManagerEventIds.eThinManagerReq_DirectoryRefreshContacts,
                InternalThinManagerEventIds.eThinManagerReq_DirectoryUpdateContactLink,
                InternalThinManagerEventIds.eThinManagerReq_DirectoryCreateSpeedDial,
                InternalThinManagerEventIds.eThinManagerReq_DirectoryRenameSpeedDial,
                InternalThinManagerEventIds.eThinManagerReq_DirectoryDeleteSpeedDial,
                InternalThinManagerEventIds.eThinManagerReq_CreateDirectoryFilter,
                InternalThinManagerEventIds.eThinManagerReq_EraseDirectoryFilter,
                InternalThinManagerEventIds.eThinManagerReq_WatchDirectoryFilter,
                InternalThinManagerEventIds.eThinManagerReq_GetFilteredDirectoryRows,
                InternalThinManagerEventIds.eThinManagerReq_ChangeDirectoryFilterSort,
                InternalThinManagerEventIds.eThinManagerReq_TrackerDirectoryCreate,
                InternalThinManagerEventIds.eThinManagerReq_TrackerDirectoryDelete,
                InternalThinManagerEventIds.eThinManagerReq_TrackerDirectoryModify);
        }

        private void LoadDirectories(string file)
        {
            foreach (string[] fields in DataLines(file))
            {
                switch (fields[0].Trim())
                {
                    case "schema":
                        _DirSchemas.Add(new KeyValuePair<string, ContactProperty[]>(fields[1].Trim(), fields[2].Split(',').Select(DirProperty).ToArray()));
                        break;
                    case "directory":
                        _Directories.Add(new StandInDirectory
                        {
                            Id = fields[1].Trim(),
                            DisplayName = fields[2].Trim(),
                            Category = _DirCategories[fields[3].Trim()],
                            DisplayType = _DirDisplayTypes[fields[4].Trim()],
                            IsPrivate = fields[5].Trim() == "1",
                            Owner = fields[6].Trim(),
                            Rights = DirParseRights(fields[7]),
                            SchemaId = fields[8].Trim(),
                            CanRefresh = fields[9].Trim() == "1"
                        });
                        break;
                    case "contact":
                    {
                        var pairs = fields.Skip(3).Select(pair => new KeyValuePair<string, string>(pair.Substring(0, pair.IndexOf('=')), pair.Substring(pair.IndexOf('=') + 1)));
                        DirFind(fields[1].Trim()).Contacts.Add(DirContact(fields[2].Trim(), pairs));
                        break;
                    }
                    case "link":
                    {
                        var contact = new StandInContact { Id = fields[2].Trim(), LinkDirectory = fields[3].Trim(), LinkEntry = fields[4].Trim() };
                        DirLinkFields(contact, fields[5].Trim());
                        DirFind(fields[1].Trim()).Contacts.Add(contact);
                        break;
                    }
                    case "pending":
                        _DirPendingGroups.Add(_DirCategories[fields[1].Trim()] + "|" + fields[2].Trim());
                        break;
                    default:
                        throw new InvalidDataException("Unknown line in " + file + ": " + string.Join("|", fields));
                }
            }
        }

        /// <summary>A contact from its fields by property name (AccessRights a comma list of right names).</summary>
        private static StandInContact DirContact(string id, IEnumerable<KeyValuePair<string, string>> pairs)
        {
            var contact = new StandInContact { Id = id };
            foreach (var pair in pairs)
            {
                var property = DirProperty(pair.Key);
                contact.Fields[ContactDirectoryCacheImpl.DirectoryContactPropertyToInt(property)] = property == ContactProperty.AccessRights
                    ? DirParseRights(pair.Value).ToString(CultureInfo.InvariantCulture) : pair.Value;
            }
            return contact;
        }

        /// <summary>
        /// A tracker directory lists the tracker's individuals that pass its settings and
        /// attributes (StandInTracker.cs), each with its TrackerData; the changes since the last
        /// draw are queued for the directory's watchers (none when events is null).
        /// </summary>
        private void DirDrawTracker(StandInDirectory directory, List<Action> events, bool refresh)
        {
            var before = directory.Contacts.Select(c => c.Copy()).ToList();
            directory.Contacts = TrackerDirectoryIndividuals(directory.TrackerSettings, directory.TrackerAttributes, directory.Owner).Select(i => DirContact(i.Key, i.Value)).ToList();
            if (events != null)
            {
                var added = directory.Contacts.Where(c => !before.Any(b => b.Id == c.Id)).ToList();
                var changed = directory.Contacts.Where(c => before.Any(b => b.Id == c.Id && !b.Fields.SequenceEqual(c.Fields))).ToList();
                var removed = before.Where(b => !directory.Contacts.Any(c => c.Id == b.Id)).ToList();
                DirTellContacts(events, directory, before, added, changed, removed, refresh);
            }
        }

        /// <summary>A comma list of right names as the server's bits.</summary>
        private static uint DirParseRights(string names)
        {
            return names.Split(',').Where(r => r.Trim().Length > 0).Aggregate(0u, (all, r) => all | _DirRights[r.Trim()]);
        }

        private static ContactProperty DirProperty(string name)
        {
            return (ContactProperty)Enum.Parse(typeof(ContactProperty), name.Trim(), true);
        }

        private StandInDirectory DirFind(string id)
        {
            return _Directories.FirstOrDefault(d => string.Equals(d.Id, id, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A speed dial entry shows the fields of the contact it links, with its designation.</summary>
        private void DirLinkFields(StandInContact link, string designation)
        {
            var source = DirFind(link.LinkDirectory);
            var contact = source == null ? null : source.Contacts.FirstOrDefault(c => string.Equals(c.Id, link.LinkEntry, StringComparison.OrdinalIgnoreCase));
            link.Fields = contact == null ? new SortedDictionary<long, string>() : new SortedDictionary<long, string>(contact.Fields);
            link.Fields[ContactDirectoryCacheImpl.DirectoryContactPropertyToInt(ContactProperty.PrimaryNumberDesignation)] = designation;
        }

        private static bool DirVisible(Connection connection, StandInDirectory directory)
        {
            return !directory.IsPrivate || string.Equals(directory.Owner, connection.User.Id, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The owner may do anything with a directory; others what its rights allow.</summary>
        private static bool DirAllowed(Connection connection, StandInDirectory directory, string right)
        {
            return string.Equals(directory.Owner, connection.User.Id, StringComparison.OrdinalIgnoreCase) || (directory.Rights & _DirRights[right]) != 0;
        }

        private void AnswerDirectories(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            var events = new List<Action>();
            lock (_DirLock)
            {
                Error refused = AnswerDirectoryRequest(connection, (int)request.EventID, reader, writer, events);
                if (refused != null)
                {
                    refused.SendTo(null, writer);
                    return;
                }
            }
            AfterReply(connection, () => events.ForEach(e => e()));
        }

        /// <summary>Answers one request under the lock; returns the refusal, or null once the reply is written.</summary>
        private Error AnswerDirectoryRequest(Connection connection, int requestId, NotifierReader reader, NotifierWriter writer, List<Action> events)
        {
            switch (requestId)
            {
                case InternalThinManagerEventIds.eThinManagerReq_GetDirectoryConfig:
                {
                    var pending = _DirPendingGroups.Where(g => !connection.DirectoryGroupsLoaded.Contains(g)).ToList();
                    Error.Success.SendTo(null, writer);
                    DirWriteSchemas(writer);
                    DirWriteEntries(writer, _Directories.Where(d => DirVisible(connection, d) && !pending.Contains(d.PendingGroup)).ToList());
                    writer.Write((uint)pending.Count);
                    foreach (string group in pending)
                    {
                        string[] parts = group.Split('|');
                        writer.Write(uint.Parse(parts[0], CultureInfo.InvariantCulture)).Write(parts[1] == "1");
                        connection.DirectoryGroupsLoaded.Add(group);
                        // The group finishes loading right after the reply.
                        var loaded = _Directories.Where(d => DirVisible(connection, d) && d.PendingGroup == group).ToList();
                        events.Add(() => Push(connection, InternalThinSessionEventIds.eThinSessionEvt_PendingDirectoryConfigLoadCompleted, w =>
                        {
                            w.Write(uint.Parse(parts[0], CultureInfo.InvariantCulture)).Write(parts[1] == "1");
                            lock (_DirLock)
                            {
                                DirWriteSchemas(w);
                                DirWriteEntries(w, loaded);
                            }
                        }));
                    }
                    return null;
                }
                case InternalThinManagerEventIds.eThinManagerReq_WatchAvailableDirectories:
                    // The watch of the directory list on or off.
                    connection.WatchesDirectories = reader.ReadBoolean();
                    Error.Success.SendTo(null, writer);
                    return null;
                case InternalThinManagerEventIds.eThinManagerReq_DirectoryCreateSpeedDial:
                {
                    string name = reader.ReadString();
                    uint mask = (uint)reader.ReadInt32();
                    if (name.Trim().Length == 0)
                    {
                        return Failure(InternalHRESULTs.E_I3ERR_DIRECTORY_UPDATE_FAILED, "A speed dial needs a name.");
                    }
                    var directory = new StandInDirectory
                    {
                        Id = "speed-" + (++_DirLastId).ToString(CultureInfo.InvariantCulture),
                        DisplayName = name,
                        Category = DirCategorySpeedDial,
                        DisplayType = _DirDisplayTypes["Speed"],
                        IsPrivate = true,
                        Owner = connection.User.Id,
                        Rights = mask,
                        SchemaId = _DirSchemas.Any(s => s.Key == "SpeedDial") ? "SpeedDial" : _DirSchemas.Select(s => s.Key).FirstOrDefault(),
                        CanRefresh = true
                    };
                    _Directories.Add(directory);
                    Error.Success.SendTo(null, writer);
                    writer.Write(directory.Id);
                    DirTellList(events, InternalThinSessionEventIds.eThinSessionEvt_DirectoryAdded, directory);
                    return null;
                }
                case InternalThinManagerEventIds.eThinManagerReq_TrackerDirectoryCreate:
                {
                    string name = reader.ReadString();
                    var directory = new StandInDirectory
                    {
                        Id = "tracker-" + (++_DirLastId).ToString(CultureInfo.InvariantCulture),
                        DisplayName = name,
                        Category = DirCategoryTracker,
                        DisplayType = _DirDisplayTypes["Tracker"],
                        IsPrivate = true,
                        Owner = connection.User.Id,
                        Rights = _DirRights["Read"],
                        SchemaId = _DirSchemas.Any(s => s.Key == "Tracker") ? "Tracker" : _DirSchemas.Select(s => s.Key).FirstOrDefault(),
                        TrackerSettings = ReadDictionary(reader),
                        TrackerAttributes = ReadDictionary(reader)
                    };
                    DirDrawTracker(directory, null, false);
                    _Directories.Add(directory);
                    Error.Success.SendTo(null, writer);
                    writer.Write(directory.Id);
                    DirTellList(events, InternalThinSessionEventIds.eThinSessionEvt_DirectoryAdded, directory);
                    return null;
                }
                case InternalThinManagerEventIds.eThinManagerReq_DirectoryRenameSpeedDial:
                case InternalThinManagerEventIds.eThinManagerReq_TrackerDirectoryModify:
                {
                    bool tracker = requestId == InternalThinManagerEventIds.eThinManagerReq_TrackerDirectoryModify;
                    var directory = DirFind(reader.ReadString());
                    string name = reader.ReadString();
                    Error refused = DirCheckManaged(connection, directory, tracker ? DirCategoryTracker : DirCategorySpeedDial, tracker ? "Update" : "Rename");
                    if (refused != null)
                    {
                        return refused;
                    }
                    if (tracker)
                    {
                        directory.TrackerSettings = ReadDictionary(reader);
                        directory.TrackerAttributes = ReadDictionary(reader);
                        DirDrawTracker(directory, events, false);
                    }
                    if (name.Length > 0)
                    {
                        directory.DisplayName = name;
                    }
                    Error.Success.SendTo(null, writer);
                    DirTellList(events, InternalThinSessionEventIds.eThinSessionEvt_DirectoryChanged, directory);
                    return null;
                }
                case InternalThinManagerEventIds.eThinManagerReq_DirectoryDeleteSpeedDial:
                case InternalThinManagerEventIds.eThinManagerReq_TrackerDirectoryDelete:
                {
                    bool tracker = requestId == InternalThinManagerEventIds.eThinManagerReq_TrackerDirectoryDelete;
                    var directory = DirFind(reader.ReadString());
                    Error refused = DirCheckManaged(connection, directory, tracker ? DirCategoryTracker : DirCategorySpeedDial, "Delete");
                    if (refused != null)
                    {
                        return refused;
                    }
                    _Directories.Remove(directory);
                    Error.Success.SendTo(null, writer);
                    DirTellList(events, InternalThinSessionEventIds.eThinSessionEvt_DirectoryRemoved, directory);
                    return null;
                }
                case InternalThinManagerEventIds.eThinManagerReq_GetDirectoryRows:
                    return DirGetRows(connection, reader, writer);
                case InternalThinManagerEventIds.eThinManagerReq_DirectoryDataSubscribe:
                {
                    bool on = reader.ReadBoolean();
                    reader.ReadInt32();
                    string id = reader.ReadString();
                    if (on)
                    {
                        connection.WatchedDirectoryIds.Add(id);
                    }
                    else
                    {
                        connection.WatchedDirectoryIds.Remove(id);
                    }
                    Error.Success.SendTo(null, writer);
                    return null;
                }
                case InternalThinManagerEventIds.eThinManagerReq_DirectoryUpdateContact:
                    return DirUpdateContacts(connection, reader, writer, events);
                case InternalThinManagerEventIds.eThinManagerReq_DirectoryDeleteContact:
                {
                    var directory = DirFind(reader.ReadString());
                    string[] ids = reader.ReadStrings();
                    Error refused = DirCheckContacts(connection, directory, "Delete");
                    if (refused != null)
                    {
                        return refused;
                    }
                    var removed = directory.Contacts.Where(c => ids.Contains(c.Id, StringComparer.OrdinalIgnoreCase)).ToList();
                    if (removed.Count == 0)
                    {
                        return Failure(InternalHRESULTs.E_I3ERR_DIRECTORY_UPDATE_FAILED, "No such contact in " + directory.Id + ": " + string.Join(", ", ids));
                    }
                    refused = removed.Select(c => DirCheckRecord(connection, directory, c, "Delete")).FirstOrDefault(e => e != null);
                    if (refused != null)
                    {
                        return refused;
                    }
                    var before = directory.Contacts.ToList();
                    directory.Contacts.RemoveAll(removed.Contains);
                    Error.Success.SendTo(null, writer);
                    DirTellContacts(events, directory, before, new List<StandInContact>(), new List<StandInContact>(), removed, false);
                    return null;
                }
                case InternalThinManagerEventIds.eThinManagerReq_DirectoryRefreshContacts:
                {
                    var directory = DirFind(reader.ReadString());
                    Error refused = DirCheckContacts(connection, directory, "Read");
                    if (refused != null)
                    {
                        return refused;
                    }
                    // A tracker directory is drawn anew from the tracker. A speed dial entry takes up
                    // the current fields of the contact it links; one whose contact is gone leaves.
                    // Other directories are their own source.
                    if (directory.Category == DirCategoryTracker)
                    {
                        DirDrawTracker(directory, events, true);
                        Error.Success.SendTo(null, writer);
                        return null;
                    }
                    var before = directory.Contacts.Select(c => c.Copy()).ToList();
                    var changed = new List<StandInContact>();
                    var removed = new List<StandInContact>();
                    foreach (var contact in directory.Contacts.Where(c => c.LinkDirectory != null).ToList())
                    {
                        var source = DirFind(contact.LinkDirectory);
                        if (source == null || !source.Contacts.Any(c => string.Equals(c.Id, contact.LinkEntry, StringComparison.OrdinalIgnoreCase)))
                        {
                            directory.Contacts.Remove(contact);
                            removed.Add(contact);
                            continue;
                        }
                        string designation;
                        contact.Fields.TryGetValue(ContactDirectoryCacheImpl.DirectoryContactPropertyToInt(ContactProperty.PrimaryNumberDesignation), out designation);
                        var old = new SortedDictionary<long, string>(contact.Fields);
                        DirLinkFields(contact, designation ?? string.Empty);
                        if (!old.SequenceEqual(contact.Fields))
                        {
                            changed.Add(contact);
                        }
                    }
                    Error.Success.SendTo(null, writer);
                    DirTellContacts(events, directory, before, new List<StandInContact>(), changed, removed, true);
                    return null;
                }
                case InternalThinManagerEventIds.eThinManagerReq_DirectoryUpdateContactLink:
                    return DirUpdateLink(connection, reader, writer, events);
                case InternalThinManagerEventIds.eThinManagerReq_CreateDirectoryFilter:
                case InternalThinManagerEventIds.eThinManagerReq_ChangeDirectoryFilterSort:
                    return DirMakeFilter(connection, requestId, reader, writer, events);
                case InternalThinManagerEventIds.eThinManagerReq_WatchDirectoryFilter:
                {
                    var filter = DirFilter(connection, reader.ReadUInt32(), reader.ReadUInt32());
                    if (filter == null)
                    {
                        return Failure(InternalHRESULTs.E_I3ERR_INVALID_CLIENT_DIRECTORY, "No such directory filter.");
                    }
                    filter.Watching = reader.ReadBoolean();
                    Error.Success.SendTo(null, writer);
                    return null;
                }
                case InternalThinManagerEventIds.eThinManagerReq_EraseDirectoryFilter:
                {
                    var filter = DirFilter(connection, reader.ReadUInt32(), reader.ReadUInt32());
                    if (filter != null)
                    {
                        connection.DirectoryFilters.Remove(filter.FilterId);
                    }
                    Error.Success.SendTo(null, writer);
                    return null;
                }
                case InternalThinManagerEventIds.eThinManagerReq_GetFilteredDirectoryRows:
                {
                    var filter = DirFilter(connection, reader.ReadUInt32(), reader.ReadUInt32());
                    int start = reader.ReadInt32();
                    int count = reader.ReadInt32();
                    var directory = filter == null ? null : DirFind(filter.DirectoryId);
                    if (directory == null)
                    {
                        return Failure(InternalHRESULTs.E_I3ERR_INVALID_CLIENT_DIRECTORY, "No such directory filter.");
                    }
                    filter.Start = start;
                    filter.Count = count;
                    var rows = DirView(directory, filter, directory.Contacts);
                    Error.Success.SendTo(null, writer);
                    writer.Write(filter.FilterId).Write(filter.SortId);
                    DirWriteRows(writer, rows.Skip(start).Take(count).ToList(), -1);
                    writer.Write(start + count < rows.Count).Write(true).Write(rows.Count).Write(directory.Contacts.Count);
                    return null;
                }
            }
            return Failure(InternalHRESULTs.E_I3ERR_UNEXPECTED_MESSAGE_FORMAT, "Unknown directory request " + requestId);
        }

        private static Error DirCheckManaged(Connection connection, StandInDirectory directory, uint category, string right)
        {
            if (directory == null || !DirVisible(connection, directory) || directory.Category != category)
            {
                return Failure(InternalHRESULTs.E_I3ERR_INVALID_CLIENT_DIRECTORY, "No such directory of that kind.");
            }
            if (!DirAllowed(connection, directory, right))
            {
                return Failure(InternalHRESULTs.E_I3ERR_NO_RIGHTS, "No right to " + right.ToLowerInvariant() + " " + directory.Id + ".");
            }
            return null;
        }

        /// <summary>
        /// Where server.txt lists per-record privileges, the owner of a directory reads its
        /// contacts, but edits them by the directory's rights like anyone else, except in a speed dial.
        /// </summary>
        private Error DirCheckContacts(Connection connection, StandInDirectory directory, string right)
        {
            if (directory == null || !DirVisible(connection, directory))
            {
                return Failure(InternalHRESULTs.E_I3ERR_INVALID_CLIENT_DIRECTORY, "No such directory.");
            }
            int perRecord;
            _Features.TryGetValue(InternalSupportedServerFeature.DirectoriesPerRecordPrivileges, out perRecord);
            if (right == "Read" || directory.Category == DirCategorySpeedDial || perRecord < 1 ? !DirAllowed(connection, directory, right) : (directory.Rights & _DirRights[right]) == 0)
            {
                return Failure(InternalHRESULTs.E_I3ERR_NO_RIGHTS, "No right to " + right.ToLowerInvariant() + " the contacts of " + directory.Id + ".");
            }
            return null;
        }

        /// <summary>
        /// A contact is changed or removed by its owner, where its own rights allow, or by a
        /// directory admin; a speed dial's entries are removed, but changed
        /// only through their links.
        /// </summary>
        private static Error DirCheckRecord(Connection connection, StandInDirectory directory, StandInContact contact, string right)
        {
            string owner, rights;
            uint recordRights;
            contact.Fields.TryGetValue(ContactDirectoryCacheImpl.DirectoryContactPropertyToInt(ContactProperty.OwnerId), out owner);
            contact.Fields.TryGetValue(ContactDirectoryCacheImpl.DirectoryContactPropertyToInt(ContactProperty.AccessRights), out rights);
            uint.TryParse(rights, NumberStyles.None, CultureInfo.InvariantCulture, out recordRights);
            bool allowed = directory.Category == DirCategorySpeedDial
                ? right == "Delete"
                : string.Equals(owner, connection.User.Id, StringComparison.OrdinalIgnoreCase) || (recordRights & _DirRights[right]) != 0 || (directory.Rights & _DirRights["Admin"]) != 0;
            return allowed ? null : Failure(InternalHRESULTs.E_I3ERR_NO_RIGHTS, "No right to " + right.ToLowerInvariant() + " " + contact.Id + " in " + directory.Id + ".");
        }

        private void DirWriteSchemas(NotifierWriter writer)
        {
            writer.Write((uint)_DirSchemas.Count);
            foreach (var schema in _DirSchemas)
            {
                writer.Write(schema.Key).Write((uint)schema.Value.Length);
                foreach (var property in schema.Value)
                {
                    writer.Write(ContactDirectoryCacheImpl.DirectoryContactPropertyToInt(property)).Write(property.ToString()).Write(true).Write(false).Write(false).Write(true);
                }
            }
        }

        /// <summary>The version 4 list of directory entries; the company and workgroup directories carry status.</summary>
        private static void DirWriteEntries(NotifierWriter writer, List<StandInDirectory> directories)
        {
            writer.Write((uint)directories.Count);
            foreach (var d in directories)
            {
                writer.Write(d.Id).Write(d.DisplayName).Write(d.DisplayType).Write(d.Contacts.Count).Write(false).Write(d.CanRefresh).Write(d.IsPrivate);
                writer.Write(d.Category).Write(d.Owner).Write(d.Rights).Write(d.SchemaId ?? string.Empty).Write(d.Category == 15 || d.Category == 16);
            }
        }

        /// <summary>Queues a directory list event to each session that watches the list and may see the directory.</summary>
        private void DirTellList(List<Action> events, int eventId, StandInDirectory directory)
        {
            foreach (var watcher in LoggedIn().Where(c => c.WatchesDirectories && DirVisible(c, directory)))
            {
                events.Add(() => Push(watcher, eventId, w =>
                {
                    lock (_DirLock)
                    {
                        if (eventId == InternalThinSessionEventIds.eThinSessionEvt_DirectoryRemoved)
                        {
                            w.Write(1u).Write(directory.Id);
                            return;
                        }
                        DirWriteSchemas(w);
                        DirWriteEntries(w, new List<StandInDirectory> { directory });
                    }
                }));
            }
        }

        /// <summary>A row count, then each row's id and its fields; an index field places a row added to a view.</summary>
        private static void DirWriteRows(NotifierWriter writer, List<StandInContact> rows, int index)
        {
            writer.Write((uint)rows.Count);
            foreach (var row in rows)
            {
                writer.Write(row.Id).Write((uint)(row.Fields.Count + (index >= 0 ? 1 : 0)));
                foreach (var field in row.Fields)
                {
                    writer.Write(field.Key).Write(field.Value);
                }
                if (index >= 0)
                {
                    writer.Write(DirIndexField).Write(index.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// Rows of a whole directory, a page at a time: the rows (62), "your cached rows are
        /// current" when the client's hash of its rows matches (63), or past the end (64); then
        /// whether the directory is still loading. The request can start the directory's watch.
        /// </summary>
        private Error DirGetRows(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            reader.ReadBoolean();
            var directory = DirFind(reader.ReadString());
            int start = reader.ReadInt32();
            int count = reader.ReadInt32();
            reader.ReadInt64();
            string hash = reader.ReadString();
            reader.ReadString();
            reader.ReadString();
            bool watch = reader.ReadBoolean();
            Error refused = DirCheckContacts(connection, directory, "Read");
            if (refused != null)
            {
                return refused;
            }
            if (watch)
            {
                connection.WatchedDirectoryIds.Add(directory.Id);
            }
            Error.Success.SendTo(null, writer);
            var rows = directory.Contacts.Skip(start).Take(count).ToList();
            if (start > 0 && start >= directory.Contacts.Count)
            {
                writer.Write(64u);
            }
            else if (hash.Length > 0 && hash == DirHash(directory, rows))
            {
                writer.Write(63u);
            }
            else
            {
                writer.Write(62u);
                DirWriteRows(writer, rows, -1);
                writer.Write(start + count < directory.Contacts.Count);
            }
            writer.Write(false);
            return null;
        }

        /// <summary>
        /// The MD5 of the rows as the client hashes its cached rows: for each row "key:" and its id,
        /// then "/f:bit=value" for each field set (by bit number; the index field and empty values
        /// left out), in UTF-16; as hex. A row's TrackerData counts too: the client keeps it out of
        /// its fields and its file, so cached tracker rows never match and come anew.
        /// </summary>
        private static string DirHash(StandInDirectory directory, List<StandInContact> rows)
        {
            if (rows.Count == 0)
            {
                return string.Empty;
            }
            var category = DirCategory(directory);
            using (var md5 = MD5.Create())
            using (var text = new MemoryStream())
            {
                foreach (var row in rows)
                {
                    var line = new StringBuilder("key:" + row.Id);
                    foreach (var field in row.Fields)
                    {
                        var property = ContactDirectoryCacheImpl.IntToDirectoryContactProperty(category, field.Key);
                        if (field.Key != DirIndexField && field.Value.Length > 0 && property != ContactProperty.None)
                        {
                            line.AppendFormat(CultureInfo.InvariantCulture, "/f:{0}={1}", BitHelper.GetMSB(field.Key), field.Value);
                        }
                    }
                    byte[] bytes = Encoding.Unicode.GetBytes(line.ToString());
                    text.Write(bytes, 0, bytes.Length);
                }
                return BitHelper.ToString(md5.ComputeHash(text.ToArray()));
            }
        }

        private static DirectoryMetadataCategory DirCategory(StandInDirectory directory)
        {
            return (DirectoryMetadataCategory)Enum.Parse(typeof(DirectoryMetadataCategory), _DirCategories.First(c => c.Value == directory.Category).Key);
        }

        /// <summary>
        /// Adds (empty entry id) or changes contacts: the directory id, a count, then for each its
        /// entry id and field id/value pairs. A new contact is owned by the user who adds it.
        /// </summary>
        private Error DirUpdateContacts(Connection connection, NotifierReader reader, NotifierWriter writer, List<Action> events)
        {
            var directory = DirFind(reader.ReadString());
            var updates = new List<KeyValuePair<string, Dictionary<long, string>>>();
            for (int count = reader.ReadInt32(); count > 0; --count)
            {
                string id = reader.ReadString();
                var fields = new Dictionary<long, string>();
                for (int fieldCount = reader.ReadInt32(); fieldCount > 0; --fieldCount)
                {
                    long field = reader.ReadInt64();
                    fields[field] = reader.ReadString();
                }
                updates.Add(new KeyValuePair<string, Dictionary<long, string>>(id, fields));
            }
            bool creates = updates.Any(u => u.Key.Length == 0);
            Error refused = DirCheckContacts(connection, directory, creates ? "Create" : "Update");
            if (refused != null)
            {
                return refused;
            }
            refused = directory.Contacts.Where(c => updates.Any(u => string.Equals(u.Key, c.Id, StringComparison.OrdinalIgnoreCase)))
                .Select(c => DirCheckRecord(connection, directory, c, "Update")).FirstOrDefault(e => e != null);
            if (refused != null)
            {
                return refused;
            }
            var before = directory.Contacts.Select(c => c.Copy()).ToList();
            var added = new List<StandInContact>();
            var changed = new List<StandInContact>();
            foreach (var update in updates)
            {
                StandInContact contact;
                if (update.Key.Length == 0)
                {
                    contact = new StandInContact { Id = directory.Id + "-" + (++_DirLastId).ToString(CultureInfo.InvariantCulture) };
                    contact.Fields[ContactDirectoryCacheImpl.DirectoryContactPropertyToInt(ContactProperty.OwnerId)] = connection.User.Id;
                    directory.Contacts.Add(contact);
                    added.Add(contact);
                }
                else
                {
                    contact = directory.Contacts.FirstOrDefault(c => string.Equals(c.Id, update.Key, StringComparison.OrdinalIgnoreCase));
                    if (contact == null)
                    {
                        directory.Contacts.Clear();
                        directory.Contacts.AddRange(before);
                        return Failure(InternalHRESULTs.E_I3ERR_DIRECTORY_UPDATE_FAILED, "No such contact in " + directory.Id + ": " + update.Key);
                    }
                    changed.Add(contact);
                }
                foreach (var field in update.Value.Where(f => f.Key > 0 && f.Key != DirIndexField))
                {
                    if (field.Value.Length == 0)
                    {
                        contact.Fields.Remove(field.Key);
                    }
                    else
                    {
                        contact.Fields[field.Key] = field.Value;
                    }
                }
            }
            Error.Success.SendTo(null, writer);
            DirTellContacts(events, directory, before, added, changed, new List<StandInContact>(), false);
            return null;
        }

        /// <summary>
        /// Links a contact into a speed dial (empty entry id, with the linked directory and entry)
        /// or changes the designation of an entry of the speed dial.
        /// </summary>
        private Error DirUpdateLink(Connection connection, NotifierReader reader, NotifierWriter writer, List<Action> events)
        {
            var directory = DirFind(reader.ReadString());
            reader.ReadInt32();
            string entryId = reader.ReadString();
            string linkDirectory = reader.ReadString();
            string linkEntry = reader.ReadString();
            string designation = reader.ReadString();
            Error refused = DirCheckManaged(connection, directory, DirCategorySpeedDial, entryId.Length == 0 ? "Create" : "Update");
            if (refused != null)
            {
                return refused;
            }
            var before = directory.Contacts.Select(c => c.Copy()).ToList();
            StandInContact contact;
            if (entryId.Length == 0)
            {
                var source = DirFind(linkDirectory);
                if (source == null || !DirVisible(connection, source) || !source.Contacts.Any(c => string.Equals(c.Id, linkEntry, StringComparison.OrdinalIgnoreCase)))
                {
                    return Failure(InternalHRESULTs.E_I3ERR_DIRECTORY_UPDATE_FAILED, "No such contact to link: " + linkDirectory + "/" + linkEntry);
                }
                contact = new StandInContact { Id = directory.Id + "-" + (++_DirLastId).ToString(CultureInfo.InvariantCulture), LinkDirectory = linkDirectory, LinkEntry = linkEntry };
                DirLinkFields(contact, designation);
                directory.Contacts.Add(contact);
            }
            else
            {
                contact = directory.Contacts.FirstOrDefault(c => string.Equals(c.Id, entryId, StringComparison.OrdinalIgnoreCase));
                if (contact == null)
                {
                    return Failure(InternalHRESULTs.E_I3ERR_DIRECTORY_UPDATE_FAILED, "No such speed dial entry: " + entryId);
                }
                contact.Fields[ContactDirectoryCacheImpl.DirectoryContactPropertyToInt(ContactProperty.PrimaryNumberDesignation)] = designation;
            }
            Error.Success.SendTo(null, writer);
            var none = new List<StandInContact>();
            DirTellContacts(events, directory, before, entryId.Length == 0 ? new List<StandInContact> { contact } : none, entryId.Length == 0 ? none : new List<StandInContact> { contact }, none, false);
            return null;
        }

        /// <summary>
        /// Queues the events of a change to a directory's contacts: to the sessions that watch the
        /// whole directory, the rows added (111), changed (113) and removed (112); to each watched
        /// view of it, the rows that came into the view (118, with their place), changed in it (119)
        /// or left it (120), with the counts. A refresh sends each view its page anew (118 that
        /// clears the rows the client holds).
        /// </summary>
        private void DirTellContacts(List<Action> events, StandInDirectory directory, List<StandInContact> before, List<StandInContact> added, List<StandInContact> changed, List<StandInContact> removed, bool refresh)
        {
            var addedRows = added.Select(c => c.Copy()).ToList();
            var changedRows = changed.Select(c => c.Copy()).ToList();
            var removedRows = removed.Select(c => c.Copy()).ToList();
            foreach (var watcher in LoggedIn())
            {
                if (watcher.WatchedDirectoryIds.Contains(directory.Id))
                {
                    var batches = new[]
                    {
                        Tuple.Create(InternalThinSessionEventIds.eThinSessionEvt_DirectoryContactsAdded, addedRows),
                        Tuple.Create(InternalThinSessionEventIds.eThinSessionEvt_DirectoryContactsChanged, changedRows),
                        Tuple.Create(InternalThinSessionEventIds.eThinSessionEvt_DirectoryContactsRemoved, removedRows)
                    };
                    foreach (var batch in batches)
                    {
                        if (batch.Item2.Count > 0)
                        {
                            var target = watcher;
                            events.Add(() => Push(target, batch.Item1, w => { w.Write(directory.Id); DirWriteRows(w, batch.Item2, -1); }));
                        }
                    }
                }
                foreach (var filter in watcher.DirectoryFilters.Values.Where(f => f.Watching && string.Equals(f.DirectoryId, directory.Id, StringComparison.OrdinalIgnoreCase)))
                {
                    var target = watcher;
                    var view = DirView(directory, filter, directory.Contacts);
                    var oldView = DirView(directory, filter, before);
                    int total = directory.Contacts.Count;
                    Action<int, List<StandInContact>, int, bool> send = (eventId, rows, index, clear) => events.Add(() => Push(target, eventId, w =>
                    {
                        w.Write(filter.FilterId).Write(filter.SortId).Write((uint)total).Write((uint)view.Count);
                        DirWriteRows(w, rows, index);
                        w.Write(clear);
                    }));
                    if (refresh)
                    {
                        send(eThinManagerPushEvents.eThinManagerEvt_PagedWatchAdded, view.Skip(filter.Start).Take(filter.Count).Select(c => c.Copy()).ToList(), -1, true);
                        continue;
                    }
                    foreach (var row in addedRows.Concat(changedRows))
                    {
                        bool inView = view.Any(c => c.Id == row.Id);
                        bool wasInView = oldView.Any(c => c.Id == row.Id);
                        if (inView && wasInView)
                        {
                            send(eThinManagerPushEvents.eThinManagerEvt_PagedWatchChanged, new List<StandInContact> { row }, -1, false);
                        }
                        else if (inView)
                        {
                            send(eThinManagerPushEvents.eThinManagerEvt_PagedWatchAdded, new List<StandInContact> { row }, Math.Max(0, view.FindIndex(c => c.Id == row.Id) - filter.Start), false);
                        }
                        else if (wasInView)
                        {
                            send(eThinManagerPushEvents.eThinManagerEvt_PagedWatchDeleted, new List<StandInContact> { row }, -1, false);
                        }
                    }
                    var left = removedRows.Where(r => oldView.Any(c => c.Id == r.Id)).ToList();
                    if (left.Count > 0)
                    {
                        send(eThinManagerPushEvents.eThinManagerEvt_PagedWatchDeleted, left, -1, false);
                    }
                }
            }
        }

        /// <summary>
        /// Makes a view (122: cookie, directory, old filter and sort to erase, filter and sort
        /// XML) or gives a view a new sort (126: cookie, filter, old sort, sort XML); the reply
        /// carries the ids, and event 117 then tells the cookie that the view is ready, with its
        /// counts.
        /// </summary>
        private Error DirMakeFilter(Connection connection, int requestId, NotifierReader reader, NotifierWriter writer, List<Action> events)
        {
            uint cookie = reader.ReadUInt32();
            StandInDirectoryFilter filter;
            StandInDirectory directory;
            if (requestId == InternalThinManagerEventIds.eThinManagerReq_CreateDirectoryFilter)
            {
                directory = DirFind(reader.ReadString());
                uint eraseFilter = reader.ReadUInt32();
                uint eraseSort = reader.ReadUInt32();
                string filterXml = reader.ReadString();
                string sortXml = reader.ReadString();
                Error refused = DirCheckContacts(connection, directory, "Read");
                if (refused != null)
                {
                    return refused;
                }
                if (DirFilter(connection, eraseFilter, eraseSort) != null)
                {
                    connection.DirectoryFilters.Remove(eraseFilter);
                }
                filter = new StandInDirectoryFilter { FilterId = (uint)++_DirLastId, SortId = (uint)++_DirLastId, DirectoryId = directory.Id, Filter = DirParseConditions(XElement.Parse(filterXml).Element("CONDITIONS"), DirCategory(directory)), Sort = DirParseSort(sortXml, DirCategory(directory)) };
                connection.DirectoryFilters[filter.FilterId] = filter;
                Error.Success.SendTo(null, writer);
                writer.Write(filter.FilterId).Write(filter.SortId);
            }
            else
            {
                filter = DirFilter(connection, reader.ReadUInt32(), reader.ReadUInt32());
                string sortXml = reader.ReadString();
                directory = filter == null ? null : DirFind(filter.DirectoryId);
                if (directory == null)
                {
                    return Failure(InternalHRESULTs.E_I3ERR_INVALID_CLIENT_DIRECTORY, "No such directory filter.");
                }
                filter.Sort = DirParseSort(sortXml, DirCategory(directory));
                filter.SortId = (uint)++_DirLastId;
                Error.Success.SendTo(null, writer);
                writer.Write(filter.SortId);
            }
            uint filterId = filter.FilterId, sortId = filter.SortId;
            int total = directory.Contacts.Count, filtered = DirView(directory, filter, directory.Contacts).Count;
            events.Add(() => Push(connection, InternalThinSessionEventIds.eThinManagerEvt_DirectoryFilterCreated, w => w.Write(cookie).Write(filterId).Write(sortId).Write(total).Write(filtered)));
            return null;
        }

        private static StandInDirectoryFilter DirFilter(Connection connection, uint filterId, uint sortId)
        {
            StandInDirectoryFilter filter;
            return connection.DirectoryFilters.TryGetValue(filterId, out filter) && filter.SortId == sortId ? filter : null;
        }

        /// <summary>The rows of a directory that pass a view's filter, in the view's sort order.</summary>
        private static List<StandInContact> DirView(StandInDirectory directory, StandInDirectoryFilter filter, List<StandInContact> contacts)
        {
            var category = DirCategory(directory);
            var entries = contacts.Select(c => Tuple.Create(c, DirEntry(category, c))).Where(t => filter.Filter.MatchesFilterItem(t.Item2)).ToList();
            IOrderedEnumerable<Tuple<StandInContact, ContactEntryImpl>> sorted = null;
            foreach (var item in filter.Sort)
            {
                var sort = item;
                var comparer = Comparer<ContactEntryImpl>.Create((x, y) => ContactEntryImpl.CompareProperty(sort.Property, x, y));
                bool ascending = sort.SortDirection == System.ComponentModel.ListSortDirection.Ascending;
                sorted = sorted == null
                    ? (ascending ? entries.OrderBy(t => t.Item2, comparer) : entries.OrderByDescending(t => t.Item2, comparer))
                    : (ascending ? sorted.ThenBy(t => t.Item2, comparer) : sorted.ThenByDescending(t => t.Item2, comparer));
            }
            return (sorted ?? (IEnumerable<Tuple<StandInContact, ContactEntryImpl>>)entries).Select(t => t.Item1).ToList();
        }

        private static ContactEntryImpl DirEntry(DirectoryMetadataCategory category, StandInContact contact)
        {
            var fields = new ContactFields();
            foreach (var field in contact.Fields)
            {
                fields[ContactDirectoryCacheImpl.IntToDirectoryContactProperty(category, field.Key)] = field.Value;
            }
            return new ContactEntryImpl(contact.Id, fields, -1);
        }

        /// <summary>The column ids of the filter and sort XML are the field ids.</summary>
        private static ContactProperty DirColumn(XElement element, DirectoryMetadataCategory category)
        {
            return ContactDirectoryCacheImpl.IntToDirectoryContactProperty(category, long.Parse(element.Element("COL_ID").Value, CultureInfo.InvariantCulture));
        }

        private static ContactFilterItem DirParseConditions(XElement conditions, DirectoryMetadataCategory category)
        {
            var items = new List<ContactFilterItem>();
            foreach (var element in conditions.Elements())
            {
                if (element.Name == "CONDITIONS")
                {
                    items.Add(DirParseConditions(element, category));
                    continue;
                }
                ContactFilterType type;
                switch (element.Element("MATCH_TYPE").Value)
                {
                    case "EXISTS": type = ContactFilterType.Exists; break;
                    case "STARTS_WITH": type = ContactFilterType.Prefix; break;
                    case "EMPTY": type = ContactFilterType.Empty; break;
                    case "WILDCARDS": type = ContactFilterType.Wildcards; break;
                    default: type = ContactFilterType.Exact; break;
                }
                items.Add(new ContactFilterMatch(DirColumn(element, category), type, element.Elements("TARGET").Select(t => t.Value).ToList()));
            }
            return new ContactFilterGroup(items, (string)conditions.Attribute("TYPE") == "ANY");
        }

        private static List<ContactSortItem> DirParseSort(string sortXml, DirectoryMetadataCategory category)
        {
            return XElement.Parse(sortXml).Elements("SORT_ITEM")
                .Select(s => new ContactSortItem(DirColumn(s, category), s.Element("SORT_TYPE").Value == "ASCENDING" ? System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending))
                .ToList();
        }

        private partial class Connection
        {
            public bool WatchesDirectories;
            public HashSet<string> WatchedDirectoryIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public HashSet<string> DirectoryGroupsLoaded = new HashSet<string>();
            public Dictionary<uint, StandInDirectoryFilter> DirectoryFilters = new Dictionary<uint, StandInDirectoryFilter>();
        }
    }
}
