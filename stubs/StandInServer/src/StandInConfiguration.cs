// Part of the stand-in for the Interaction Center server: its configuration store (part 001). It
// holds configuration objects by admin type (id, display name and property elements) in one store
// that every type shares, answers the search XML (where, sort, select, result limit, start record,
// more results), the defaults, the add/modify XML, deletes (with the objects that still refer to
// one), validators, server functions, a user's password set by an administrator and the error
// information of skills and wrap-up codes; a change that a session commits reaches the sessions
// that watch the object as an admin objects event, and so does a change that part 003's reporting
// procedures make to the report metadata that 001's reporting lists show (StandInReporting.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.StandIn
{
    using Error = PELMEDEX.IceLib.Internal.Messages.Error;

    /// <summary>A configuration object of the stand-in: its id, display name and property elements.</summary>
    internal class StandInConfigurationObject
    {
        public string Id;
        public string DisplayName;
        public Dictionary<string, XElement> Properties = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The texts of the property's value elements (or its own text when it has none).</summary>
        public IEnumerable<string> Values(string propertyId)
        {
            if (string.Equals(propertyId, "id", StringComparison.OrdinalIgnoreCase))
            {
                return new[] { Id };
            }
            if (string.Equals(propertyId, "display_name", StringComparison.OrdinalIgnoreCase))
            {
                return new[] { DisplayName };
            }
            XElement property;
            if (!Properties.TryGetValue(propertyId, out property))
            {
                return new string[0];
            }
            var values = property.Descendants("value").Select(v => v.Value).ToList();
            return values.Count > 0 ? values : new List<string> { property.Value };
        }

        public string FirstValue(string propertyId)
        {
            return Values(propertyId).FirstOrDefault() ?? string.Empty;
        }
    }

    public partial class StandInServer
    {
        private const int ConfigurationGetObjectList = InternalThinManagerEventIds.eThinManagerReq_AdminGetObjectList;
        private const int ConfigurationModifyObjects = InternalThinManagerEventIds.eThinManagerReq_AdminModifyObjects;
        private const int ConfigurationDeleteObjects = InternalThinManagerEventIds.eThinManagerReq_AdminDeleteObjects;
        private const int ConfigurationGetObjectDefaults = InternalThinManagerEventIds.eThinManagerReq_AdminGetObjectDefaults;
        private const int ConfigurationGetValidators = InternalThinManagerEventIds.eThinManagerReq_AdminGetObjectValidators;
        private const int ConfigurationChangePassword = InternalThinManagerEventIds.eThinManagerReq_AdminChangePassword;
        private const int ConfigurationExecuteFunction = InternalThinManagerEventIds.eThinManagerReq_AdminExecuteFunction;
        private const int ConfigurationStartWatching = InternalThinManagerEventIds.eThinManagerReq_AdminStartWatchingObjectList;
        private const int ConfigurationChangeWatch = InternalThinManagerEventIds.eThinManagerReq_AdminChangeWatchedObjectList;
        private const int ConfigurationStopWatching = InternalThinManagerEventIds.eThinManagerReq_AdminStopWatchingObjectList;
        private const int ConfigurationErrorInformation = InternalThinManagerEventIds.eThinManagerReq_SelrebexCloudSyncErrorInformation;

        // Objects by wire type name ("user", "workgroup", ...), in the order they were loaded or added.
        private readonly Dictionary<string, List<StandInConfigurationObject>> _ConfigurationObjects = new Dictionary<string, List<StandInConfigurationObject>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<XElement>> _ConfigurationDefaults = new Dictionary<string, List<XElement>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<XElement>> _ConfigurationValidators = new Dictionary<string, List<XElement>>(StringComparer.OrdinalIgnoreCase);
        private readonly object _ConfigurationLock = new object();

        /// <summary>
        /// Reads configuration.txt: 'object|type|id|display name|prop=value;prop=value' lines are
        /// configuration objects (a value of several items separates them with ','),
        /// 'default|type|prop=value;...' the defaults of a new object of a type and
        /// 'validator|type|prop|validator XML' a validator of a property.
        /// </summary>
        partial void StartConfiguration(string folder)
        {
            string file = Path.Combine(folder, "configuration.txt");
            foreach (string[] fields in DataLines(file))
            {
                switch (fields[0].Trim())
                {
                    case "object":
                    {
                        var item = new StandInConfigurationObject { Id = fields[2].Trim(), DisplayName = fields[3].Trim() };
                        foreach (var property in ParseConfigurationProperties(fields.Length > 4 ? fields[4] : string.Empty))
                        {
                            item.Properties[property.Name.LocalName] = property;
                        }
                        ConfigurationObjectsOf(fields[1].Trim()).Add(item);
                        break;
                    }
                    case "default":
                        _ConfigurationDefaults[fields[1].Trim()] = ParseConfigurationProperties(fields[2]);
                        break;
                    case "validator":
                    {
                        List<XElement> validators;
                        string key = fields[1].Trim() + "|" + fields[2].Trim();
                        if (!_ConfigurationValidators.TryGetValue(key, out validators))
                        {
                            validators = _ConfigurationValidators[key] = new List<XElement>();
                        }
                        validators.Add(XElement.Parse(string.Join("|", fields.Skip(3))));
                        break;
                    }
                    default:
                        throw new InvalidDataException("Unknown line in " + file + ": " + string.Join("|", fields));
                }
            }
            Answers(AnswerConfiguration, ConfigurationGetObjectList, ConfigurationModifyObjects, ConfigurationDeleteObjects, ConfigurationGetObjectDefaults,
                ConfigurationGetValidators, ConfigurationChangePassword, ConfigurationExecuteFunction, ConfigurationStartWatching, ConfigurationChangeWatch,
                ConfigurationStopWatching, ConfigurationErrorInformation);
        }

        /// <summary>'prop=v1,v2;prop2=v' as property elements with one value element per item.</summary>
        private static List<XElement> ParseConfigurationProperties(string text)
        {
            var properties = new List<XElement>();
            foreach (string pair in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                var property = new XElement(pair.Substring(0, equals).Trim());
                foreach (string value in pair.Substring(equals + 1).Split(','))
                {
                    property.Add(new XElement("value", value));
                }
                properties.Add(property);
            }
            return properties;
        }

        private List<StandInConfigurationObject> ConfigurationObjectsOf(string type)
        {
            List<StandInConfigurationObject> objects;
            if (!_ConfigurationObjects.TryGetValue(type, out objects))
            {
                objects = _ConfigurationObjects[type] = new List<StandInConfigurationObject>();
            }
            return objects;
        }

        private StandInConfigurationObject FindConfigurationObject(string type, string id)
        {
            return ConfigurationObjectsOf(type).FirstOrDefault(o => string.Equals(o.Id, id, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The first value of a configuration object's property ("display_name" for its name), or
        /// null when there is no such object (as a program's administrator would look).
        /// </summary>
        public string GetConfigurationValue(string type, string id, string propertyId)
        {
            lock (_ConfigurationLock)
            {
                var item = FindConfigurationObject(type, id);
                return item == null ? null : item.FirstValue(propertyId);
            }
        }

        private static string ConfigurationWireType(int adminObjectType)
        {
            string name = ((InternalAdminObjectType)adminObjectType).ToString();
            return char.ToLowerInvariant(name[0]) + name.Substring(1);
        }

        private void AnswerConfiguration(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            switch ((int)request.EventID)
            {
                case ConfigurationGetObjectList:
                {
                    var search = new AdminGetObjectListRequest();
                    search.ReadFrom(null, reader);
                    string results;
                    lock (_ConfigurationLock)
                    {
                        results = SearchConfiguration(XElement.Parse(search.InputXml));
                    }
                    new AdminGetObjectListResponse { ResponseMessageVersion = 1, ResponseXml = string.Empty, ResultsXml = results }.SendTo(null, writer);
                    break;
                }
                case ConfigurationGetObjectDefaults:
                {
                    var defaults = new AdminGetObjectDefaultsRequest();
                    defaults.ReadFrom(null, reader);
                    string type = ConfigurationWireType((int)defaults.ObjectType);
                    var result = new XElement(type);
                    lock (_ConfigurationLock)
                    {
                        List<XElement> properties;
                        if (_ConfigurationDefaults.TryGetValue(type, out properties))
                        {
                            result.Add(properties.Select(p => new XElement(p)));
                        }
                    }
                    new AdminGetObjectDefaultsResponse { ResponseMessageVersion = 1, ResponseXml = string.Empty, ResultsXml = new XElement("results", result).ToString(SaveOptions.DisableFormatting) }.SendTo(null, writer);
                    break;
                }
                case ConfigurationModifyObjects:
                {
                    reader.ReadInt32();
                    string type = ConfigurationWireType(reader.ReadInt32());
                    string responses, results;
                    List<Action> events;
                    lock (_ConfigurationLock)
                    {
                        events = ModifyConfiguration(type, XElement.Parse(reader.ReadString()), out responses, out results);
                    }
                    Error.Success.SendTo(null, writer);
                    writer.Write(1).Write(responses).Write(results);
                    foreach (var tell in events)
                    {
                        AfterReply(connection, tell);
                    }
                    break;
                }
                case ConfigurationDeleteObjects:
                    DeleteConfiguration(connection, reader, writer);
                    break;
                case ConfigurationGetValidators:
                {
                    reader.ReadInt32();
                    string type = ConfigurationWireType(reader.ReadInt32());
                    var system = new XElement("system");
                    lock (_ConfigurationLock)
                    {
                        foreach (var validators in _ConfigurationValidators.Where(v => v.Key.StartsWith(type + "|", StringComparison.OrdinalIgnoreCase)))
                        {
                            system.Add(new XElement(validators.Key.Substring(type.Length + 1), new XElement("validators", validators.Value.Select(v => new XElement(v)))));
                        }
                    }
                    Error.Success.SendTo(null, writer);
                    writer.Write(1).Write(string.Empty).Write(new XElement("results", new XElement(type, system)).ToString(SaveOptions.DisableFormatting));
                    break;
                }
                case ConfigurationChangePassword:
                    SetUserPassword(reader, writer);
                    break;
                case ConfigurationExecuteFunction:
                {
                    reader.ReadInt32();
                    var function = XElement.Parse(reader.ReadString());
                    string results;
                    string failure;
                    lock (_ConfigurationLock)
                    {
                        results = ExecuteConfigurationFunction(connection, function, out failure);
                    }
                    if (failure != null)
                    {
                        Failure(InternalHRESULTs.E_I3ERR_UNEXPECTED_MESSAGE_FORMAT, failure).SendTo(null, writer);
                        break;
                    }
                    Error.Success.SendTo(null, writer);
                    writer.Write(1).Write(string.Empty).Write(results);
                    break;
                }
                case ConfigurationStartWatching:
                {
                    var watch = new AdminStartWatchingObjectListRequest();
                    watch.ReadFrom(null, reader);
                    SetConfigurationWatch(connection, ConfigurationWireType((int)watch.ObjectType), watch.WatchSettings, null, true);
                    new AdminStartWatchingObjectListResponse().SendTo(null, writer);
                    break;
                }
                case ConfigurationChangeWatch:
                {
                    var watch = new AdminChangeWatchedObjectListRequest();
                    watch.ReadFrom(null, reader);
                    SetConfigurationWatch(connection, ConfigurationWireType((int)watch.ObjectType), watch.AddWatchSettings, watch.RemoveWatchSettings, true);
                    new AdminChangeWatchedObjectListResponse().SendTo(null, writer);
                    break;
                }
                case ConfigurationStopWatching:
                {
                    var watch = new AdminStopWatchingObjectListRequest();
                    watch.ReadFrom(null, reader);
                    SetConfigurationWatch(connection, ConfigurationWireType((int)watch.ObjectType), null, null, false);
                    new AdminStopWatchingObjectListResponse().SendTo(null, writer);
                    break;
                }
                case ConfigurationErrorInformation:
                {
                    // 1 asks about a skill, 0 about a wrap-up code; an unknown one is what there is to tell.
                    string type = reader.ReadInt32() == 1 ? "skill" : "wrapUpCode";
                    string name = reader.ReadString();
                    string information;
                    lock (_ConfigurationLock)
                    {
                        information = ConfigurationObjectsOf(type).Any(o => string.Equals(o.Id, name, StringComparison.OrdinalIgnoreCase) || string.Equals(o.DisplayName, name, StringComparison.OrdinalIgnoreCase))
                            ? string.Empty
                            : string.Format(CultureInfo.InvariantCulture, "There is no {0} named '{1}'.", type == "skill" ? "skill" : "wrap-up code", name);
                    }
                    Error.Success.SendTo(null, writer);
                    writer.Write(information);
                    break;
                }
            }
        }

        /// <summary>
        /// Answers a search: the where elements filter (filter_type 0 prefix, 2 contains, 3 exact;
        /// a multi_value element matches any of its values), the sortable one sorts, and the select
        /// element names the properties to send, the result limit and the first record.
        /// </summary>
        private string SearchConfiguration(XElement search)
        {
            var query = search.Elements().First();
            string type = query.Name.LocalName;
            IEnumerable<StandInConfigurationObject> found = ConfigurationObjectsOf(type);
            string sortProperty = "id";
            bool descending = false;
            var where = query.Element("where");
            if (where != null)
            {
                foreach (var condition in where.Elements())
                {
                    var sortable = condition.Attribute("sortable");
                    string propertyId = condition.Name.LocalName == "custom" ? "custom:" + (string)condition.Attribute("id") : condition.Name.LocalName;
                    if (sortable != null)
                    {
                        sortProperty = propertyId;
                        descending = sortable.Value == "descending";
                    }
                    var filterType = condition.Attribute("filter_type");
                    if (filterType == null)
                    {
                        continue;
                    }
                    var wanted = (string)condition.Attribute("multi_value") == "true" ? condition.Elements("value").Select(v => v.Value).ToList() : new List<string> { condition.Value };
                    string match = filterType.Value;
                    found = found.Where(o => ConfigurationValues(o, propertyId).Any(value => wanted.Any(w => ConfigurationMatches(value, w, match)))).ToList();
                }
            }
            found = descending ? found.OrderByDescending(o => ConfigurationValues(o, sortProperty).FirstOrDefault() ?? string.Empty, StringComparer.OrdinalIgnoreCase)
                : found.OrderBy(o => ConfigurationValues(o, sortProperty).FirstOrDefault() ?? string.Empty, StringComparer.OrdinalIgnoreCase);

            var select = query.Element("select");
            var all = found.ToList();
            int start = select != null && select.Attribute("result_number_to_start_at") != null ? (int)select.Attribute("result_number_to_start_at") : 0;
            int limit = select != null && select.Attribute("result_limit") != null ? (int)select.Attribute("result_limit") : int.MaxValue;
            var page = all.Skip(start).Take(limit).ToList();
            var names = select == null ? new List<string>() : select.Elements().Select(e => e.Name.LocalName).ToList();

            var results = new XElement("results", new XAttribute("more_results", start + page.Count < all.Count ? "true" : "false"));
            foreach (var item in page)
            {
                results.Add(ConfigurationObjectXml(type, item, names, null));
            }
            return results.ToString(SaveOptions.DisableFormatting);
        }

        private static IEnumerable<string> ConfigurationValues(StandInConfigurationObject item, string propertyId)
        {
            if (propertyId.StartsWith("custom:", StringComparison.Ordinal))
            {
                XElement custom;
                if (!item.Properties.TryGetValue("custom", out custom))
                {
                    return new string[0];
                }
                string id = propertyId.Substring("custom:".Length);
                return custom.Elements().Where(a => string.Equals((string)a.Attribute("id"), id, StringComparison.OrdinalIgnoreCase)).Select(a => a.Element("value") != null ? a.Element("value").Value : a.Value);
            }
            return item.Values(propertyId);
        }

        private static bool ConfigurationMatches(string value, string wanted, string filterType)
        {
            switch (filterType)
            {
                case "3":
                    return string.Equals(value, wanted, StringComparison.OrdinalIgnoreCase);
                case "2":
                    return value.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0;
                default:
                    return value.StartsWith(wanted, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// An object as the library reads it: the type's element with id and display name, and the
        /// property elements named (all of them when names is null).
        /// </summary>
        private static XElement ConfigurationObjectXml(string type, StandInConfigurationObject item, ICollection<string> names, string correlationId)
        {
            var element = new XElement(type, new XAttribute("id", item.Id), new XAttribute("display_name", item.DisplayName));
            if (correlationId != null)
            {
                element.Add(new XAttribute("correlation_id", correlationId));
            }
            foreach (var property in item.Properties)
            {
                if (names == null || names.Contains(property.Key, StringComparer.OrdinalIgnoreCase))
                {
                    element.Add(new XElement(property.Value));
                }
            }
            return element;
        }

        /// <summary>
        /// Applies an update's add and modify elements: an add needs an id of its own, a modify an
        /// object that exists; property elements replace the stored ones (hasValue="false" clears
        /// one), and a display_name element renames. The result names each object by the id that
        /// the request sent (correlation_id); the returned actions tell the watchers.
        /// </summary>
        private List<Action> ModifyConfiguration(string type, XElement update, out string responses, out string results)
        {
            var events = new List<Action>();
            var responseList = new XElement("responses");
            var resultList = new XElement("results");
            foreach (var change in update.Elements())
            {
                string id = (string)change.Attribute("id") ?? string.Empty;
                bool add = change.Name.LocalName == "add";
                var item = FindConfigurationObject(type, id);
                if (add == (item != null) || id.Length == 0)
                {
                    // An add of an id in use fails its unique id check; a modify of a missing object fails as unknown.
                    responseList.Add(new XElement("response", new XAttribute("object_type", type), new XAttribute("object_id", id), new XAttribute("success", "false"),
                        add ? new XElement("detail", new XAttribute("type", "validation"), new XAttribute("error_id", 1), new XAttribute("attribute_key", "id"), new XAttribute("attribute_value", id))
                            : new XElement("detail", new XAttribute("type", "general"), new XAttribute("error_id", 3))));
                    continue;
                }
                if (add)
                {
                    item = new StandInConfigurationObject { Id = id, DisplayName = (string)change.Attribute("display_name") ?? id };
                    List<XElement> defaults;
                    if (_ConfigurationDefaults.TryGetValue(type, out defaults))
                    {
                        foreach (var property in defaults)
                        {
                            item.Properties[property.Name.LocalName] = new XElement(property);
                        }
                    }
                    ConfigurationObjectsOf(type).Add(item);
                }
                foreach (var property in change.Elements())
                {
                    string name = property.Name.LocalName;
                    if (name == "display_name")
                    {
                        item.DisplayName = property.Element("value") != null ? property.Element("value").Value : property.Value;
                    }
                    else if ((string)property.Attribute("hasValue") == "false")
                    {
                        item.Properties.Remove(name);
                    }
                    else
                    {
                        item.Properties[name] = new XElement(property);
                    }
                }
                if (add)
                {
                    WorkgroupTableFollows(type, item, true);
                }
                resultList.Add(ConfigurationObjectXml(type, item, null, id));
                responseList.Add(new XElement("response", new XAttribute("object_type", type), new XAttribute("object_id", id), new XAttribute("success", "true")));
                events.AddRange(TellConfigurationWatchers(type, item, add ? InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsAdded : InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsUpdated));
            }
            responses = responseList.ToString(SaveOptions.DisableFormatting);
            results = resultList.ToString(SaveOptions.DisableFormatting);
            return events;
        }

        /// <summary>Called when a session adds or deletes an object: a workgroup's reaches the workgroup table (StandInStatistics.cs).</summary>
        partial void WorkgroupTableFollows(string type, StandInConfigurationObject item, bool added);

        /// <summary>
        /// Deletes an object unless others refer to it (a property value naming its id): then the
        /// reply says so and lists them, id by id.
        /// </summary>
        private void DeleteConfiguration(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            reader.ReadInt32();
            string type = ConfigurationWireType(reader.ReadInt32());
            string id = reader.ReadString();
            List<KeyValuePair<string, StandInConfigurationObject>> references;
            StandInConfigurationObject item;
            lock (_ConfigurationLock)
            {
                item = FindConfigurationObject(type, id);
                if (item == null)
                {
                    Failure(InternalHRESULTs.E_I3ERR_UNEXPECTED_MESSAGE_FORMAT, string.Format(CultureInfo.InvariantCulture, "There is no {0} '{1}'.", type, id)).SendTo(null, writer);
                    return;
                }
                references = _ConfigurationObjects.SelectMany(t => t.Value.Where(o => o != item && o.Properties.Values.Any(p => p.Descendants("value").Any(v => string.Equals(v.Value, id, StringComparison.OrdinalIgnoreCase))))
                    .Select(o => new KeyValuePair<string, StandInConfigurationObject>(t.Key, o))).ToList();
                if (references.Count == 0)
                {
                    ConfigurationObjectsOf(type).Remove(item);
                    WorkgroupTableFollows(type, item, false);
                }
            }
            Error.Success.SendTo(null, writer);
            writer.Write(1).Write(references.Count == 0);
            if (references.Count > 0)
            {
                writer.Write(1).Write(item.Id).Write(references.Count);
                foreach (var reference in references)
                {
                    writer.Write(reference.Value.Id).Write(reference.Key).Write(reference.Value.DisplayName);
                }
                return;
            }
            foreach (var tell in TellConfigurationWatchers(type, item, InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsRemoved))
            {
                AfterReply(connection, tell);
            }
        }

        /// <summary>The events for the sessions that watch an object's type (TellAdminWatchers), with the watched properties.</summary>
        private List<Action> TellConfigurationWatchers(string type, StandInConfigurationObject item, int eventId)
        {
            var adminType = (InternalAdminObjectType)Enum.Parse(typeof(InternalAdminObjectType), char.ToUpperInvariant(type[0]) + type.Substring(1));
            return TellAdminWatchers(adminType, item.Id, attributes => ConfigurationObjectXml(type, item, attributes, null), eventId);
        }

        /// <summary>
        /// The events for the sessions that watch one of part 003's report metadata lists
        /// (ReportCategory, ...) when a reporting procedure adds, changes or removes a row
        /// (TellAdminWatchers). The object's element is named as its admin type, as
        /// ConfigurationRegistry registers these types, and holds each watched property that value
        /// gives (null for none).
        /// </summary>
        private List<Action> TellReportingWatchers(InternalAdminObjectType adminType, string id, string displayName, Func<string, string> value, int eventId)
        {
            return TellAdminWatchers(adminType, id, attributes =>
            {
                var element = new XElement(adminType.ToString(), new XAttribute("id", id), new XAttribute("display_name", displayName));
                foreach (string attribute in attributes)
                {
                    string text = value(attribute);
                    if (text != null)
                    {
                        element.Add(new XElement(attribute, new XElement("value", text)));
                    }
                }
                return element;
            }, eventId);
        }

        /// <summary>
        /// The events for the sessions that watch a type: an added object goes to each of them and
        /// joins their watched ids, a changed or removed one goes to those that watch its id. The
        /// object's element is made from the properties that the session watches (none for a
        /// removed object).
        /// </summary>
        private List<Action> TellAdminWatchers(InternalAdminObjectType adminType, string id, Func<List<string>, XElement> element, int eventId)
        {
            string type = ConfigurationWireType((int)adminType);
            var events = new List<Action>();
            foreach (var watcher in LoggedIn())
            {
                List<string> attributes;
                lock (watcher.ConfigurationWatches)
                {
                    ConfigurationWatch watch;
                    if (!watcher.ConfigurationWatches.TryGetValue(type, out watch) || (eventId != InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsAdded && !watch.Ids.Contains(id)))
                    {
                        continue;
                    }
                    if (eventId == InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsAdded)
                    {
                        watch.Ids.Add(id);
                    }
                    attributes = eventId == InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsRemoved ? new List<string>() : watch.Attributes.ToList();
                }
                string xml = new XElement("results", element(attributes)).ToString(SaveOptions.DisableFormatting);
                var target = watcher;
                events.Add(() => Push(target, eventId, w => w.Write(1).Write((int)adminType).Write(xml)));
            }
            return events;
        }

        private static void SetConfigurationWatch(Connection connection, string type, List<ConfigurationWatchSettings> add, List<string> remove, bool watching)
        {
            lock (connection.ConfigurationWatches)
            {
                if (!watching)
                {
                    connection.ConfigurationWatches.Remove(type);
                    return;
                }
                // A start or change carries every id that the session's lists of the type hold,
                // so it replaces the watch before it.
                var watch = connection.ConfigurationWatches[type] = new ConfigurationWatch();
                foreach (var settings in add ?? new List<ConfigurationWatchSettings>())
                {
                    watch.Ids.UnionWith(settings.WatchedObjectIds);
                    watch.Attributes.UnionWith(settings.WatchedObjectAttributes);
                }
                foreach (string id in remove ?? new List<string>())
                {
                    watch.Ids.Remove(id);
                }
            }
        }

        /// <summary>Whether a session of the user watches configuration objects of a type.</summary>
        public bool WatchesConfiguration(string userId, string type)
        {
            return SessionsOf(userId).Any(c => c.ConfigurationWatches.ContainsKey(type));
        }

        /// <summary>
        /// An administrator's new password for users: each must exist and the password meet the
        /// policy; the user's next login needs it. One result a user: 0, or a negative code and its text.
        /// </summary>
        private void SetUserPassword(NotifierReader reader, NotifierWriter writer)
        {
            var change = new AdminChangePasswordRequest();
            change.ReadFrom(null, reader);
            Error.Success.SendTo(null, writer);
            writer.Write(1).Write(change.UserIds.Count);
            foreach (string userId in change.UserIds)
            {
                StandInUser user;
                int minimum;
                lock (_StateLock)
                {
                    if (!_Users.TryGetValue(userId, out user))
                    {
                        writer.Write(InternalHRESULTs.E_I3ERR_UNKNOWN_USER).Write("The user is not known to this server.");
                    }
                    else if (_PasswordPolicy.TryGetValue("MinLength", out minimum) && change.NewPassword.Length < minimum)
                    {
                        writer.Write(InternalHRESULTs.E_I3ERR_PASSWORD_POLICY_VIOLATION).Write(string.Format(CultureInfo.InvariantCulture, "The password must have at least {0} characters.", minimum));
                    }
                    else
                    {
                        user.Password = change.NewPassword;
                        writer.Write(0);
                    }
                }
            }
        }

        /// <summary>
        /// Runs a server function on the store: its parameters by name, its results as result
        /// elements with a name, attributes and values. An unknown function is refused.
        /// </summary>
        private string ExecuteConfigurationFunction(Connection connection, XElement function, out string failure)
        {
            failure = null;
            var parameters = function.Elements("parameters").Elements("parameter")
                .GroupBy(p => (string)p.Attribute("name"), StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.SelectMany(p => p.Elements("value").Select(v => v.Value)).ToList(), StringComparer.OrdinalIgnoreCase);
            Func<string, List<string>> all = name => { List<string> values; return parameters.TryGetValue(name, out values) ? values : new List<string>(); };
            Func<string, string> parameter = name => all(name).FirstOrDefault() ?? string.Empty;
            var results = new XElement("results");
            string name = (string)function.Attribute("name");
            var system = ConfigurationObjectsOf("system").FirstOrDefault() ?? new StandInConfigurationObject { Id = "system", DisplayName = "System" };
            switch (name)
            {
                case "IsDialerEnabled":
                    // The dialer runs where its feature is licensed.
                    results.Add(FunctionResult(name, new[] { (FindConfigurationObject("featureLicense", "I3_FEATURE_DIALER") != null).ToString().ToLowerInvariant() }));
                    break;
                case "AreACGsInUse":
                    results.Add(FunctionResult(name, new[] { (ConfigurationObjectsOf("accessControlGroup").Count > 0).ToString().ToLowerInvariant() }));
                    break;
                case "GetACGListForClass":
                {
                    // Each access control group that lists the user among its Users, with the groups
                    // under it, as one XML value; a group that names its Classes takes only those.
                    var groups = ConfigurationObjectsOf("accessControlGroup").Where(g => !g.Values("Classes").Any() || g.Values("Classes").Contains(parameter("Class"), StringComparer.OrdinalIgnoreCase)).ToList();
                    Func<StandInConfigurationObject, XElement> tree = null;
                    tree = g => new XElement("ACG", new XAttribute("id", g.Id), new XAttribute("display_name", g.DisplayName),
                        groups.Where(c => string.Equals(c.FirstValue("Parent"), g.Id, StringComparison.OrdinalIgnoreCase)).Select(c => tree(c)));
                    results.Add(FunctionResult(parameter("Class"), groups.Where(g => g.Values("Users").Contains(parameter("id"), StringComparer.OrdinalIgnoreCase)).Select(g => tree(g).ToString(SaveOptions.DisableFormatting))));
                    break;
                }
                case "AssignACGMembership":
                {
                    var group = FindConfigurationObject("accessControlGroup", parameter("id"));
                    if (group == null)
                    {
                        failure = "There is no access control group '" + parameter("id") + "'.";
                        break;
                    }
                    XElement members;
                    if (!group.Properties.TryGetValue("Members", out members))
                    {
                        members = group.Properties["Members"] = new XElement("Members");
                    }
                    foreach (string member in all("Objects").Where(m => !members.Elements("value").Any(v => string.Equals(v.Value, m, StringComparison.OrdinalIgnoreCase))))
                    {
                        members.Add(new XElement("value", member));
                    }
                    results.Add(FunctionResult(group.Id, members.Elements("value").Select(v => v.Value)));
                    break;
                }
                case "GetAllSystemLanguages":
                    results.Add(FunctionResult(system.FirstValue("DefaultLanguage"), system.Values("Languages")));
                    break;
                case "GetTimeZones":
                {
                    // The name of the type asked for: 0 the display name, 1 the daylight saving time name, 2 the standard time name.
                    string nameProperty = parameter("type") == "1" ? "DaylightName" : parameter("type") == "2" ? "StandardName" : "display_name";
                    foreach (var zone in ConfigurationObjectsOf("timeZone"))
                    {
                        results.Add(FunctionResult(zone.Id, new[] { zone.FirstValue(nameProperty) }));
                    }
                    break;
                }
                case "CheckKeywordSupportedLanguages":
                    // The analyzer understands the languages the system has.
                    results.Add(FunctionResult("languages", system.Values("Languages")));
                    break;
                case "PreviewKeywordRuntime":
                {
                    // The more words (and the fewer anti-words) a keyword has, the better it is spotted.
                    int words = all("KeywordUserWords").Count;
                    int antiWords = all("KeywordUserAntiWords").Count;
                    float accuracy = words == 0 ? 0f : (float)words / (words + antiWords);
                    results.Add(FunctionResult("AccuracyIndex", new[] { accuracy.ToString(CultureInfo.InvariantCulture) }));
                    break;
                }
                case "GetKeywordCountInformation":
                {
                    // Parameters name keyword sets; their keywords are counted per language against the system's limit.
                    int limit = int.Parse(system.FirstValue("KeywordCountLimit") == string.Empty ? "0" : system.FirstValue("KeywordCountLimit"), CultureInfo.InvariantCulture);
                    results.Add(GroupedResult(string.Empty, "keyword_count_limit", limit.ToString(CultureInfo.InvariantCulture)));
                    var sets = parameters.Keys.Select(id => FindConfigurationObject("analyzerKeywordSet", id)).Where(s => s != null);
                    foreach (var language in sets.GroupBy(s => s.FirstValue("Language"), StringComparer.OrdinalIgnoreCase))
                    {
                        int count = language.Sum(s => s.Values("Keywords").Count());
                        results.Add(GroupedResult(language.Key, "count", count.ToString(CultureInfo.InvariantCulture)));
                        results.Add(GroupedResult(language.Key, "exceeds_limit", (count > limit).ToString().ToLowerInvariant()));
                    }
                    break;
                }
                case "GetIvrHandlerIds":
                    results.Add(FunctionResult("handlers", ConfigurationObjectsOf("handler").Where(h => h.FirstValue("IvrHandler") == "true").Select(h => h.Id)));
                    break;
                case "PublishClientTemplate":
                {
                    // Each object gets the template, or an error when it or the template is unknown.
                    var template = FindConfigurationObject("clientTemplate", parameter("ClientTemplateId"));
                    string type = parameter("ObjectType");
                    foreach (string id in all("ObjectIds"))
                    {
                        var target = FindConfigurationObject(type, id);
                        string error = template == null ? "There is no client template '" + parameter("ClientTemplateId") + "'." : target == null ? "There is no " + type + " '" + id + "'." : null;
                        if (error == null)
                        {
                            target.Properties["ClientTemplate"] = new XElement("ClientTemplate", new XElement("value", template.Id));
                        }
                        results.Add(error == null ? FunctionResult(id, new string[0]) : FunctionResult(id, new string[0], new XAttribute("error", error)));
                    }
                    break;
                }
                case "GetAttributesForImapSmtpMailbox":
                    // No IMAP server is contacted, unlike a real server resolving a mailbox. All
                    // four attributes are built from the request's own parameters. For example, id
                    // "jo", e_mail "jo@x" and server_name "mail" give Directory Entry "IMAP:jo@x"
                    // and Mailbox "IMAP:jo@mail".
                    results.Add(FunctionResult("displayName", new[] { parameter("display_name") }));
                    results.Add(FunctionResult("emailAddress", new[] { parameter("e_mail") }));
                    results.Add(FunctionResult("Directory Entry", new[] { "IMAP:" + parameter("e_mail") }));
                    results.Add(FunctionResult("Mailbox", new[] { "IMAP:" + parameter("id") + "@" + parameter("server_name") }));
                    break;
                case "GetAttributesForInteractionMessageStoreMailbox":
                {
                    var mailbox = FindConfigurationObject("mailbox", "IMS:" + parameter("UserId"));
                    if (mailbox == null)
                    {
                        failure = "The user " + parameter("UserId") + " has no interaction message store mailbox.";
                        break;
                    }
                    results.Add(FunctionResult("displayName", new[] { parameters.ContainsKey("DisplayName") ? parameter("DisplayName") : mailbox.DisplayName }));
                    results.Add(FunctionResult("emailAddress", new[] { mailbox.FirstValue("EmailAddress") }));
                    results.Add(FunctionResult("Directory Entry", new[] { mailbox.Id }));
                    results.Add(FunctionResult("Mailbox", new[] { mailbox.Id }));
                    break;
                }
                case "GetAttributesForNoMailbox":
                    results.Add(FunctionResult("displayName", new[] { parameter("DisplayName") }));
                    break;
                case "GetEnabledMailboxTypes":
                    results.Add(FunctionResult("enabled_mailbox_types", ConfigurationObjectsOf("mailbox").Select(m => m.FirstValue("Type")).Distinct()));
                    break;
                case "GetImapServers":
                    foreach (var server in ConfigurationObjectsOf("imapServer"))
                    {
                        results.Add(GroupedResult(server.Id, "server_name", server.FirstValue("ServerName")));
                        results.Add(GroupedResult(server.Id, "supports_proxy_authentication", server.FirstValue("SupportsProxyAuthentication")));
                    }
                    break;
                case "GetSearchableDirectories":
                    foreach (var directory in ConfigurationObjectsOf("mailDirectory"))
                    {
                        results.Add(FunctionResult(directory.Id, new string[0]));
                    }
                    break;
                case "GetInteractionMessageStoreUsers":
                    foreach (var mailbox in ConfigurationObjectsOf("mailbox").Where(m => m.FirstValue("Type") == "3"))
                    {
                        string user = mailbox.FirstValue("User");
                        results.Add(GroupedResult(user, "displayName", mailbox.DisplayName));
                        results.Add(GroupedResult(user, "emailAddress", mailbox.FirstValue("EmailAddress")));
                        results.Add(GroupedResult(user, "Mailbox", mailbox.Id));
                    }
                    break;
                case "ListFolders":
                {
                    var mailbox = FindConfigurationObject("mailbox", parameter("moniker"));
                    if (mailbox == null)
                    {
                        failure = "There is no mailbox '" + parameter("moniker") + "'.";
                        break;
                    }
                    results.Add(FunctionResult(mailbox.Id, mailbox.Values("Folders")));
                    break;
                }
                case "TestMoniker":
                case "OpenMailbox":
                    // 0 when the mailbox can be reached, 1 when it cannot.
                    results.Add(FunctionResult("result", new[] { FindConfigurationObject("mailbox", parameter("moniker")) != null ? "0" : "1" }));
                    break;
                case "SendEmail":
                {
                    // The e-mail is kept as the server would have sent it, to recipients it knows.
                    var recipients = all("recipients");
                    // Nothing is delivered to anyone, unlike a real mail server, which would send
                    // the message out. The stub only records a sentEmail object when there is at
                    // least one recipient and every recipient equals some stored mailbox's
                    // EmailAddress. Otherwise it answers 1 and keeps nothing. For example,
                    // recipients a@x and b@y, where only a@x is known, give 1.
                    bool known = recipients.Count > 0 && recipients.All(r => ConfigurationObjectsOf("mailbox").Any(m => string.Equals(m.FirstValue("EmailAddress"), r, StringComparison.OrdinalIgnoreCase)));
                    if (known)
                    {
                        var mail = new StandInConfigurationObject { Id = Guid.NewGuid().ToString("N"), DisplayName = parameter("subject") };
                        mail.Properties["Recipients"] = new XElement("Recipients", recipients.Select(r => new XElement("value", r)));
                        mail.Properties["Body"] = new XElement("Body", new XElement("value", parameter("body")));
                        ConfigurationObjectsOf("sentEmail").Add(mail);
                    }
                    results.Add(FunctionResult("result", new[] { known ? "0" : "1" }));
                    break;
                }
                case "SearchDirectories":
                {
                    // The entries of the directories named whose names or addresses hold the search
                    // term, distribution lists (type 2) only when asked for.
                    string term = parameter("search_term");
                    bool byAddress = parameter("search_type") == "address";
                    foreach (var entry in ConfigurationObjectsOf("directoryEntry").Where(e => e.Values("Directory").Intersect(all("directories"), StringComparer.OrdinalIgnoreCase).Any()
                        && (e.FirstValue("Type") != "2" || parameter("show_distribution_lists") == "true")
                        && (byAddress ? e.FirstValue("EmailAddress") : e.DisplayName).IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0))
                    {
                        results.Add(GroupedResult(entry.Id, "displayName", entry.DisplayName));
                        results.Add(GroupedResult(entry.Id, "emailAddress", entry.FirstValue("EmailAddress")));
                        results.Add(GroupedResult(entry.Id, "Directory Entry", entry.Id));
                        results.Add(GroupedResult(entry.Id, "Mailbox", entry.FirstValue("Mailbox")));
                        results.Add(GroupedResult(entry.Id, "type", entry.FirstValue("Type")));
                    }
                    break;
                }
                case "RenameImageResource":
                {
                    // The uploaded file becomes the resource's image under its id: 0, or 4 for an
                    // unknown category, 10 for a file that did not arrive.
                    string code = FindConfigurationObject("imageResourceCategory", parameter("category_id")) == null ? "4"
                        : MoveUploadedFile(parameter("source_filename"), parameter("id")) ? "0" : "10";
                    results.Add(FunctionResult("error_code", new[] { code }));
                    break;
                }
                case "RenameResponseManagementDocument":
                    results.Add(FunctionResult("error_code", new[] { MoveUploadedFile(parameter("source_filename"), parameter("document_id")) ? "0" : "2" }));
                    break;
                case "DeleteResponseManagementDocument":
                {
                    bool deleted;
                    lock (_Files)
                    {
                        deleted = _Files.Remove(parameter("document_id"));
                    }
                    results.Add(FunctionResult("error_code", new[] { deleted ? "0" : "2" }));
                    break;
                }
                default:
                    failure = "The stand-in server does not know the function " + name + ".";
                    break;
            }
            return results.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>Stores an uploaded file (its name without the folder) under the name downloads ask for.</summary>
        private bool MoveUploadedFile(string uploadedName, string name)
        {
            lock (_Files)
            {
                string key = _Files.Keys.FirstOrDefault(k => uploadedName.Length > 0 && (k == uploadedName || k.EndsWith("/" + uploadedName, StringComparison.Ordinal)));
                if (key == null)
                {
                    return false;
                }
                _Files[name] = _Files[key];
                _Files.Remove(key);
                return true;
            }
        }

        /// <summary>A result that a function groups by id: the attribute named by name carries the value.</summary>
        private static XElement GroupedResult(string id, string name, string value)
        {
            return new XElement("result", new XAttribute("id", id), new XAttribute("name", name), new XElement("value", value));
        }

        private static XElement FunctionResult(string name, IEnumerable<string> values, params XAttribute[] attributes)
        {
            return new XElement("result", new XAttribute("name", name), attributes, values.Select(v => new XElement("value", v)));
        }

        private class ConfigurationWatch
        {
            public readonly HashSet<string> Ids = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public readonly HashSet<string> Attributes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }

        private partial class Connection
        {
            public Dictionary<string, ConfigurationWatch> ConfigurationWatches = new Dictionary<string, ConfigurationWatch>(StringComparer.OrdinalIgnoreCase);
        }
    }
}
