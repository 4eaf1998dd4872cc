// Part of the stand-in for the Interaction Center server: the statistics requests (part 015). It
// answers the statistic catalog (categories, definitions, parameter types and drill-downs, sent as
// the <StatisticSchema> XML of each category, keyed by a hash of it), the values of the statistic
// keys that sessions watch, parameter value queries and their watches, alert sets with their
// rules and subscribers, the alerts that values trip, memos and drill-down rows. Its state comes
// from statistics.txt; requests change it, and the changes reach the watching sessions as events.
// The workgroup queues' statistics follow the interaction store (StandInInteractions.cs), and the
// Workgroup parameter values are the workgroup table's (StandInPeople.cs), which the workgroups
// that sessions add to or delete from the configuration store (StandInConfiguration.cs) join or leave.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Statistics;
using PELMEDEX.IceLib.Statistics.Internal.Messages;
using PELMEDEX.IceLib.Statistics.Internal.XmlTransforms;
using PELMEDEX.ThinBridge;
using IonWriter = PELMEDEX.Ion.Serialization.BinaryWriter;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.StandIn
{
    using Error = PELMEDEX.IceLib.Internal.Messages.Error;

    public partial class StandInServer
    {
        /// <summary>A category of the statistic catalog, as loaded from statistics.txt.</summary>
        private class StatCategory
        {
            public string Id;
            public string DisplayString;
            public string Description;
            public readonly List<string[]> ParameterTypes = new List<string[]>();
            public readonly List<string[]> Statistics = new List<string[]>();
        }

        /// <summary>Rows that a drill-down of a statistic key gives.</summary>
        private class StatDrillRow
        {
            public string Name;
            public string TypeHint;
            public string ValueId;
            public string[] Values;
        }

        private readonly object _StatLock = new object();
        private readonly List<StatCategory> _StatCategories = new List<StatCategory>();
        private readonly Dictionary<string, string> _StatValueTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<string[]>> _StatDrillDowns = new Dictionary<string, List<string[]>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _StatValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<StatDrillRow>> _StatDrillRows = new Dictionary<string, List<StatDrillRow>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string[]> _ParamValues = new List<string[]>();
        private readonly List<Dictionary<string, string>> _ParamSets = new List<Dictionary<string, string>>();
        private readonly List<KeyValuePair<MemoData, bool>> _Memos = new List<KeyValuePair<MemoData, bool>>();
        private readonly List<AlertSetTransform> _AlertSets = new List<AlertSetTransform>();
        private readonly HashSet<string> _TrippedAlerts = new HashSet<string>();

        // The queue statistics that follow the interaction store, and their parameter type, whose values are the workgroup table's.
        private const string WaitingStatistic = "standin.queue:InteractionsWaiting";
        private const string LongestWaitStatistic = "standin.queue:LongestWait";
        private const string WorkgroupParameter = "standin.Workgroup";
        private const string WorkgroupQueue = "Workgroup Queue:";

        /// <summary>
        /// Reads statistics.txt (its kinds of line are told at its top) and registers the
        /// statistics requests.
        /// </summary>
        partial void StartStatistics(string folder)
        {
            LoadStatistics(Path.Combine(folder, "statistics.txt"));
            Answers(AnswerStatisticCatalog,
                InternalThinManagerEventIds.eThinManagerReq_StatisticCatalogStartWatchETags,
                InternalThinManagerEventIds.eThinManagerReq_StatisticCatalogStartWatch,
                InternalThinManagerEventIds.eThinManagerReq_StatisticCatalogStopWatch);
            Answers(AnswerStatisticWatch, InternalThinManagerEventIds.eThinManagerReq_StatisticWatchReq);
            Answers(AnswerDrillDown, InternalThinManagerEventIds.eThinManagerReq_GetDrillDownData);
            Answers(AnswerParameterValues,
                InternalThinManagerEventIds.eThinManagerReq_StatisticParameterValuesReq,
                InternalThinManagerEventIds.eThinManagerReq_ParameterQueryStartWatch,
                InternalThinManagerEventIds.eThinManagerReq_ParameterQueryStopWatch,
                InternalThinManagerEventIds.eThinManagerReq_StatisticParameterValuesValidate,
                InternalThinManagerEventIds.eThinManagerReq_ParameterValues);
            Answers(AnswerMemos,
                InternalThinManagerEventIds.eThinManagerReq_MemoStartWatch,
                InternalThinManagerEventIds.eThinManagerReq_MemoStopWatch,
                InternalThinManagerEventIds.eThinManagerReq_MemoCreate,
                InternalThinManagerEventIds.eThinManagerReq_MemoDelete);
            Answers(AnswerAlertCatalog,
                InternalThinManagerEventIds.eThinManagerReq_AlertCatalogStartWatch,
                InternalThinManagerEventIds.eThinManagerReq_AlertCatalogStopWatch,
                InternalThinManagerEventIds.eThinManagerReq_AlertCatalogSaveAlertSet,
                InternalThinManagerEventIds.eThinManagerReq_AlertCatalogDeleteAlertSet,
                InternalThinManagerEventIds.eThinManagerReq_AlertCatalogSubscribe,
                InternalThinManagerEventIds.eThinManagerReq_AlertSetStartWatch,
                InternalThinManagerEventIds.eThinManagerReq_AlertSetChangeWatch,
                InternalThinManagerEventIds.eThinManagerReq_AlertSetStopWatch,
                InternalThinManagerEventIds.eThinManagerReq_AlertCatalogChangeWatch,
                InternalThinManagerEventIds.eThinManagerReq_AdminAlertCatalogStartWatch,
                InternalThinManagerEventIds.eThinManagerReq_AlertCatalogUpdateSubscriptions,
                InternalThinManagerEventIds.eThinManagerReq_AdminAlertCatalogStopWatch);
            Answers(AnswerAlertWatch, InternalThinManagerEventIds.eThinManagerReq_StatisticAlertWatchReq);
        }

        private void LoadStatistics(string dataFile)
        {
            foreach (string[] fields in DataLines(dataFile).Select(line => line.Select(f => f.Trim()).ToArray()))
            {
                switch (fields[0])
                {
                    case "category":
                        _StatCategories.Add(new StatCategory { Id = fields[1], DisplayString = fields[2], Description = fields[3] });
                        break;
                    case "parametertype":
                        StatCategoryOf(fields[1]).ParameterTypes.Add(fields.Skip(2).ToArray());
                        break;
                    case "statistic":
                        StatCategoryOf(fields[1]).Statistics.Add(fields.Skip(2).ToArray());
                        _StatValueTypes[fields[2]] = fields[4];
                        break;
                    case "drilldown":
                        DrillDownsOf(fields[1]).Add(fields.Skip(2).ToArray());
                        break;
                    case "value":
                        _StatValues[NormalStatKey(fields[1])] = fields[2];
                        break;
                    case "drillrow":
                    {
                        List<StatDrillRow> rows;
                        string rowKey = NormalStatKey(fields[1]) + "|" + fields[2];
                        if (!_StatDrillRows.TryGetValue(rowKey, out rows))
                        {
                            rows = _StatDrillRows[rowKey] = new List<StatDrillRow>();
                        }
                        rows.Add(new StatDrillRow { Name = fields[3], TypeHint = fields[4], ValueId = fields[5], Values = fields[6].Split(',') });
                        break;
                    }
                    case "paramvalue":
                        _ParamValues.Add(fields.Skip(1).ToArray());
                        break;
                    case "paramset":
                        _ParamSets.Add(fields.Skip(1).Select(f => f.Split(new[] { '=' }, 2)).ToDictionary(f => f[0], f => f[1]));
                        break;
                    case "memo":
                        _Memos.Add(new KeyValuePair<MemoData, bool>(new MemoData
                        {
                            SenderId = fields[1], SenderDisplayName = fields[1], MessageId = fields[2], MessageName = fields[3], MessageText = fields[4],
                            MemoRecipients = fields[5].Length == 0 ? new List<IceLib.Statistics.Internal.Messages.MemoRecipient>() : fields[5].Split(',').Select(r => r.Split(':')).Select(r =>
                                new IceLib.Statistics.Internal.Messages.MemoRecipient { RecipientType = r[0] == "workgroup" ? MemoRecipientTypeEnum.Workgroup : MemoRecipientTypeEnum.User, RecipientId = r[1], DisplayName = r[1] }).ToList(),
                            AlertSetId = fields[6], Url = string.Empty, PopupType = false, Icon = string.Empty, Sound = string.Empty, AllowEditing = true,
                            Expiration = string.Empty, CanExpire = false
                        }, false));
                        break;
                    case "alertset":
                        _AlertSets.Add(new AlertSetTransform
                        {
                            Id = fields[1], Owner = fields[2], OwnerDisplayName = fields[2], ModifiedBy = fields[2],
                            AccessMode = (IceLib.Statistics.Alerts.AlertSetAccessMode)Enum.Parse(typeof(IceLib.Statistics.Alerts.AlertSetAccessMode), fields[3]),
                            DisplayString = fields[4], Description = fields[5], Created = DateTime.Now, Modified = DateTime.Now,
                            Definitions = new AlertDefinitionTransform[0], Subscribers = new AlertSetSubscriberTransform[0]
                        });
                        break;
                    case "alertrule":
                    {
                        var set = _AlertSets.First(a => a.Id == fields[1]);
                        var definition = set.Definitions.FirstOrDefault(d => d.Id == fields[3]);
                        if (definition == null)
                        {
                            definition = new AlertDefinitionTransform { Id = fields[3], StatisticKey = fields[2], DisplayString = string.Empty, Description = string.Empty, Rules = new AlertRuleTransform[0] };
                            set.Definitions = set.Definitions.Concat(new[] { definition }).ToArray();
                        }
                        definition.Rules = definition.Rules.Concat(new[]
                        {
                            new AlertRuleTransform
                            {
                                Id = fields[4], Severity = (IceLib.Statistics.Alerts.AlertSeverity)Enum.Parse(typeof(IceLib.Statistics.Alerts.AlertSeverity), fields[5]),
                                Condition = new AlertConditionTransform
                                {
                                    ConditionType = (IceLib.Statistics.Alerts.AlertConditionType)Enum.Parse(typeof(IceLib.Statistics.Alerts.AlertConditionType), fields[6]),
                                    AlertConditionComparisonMode = (AlertConditionComparisonType)Enum.Parse(typeof(AlertConditionComparisonType), fields[7]),
                                    Minimum = fields[8], Maximum = fields[9]
                                },
                                Actions = fields[10].Split(',').Select(t => new AlertActionTransform { ActionId = fields[4] + "-" + t, TargetId = t, NamedValuePairs = new NamedValuePairTransform[0] }).ToArray()
                            }
                        }).ToArray();
                        break;
                    }
                    case "alertsubscriber":
                    {
                        var set = _AlertSets.First(a => a.Id == fields[1]);
                        set.Subscribers = set.Subscribers.Concat(new[]
                        {
                            new AlertSetSubscriberTransform
                            {
                                Type = (IceLib.Statistics.Alerts.AlertSetSubscriberType)Enum.Parse(typeof(IceLib.Statistics.Alerts.AlertSetSubscriberType), fields[2]),
                                Id = fields[3], Action = IceLib.Statistics.Alerts.AlertSetSubscriberAction.Add, IsSubscribed = true, IsSubscriptionForced = false
                            }
                        }).ToArray();
                        break;
                    }
                    default:
                        throw new InvalidDataException("Unknown line in " + dataFile + ": " + string.Join("|", fields));
                }
            }
        }

        private StatCategory StatCategoryOf(string id)
        {
            var category = _StatCategories.FirstOrDefault(c => c.Id == id);
            if (category == null)
            {
                throw new InvalidDataException("Statistic category not declared before use: " + id);
            }
            return category;
        }

        private List<string[]> DrillDownsOf(string statisticId)
        {
            List<string[]> list;
            if (!_StatDrillDowns.TryGetValue(statisticId, out list))
            {
                list = _StatDrillDowns[statisticId] = new List<string[]>();
            }
            return list;
        }

        /// <summary>A statistic key's URI as the library writes it, so that the data file's and the requests' match.</summary>
        private static string NormalStatKey(string keyUri)
        {
            return StatisticKeyTemplate.CreateTemplate(keyUri).GenerateUriString(false);
        }

        private static string StatisticIdOfKey(string keyUri)
        {
            var uri = new Uri(keyUri);
            return uri.Scheme + ":" + uri.AbsolutePath;
        }

        // ---- The catalog ----------------------------------------------------------------------

        /// <summary>The category's <StatisticSchema> XML, on one line, as the library caches it.</summary>
        private string CategoryXml(StatCategory category)
        {
            var group = new XElement("Group", new XAttribute("Id", category.Id),
                new XElement("DisplayString", category.DisplayString),
                new XElement("Description", category.Description),
                new XElement("StatisticDefinitions", category.Statistics.Select(s =>
                    new XElement("StatisticDefinition", new XAttribute("Id", s[0]),
                        new XElement("Description", s[3]),
                        new XElement("DisplayString", s[1]),
                        new XElement("UnitString", s[4] == "None" ? string.Empty : s[4]),
                        new XElement("Data", new XAttribute("ValueType", s[2]), new XAttribute("Precision", 0), new XAttribute("Units", s[4]),
                            new XAttribute("LowerBoundType", "None"), new XAttribute("UpperBoundType", "None")),
                        new XElement("SortIndex", 0),
                        new XElement("ValueStringMappings"),
                        new XElement("ParametersVector", s[5].Length == 0 ? null :
                            new XElement("Parameters", s[5].Split(',').Select(p => new XElement("ParameterType", p)))),
                        new XElement("DrillDowns", DrillDownsOf(s[0]).Select(d =>
                            new XElement("DrillDown", new XAttribute("Id", d[0]), new XAttribute("TypeHint", d[1]),
                                new XElement("HintStrings", new XElement("HintString", d[2]))))),
                        new XElement("Expanded", "false")))),
                new XElement("ParameterTypeDefinitions", category.ParameterTypes.Select(p =>
                    new XElement("ParameterTypeDefinition", new XAttribute("Id", p[0]), new XAttribute("PreserveOrder", "false"),
                        new XElement("DisplayString", p[1]),
                        new XElement("Description", p[2]),
                        new XElement("AccessControlLists")))),
                new XElement("AccessControlRights"),
                new XElement("Licenses"));
            return new XElement("StatisticSchema", group).ToString(SaveOptions.DisableFormatting);
        }

        private static string Hash(string text)
        {
            using (var sha = SHA1.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// 831 sends the client's cached categories (hash to name) and gets what changed: the XML
        /// of each category whose hash it lacks and "Delete" for a hash whose category is gone. 754
        /// (older servers) gets the XML of every category; 755 stops the watch.
        /// </summary>
        private void AnswerStatisticCatalog(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            Dictionary<string, string> current;
            lock (_StatLock)
            {
                current = _StatCategories.ToDictionary(c => c.Id, CategoryXml);
            }
            switch ((int)request.EventID)
            {
                case InternalThinManagerEventIds.eThinManagerReq_StatisticCatalogStartWatchETags:
                {
                    var cached = new StatisticCatalogStartWatchETagsRequest();
                    cached.ReadFrom(null, reader);
                    var changes = new Dictionary<string, string>();
                    foreach (var category in current)
                    {
                        string hash = Hash(category.Value);
                        if (!cached.ClientCacheKeys.ContainsKey(hash))
                        {
                            changes[hash] = category.Value;
                        }
                    }
                    foreach (var entry in cached.ClientCacheKeys.Where(e => !current.ContainsKey(e.Value)))
                    {
                        changes[entry.Key] = "Delete";
                    }
                    new StatisticCatalogStartWatchETagsResponse { StatisticCategoryChanges = changes }.SendTo(null, writer);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_StatisticCatalogStartWatch:
                    new StatisticCatalogStartWatchResponse { StatisticCategoriesXml = current.Values.ToList() }.SendTo(null, writer);
                    break;
                default:
                    Error.Success.SendTo(null, writer);
                    break;
            }
        }

        // ---- Values -----------------------------------------------------------------------------

        /// <summary>
        /// Keys to watch and keys to drop (their URIs), then two fixed fields; the reply gives the
        /// value of each newly watched key that has one, and a key without a value is left out.
        /// </summary>
        private void AnswerStatisticWatch(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            string[] added = reader.ReadStrings();
            string[] removed = reader.ReadStrings();
            var known = new List<KeyValuePair<string, string>>();
            lock (_StatLock)
            {
                foreach (string key in removed)
                {
                    connection.WatchedStatistics.Remove(NormalStatKey(key));
                }
                foreach (string key in added)
                {
                    string normal = NormalStatKey(key);
                    connection.WatchedStatistics[normal] = key;
                    string text = StatValue(normal);
                    if (text != null)
                    {
                        known.Add(new KeyValuePair<string, string>(key, text));
                    }
                }
            }
            Error.Success.SendTo(null, writer);
            var ion = new IonWriter(writer.BaseStream);
            ion.WriteMarkerStart();
            ion.Write((uint)known.Count);
            foreach (var entry in known)
            {
                ion.Write(entry.Key);
                WriteStatValue(ion, entry.Key, entry.Value);
            }
            ion.WriteMarkerEnd();
        }

        /// <summary>
        /// The value of a statistic key (null: none). A workgroup queue's InteractionsWaiting and
        /// LongestWait are worked out from the interaction store: the interactions in the queue
        /// that no user's queue holds, and the seconds that the first of them has waited.
        /// The other keys have the values of statistics.txt.
        /// </summary>
        private string StatValue(string normalKey)
        {
            string statisticId = StatisticIdOfKey(normalKey);
            ParameterValue workgroup;
            string name = (statisticId == WaitingStatistic || statisticId == LongestWaitStatistic)
                && StatisticKeyTemplate.CreateTemplate(normalKey).Parameters.TryGetValue(new ParameterTypeId(WorkgroupParameter), out workgroup)
                ? KnownWorkgroup(workgroup.Value, true) : null;
            if (name != null)
            {
                string queue = WorkgroupQueue + name;
                List<DateTime> waiting;
                lock (_InteractionLock)
                {
                    waiting = _Interactions.Values.Where(i => !i.Ended && i.Queues.Contains(queue) && !i.Queues.Any(IsUserQueue))
                        .Select(i => i.Begin).ToList();
                }
                return (statisticId == WaitingStatistic ? waiting.Count : waiting.Count == 0 ? 0 : (int)(DateTime.UtcNow - waiting.Min()).TotalSeconds).ToString(CultureInfo.InvariantCulture);
            }
            string text;
            _StatValues.TryGetValue(normalKey, out text);
            return text;
        }

        /// <summary>
        /// Called by StandInInteractions.cs' Update when an interaction has changed: the queue
        /// statistics of the workgroup queues that it was or is in go to the sessions that watch
        /// them and trip or clear the alerts on them.
        /// </summary>
        partial void QueueStatisticsFollow(HashSet<string> queuesBefore, HashSet<string> queuesAfter)
        {
            foreach (string queue in queuesBefore.Union(queuesAfter, StringComparer.OrdinalIgnoreCase).Where(q => q.StartsWith(WorkgroupQueue, StringComparison.OrdinalIgnoreCase)))
            {
                string parameter = "?" + WorkgroupParameter + "=" + queue.Substring(WorkgroupQueue.Length);
                TellStatisticValue(NormalStatKey(WaitingStatistic + parameter));
                TellStatisticValue(NormalStatKey(LongestWaitStatistic + parameter));
            }
        }

        /// <summary>
        /// Sends the value of a statistic key, as it stands now, to the sessions that watch the key
        /// and trips or clears the alerts on it.
        /// </summary>
        private void TellStatisticValue(string normal)
        {
            string text;
            List<KeyValuePair<Connection, string>> watchers;
            lock (_StatLock)
            {
                text = StatValue(normal);
                watchers = LoggedIn().Where(c => c.WatchedStatistics.ContainsKey(normal))
                    .Select(c => new KeyValuePair<Connection, string>(c, c.WatchedStatistics[normal])).ToList();
            }
            foreach (var watcher in watchers)
            {
                Push(watcher.Key, InternalThinSessionEventIds.eThinSessionEvt_StatisticWatchUpdate, w =>
                {
                    var ion = new IonWriter(w.BaseStream);
                    ion.WriteMarkerStart();
                    ion.Write(1u);
                    ion.WriteMarkerStart();
                    ion.Write(watcher.Value);
                    WriteStatValue(ion, watcher.Value, text);
                    ion.WriteMarkerEnd();
                    ion.WriteMarkerEnd();
                });
            }
            EvaluateAlerts(normal);
        }

        /// <summary>A value in the form its definition's type reads: the type, then its data, in markers.</summary>
        private void WriteStatValue(IonWriter ion, string keyUri, string text)
        {
            string valueType;
            _StatValueTypes.TryGetValue(StatisticIdOfKey(keyUri), out valueType);
            ion.WriteMarkerStart();
            if (string.IsNullOrEmpty(text))
            {
                ion.Write(1); // null
            }
            else
            {
                switch (valueType)
                {
                    case "Int":
                        ion.Write(3);
                        ion.Write(int.Parse(text, CultureInfo.InvariantCulture));
                        break;
                    case "Double":
                        ion.Write(4);
                        ion.Write(double.Parse(text, CultureInfo.InvariantCulture));
                        break;
                    case "String":
                        ion.Write(5);
                        ion.Write(text);
                        break;
                    case "TimeStamp":
                        ion.Write(6);
                        ion.Write(text);
                        break;
                    case "Bool":
                        ion.Write(7);
                        ion.Write(bool.Parse(text));
                        break;
                    case "Percent":
                        ion.Write(8);
                        ion.Write(double.Parse(text, CultureInfo.InvariantCulture));
                        break;
                    case "Duration":
                        ion.Write(9);
                        ion.Write(text);
                        break;
                    case "TimeDuration":
                        ion.Write(12);
                        ion.Write(text);
                        break;
                    default:
                        ion.Write(0); // error state: a type the stand-in does not serve
                        break;
                }
            }
            ion.WriteMarkerEnd();
        }

        // ---- Drill-down -------------------------------------------------------------------------

        /// <summary>The key URI, the drill-down id and the result format; the reply gives the rows.</summary>
        private void AnswerDrillDown(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            string keyUri = reader.ReadString();
            string drillDownId = reader.ReadString();
            reader.ReadInt32();
            List<StatDrillRow> rows;
            lock (_StatLock)
            {
                string statisticId = StatisticIdOfKey(keyUri);
                if (!DrillDownsOf(statisticId).Any(d => d[0] == drillDownId))
                {
                    Failure(InternalHRESULTs.E_I3ERR_REQUEST_REJECTED, "The statistic has no such drill-down: " + drillDownId).SendTo(null, writer);
                    return;
                }
                _StatDrillRows.TryGetValue(NormalStatKey(keyUri) + "|" + drillDownId, out rows);
                rows = rows ?? new List<StatDrillRow>();
            }
            Error.Success.SendTo(null, writer);
            var ion = new IonWriter(writer.BaseStream);
            ion.WriteMarkerStart();
            ion.Write(keyUri);
            ion.Write(drillDownId);
            ion.WriteMarkerEnd();
            ion.WriteMarkerStart();
            ion.Write((uint)rows.Count);
            foreach (var row in rows)
            {
                ion.WriteMarkerStart();
                ion.Write(row.Name);
                ion.Write(row.TypeHint);
                ion.Write(row.ValueId);
                ion.Write((uint)row.Values.Length);
                foreach (string value in row.Values)
                {
                    ion.WriteMarkerStart();
                    ion.Write(value);
                    ion.WriteMarkerEnd();
                }
                ion.WriteMarkerEnd();
            }
            ion.WriteMarkerEnd();
        }

        // ---- Parameter values -------------------------------------------------------------------

        /// <summary>
        /// 752 queries the values of a parameter type (a filter, "[[*]]" for all, matched within
        /// the value or its display string; a maximum, -1 for all; and associated values that a
        /// value must share a parameter set with); 758 validates the values of a parameter set;
        /// 759 gives the details of values; 756 and 757 start and stop watching the parameter sets
        /// that match a query, whose changes go out as event 586.
        /// </summary>
        private void AnswerParameterValues(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            lock (_StatLock)
            {
                switch ((int)request.EventID)
                {
                    case InternalThinManagerEventIds.eThinManagerReq_StatisticParameterValuesReq:
                    {
                        var query = new StatisticParameterValuesRequest();
                        query.ReadFrom(null, reader);
                        var response = new StatisticParameterValuesResponse { ResultStatus = 0, TotalResultsAvailable = 0 };
                        if (!_StatCategories.Any(c => c.ParameterTypes.Any(p => p[0] == query.Type)))
                        {
                            response.ResultStatus = 1; // not supported
                        }
                        else
                        {
                            var found = ParamValues().Where(v => v[0] == query.Type)
                                .Where(v => query.Filter == FilteredParameterQuery.NoFilter || string.IsNullOrEmpty(query.Filter)
                                            || v[1].IndexOf(query.Filter, StringComparison.OrdinalIgnoreCase) >= 0
                                            || v[2].IndexOf(query.Filter, StringComparison.OrdinalIgnoreCase) >= 0)
                                .Where(v => query.AssociatedParameterValues.All(a => _ParamSets.Any(set => InSet(set, a.Type, a.Value) && InSet(set, v[0], v[1]))))
                                .ToList();
                            response.TotalResultsAvailable = found.Count;
                            response.QueryResults = found.Take(query.MaximumValuesToReturn < 0 ? found.Count : query.MaximumValuesToReturn).Select(QueryItem).ToList();
                        }
                        response.SendTo(null, writer);
                        break;
                    }
                    case InternalThinManagerEventIds.eThinManagerReq_StatisticParameterValuesValidate:
                    {
                        var validate = new StatisticParameterValuesValidateRequest();
                        validate.ReadFrom(null, reader);
                        var response = new StatisticParameterValuesValidateResponse();
                        foreach (var item in validate.Query.ParameterValues)
                        {
                            var matching = ParamValues().Where(v => v[0] == item.Type && string.Equals(v[1], item.Value, StringComparison.OrdinalIgnoreCase)).ToList();
                            bool valid = matching.Count > 0 && (validate.Query.ParameterValues.Count == 1
                                || _ParamSets.Any(set => validate.Query.ParameterValues.All(other => InSet(set, other.Type, other.Value))));
                            response.ValidatedValues.Add(new ValidatedParameterValue
                            {
                                ValueIsValid = valid,
                                MatchingValues = matching.Count,
                                ValidatedValue = matching.Count > 0 ? QueryItem(matching[0]) : QueryItem(new[] { item.Type, item.Value, string.Empty, string.Empty })
                            });
                        }
                        response.SendTo(null, writer);
                        break;
                    }
                    case InternalThinManagerEventIds.eThinManagerReq_ParameterValues:
                    {
                        var details = new ParameterValuesRequest();
                        details.ReadFrom(null, reader);
                        var response = new ParameterValuesResponse();
                        foreach (var item in details.Parameters)
                        {
                            var known = ParamValues().FirstOrDefault(v => v[0] == item.Type && string.Equals(v[1], item.Value, StringComparison.OrdinalIgnoreCase));
                            if (known != null)
                            {
                                response.ParameterValues.Add(QueryItem(known));
                            }
                        }
                        response.SendTo(null, writer);
                        break;
                    }
                    case InternalThinManagerEventIds.eThinManagerReq_ParameterQueryStartWatch:
                    {
                        var watch = new ParameterQueryStartWatchRequest();
                        watch.ReadFrom(null, reader);
                        connection.WatchedParameterQueries.Add(watch.Query);
                        new ParameterQueryStartWatchResponse { QueryResults = MatchingPaths(watch.Query).Select(ParameterPath).ToList() }.SendTo(null, writer);
                        break;
                    }
                    case InternalThinManagerEventIds.eThinManagerReq_ParameterQueryStopWatch:
                    {
                        var stop = new ParameterQueryStopWatchRequest();
                        stop.ReadFrom(null, reader);
                        connection.WatchedParameterQueries.RemoveAll(q => QueryText(q) == QueryText(stop.Query));
                        Error.Success.SendTo(null, writer);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Called by StandInConfiguration.cs when a session adds or deletes a configuration object:
        /// a workgroup joins or leaves the workgroup table, and so the Workgroup parameter values,
        /// and the sessions whose watched queries it matches are told.
        /// </summary>
        partial void WorkgroupTableFollows(string type, StandInConfigurationObject item, bool added)
        {
            if (!string.Equals(type, "workgroup", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            var events = new List<KeyValuePair<Connection, ParameterQueryResultsChangeEvent>>();
            lock (_StatLock)
            {
                var before = LoggedIn().SelectMany(c => c.WatchedParameterQueries.Select(q => new { Connection = c, Query = q, Paths = MatchingPaths(q) })).ToList();
                ChangeWorkgroupTable(item.Id, item.FirstValue("Extension"), item.FirstValue("HasQueue") == "true", added);
                foreach (var watch in before)
                {
                    var after = MatchingPaths(watch.Query);
                    var change = new ParameterQueryResultsChangeEvent { Query = watch.Query };
                    change.PathsAdded = after.Where(p => !watch.Paths.Any(b => SamePath(b, p))).Select(ParameterPath).ToList();
                    change.PathsRemoved = watch.Paths.Where(b => !after.Any(p => SamePath(b, p))).Select(ParameterPath).ToList();
                    if (change.PathsAdded.Count + change.PathsRemoved.Count > 0)
                    {
                        events.Add(new KeyValuePair<Connection, ParameterQueryResultsChangeEvent>(watch.Connection, change));
                    }
                }
            }
            foreach (var entry in events)
            {
                Push(entry.Key, InternalThinSessionEventIds.eThinSessionEvt_ParameterQueryResultsChange, w => entry.Value.SendTo(null, w));
            }
        }

        /// <summary>The parameter values: statistics.txt's, and a Workgroup value for each workgroup of the workgroup table.</summary>
        private List<string[]> ParamValues()
        {
            lock (_PeopleLock)
            {
                return _ParamValues.Concat(_PeopleWorkgroups.Select(w => new[] { WorkgroupParameter, w.Name, w.Name, string.Empty })).ToList();
            }
        }

        private static bool InSet(Dictionary<string, string> set, string type, string value)
        {
            string inSet;
            return set.TryGetValue(type, out inSet) && string.Equals(inSet, value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The parameter sets that match a query, each as the known values of the query's types
        /// in its order: with one type, each value of it; with more, the parameter sets of the
        /// data file that hold them all. An empty value in the query matches any.
        /// </summary>
        private List<List<string[]>> MatchingPaths(IceLib.Statistics.Internal.Messages.AssociatedParameterQuery query)
        {
            var paths = new List<List<string[]>>();
            var types = query.ParameterValues;
            var values = ParamValues();
            if (types.Count == 1)
            {
                foreach (var value in values.Where(v => v[0] == types[0].Type && (string.IsNullOrEmpty(types[0].Value) || string.Equals(v[1], types[0].Value, StringComparison.OrdinalIgnoreCase))))
                {
                    paths.Add(new List<string[]> { value });
                }
                return paths;
            }
            foreach (var set in _ParamSets)
            {
                var path = types.Select(t =>
                {
                    string inSet;
                    if (!set.TryGetValue(t.Type, out inSet) || (!string.IsNullOrEmpty(t.Value) && !string.Equals(inSet, t.Value, StringComparison.OrdinalIgnoreCase)))
                    {
                        return null;
                    }
                    return values.FirstOrDefault(v => v[0] == t.Type && string.Equals(v[1], inSet, StringComparison.OrdinalIgnoreCase));
                }).ToList();
                if (path.All(v => v != null))
                {
                    paths.Add(path);
                }
            }
            return paths;
        }

        private static bool SamePath(List<string[]> a, List<string[]> b)
        {
            return a.Count == b.Count && a.Zip(b, (x, y) => x[0] == y[0] && x[1] == y[1]).All(same => same);
        }

        private static string QueryText(IceLib.Statistics.Internal.Messages.AssociatedParameterQuery query)
        {
            return string.Join("&", query.ParameterValues.Select(v => v.Type + "=" + v.Value));
        }

        private static ParameterValueQueryItem QueryItem(string[] value)
        {
            return new ParameterValueQueryItem { Type = value[0], Value = value[1], DisplayText = value[2], Description = value.Length > 3 ? value[3] : string.Empty };
        }

        private static AssociatedParameterValuePath ParameterPath(List<string[]> path)
        {
            return new AssociatedParameterValuePath { AssociatedParameterValues = path.Select(QueryItem).ToList() };
        }

        // ---- Memos ------------------------------------------------------------------------------

        /// <summary>
        /// 693 and 694 start and stop watching a memo list (my memos: those sent to the user or a
        /// workgroup of the user; general: those sent to no one in particular; an alert set's:
        /// those of the alert set); 695 commits a memo (a new one, or one of the same id again)
        /// from the session's user; 696 deletes one. Events 5 and 7 go to the sessions whose
        /// watched lists hold the memo.
        /// </summary>
        private void AnswerMemos(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            var events = new List<Action>();
            lock (_StatLock)
            {
                switch ((int)request.EventID)
                {
                    case InternalThinManagerEventIds.eThinManagerReq_MemoStartWatch:
                    {
                        var watch = new MemoStartWatchRequest();
                        watch.ReadFrom(null, reader);
                        connection.WatchedMemoLists.Add(MemoListKey(watch.WatchSettings));
                        var response = new MemoStartWatchResponse();
                        foreach (var memo in _Memos.Where(m => MemoIsInList(m.Key, watch.WatchSettings, connection.User.Id)))
                        {
                            response.ExistingMessages.Add(memo.Key);
                            response.SendToAlertSetSubscribers[memo.Key.MessageId] = memo.Value;
                        }
                        response.SendTo(null, writer);
                        return;
                    }
                    case InternalThinManagerEventIds.eThinManagerReq_MemoStopWatch:
                    {
                        var stop = new MemoStopWatchRequest();
                        stop.ReadFrom(null, reader);
                        connection.WatchedMemoLists.Remove(MemoListKey(stop.WatchSettings));
                        break;
                    }
                    case InternalThinManagerEventIds.eThinManagerReq_MemoCreate:
                    {
                        var commit = new MemoCreateRequest();
                        commit.ReadFrom(null, reader);
                        var data = commit.MessageData;
                        if (string.IsNullOrEmpty(data.MessageName))
                        {
                            Failure(InternalHRESULTs.E_I3ERR_REQUEST_REJECTED, "A memo needs a name.").SendTo(null, writer);
                            return;
                        }
                        data.SenderId = connection.User.Id;
                        data.SenderDisplayName = connection.User.DisplayName;
                        int index = _Memos.FindIndex(m => m.Key.MessageId == data.MessageId);
                        var entry = new KeyValuePair<MemoData, bool>(data, commit.SendToAlertSetSubscribers);
                        if (index >= 0)
                        {
                            _Memos[index] = entry;
                        }
                        else
                        {
                            _Memos.Add(entry);
                        }
                        foreach (var target in MemoWatchers(data))
                        {
                            var memoEvent = new GeneralMessageEvent { WatchSettings = target.Value, MessageData = data, BulkMessages = new List<GeneralMessageEntry>() };
                            memoEvent.SendToAlertSetSubscribers[data.MessageId] = commit.SendToAlertSetSubscribers;
                            var to = target.Key;
                            events.Add(() => Push(to, InternalThinSessionEventIds.eThinSessionEvt_GeneralMessage, w => memoEvent.SendTo(null, w)));
                        }
                        break;
                    }
                    case InternalThinManagerEventIds.eThinManagerReq_MemoDelete:
                    {
                        var delete = new MemoDeleteRequest();
                        delete.ReadFrom(null, reader);
                        int index = _Memos.FindIndex(m => m.Key.MessageId == delete.MessageId);
                        if (index < 0)
                        {
                            Failure(InternalHRESULTs.E_I3ERR_REQUEST_REJECTED, "There is no memo " + delete.MessageId + ".").SendTo(null, writer);
                            return;
                        }
                        var data = _Memos[index].Key;
                        _Memos.RemoveAt(index);
                        foreach (var target in MemoWatchers(data))
                        {
                            var deleteEvent = new GeneralMessageDeleteEvent { WatchSettings = target.Value, MessageId = data.MessageId };
                            var to = target.Key;
                            events.Add(() => Push(to, InternalThinSessionEventIds.eThinSessionEvt_GeneralMessageDelete, w => deleteEvent.SendTo(null, w)));
                        }
                        break;
                    }
                }
            }
            Error.Success.SendTo(null, writer);
            foreach (var send in events)
            {
                AfterReply(connection, send);
            }
        }

        private static string MemoListKey(MemoWatchSettings settings)
        {
            return settings.WatchType == MemoMessageWatchTypeEnum.Alerts ? "alerts|" + settings.AlertSetId : settings.WatchType.ToString();
        }

        private bool MemoIsInList(MemoData memo, MemoWatchSettings list, string userId)
        {
            switch (list.WatchType)
            {
                case MemoMessageWatchTypeEnum.Alerts:
                    return !string.IsNullOrEmpty(memo.AlertSetId) && memo.AlertSetId == list.AlertSetId;
                case MemoMessageWatchTypeEnum.General:
                    return string.IsNullOrEmpty(memo.AlertSetId) && memo.MemoRecipients.Count == 0;
                default:
                    return string.IsNullOrEmpty(memo.AlertSetId) && memo.MemoRecipients.Any(r =>
                        (r.RecipientType == MemoRecipientTypeEnum.User && string.Equals(r.RecipientId, userId, StringComparison.OrdinalIgnoreCase))
                        || (r.RecipientType == MemoRecipientTypeEnum.Workgroup && WorkgroupsOfMember(userId).Contains(r.RecipientId, StringComparer.OrdinalIgnoreCase)));
            }
        }

        /// <summary>The sessions that watch a list holding the memo, each with that list.</summary>
        private List<KeyValuePair<Connection, MemoWatchSettings>> MemoWatchers(MemoData memo)
        {
            var lists = new[]
            {
                new MemoWatchSettings { WatchType = MemoMessageWatchTypeEnum.MyMemos, AlertSetId = string.Empty },
                new MemoWatchSettings { WatchType = MemoMessageWatchTypeEnum.General, AlertSetId = string.Empty },
                new MemoWatchSettings { WatchType = MemoMessageWatchTypeEnum.Alerts, AlertSetId = memo.AlertSetId ?? string.Empty }
            };
            return LoggedIn().SelectMany(c => lists.Where(l => c.WatchedMemoLists.Contains(MemoListKey(l)) && MemoIsInList(memo, l, c.User.Id))
                .Select(l => new KeyValuePair<Connection, MemoWatchSettings>(c, l))).ToList();
        }

        // ---- Alert sets -------------------------------------------------------------------------

        /// <summary>
        /// The alert catalog: 760 and 768 watch the alert sets of categories (owned, shared,
        /// subscribed, the owner's default, all for an administrator), 761 stops that; 765 and 766
        /// watch named alert sets, 767 stops that; 808 and 826 start and stop the administrator's
        /// watch of every set. 762 saves an alert set (a new one, or the owner's changes, a new
        /// owner included), 763 removes one, 825 changes its subscribers and 764 subscribes the
        /// user or not. Events 711, 712 and 713 tell each watching session of the sets it sees
        /// that were added, changed or removed.
        /// </summary>
        private void AnswerAlertCatalog(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            string userId = connection.User.Id;
            lock (_StatLock)
            {
                switch ((int)request.EventID)
                {
                    case InternalThinManagerEventIds.eThinManagerReq_AlertCatalogStartWatch:
                    {
                        var watch = new AlertCatalogStartWatchRequest();
                        watch.ReadFrom(null, reader);
                        connection.AlertCategoryWatches = watch.CategoryWatches;
                        new AlertCatalogStartWatchResponse { AlertSetXml = AlertSetsXml(connection, s => InWatchedCategory(connection, s)) }.SendTo(null, writer);
                        return;
                    }
                    case InternalThinManagerEventIds.eThinManagerReq_AlertCatalogChangeWatch:
                    {
                        var watch = new AlertCatalogChangeWatchRequest();
                        watch.ReadFrom(null, reader);
                        connection.AlertCategoryWatches = watch.CategoryWatches;
                        new AlertCatalogChangeWatchResponse { AlertSetXml = AlertSetsXml(connection, s => InWatchedCategory(connection, s)) }.SendTo(null, writer);
                        return;
                    }
                    case InternalThinManagerEventIds.eThinManagerReq_AlertCatalogStopWatch:
                        connection.AlertCategoryWatches = new List<AlertCategoryWatch>();
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_AlertSetStartWatch:
                    case InternalThinManagerEventIds.eThinManagerReq_AlertSetChangeWatch:
                    {
                        var watch = request.EventID == InternalThinManagerEventIds.eThinManagerReq_AlertSetStartWatch ? new AlertSetStartWatchRequest().ReadFrom(null, reader) : new AlertSetChangeWatchRequest().ReadFrom(null, reader);
                        var watches = request.EventID == InternalThinManagerEventIds.eThinManagerReq_AlertSetStartWatch ? ((AlertSetStartWatchRequest)watch).AlertSetWatches : ((AlertSetChangeWatchRequest)watch).AlertSetWatches;
                        connection.AlertSetWatches = new HashSet<string>(watches.Select(w => w.AlertSetId));
                        var xml = AlertSetsXml(connection, s => connection.AlertSetWatches.Contains(s.Id));
                        if (request.EventID == InternalThinManagerEventIds.eThinManagerReq_AlertSetStartWatch)
                        {
                            new AlertSetStartWatchResponse { AlertSetXml = xml }.SendTo(null, writer);
                        }
                        else
                        {
                            new AlertSetChangeWatchResponse { AlertSetXml = xml }.SendTo(null, writer);
                        }
                        return;
                    }
                    case InternalThinManagerEventIds.eThinManagerReq_AlertSetStopWatch:
                        connection.AlertSetWatches = new HashSet<string>();
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_AdminAlertCatalogStartWatch:
                        connection.AlertAdministratorWatch = true;
                        new AlertCatalogStartWatchResponse { AlertSetXml = AlertSetsXml(connection, s => true) }.SendTo(null, writer);
                        return;
                    case InternalThinManagerEventIds.eThinManagerReq_AdminAlertCatalogStopWatch:
                        connection.AlertAdministratorWatch = false;
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_AlertCatalogSaveAlertSet:
                    {
                        var save = new AlertCatalogSaveAlertSetRequest();
                        save.ReadFrom(null, reader);
                        var saved = (AlertSetTransform)new AlertSetTransformSerializer().Deserialize(new StringReader(save.AlertSetXml));
                        var old = _AlertSets.FirstOrDefault(a => a.Id == saved.Id);
                        if (old != null && !string.Equals(old.Owner, userId, StringComparison.OrdinalIgnoreCase))
                        {
                            Failure(InternalHRESULTs.E_I3ERR_NO_RIGHTS, "Only the owner changes an alert set.").SendTo(null, writer);
                            return;
                        }
                        saved.Owner = string.IsNullOrEmpty(saved.Owner) ? userId : saved.Owner;
                        saved.OwnerDisplayName = DisplayNameOf(saved.Owner);
                        saved.Created = old != null ? old.Created : DateTime.Now;
                        saved.Modified = DateTime.Now;
                        saved.ModifiedBy = userId;
                        saved.Definitions = saved.Definitions ?? new AlertDefinitionTransform[0];
                        saved.Subscribers = saved.Subscribers ?? new AlertSetSubscriberTransform[0];
                        ChangeAlertSet(connection, old, saved);
                        break;
                    }
                    case InternalThinManagerEventIds.eThinManagerReq_AlertCatalogDeleteAlertSet:
                    {
                        var delete = new AlertCatalogDeleteAlertSetRequest();
                        delete.ReadFrom(null, reader);
                        var old = _AlertSets.FirstOrDefault(a => a.Id == delete.AlertSetId);
                        if (old == null || !string.Equals(old.Owner, userId, StringComparison.OrdinalIgnoreCase))
                        {
                            Failure(InternalHRESULTs.E_I3ERR_NO_RIGHTS, "The user owns no alert set " + delete.AlertSetId + ".").SendTo(null, writer);
                            return;
                        }
                        ChangeAlertSet(connection, old, null);
                        break;
                    }
                    case InternalThinManagerEventIds.eThinManagerReq_AlertCatalogUpdateSubscriptions:
                    case InternalThinManagerEventIds.eThinManagerReq_AlertCatalogSubscribe:
                    {
                        string alertSetId;
                        List<IceLib.Statistics.Internal.Messages.AlertSetSubscriber> changes;
                        if (request.EventID == InternalThinManagerEventIds.eThinManagerReq_AlertCatalogUpdateSubscriptions)
                        {
                            var update = new AlertCatalogUpdateSubscriptionsRequest();
                            update.ReadFrom(null, reader);
                            alertSetId = update.AlertSetId;
                            changes = update.Subscribers;
                        }
                        else
                        {
                            var subscribe = new AlertCatalogSubscribeRequest();
                            subscribe.ReadFrom(null, reader);
                            alertSetId = subscribe.AlertSetId;
                            changes = new List<IceLib.Statistics.Internal.Messages.AlertSetSubscriber>
                            {
                                new IceLib.Statistics.Internal.Messages.AlertSetSubscriber { SubscriberId = userId, Type = IceLib.Statistics.Internal.Messages.AlertSetSubscriberType.User, Action = IceLib.Statistics.Internal.Messages.AlertSetSubscriberAction.Add, IsSubscribed = subscribe.SubscribeFlag, IsSubscriptionForced = false }
                            };
                        }
                        var old = _AlertSets.FirstOrDefault(a => a.Id == alertSetId);
                        if (old == null || (request.EventID == InternalThinManagerEventIds.eThinManagerReq_AlertCatalogUpdateSubscriptions && !string.Equals(old.Owner, userId, StringComparison.OrdinalIgnoreCase)))
                        {
                            Failure(InternalHRESULTs.E_I3ERR_NO_RIGHTS, "The user can't change the subscribers of alert set " + alertSetId + ".").SendTo(null, writer);
                            return;
                        }
                        var changed = CopyAlertSet(old);
                        var subscribers = changed.Subscribers.ToList();
                        foreach (var change in changes)
                        {
                            // The wire's enums number their members otherwise than the XML's: match them by name.
                            var type = (IceLib.Statistics.Alerts.AlertSetSubscriberType)Enum.Parse(typeof(IceLib.Statistics.Alerts.AlertSetSubscriberType), change.Type.ToString());
                            subscribers.RemoveAll(x => string.Equals(x.Id, change.SubscriberId, StringComparison.OrdinalIgnoreCase) && x.Type == type);
                            if (change.Action != IceLib.Statistics.Internal.Messages.AlertSetSubscriberAction.Remove)
                            {
                                subscribers.Add(new AlertSetSubscriberTransform
                                {
                                    Id = change.SubscriberId, Type = type,
                                    Action = IceLib.Statistics.Alerts.AlertSetSubscriberAction.Add, IsSubscribed = change.IsSubscribed, IsSubscriptionForced = change.IsSubscriptionForced
                                });
                            }
                        }
                        changed.Subscribers = subscribers.ToArray();
                        ChangeAlertSet(connection, old, changed);
                        break;
                    }
                }
            }
            Error.Success.SendTo(null, writer);
        }

        /// <summary>Replaces (or adds, or with null removes) an alert set and queues the events for the sessions that see it.</summary>
        private void ChangeAlertSet(Connection requester, AlertSetTransform old, AlertSetTransform changed)
        {
            var before = LoggedIn().Where(c => old != null && SeesAlertSet(c, old)).ToList();
            if (old != null)
            {
                _AlertSets.Remove(old);
            }
            if (changed != null)
            {
                _AlertSets.Add(changed);
            }
            foreach (var watcher in LoggedIn())
            {
                bool seen = before.Contains(watcher);
                bool sees = changed != null && SeesAlertSet(watcher, changed);
                if (sees)
                {
                    var xml = new List<string> { AlertSetXml(changed, watcher.User.Id) };
                    var to = watcher;
                    AfterReply(requester, seen
                        ? (Action)(() => Push(to, InternalThinSessionEventIds.eThinSessionEvt_AlertSetsUpdated, w => new AlertSetsUpdatedEvent { AlertSetXml = xml }.SendTo(null, w)))
                        : () => Push(to, InternalThinSessionEventIds.eThinSessionEvt_AlertSetsAdded, w => new AlertSetsAddedEvent { AlertSetXml = xml }.SendTo(null, w)));
                }
                else if (seen)
                {
                    var ids = new List<string> { old.Id };
                    var to = watcher;
                    AfterReply(requester, () => Push(to, InternalThinSessionEventIds.eThinSessionEvt_AlertSetsRemoved, w => new AlertSetsRemovedEvent { AlertSetId = ids }.SendTo(null, w)));
                }
            }
            if (changed != null)
            {
                foreach (var definition in changed.Definitions)
                {
                    AfterReply(requester, () => EvaluateAlerts(NormalStatKey(definition.StatisticKey)));
                }
            }
        }

        private static AlertSetTransform CopyAlertSet(AlertSetTransform alertSet)
        {
            var serializer = new AlertSetTransformSerializer();
            var text = new StringWriter();
            serializer.Serialize(text, alertSet);
            var copy = (AlertSetTransform)serializer.Deserialize(new StringReader(text.ToString()));
            copy.Created = alertSet.Created;
            copy.Modified = alertSet.Modified;
            return copy;
        }

        private bool IsSubscribed(AlertSetTransform alertSet, string userId)
        {
            return alertSet.Subscribers.Any(s => s.IsSubscribed &&
                ((s.Type == IceLib.Statistics.Alerts.AlertSetSubscriberType.User && string.Equals(s.Id, userId, StringComparison.OrdinalIgnoreCase))
                 || (s.Type == IceLib.Statistics.Alerts.AlertSetSubscriberType.Workgroup && WorkgroupsOfMember(userId).Contains(s.Id, StringComparer.OrdinalIgnoreCase))));
        }

        /// <summary>Whether an alert set falls in a category that the session watches, as seen by its user.</summary>
        private bool InWatchedCategory(Connection connection, AlertSetTransform alertSet)
        {
            string userId = connection.User.Id;
            bool owner = string.Equals(alertSet.Owner, userId, StringComparison.OrdinalIgnoreCase);
            bool subscribed = IsSubscribed(alertSet, userId);
            bool listed = alertSet.Subscribers.Any(s => string.Equals(s.Id, userId, StringComparison.OrdinalIgnoreCase));
            return connection.AlertCategoryWatches.Any(w =>
                (w.WatchedCategories & AlertSetCategories.AdminAccess) != 0
                || ((w.WatchedCategories & AlertSetCategories.Owned) != 0 && owner && alertSet.AccessMode == IceLib.Statistics.Alerts.AlertSetAccessMode.Owned)
                || ((w.WatchedCategories & AlertSetCategories.OwnerDefault) != 0 && owner && alertSet.AccessMode == IceLib.Statistics.Alerts.AlertSetAccessMode.OwnerDefault)
                || ((w.WatchedCategories & AlertSetCategories.Shared) != 0 && alertSet.AccessMode == IceLib.Statistics.Alerts.AlertSetAccessMode.Shared && (owner || listed || subscribed))
                || ((w.WatchedCategories & AlertSetCategories.Subscribed) != 0 && subscribed));
        }

        private bool SeesAlertSet(Connection connection, AlertSetTransform alertSet)
        {
            return connection.AlertAdministratorWatch || connection.AlertSetWatches.Contains(alertSet.Id) || InWatchedCategory(connection, alertSet);
        }

        private List<string> AlertSetsXml(Connection connection, Func<AlertSetTransform, bool> which)
        {
            return _AlertSets.Where(which).Select(s => AlertSetXml(s, connection.User.Id)).ToList();
        }

        /// <summary>An alert set's XML as a user sees it (whether the user and others subscribe).</summary>
        private string AlertSetXml(AlertSetTransform alertSet, string userId)
        {
            alertSet.SubscribedByUser = IsSubscribed(alertSet, userId);
            alertSet.SubscribedByOther = alertSet.Subscribers.Any(s => s.IsSubscribed && !string.Equals(s.Id, userId, StringComparison.OrdinalIgnoreCase));
            var text = new StringWriter();
            new AlertSetTransformSerializer().Serialize(text, alertSet);
            return text.ToString();
        }

        // ---- Alerts -----------------------------------------------------------------------------

        /// <summary>
        /// The alert sets (and action targets) whose alerts the session listens to, and those it
        /// no longer does; the alerts that stand tripped go out after the reply as event 582.
        /// </summary>
        private void AnswerAlertWatch(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            var added = new List<string>();
            lock (_StatLock)
            {
                for (int count = reader.ReadInt32(); count > 0; --count)
                {
                    string key = reader.ReadString() + "|" + reader.ReadString();
                    connection.AlertListens.Add(key);
                    added.Add(key);
                }
                for (int count = reader.ReadInt32(); count > 0; --count)
                {
                    connection.AlertListens.Remove(reader.ReadString() + "|" + reader.ReadString());
                }
            }
            Error.Success.SendTo(null, writer);
            AfterReply(connection, () =>
            {
                List<string[]> tripped;
                lock (_StatLock)
                {
                    tripped = AlertRules().Where(r => _TrippedAlerts.Contains(r.Item4) && r.Item3.Actions.Any(a => added.Contains(r.Item1.Id + "|" + a.TargetId)))
                        .Select(r => AlertUpdate(r.Item2, r.Item3, true)).ToList();
                }
                if (tripped.Count > 0)
                {
                    Push(connection, InternalThinSessionEventIds.eThinSessionEvt_StatisticAlertWatchUpdate, w => WriteAlertUpdates(w, tripped));
                }
            });
        }

        /// <summary>Every rule of every alert set: the set, the definition, the rule and the rule's state key.</summary>
        private IEnumerable<Tuple<AlertSetTransform, AlertDefinitionTransform, AlertRuleTransform, string>> AlertRules()
        {
            return _AlertSets.SelectMany(s => s.Definitions.SelectMany(d => (d.Rules ?? new AlertRuleTransform[0])
                .Select(r => Tuple.Create(s, d, r, s.Id + "|" + d.Id + "|" + r.Id))));
        }

        /// <summary>
        /// Checks the rules on a statistic key against its value: a rule whose condition now holds
        /// trips, one whose condition no longer holds clears, and the sessions that listen to the
        /// rule's alert set and action target get event 582.
        /// </summary>
        private void EvaluateAlerts(string normalKey)
        {
            var updates = new Dictionary<Connection, List<string[]>>();
            lock (_StatLock)
            {
                string text = StatValue(normalKey);
                foreach (var rule in AlertRules().Where(r => string.Equals(NormalStatKey(r.Item2.StatisticKey), normalKey, StringComparison.OrdinalIgnoreCase)).ToList())
                {
                    bool holds = ConditionHolds(rule.Item3.Condition, text);
                    if (holds == _TrippedAlerts.Contains(rule.Item4))
                    {
                        continue;
                    }
                    if (holds)
                    {
                        _TrippedAlerts.Add(rule.Item4);
                    }
                    else
                    {
                        _TrippedAlerts.Remove(rule.Item4);
                    }
                    foreach (var listener in LoggedIn().Where(c => rule.Item3.Actions.Any(a => c.AlertListens.Contains(rule.Item1.Id + "|" + a.TargetId))))
                    {
                        if (!updates.ContainsKey(listener))
                        {
                            updates[listener] = new List<string[]>();
                        }
                        updates[listener].Add(AlertUpdate(rule.Item2, rule.Item3, holds));
                    }
                }
            }
            foreach (var update in updates)
            {
                Push(update.Key, InternalThinSessionEventIds.eThinSessionEvt_StatisticAlertWatchUpdate, w => WriteAlertUpdates(w, update.Value));
            }
        }

        /// <summary>An alert's update: definition, rule, statistic, time, whether cleared, and the key it reads the value of.</summary>
        private string[] AlertUpdate(AlertDefinitionTransform definition, AlertRuleTransform rule, bool tripped)
        {
            return new[] { definition.Id, rule.Id, StatisticIdOfKey(definition.StatisticKey), UtcNowText(), tripped ? "0" : "1", NormalStatKey(definition.StatisticKey) };
        }

        private void WriteAlertUpdates(NotifierWriter writer, List<string[]> updates)
        {
            var ion = new IonWriter(writer.BaseStream);
            ion.WriteMarkerStart();
            ion.Write((uint)updates.Count);
            foreach (var update in updates)
            {
                ion.WriteMarkerStart();
                ion.Write(update[0]);
                ion.Write(update[1]);
                ion.Write(update[2]);
                ion.Write(update[3]);
                ion.Write(update[4] == "1");
                string text;
                lock (_StatLock)
                {
                    text = StatValue(update[5]);
                }
                WriteStatValue(ion, update[5], text);
                ion.WriteMarkerEnd();
            }
            ion.WriteMarkerEnd();
        }

        /// <summary>
        /// Whether a rule's condition holds for a value (its text as the data file and the
        /// stand-in keep it; durations in seconds): numbers compare with the minimum and maximum,
        /// strings with the minimum, and availability with whether there is a value.
        /// </summary>
        private static bool ConditionHolds(AlertConditionTransform condition, string text)
        {
            bool available = !string.IsNullOrEmpty(text);
            switch (condition.AlertConditionComparisonMode)
            {
                case AlertConditionComparisonType.IsAvailable:
                    return available;
                case AlertConditionComparisonType.IsNotAvailable:
                    return !available;
            }
            if (!available)
            {
                return false;
            }
            if (condition.ConditionType == IceLib.Statistics.Alerts.AlertConditionType.String || condition.ConditionType == IceLib.Statistics.Alerts.AlertConditionType.Bool)
            {
                string wanted = condition.ConditionType == IceLib.Statistics.Alerts.AlertConditionType.Bool ? (condition.Minimum == "1").ToString() : condition.Minimum;
                switch (condition.AlertConditionComparisonMode)
                {
                    case AlertConditionComparisonType.EqualTo:
                        return string.Equals(text, wanted, StringComparison.OrdinalIgnoreCase);
                    case AlertConditionComparisonType.NotEqualTo:
                        return !string.Equals(text, wanted, StringComparison.OrdinalIgnoreCase);
                    case AlertConditionComparisonType.Contains:
                        return text.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0;
                    case AlertConditionComparisonType.DoesNotContain:
                        return text.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) < 0;
                    case AlertConditionComparisonType.MatchesPrefix:
                        return text.StartsWith(wanted, StringComparison.OrdinalIgnoreCase);
                    default:
                        return false;
                }
            }
            double value = double.Parse(text, CultureInfo.InvariantCulture);
            double minimum = double.Parse(condition.Minimum, CultureInfo.InvariantCulture);
            double maximum = double.Parse(condition.Maximum, CultureInfo.InvariantCulture);
            switch (condition.AlertConditionComparisonMode)
            {
                case AlertConditionComparisonType.IsLessThan:
                    return value < maximum;
                case AlertConditionComparisonType.IsGreaterThan:
                    return value > minimum;
                case AlertConditionComparisonType.Range:
                    return value >= minimum && value <= maximum;
                case AlertConditionComparisonType.EqualTo:
                    return value == minimum;
                case AlertConditionComparisonType.NotEqualTo:
                    return value != minimum;
                default:
                    return false;
            }
        }

        private partial class Connection
        {
            /// <summary>The statistic keys this session watches: normal URI to the URI it sent.</summary>
            public Dictionary<string, string> WatchedStatistics = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            /// <summary>The alert categories, alert sets and administrator watch of this session's alert catalog.</summary>
            public List<AlertCategoryWatch> AlertCategoryWatches = new List<AlertCategoryWatch>();
            public HashSet<string> AlertSetWatches = new HashSet<string>();
            public bool AlertAdministratorWatch;

            /// <summary>The alerts this session listens to: alert set id and action target, joined by '|'.</summary>
            public HashSet<string> AlertListens = new HashSet<string>();

            /// <summary>The memo lists this session watches (see MemoListKey).</summary>
            public HashSet<string> WatchedMemoLists = new HashSet<string>();

            /// <summary>The parameter queries this session watches, as it sent them.</summary>
            public List<IceLib.Statistics.Internal.Messages.AssociatedParameterQuery> WatchedParameterQueries = new List<IceLib.Statistics.Internal.Messages.AssociatedParameterQuery>();
        }
    }
}
