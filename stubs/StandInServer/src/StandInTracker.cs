// Part of the stand-in for the Interaction Center server: the tracker database behind the data
// source that data.txt names ("Stand-In Tracker"). It runs the stored procedures (request 350,
// through StandInData.cs's codec) that TrackerUser, TrackerAdmin and TrackerSearch call:
// individuals, organizations and locations with their addresses, interaction addresses
// ("connections") and attributes, the inherited defaults, the admin type tables and titles,
// interactions with their segments and annotations, account codes, IC users and their security,
// and the searches. Its tables come from tracker.txt beside server.txt, and the procedures change
// them. Parameters and row sets are positional, in the order the library's callers use. It also
// answers TrackerInteraction's request 431, which sets the multipart account code of an interaction
// of part 002's store (Eic_MultipartAccountCode) and puts it first in the user's most recent ones,
// and gives the tracker directories of StandInDirectories.cs their individuals with their TrackerData.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.StandIn
{
    using Error = PELMEDEX.IceLib.Internal.Messages.Error;

    public partial class StandInServer
    {
        /// <summary>
        /// A tracker table: rows of field values (null for NULL) in the order the table's insert
        /// procedure sends them, the id first and, in the record tables, the version last.
        /// </summary>
        private class TrackerTable
        {
            public readonly int Fields;
            public readonly bool NumericIds;
            public readonly int Stamp;
            public readonly bool StampUpdates;
            public readonly List<string[]> Rows = new List<string[]>();

            /// <summary>
            /// A table; stamp is the field that takes the time of an insert left without one (-1
            /// for none), and of each update too where stampUpdates is set (a modified time).
            /// </summary>
            public TrackerTable(int fields, bool numericIds, int stamp = -1, bool stampUpdates = false)
            {
                Fields = fields;
                NumericIds = numericIds;
                Stamp = stamp;
                StampUpdates = stampUpdates;
            }

            public string[] Find(string id)
            {
                return id == null ? null : Rows.FirstOrDefault(r => string.Equals(r[0], id, StringComparison.OrdinalIgnoreCase));
            }

            public string NewId()
            {
                return (Rows.Select(r => TrackerNumber(r[0])).DefaultIfEmpty(0).Max() + 1).ToString(CultureInfo.InvariantCulture);
            }
        }

        // Success codes of the out parameters (TrackerAdmin.CheckSuccessCodeAndThrowIfError).
        private const string TrackerSuccess = "0";
        private const string TrackerRecordNotFound = "1";
        private const string TrackerRecordChanged = "2";

        private readonly Dictionary<string, TrackerTable> _TrackerTables = new Dictionary<string, TrackerTable>
        {
            // name, field count, numeric ids
            { "individual", new TrackerTable(26, false, 14, true) },
            { "organization", new TrackerTable(13, false, 11, true) },
            { "location", new TrackerTable(13, false, 11, true) },
            { "indivaddress", new TrackerTable(11, true, 9) },
            { "locaddress", new TrackerTable(12, true, 10) },
            { "orgaddress", new TrackerTable(13, true, 11) },
            { "indivconnection", new TrackerTable(8, true, 6) },
            { "locconnection", new TrackerTable(9, true, 7) },
            { "orgconnection", new TrackerTable(10, true, 8) },
            { "addresstype", new TrackerTable(5, true) },
            { "attributetype", new TrackerTable(7, true) },
            { "connectiontype", new TrackerTable(4, true) },
            { "connectionsubtype", new TrackerTable(5, true) },
            { "individualtype", new TrackerTable(4, true) },
            { "organizationtype", new TrackerTable(4, true) },
            { "title", new TrackerTable(4, true) },
            { "annotation", new TrackerTable(6, true) },
            // kind (indiv, loc, org, intx), entity id, attribute type id, value, version
            { "attribute", new TrackerTable(5, false) },
            // the segment fields that GetInteractionDetails returns, in its order
            { "interaction", new TrackerTable(22, false) },
            // interaction id, then the participant view's twenty columns
            { "participant", new TrackerTable(21, false) },
            // IC user id, security checksum, viewable users
            { "icuser", new TrackerTable(3, false) },
            // id (work item), account code, user codes 1-3, descriptions 1-3, disposition code and
            // description, work item code id and description, internal and external individual ids
            { "accountcode", new TrackerTable(14, true) },
            // IC user id, account code id: each user's most recently used account codes, newest first
            { "mru", new TrackerTable(2, false) },
        };

        // Fields of a participant row.
        private const int SegmentIndividual = 7;
        private const int SegmentCallIdKey = 11;

        /// <summary>The live interactions resolved to an individual: interaction id to individual, organization, location.</summary>
        private readonly Dictionary<string, string[]> _TrackerResolutions = new Dictionary<string, string[]>();

        /// <summary>Who wrote each annotation (annotation id to IC user id), for its view and privacy.</summary>
        private readonly Dictionary<string, string> _AnnotationAuthors = new Dictionary<string, string>();

        private List<string[]> _TrackerSegments
        {
            get { return _TrackerTables["participant"].Rows; }
        }

        private readonly object _TrackerLock = new object();

        private const int SetMultipartAccountCodeRequest = 431;

        partial void StartTracker(string folder)
        {
            LoadTracker(Path.Combine(folder, "tracker.txt"));
            // 431 is also the callback's completion (StandInInteractionMedia.cs), which sends a flag
            // where this one sends the account code's id.
            AnswersWhen(SetMultipartAccountCodeRequest, reader =>
            {
                reader.ReadUInt32();
                reader.ReadString();
                return reader.BaseStream.Position == reader.BaseStream.Length;
            }, AnswerTracker);

            // Admin types: one table each, the same five procedures over it.
            TrackerRecords("addresstype", "AddAddressType", "UpdateAddressType", "DeleteAddressType", "GetAddressTypeById", "GetAddressTypes");
            TrackerRecords("connectiontype", "AddConnectionType", "UpdateConnectionType", "DeleteConnectionType", "GetConnectionTypeById", "GetConnectionTypes");
            TrackerRecords("connectionsubtype", "AddConnectionSubType", "UpdateConnectionSubType", "DeleteConnectionSubType", "GetConnectionSubTypeById", "GetConnectionSubTypes");
            TrackerRecords("individualtype", "AddIndividualType", "UpdateIndividualType", "DeleteIndividualType", "GetIndividualTypeById", "GetIndividualTypes");
            TrackerRecords("organizationtype", "InsertOrganizationType", "UpdateOrganizationType", "DeleteOrganizationType", "GetOrganizationTypeById", "GetOrganizationTypes");
            TrackerRecords("title", "AddTitle", "UpdateTitle", "DeleteTitle", "GetTitleById", "GetTitles");
            TrackerRecords("attributetype", "AddAttributeType", "UpdateAttributeType", "DeleteAttributeType", "GetAttributeTypeById", null);
            Procedure("GetAttributeTypes", GetTrackerAttributeTypes);

            // Individuals, organizations and locations, and their addresses and connections.
            TrackerRecords("individual", "AddIndividual", "UpdateIndividual", null, null, null);
            TrackerRecords("organization", "InsertOrganization", "UpdateOrganization", null, "GetOrganizationByID", null);
            TrackerRecords("location", "InsertLocation", "UpdateLocation", null, null, null);
            Procedure("DeleteIndividual", call => DeleteTrackerEntity(call, "individual"));
            Procedure("DeleteOrganization", call => DeleteTrackerEntity(call, "organization"));
            Procedure("DeleteLocation", call => DeleteTrackerEntity(call, "location"));
            TrackerRecords("indivaddress", "InsertIndivAddress", "UpdateIndivAddress", "DeleteIndivAddress", null, null);
            TrackerRecords("locaddress", "InsertLocAddress", "UpdateLocAddress", "DeleteLocAddress", null, null);
            TrackerRecords("orgaddress", "InsertOrganizationAddress", "UpdateOrganizationAddress", "DeleteOrganizationAddress", null, null);
            TrackerRecords("indivconnection", "InsertIndivConnection", "UpdateIndivConnection", "DeleteIndivConnection", null, null);
            TrackerRecords("locconnection", "InsertLocConnection", "UpdateLocConnection", "DeleteLocConnection", null, null);
            TrackerRecords("orgconnection", "InsertOrgConnection", "UpdateOrgConnection", "DeleteOrgConnection", null, null);
            Procedure("GetIndivDetails", call => GetTrackerDetails(call, "individual", "indiv"));
            Procedure("GetLocDetails", call => GetTrackerDetails(call, "location", "loc"));
            Procedure("GetOrgDetails", call => GetTrackerDetails(call, "organization", "org"));

            // Inherited defaults: the location's or organization's address or connection marked as
            // the default for a new individual (or, of an organization, for a new location).
            Procedure("GetInheritedIndivAddress", call => GetTrackerInherited(call, 2,
                new[] { "locaddress", "9", "0,1,-,3,4,5,6,7,8,10,11" }, new[] { "orgaddress", "10", "0,1,-,3,4,5,6,7,8,11,12" }));
            Procedure("GetInheritedIndivConnection", call => GetTrackerInherited(call, 2,
                new[] { "locconnection", "6", "0,-,2,3,4,5,7,8" }, new[] { "orgconnection", "7", "0,-,2,3,4,5,8,9" }));
            Procedure("GetInheritedLocAddress", call => GetTrackerInherited(call, 1, null, new[] { "orgaddress", "9", "0,1,-,3,4,5,6,7,8,10,11,12" }));
            Procedure("GetInheritedLocConnection", call => GetTrackerInherited(call, 1, null, new[] { "orgconnection", "6", "0,-,2,3,4,5,7,8,9" }));

            // Attributes of individuals, locations, organizations and interactions.
            foreach (var kind in new[] { new[] { "indiv", "Indiv" }, new[] { "loc", "Loc" }, new[] { "org", "Org" }, new[] { "intx", "Interaction" } })
            {
                string attributeKind = kind[0];
                Procedure("InsertUpdate" + kind[1] + "Attribute", call => InsertUpdateTrackerAttribute(call, attributeKind));
                Procedure("Delete" + kind[1] + "Attribute", call => DeleteTrackerAttribute(call, attributeKind));
            }

            // Individuals: duplicates, unknown or system individuals, images and URLs, names.
            Procedure("GetPossibleDupIndiv", GetPossibleDuplicateTrackerIndividual);
            Procedure("IsUnknownOrSystemIndiv", IsUnknownOrSystemTrackerIndividual);
            Procedure("SetIndivImages", call => SetOwnTrackerIndividualField(call, 10));
            Procedure("SetIndivUrls", call => SetOwnTrackerIndividualField(call, 11));
            Procedure("QueryOrgNamesByName", call => QueryTrackerNames(call, "organization", 1, -1, call.Parameters[2].Value, null));
            Procedure("QueryLocNamesByName", call => QueryTrackerNames(call, "location", 2, 1, call.Parameters[3].Value, call.Parameters[2].Value));
            Procedure("QueryLocNamesByOrgID", call => QueryTrackerNames(call, "location", 2, 1, null, call.Parameters[0].Value));

            // Interactions, their annotations and who may view them.
            Procedure("GetInteractionDetails", GetTrackerInteractionDetails);
            Procedure("GetCurSegOrgIndiv", GetTrackerCurrentSegment);
            Procedure("CanViewInteraction", CanViewTrackerInteraction);
            Procedure("QueryUsersCanViewIntxOn", QueryTrackerUsersCanViewInteractionsOn);
            Procedure("UpdateAppIncidentID", UpdateTrackerApplicationIncidentId);
            TrackerRecords("annotation", null, "UpdateAnnotation", "DeleteAnnotation", null, null);
            Procedure("InsertAnnotation", call =>
            {
                ProcedureResult result = InsertTrackerRecord(call, _TrackerTables["annotation"]);
                lock (_TrackerLock)
                {
                    if (result.ReturnCode == 0)
                    {
                        _AnnotationAuthors[call.Parameters[6].Value] = call.User;
                    }
                }
                return result;
            });

            // IC users and their security.
            Procedure("GetICUserInfo", GetTrackerICUserInformation);
            Procedure("ICUserModified", call => ImportTrackerUsers(new[] { call.Parameters[0].Value }, true));
            Procedure("ImportICUsers", call => ImportTrackerUsers(_Users.Keys.ToList(), TrackerStored(call.Parameters[0]) == "1"));
            Procedure("UpdateUserSecurity", UpdateTrackerUserSecurity);

            // Account codes.
            Procedure("GetAccountCodeInfo", call => TrackerAccountCodes(call, r => IsTrackerIndividualOf(r, call.Parameters[0].Value)));
            Procedure("GetICUserMultipartAccountCodeMRU", call => TrackerAccountCodes(call, null));
            Procedure("GetFullAccountCodeInfo", GetFullTrackerAccountCodeInformation);

            // Searches: a filter string of 'Key=value' conditions separated by ';'.
            Procedure("SearchIndivs", SearchTrackerIndividuals);
            Procedure("SearchOrgs", SearchTrackerOrganizations);
            Procedure("SearchLocs", SearchTrackerLocations);
            Procedure("SearchInteractions", SearchTrackerInteractions);

            // Reverse lookups and the resolution of a live interaction to an individual.
            Procedure("ReverseAddressLookup", TrackerReverseAddressLookup);
            Procedure("SearchForResolutionCandidates", SearchTrackerResolutionCandidates);
            Procedure("CompleteRwp", CompleteTrackerResolution);
        }

        /// <summary>
        /// Request 431 (SendMessageAndThrowIfError): the interaction's wire id and the id of an
        /// account code; the interaction's Eic_MultipartAccountCode becomes that account code.
        /// </summary>
        private void AnswerTracker(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            uint interactionId = reader.ReadUInt32();
            string accountCodeId = reader.ReadString();
            if (FindInteraction(interactionId) == null)
            {
                Failure(InternalHRESULTs.E_I3ERR_BAD_INTERACTION_ID, "The interaction " + interactionId + " is not known to this server.").SendTo(null, writer);
                return;
            }
            string accountCode;
            lock (_TrackerLock)
            {
                string[] row = _TrackerTables["accountcode"].Find(accountCodeId);
                if (row == null)
                {
                    Failure(InternalHRESULTs.E_I3ERR_REQUEST_REJECTED, "No account code has the id " + accountCodeId + ".").SendTo(null, writer);
                    return;
                }
                accountCode = row[1];
                TrackerTable mru = _TrackerTables["mru"];
                mru.Rows.RemoveAll(m => TrackerSame(m[0], connection.User.Id) && m[1] == row[0]);
                mru.Rows.Insert(0, new[] { connection.User.Id, row[0] });
            }
            SetAttributes(interactionId, new Dictionary<string, string> { { "Eic_MultipartAccountCode", accountCode } });
            Error.Success.SendTo(null, writer);
        }

        /// <summary>
        /// Reads tracker.txt: one row a line, 'table|field|field...' in the table's field order;
        /// an empty field is NULL.
        /// </summary>
        private void LoadTracker(string trackerFile)
        {
            foreach (string[] fields in DataLines(trackerFile))
            {
                TrackerTable table;
                if (!_TrackerTables.TryGetValue(fields[0].Trim(), out table) || fields.Length - 1 != table.Fields)
                {
                    throw new InvalidDataException("Unknown line in " + trackerFile + ": " + string.Join("|", fields));
                }
                table.Rows.Add(fields.Skip(1).Select(f => f.Length == 0 ? null : f).ToArray());
            }
        }

        private static long TrackerNumber(string value)
        {
            long number;
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        private static string TrackerNow()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A parameter's value as the tables keep it: a boolean as "1" or "0", and so the text
        /// "True" or "False" that the library sends for some flags, as a bit column takes it.
        /// </summary>
        private static string TrackerStored(ProcedureParameter parameter)
        {
            bool flag;
            if (parameter.DataType == ParameterDataType.Boolean && parameter.Value != null)
            {
                return parameter.Value == "1" || string.Equals(parameter.Value, "true", StringComparison.OrdinalIgnoreCase) ? "1" : "0";
            }
            return parameter.DataType == ParameterDataType.String && bool.TryParse(parameter.Value, out flag) ? (flag ? "1" : "0") : parameter.Value;
        }

        private static void TrackerOut(ProcedureCall call, int index, string value)
        {
            if (index < call.Parameters.Count)
            {
                call.Parameters[index].Value = value;
            }
        }

        /// <summary>Writes a row's fields into the out parameters from the given index on.</summary>
        private static void TrackerOuts(ProcedureCall call, int first, IList<string> values)
        {
            for (int i = 0; i < values.Count; i++)
            {
                TrackerOut(call, first + i, values[i]);
            }
        }

        private static ProcedureRowSet TrackerRowSet(ProcedureResult result, int columns, IEnumerable<string[]> rows)
        {
            var rowSet = result.AddRowSet();
            for (int i = 0; i < columns; i++)
            {
                rowSet.Column("Column" + i, ParameterDataType.String);
            }
            foreach (var row in rows)
            {
                rowSet.Row(row);
            }
            return rowSet;
        }

        /// <summary>
        /// Registers the procedures of one record table (a null name is not registered): insert
        /// (the fields, then the new id out), update (the fields, then the success code out;
        /// refused with RecordChanged when the version is not the stored one), delete (the id,
        /// then the success code out where the caller reads one), get by id (the id, then the
        /// fields out) and list (a row set of the rows).
        /// </summary>
        private void TrackerRecords(string tableName, string insert, string update, string delete, string getById, string list)
        {
            TrackerTable table = _TrackerTables[tableName];
            if (insert != null)
            {
                Procedure(insert, call => InsertTrackerRecord(call, table));
            }
            if (update != null)
            {
                Procedure(update, call => UpdateTrackerRecord(call, table));
            }
            if (delete != null)
            {
                Procedure(delete, call =>
                {
                    lock (_TrackerLock)
                    {
                        bool removed = table.Rows.Remove(table.Find(call.Parameters[0].Value));
                        if (call.Parameters.Count > 1)
                        {
                            TrackerOut(call, call.Parameters.Count - 1, removed ? TrackerSuccess : TrackerRecordNotFound);
                            return new ProcedureResult();
                        }
                        return removed ? new ProcedureResult() : ProcedureResult.Failed(-1, "No " + tableName + " has the id " + call.Parameters[0].Value + ".");
                    }
                });
            }
            if (getById != null)
            {
                Procedure(getById, call =>
                {
                    lock (_TrackerLock)
                    {
                        string[] row = table.Find(call.Parameters[0].Value);
                        if (row == null)
                        {
                            return ProcedureResult.Failed(-1, "No " + tableName + " has the id " + call.Parameters[0].Value + ".");
                        }
                        TrackerOuts(call, 1, row);
                        return new ProcedureResult();
                    }
                });
            }
            if (list != null)
            {
                Procedure(list, call =>
                {
                    var result = new ProcedureResult();
                    lock (_TrackerLock)
                    {
                        TrackerRowSet(result, table.Fields, table.Rows.ToList());
                    }
                    return result;
                });
            }
        }

        private ProcedureResult InsertTrackerRecord(ProcedureCall call, TrackerTable table)
        {
            if (call.Parameters.Count < table.Fields)
            {
                return ProcedureResult.Failed(-2, call.Procedure + " takes " + table.Fields + " fields.");
            }
            string[] row = call.Parameters.Take(table.Fields).Select(TrackerStored).ToArray();
            lock (_TrackerLock)
            {
                if (table.NumericIds && TrackerNumber(row[0]) <= 0)
                {
                    row[0] = table.NewId();
                }
                if (row[0] == null || table.Find(row[0]) != null)
                {
                    return ProcedureResult.Failed(-1, call.Procedure + ": the id '" + row[0] + "' is missing or taken.");
                }
                if (string.IsNullOrEmpty(row[table.Fields - 1]))
                {
                    row[table.Fields - 1] = "0";
                }
                if (table.Stamp >= 0 && (table.StampUpdates || row[table.Stamp] == null))
                {
                    row[table.Stamp] = TrackerNow();
                }
                table.Rows.Add(row);
                TrackerOut(call, table.Fields, row[0]);
            }
            return new ProcedureResult();
        }

        private ProcedureResult UpdateTrackerRecord(ProcedureCall call, TrackerTable table)
        {
            if (call.Parameters.Count < table.Fields + 1)
            {
                return ProcedureResult.Failed(-2, call.Procedure + " takes " + table.Fields + " fields and the success code.");
            }
            string[] row = call.Parameters.Take(table.Fields).Select(TrackerStored).ToArray();
            lock (_TrackerLock)
            {
                string[] stored = table.Find(row[0]);
                string code = TrackerSuccess;
                if (stored == null)
                {
                    code = TrackerRecordNotFound;
                }
                else if (row[table.Fields - 1] != null && TrackerNumber(row[table.Fields - 1]) != TrackerNumber(stored[table.Fields - 1]))
                {
                    code = TrackerRecordChanged;
                }
                else
                {
                    row[table.Fields - 1] = (TrackerNumber(stored[table.Fields - 1]) + 1).ToString(CultureInfo.InvariantCulture);
                    if (table.StampUpdates || (table.Stamp >= 0 && row[table.Stamp] == null))
                    {
                        row[table.Stamp] = TrackerNow();
                    }
                    table.Rows[table.Rows.IndexOf(stored)] = row;
                }
                TrackerOut(call, table.Fields, code);
            }
            return new ProcedureResult();
        }

        /// <summary>
        /// DeleteIndividual (id, deactivate if dependencies, success out) and DeleteLocation /
        /// DeleteOrganization (id, delete individuals, deactivate if dependencies, success out).
        /// An entity that individuals (or interactions) still name is deactivated instead, when
        /// asked, else the delete is refused (-1); otherwise it goes with its addresses,
        /// connections and attributes (and an organization with its locations).
        /// </summary>
        private ProcedureResult DeleteTrackerEntity(ProcedureCall call, string tableName)
        {
            TrackerTable table = _TrackerTables[tableName];
            TrackerTable individuals = _TrackerTables["individual"];
            string id = call.Parameters[0].Value;
            bool deleteIndividuals = call.Parameters.Count > 3 && TrackerStored(call.Parameters[1]) == "1";
            bool deactivate = TrackerStored(call.Parameters[call.Parameters.Count - 2]) == "1";
            int activeField = tableName == "individual" ? 16 : 3;
            lock (_TrackerLock)
            {
                string[] row = table.Find(id);
                if (row == null)
                {
                    TrackerOut(call, call.Parameters.Count - 1, TrackerRecordNotFound);
                    return new ProcedureResult();
                }
                // An individual's dependants are the interactions' segments that name it.
                int ownerField = tableName == "organization" ? 15 : 18;
                List<string[]> dependants = tableName == "individual"
                    ? _TrackerSegments.Where(s => string.Equals(s[SegmentIndividual], id, StringComparison.OrdinalIgnoreCase)).ToList()
                    : individuals.Rows.Where(r => string.Equals(r[ownerField], id, StringComparison.OrdinalIgnoreCase)).ToList();
                if (dependants.Count > 0 && tableName != "individual" && deleteIndividuals)
                {
                    foreach (var individual in dependants)
                    {
                        RemoveTrackerEntity("individual", "indiv", individual[0]);
                    }
                    dependants.Clear();
                }
                if (dependants.Count > 0)
                {
                    if (!deactivate)
                    {
                        TrackerOut(call, call.Parameters.Count - 1, "-1");
                        return new ProcedureResult();
                    }
                    row[activeField] = "0";
                    TrackerOut(call, call.Parameters.Count - 1, TrackerSuccess);
                    return new ProcedureResult();
                }
                if (tableName == "organization")
                {
                    foreach (var location in _TrackerTables["location"].Rows.Where(l => TrackerSame(l[1], id)).ToList())
                    {
                        RemoveTrackerEntity("location", "loc", location[0]);
                    }
                }
                RemoveTrackerEntity(tableName, tableName == "individual" ? "indiv" : tableName == "location" ? "loc" : "org", id);
                TrackerOut(call, call.Parameters.Count - 1, TrackerSuccess);
            }
            return new ProcedureResult();
        }

        private void RemoveTrackerEntity(string tableName, string kind, string id)
        {
            TrackerTable table = _TrackerTables[tableName];
            table.Rows.Remove(table.Find(id));
            _TrackerTables[kind + "address"].Rows.RemoveAll(r => string.Equals(r[2], id, StringComparison.OrdinalIgnoreCase));
            _TrackerTables[kind + "connection"].Rows.RemoveAll(r => string.Equals(r[1], id, StringComparison.OrdinalIgnoreCase));
            _TrackerTables["attribute"].Rows.RemoveAll(r => r[0] == kind && string.Equals(r[1], id, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The attribute views of an entity: type name, type id, value, version.</summary>
        private List<string[]> TrackerAttributeViews(string kind, string id)
        {
            TrackerTable types = _TrackerTables["attributetype"];
            return _TrackerTables["attribute"].Rows
                .Where(r => r[0] == kind && string.Equals(r[1], id, StringComparison.OrdinalIgnoreCase))
                .Select(r => new[] { (types.Find(r[2]) ?? new string[2])[1], r[2], r[3], r[4] }).ToList();
        }

        /// <summary>
        /// GetIndivDetails / GetLocDetails / GetOrgDetails: the id, the entity's fields out, then
        /// the names of its organization (and location); row sets of its locations' views (of an
        /// organization), its addresses, connections and attribute views.
        /// </summary>
        private ProcedureResult GetTrackerDetails(ProcedureCall call, string tableName, string kind)
        {
            TrackerTable table = _TrackerTables[tableName];
            string id = call.Parameters[0].Value;
            var result = new ProcedureResult();
            lock (_TrackerLock)
            {
                string[] row = table.Find(id);
                if (row == null)
                {
                    return ProcedureResult.Failed(-1, "No " + tableName + " has the id " + id + ".");
                }
                TrackerOuts(call, 1, row);
                int next = 1 + table.Fields;
                if (tableName == "individual")
                {
                    TrackerOut(call, next++, (_TrackerTables["organization"].Find(row[15]) ?? new string[2])[1]);
                    TrackerOut(call, next, (_TrackerTables["location"].Find(row[18]) ?? new string[3])[2]);
                }
                else if (tableName == "location")
                {
                    TrackerOut(call, next, (_TrackerTables["organization"].Find(row[1]) ?? new string[2])[1]);
                }
                if (tableName == "organization")
                {
                    TrackerRowSet(result, 5, _TrackerTables["location"].Rows.Where(l => string.Equals(l[1], id, StringComparison.OrdinalIgnoreCase)).Select(TrackerLocationView).ToList());
                }
                TrackerTable addressTable = _TrackerTables[kind + "address"];
                TrackerTable connectionTable = _TrackerTables[kind + "connection"];
                TrackerRowSet(result, addressTable.Fields, addressTable.Rows.Where(r => string.Equals(r[2], id, StringComparison.OrdinalIgnoreCase)).ToList());
                TrackerRowSet(result, connectionTable.Fields, connectionTable.Rows.Where(r => string.Equals(r[1], id, StringComparison.OrdinalIgnoreCase)).ToList());
                TrackerRowSet(result, 4, TrackerAttributeViews(kind, id));
            }
            return result;
        }

        /// <summary>A location view: id, name, and the city, state and country of its default address.</summary>
        private string[] TrackerLocationView(string[] location)
        {
            string[] address = TrackerDefaultAddress("locaddress", location[0]);
            return new[] { location[0], location[2], address[4], address[5], address[7] };
        }

        /// <summary>
        /// The inherited address or connection: the inputs (location id and organization id, or
        /// the organization id alone), then the fields out. Each source names its table, the
        /// field that marks the default for the new entity, and which of its fields fill the
        /// outs ('-' for NULL). The location comes before the organization; none leaves the
        /// outs NULL.
        /// </summary>
        private ProcedureResult GetTrackerInherited(ProcedureCall call, int inputs, string[] fromLocation, string[] fromOrganization)
        {
            string locationId = inputs == 2 ? call.Parameters[0].Value : null;
            string organizationId = call.Parameters[inputs - 1].Value;
            lock (_TrackerLock)
            {
                foreach (var source in new[] { new { Spec = fromLocation, Owner = locationId }, new { Spec = fromOrganization, Owner = organizationId } })
                {
                    if (source.Spec == null || source.Owner == null)
                    {
                        continue;
                    }
                    int owner = source.Spec[0].EndsWith("address", StringComparison.Ordinal) ? 2 : 1;
                    int marker = int.Parse(source.Spec[1], CultureInfo.InvariantCulture);
                    string[] row = _TrackerTables[source.Spec[0]].Rows.FirstOrDefault(r => string.Equals(r[owner], source.Owner, StringComparison.OrdinalIgnoreCase) && r[marker] == "1");
                    if (row != null)
                    {
                        TrackerOuts(call, inputs, source.Spec[2].Split(',').Select(f => f == "-" ? null : row[int.Parse(f, CultureInfo.InvariantCulture)]).ToList());
                        break;
                    }
                }
            }
            return new ProcedureResult();
        }

        /// <summary>InsertUpdate...Attribute: entity id, type id, value, version; was-added and success code out.</summary>
        private ProcedureResult InsertUpdateTrackerAttribute(ProcedureCall call, string kind)
        {
            string entityId = call.Parameters[0].Value;
            string typeId = call.Parameters[1].Value;
            string version = call.Parameters[3].Value;
            lock (_TrackerLock)
            {
                if (entityId == null || _TrackerTables["attributetype"].Find(typeId) == null)
                {
                    TrackerOut(call, 4, "0");
                    TrackerOut(call, 5, TrackerRecordNotFound);
                    return new ProcedureResult();
                }
                TrackerTable attributes = _TrackerTables["attribute"];
                string[] row = attributes.Rows.FirstOrDefault(r => r[0] == kind && string.Equals(r[1], entityId, StringComparison.OrdinalIgnoreCase) && r[2] == typeId);
                if (row == null)
                {
                    attributes.Rows.Add(new[] { kind, entityId, typeId, call.Parameters[2].Value, "0" });
                    TrackerOut(call, 4, "1");
                    TrackerOut(call, 5, TrackerSuccess);
                }
                else if (version != null && TrackerNumber(version) != TrackerNumber(row[4]))
                {
                    TrackerOut(call, 4, "0");
                    TrackerOut(call, 5, TrackerRecordChanged);
                }
                else
                {
                    row[3] = call.Parameters[2].Value;
                    row[4] = (TrackerNumber(row[4]) + 1).ToString(CultureInfo.InvariantCulture);
                    TrackerOut(call, 4, "0");
                    TrackerOut(call, 5, TrackerSuccess);
                }
            }
            return new ProcedureResult();
        }

        /// <summary>Delete...Attribute: entity id, type id; success code out.</summary>
        private ProcedureResult DeleteTrackerAttribute(ProcedureCall call, string kind)
        {
            string entityId = call.Parameters[0].Value;
            string typeId = call.Parameters[1].Value;
            lock (_TrackerLock)
            {
                int removed = _TrackerTables["attribute"].Rows.RemoveAll(r => r[0] == kind && string.Equals(r[1], entityId, StringComparison.OrdinalIgnoreCase) && r[2] == typeId);
                TrackerOut(call, 2, removed > 0 ? TrackerSuccess : TrackerRecordNotFound);
            }
            return new ProcedureResult();
        }

        /// <summary>
        /// GetAttributeTypes(applies to): the attribute types whose applies-to value (a product
        /// of the primes 3, 5, 7 and 11, 0 for all) shares a prime with the one asked for.
        /// </summary>
        private ProcedureResult GetTrackerAttributeTypes(ProcedureCall call)
        {
            long asked = TrackerNumber(call.Parameters.Count > 0 ? call.Parameters[0].Value : null);
            var result = new ProcedureResult();
            lock (_TrackerLock)
            {
                TrackerTable table = _TrackerTables["attributetype"];
                TrackerRowSet(result, table.Fields, table.Rows.Where(r =>
                {
                    long appliesTo = TrackerNumber(r[4]);
                    return asked == 0 || appliesTo == 0 || new long[] { 3, 5, 7, 11 }.Any(p => asked % p == 0 && appliesTo % p == 0);
                }).ToList());
            }
            return result;
        }
    
        private string[] TrackerOwnIndividual(string user)
        {
            return _TrackerTables["individual"].Rows.FirstOrDefault(r => string.Equals(r[20], user, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>GetPossibleDupIndiv(last name, first name, interaction address; individual id out).</summary>
        private ProcedureResult GetPossibleDuplicateTrackerIndividual(ProcedureCall call)
        {
            string lastName = call.Parameters[0].Value;
            string firstName = call.Parameters[1].Value;
            string address = call.Parameters[2].Value;
            lock (_TrackerLock)
            {
                string[] byName = _TrackerTables["individual"].Rows.FirstOrDefault(r => !string.IsNullOrEmpty(lastName)
                    && string.Equals(r[3], lastName, StringComparison.OrdinalIgnoreCase) && string.Equals(r[4] ?? string.Empty, firstName ?? string.Empty, StringComparison.OrdinalIgnoreCase));
                string[] byAddress = _TrackerTables["indivconnection"].Rows.FirstOrDefault(r => !string.IsNullOrEmpty(address) && string.Equals(r[4], address, StringComparison.OrdinalIgnoreCase));
                TrackerOut(call, 3, byName != null ? byName[0] : byAddress != null ? byAddress[1] : null);
            }
            return new ProcedureResult();
        }

        /// <summary>IsUnknownOrSystemIndiv(id; flag out): the individual that an organization or location keeps for unknown callers.</summary>
        private ProcedureResult IsUnknownOrSystemTrackerIndividual(ProcedureCall call)
        {
            string id = call.Parameters[0].Value;
            lock (_TrackerLock)
            {
                bool unknown = _TrackerTables["organization"].Rows.Concat(_TrackerTables["location"].Rows)
                    .Any(r => id != null && string.Equals(r[10], id, StringComparison.OrdinalIgnoreCase));
                TrackerOut(call, 1, unknown ? "1" : "0");
            }
            return new ProcedureResult();
        }

        /// <summary>SetIndivImages / SetIndivUrls(value): sets a field of the logged-in user's own individual.</summary>
        private ProcedureResult SetOwnTrackerIndividualField(ProcedureCall call, int field)
        {
            lock (_TrackerLock)
            {
                string[] individual = TrackerOwnIndividual(call.User);
                if (individual == null)
                {
                    return ProcedureResult.Failed(-1, "The user " + call.User + " has no individual.");
                }
                individual[field] = call.Parameters[0].Value;
            }
            return new ProcedureResult();
        }

        /// <summary>
        /// QueryOrgNamesByName(private, owner, name), QueryLocNamesByName(private, owner,
        /// organization, name) and QueryLocNamesByOrgID(organization): a row set of name and id
        /// of the entities whose name starts with the one given (all without one), in the
        /// organization given. Private ones show only when asked for and only to their owner.
        /// </summary>
        private ProcedureResult QueryTrackerNames(ProcedureCall call, string tableName, int nameField, int organizationField, string name, string organizationId)
        {
            bool withPrivate = call.Parameters.Count > 1 && TrackerNumber(call.Parameters[0].Value) != 0;
            string owner = call.Parameters.Count > 1 ? call.Parameters[1].Value : null;
            var result = new ProcedureResult();
            lock (_TrackerLock)
            {
                TrackerRowSet(result, 2, _TrackerTables[tableName].Rows
                    .Where(r => string.IsNullOrEmpty(name) || (r[nameField] ?? string.Empty).StartsWith(name, StringComparison.OrdinalIgnoreCase))
                    .Where(r => organizationField < 0 || string.IsNullOrEmpty(organizationId) || string.Equals(r[organizationField], organizationId, StringComparison.OrdinalIgnoreCase))
                    .Where(r => r[4] != "1" || (withPrivate && string.Equals(r[5], owner, StringComparison.OrdinalIgnoreCase)))
                    .Select(r => new[] { r[nameField], r[0] }).ToList());
            }
            return result;
        }

        /// <summary>
        /// GetInteractionDetails(interaction id, individual id; the segment's fields out): row sets
        /// of its participants, the annotations the user may read (not private, or the user's
        /// own) and its attribute views.
        /// </summary>
        private ProcedureResult GetTrackerInteractionDetails(ProcedureCall call)
        {
            string id = call.Parameters[0].Value;
            var result = new ProcedureResult();
            lock (_TrackerLock)
            {
                string[] interaction = _TrackerTables["interaction"].Find(id);
                if (interaction == null)
                {
                    return ProcedureResult.Failed(-1, "No interaction has the id " + id + ".");
                }
                TrackerOuts(call, 2, interaction);
                TrackerRowSet(result, 20, _TrackerSegments.Where(s => string.Equals(s[0], id, StringComparison.OrdinalIgnoreCase)).Select(s => s.Skip(1).ToArray()).ToList());
                TrackerRowSet(result, 6, _TrackerTables["annotation"].Rows
                    .Where(a => string.Equals(a[1], id, StringComparison.OrdinalIgnoreCase))
                    .Select(a => new { Row = a, Author = _AnnotationAuthors.ContainsKey(a[0]) ? _AnnotationAuthors[a[0]] : null })
                    .Where(a => a.Row[3] != "1" || string.Equals(a.Author, call.User, StringComparison.OrdinalIgnoreCase))
                    .Select(a => new[] { a.Row[0], a.Row[2], a.Row[4], a.Row[3], a.Author, a.Row[5] }).ToList());
                TrackerRowSet(result, 4, TrackerAttributeViews("intx", id));
            }
            return result;
        }

        /// <summary>
        /// GetCurSegOrgIndiv(call id key, IC user; segment, organization and individual out): the
        /// IC user's tracker segment with that call id key, or the resolution of the live interaction.
        /// </summary>
        private ProcedureResult GetTrackerCurrentSegment(ProcedureCall call)
        {
            lock (_TrackerLock)
            {
                string[] own = TrackerOwnIndividual(call.Parameters[1].Value);
                string[] segment = _TrackerSegments.LastOrDefault(s => string.Equals(s[SegmentCallIdKey], call.Parameters[0].Value, StringComparison.OrdinalIgnoreCase)
                    && own != null && TrackerSame(s[SegmentIndividual], own[0]));
                string[] resolution;
                if (call.Parameters[0].Value != null && _TrackerResolutions.TryGetValue(call.Parameters[0].Value, out resolution))
                {
                    // A live interaction resolved by CompleteRwp: its individual and organization.
                    TrackerOuts(call, 2, new[] { segment == null ? null : segment[0], resolution[1], resolution[0] });
                }
                else if (segment != null)
                {
                    TrackerOuts(call, 2, new[] { segment[0], segment[5], segment[SegmentIndividual] });
                }
            }
            return new ProcedureResult();
        }

        /// <summary>
        /// CanViewInteraction(interaction id, can view others' private; flag out): an interaction
        /// that is not private, or one that the user took part in, or any with the right to view
        /// others' private ones.
        /// </summary>
        private ProcedureResult CanViewTrackerInteraction(ProcedureCall call)
        {
            string id = call.Parameters[0].Value;
            lock (_TrackerLock)
            {
                string[] interaction = _TrackerTables["interaction"].Find(id);
                string[] own = TrackerOwnIndividual(call.User);
                bool canView = interaction != null && (interaction[5] != "1" || TrackerStored(call.Parameters[1]) == "1"
                    || (own != null && _TrackerSegments.Any(s => string.Equals(s[0], id, StringComparison.OrdinalIgnoreCase) && s[SegmentIndividual] == own[0])));
                TrackerOut(call, 2, canView ? "1" : "0");
            }
            return new ProcedureResult();
        }

        /// <summary>
        /// QueryUsersCanViewIntxOn(location, organization): a row set of the IC users (user id,
        /// individual id) whose individual belongs to that location or organization.
        /// </summary>
        private ProcedureResult QueryTrackerUsersCanViewInteractionsOn(ProcedureCall call)
        {
            string locationId = call.Parameters[0].Value;
            string organizationId = call.Parameters[1].Value;
            var result = new ProcedureResult();
            lock (_TrackerLock)
            {
                TrackerRowSet(result, 2, _TrackerTables["individual"].Rows
                    .Where(r => r[20] != null && ((!string.IsNullOrEmpty(locationId) && string.Equals(r[18], locationId, StringComparison.OrdinalIgnoreCase))
                        || (!string.IsNullOrEmpty(organizationId) && string.Equals(r[15], organizationId, StringComparison.OrdinalIgnoreCase))))
                    .Select(r => new[] { r[20], r[0] }).ToList());
            }
            return result;
        }

        /// <summary>UpdateAppIncidentID(interaction id, application incident id).</summary>
        private ProcedureResult UpdateTrackerApplicationIncidentId(ProcedureCall call)
        {
            lock (_TrackerLock)
            {
                string[] interaction = _TrackerTables["interaction"].Find(call.Parameters[0].Value);
                if (interaction == null)
                {
                    return ProcedureResult.Failed(-1, "No interaction has the id " + call.Parameters[0].Value + ".");
                }
                interaction[19] = call.Parameters[1].Value;
            }
            return new ProcedureResult();
        }

        /// <summary>GetICUserInfo(IC user; individual, location, organization and security checksum out).</summary>
        private ProcedureResult GetTrackerICUserInformation(ProcedureCall call)
        {
            string user = call.Parameters[0].Value;
            lock (_TrackerLock)
            {
                string[] individual = TrackerOwnIndividual(user);
                string[] security = _TrackerTables["icuser"].Find(user);
                if (individual == null && security == null)
                {
                    return ProcedureResult.Failed(-1, "The IC user " + user + " is not known to the tracker.");
                }
                TrackerOuts(call, 1, new[] { individual == null ? null : individual[0], individual == null ? null : individual[18],
                    individual == null ? null : individual[15], security == null ? "0" : security[1] });
            }
            return new ProcedureResult();
        }

        /// <summary>
        /// ICUserModified(user) and ImportICUsers(update existing, sites): gives each IC user of
        /// the server an individual (named after the user's display name) and a security row;
        /// an existing individual's name is brought up to date when asked.
        /// </summary>
        private ProcedureResult ImportTrackerUsers(IList<string> userIds, bool updateExisting)
        {
            lock (_TrackerLock)
            {
                foreach (string userId in userIds)
                {
                    StandInUser user;
                    if (userId == null || !_Users.TryGetValue(userId, out user))
                    {
                        return ProcedureResult.Failed(-1, "The IC user " + userId + " is not known.");
                    }
                    string[] names = (user.DisplayName ?? user.Id).Split(new[] { ' ' }, 2);
                    string firstName = names.Length > 1 ? names[0] : null;
                    string lastName = names[names.Length - 1];
                    string[] individual = TrackerOwnIndividual(user.Id);
                    if (individual == null)
                    {
                        individual = new string[26];
                        individual[0] = Guid.NewGuid().ToString("N").ToUpperInvariant();
                        individual[16] = "1";
                        individual[17] = "0";
                        individual[20] = user.Id;
                        individual[25] = "0";
                        _TrackerTables["individual"].Rows.Add(individual);
                        updateExisting = true;
                    }
                    if (updateExisting)
                    {
                        individual[3] = lastName;
                        individual[4] = firstName;
                    }
                    if (_TrackerTables["icuser"].Find(user.Id) == null)
                    {
                        _TrackerTables["icuser"].Rows.Add(new[] { user.Id, "0", null });
                    }
                }
            }
            return new ProcedureResult();
        }

        /// <summary>UpdateUserSecurity(IC user, security checksum, viewable users).</summary>
        private ProcedureResult UpdateTrackerUserSecurity(ProcedureCall call)
        {
            string user = call.Parameters[0].Value;
            lock (_TrackerLock)
            {
                string[] security = _TrackerTables["icuser"].Find(user);
                if (security == null)
                {
                    return ProcedureResult.Failed(-1, "The IC user " + user + " is not known to the tracker.");
                }
                security[1] = call.Parameters[1].Value;
                security[2] = call.Parameters[2].Value;
            }
            return new ProcedureResult();
        }

        private static bool IsTrackerIndividualOf(string[] accountCode, string individualId)
        {
            return individualId != null && (string.Equals(accountCode[12], individualId, StringComparison.OrdinalIgnoreCase)
                || string.Equals(accountCode[13], individualId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// GetAccountCodeInfo(individual) and GetICUserMultipartAccountCodeMRU(individual; the most
        /// recent of its IC user, newest first): a row set of work item id, account code,
        /// disposition description and the external individual's last name, first name and
        /// organization name.
        /// </summary>
        private ProcedureResult TrackerAccountCodes(ProcedureCall call, Func<string[], bool> filter)
        {
            var result = new ProcedureResult();
            lock (_TrackerLock)
            {
                TrackerTable codes = _TrackerTables["accountcode"];
                string user = (_TrackerTables["individual"].Find(call.Parameters[0].Value) ?? new string[26])[20];
                IEnumerable<string[]> rows = filter != null ? codes.Rows.Where(filter)
                    : _TrackerTables["mru"].Rows.Where(m => string.Equals(m[0], user, StringComparison.OrdinalIgnoreCase)).Select(m => codes.Find(m[1])).Where(r => r != null);
                TrackerRowSet(result, 6, rows.Select(r =>
                {
                    string[] external = TrackerIndividualBlock(r[13]);
                    return new[] { r[0], r[1], r[9], external[3], external[1], external[9] };
                }).ToList());
            }
            return result;
        }

        /// <summary>
        /// An individual as the account code rows show one: id, first, middle and last name,
        /// street, city, state, zip and country of its default address, then its organization's
        /// name, default address and default interaction address.
        /// </summary>
        private string[] TrackerIndividualBlock(string individualId)
        {
            var block = new string[16];
            string[] individual = _TrackerTables["individual"].Find(individualId);
            if (individual == null)
            {
                return block;
            }
            block[0] = individual[0];
            block[1] = individual[4];
            block[2] = individual[5];
            block[3] = individual[3];
            Array.Copy(TrackerDefaultAddress("indivaddress", individual[0]), 3, block, 4, 5);
            string[] organization = _TrackerTables["organization"].Find(individual[15]);
            if (organization != null)
            {
                block[9] = organization[1];
                Array.Copy(TrackerDefaultAddress("orgaddress", organization[0]), 3, block, 10, 5);
                string[] connection = _TrackerTables["orgconnection"].Rows.Where(c => c[1] == organization[0]).OrderByDescending(c => c[5]).FirstOrDefault();
                block[15] = connection == null ? null : connection[4];
            }
            return block;
        }

        /// <summary>GetFullAccountCodeInfo: a row set of each account code with its internal and external individuals.</summary>
        private ProcedureResult GetFullTrackerAccountCodeInformation(ProcedureCall call)
        {
            var result = new ProcedureResult();
            lock (_TrackerLock)
            {
                TrackerRowSet(result, 44, _TrackerTables["accountcode"].Rows.Select(r => r.Take(12).Concat(TrackerIndividualBlock(r[12])).Concat(TrackerIndividualBlock(r[13])).ToArray()).ToList());
            }
            return result;
        }
    
        /// <summary>
        /// The conditions of a search filter: 'Key=value' pairs separated by ';' (a value may be
        /// quoted, or a range '[low,high]' whose comma does not separate).
        /// </summary>
        private static List<KeyValuePair<string, string>> ParseTrackerFilter(string filter)
        {
            var conditions = new List<KeyValuePair<string, string>>();
            foreach (string part in (filter ?? string.Empty).Split(';'))
            {
                int equals = part.IndexOf('=');
                if (part.Trim().Length == 0)
                {
                    continue;
                }
                if (equals <= 0)
                {
                    throw new ArgumentException("The filter condition '" + part + "' has no value.");
                }
                string value = part.Substring(equals + 1).Trim();
                if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                {
                    value = value.Substring(1, value.Length - 2);
                }
                conditions.Add(new KeyValuePair<string, string>(part.Substring(0, equals).Trim(), value));
            }
            return conditions;
        }

        /// <summary>A text condition: the field starts with the value, in any case (an empty value matches all).</summary>
        private static bool TrackerLike(string field, string value)
        {
            return value.Length == 0 || (field ?? string.Empty).StartsWith(value, StringComparison.OrdinalIgnoreCase);
        }

        private static bool TrackerSame(string field, string value)
        {
            return string.Equals(field ?? string.Empty, value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>A flag condition: 0 the flag is off, 1 on, 2 either.</summary>
        private static bool TrackerFlag(string field, string value)
        {
            return value == "2" || (value == "1") == (field == "1");
        }

        /// <summary>A range condition '[low,high]', of numbers or of times.</summary>
        private static bool TrackerInRange(string field, string range)
        {
            string[] bounds = range.Trim('[', ']').Split(',');
            if (field == null || bounds.Length != 2)
            {
                return false;
            }
            double number, low, high;
            if (double.TryParse(field, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                && double.TryParse(bounds[0], NumberStyles.Float, CultureInfo.InvariantCulture, out low)
                && double.TryParse(bounds[1], NumberStyles.Float, CultureInfo.InvariantCulture, out high))
            {
                return number >= low && number <= high;
            }
            DateTime time, from, to;
            return DateTime.TryParse(field, CultureInfo.InvariantCulture, DateTimeStyles.None, out time)
                && DateTime.TryParse(bounds[0], CultureInfo.InvariantCulture, DateTimeStyles.None, out from)
                && DateTime.TryParse(bounds[1], CultureInfo.InvariantCulture, DateTimeStyles.None, out to)
                && time >= from && time <= to;
        }

        /// <summary>Whether an entity has an attribute of the named type whose value starts with the one given.</summary>
        private bool TrackerHasAttribute(string kind, string id, string typeName, string value)
        {
            return TrackerAttributeViews(kind, id).Any(a => TrackerSame(a[0], typeName) && TrackerLike(a[2], value));
        }

        /// <summary>Whether an address (street, city, state, zip, country: fields 3 to 7) of the owner matches.</summary>
        private bool TrackerAddressMatches(string table, string ownerId, int field, string value)
        {
            return _TrackerTables[table].Rows.Any(a => TrackerSame(a[2], ownerId) && TrackerLike(a[field], value));
        }

        private static readonly string[] TrackerAddressKeys = { "Address", "City", "State", "Zip", "Country" };

        /// <summary>
        /// An individual condition (Indiv..., and Org... / Loc... of its organization and
        /// location); null for a key that is not one of an individual.
        /// </summary>
        private bool? TrackerIndividualMatches(string[] r, string key, string value)
        {
            if (key.StartsWith("Org", StringComparison.Ordinal))
            {
                return TrackerOrganizationMatches(_TrackerTables["organization"].Find(r[15]), key, value);
            }
            if (key.StartsWith("Loc", StringComparison.Ordinal))
            {
                return TrackerLocationMatches(_TrackerTables["location"].Find(r[18]), key, value);
            }
            if (key.StartsWith("IndivAttr_", StringComparison.Ordinal))
            {
                return TrackerHasAttribute("indiv", r[0], key.Substring(10), value);
            }
            int address = Array.IndexOf(TrackerAddressKeys, key.StartsWith("Indiv", StringComparison.Ordinal) ? key.Substring(5) : key);
            if (address >= 0)
            {
                return TrackerAddressMatches("indivaddress", r[0], 3 + address, value);
            }
            switch (key)
            {
                case "IndivFirstName": return TrackerLike(r[4], value);
                case "IndivMiddleName": return TrackerLike(r[5], value);
                case "IndivLastName": return TrackerLike(r[3], value);
                case "IndivDepartment": return TrackerLike(r[6], value);
                case "IndivConnection": return _TrackerTables["indivconnection"].Rows.Any(c => TrackerSame(c[1], r[0]) && TrackerLike(c[4], value));
                case "IndivICUserId": return TrackerSame(r[20], value);
                case "IndivAppIndivId": return TrackerSame(r[24], value);
                case "IndivOwnerId": return TrackerSame(r[21], value);
                case "IndivSiteId": return TrackerSame(r[19], value);
                case "IndivType": return TrackerSame(r[1], value);
                case "IndivActive": return TrackerFlag(r[16], value);
                case "IndivIsPrivate": return TrackerFlag(r[17], value);
                // The stand-in keeps no tracker administrators among its individuals.
                case "IndivIsTrackerAdmin": return value != "1";
                default: return null;
            }
        }

        /// <summary>An organization condition (Org...); an individual without one matches none.</summary>
        private bool? TrackerOrganizationMatches(string[] r, string key, string value)
        {
            int address = key.StartsWith("Org", StringComparison.Ordinal) ? Array.IndexOf(TrackerAddressKeys, key.Substring(3)) : -1;
            switch (key)
            {
                case "OrgName": case "OrgAppOrgId": case "OrgConnection": case "OrgOwnerId": case "OrgType": case "OrgActive":
                    break;
                default:
                    if (address < 0 && !key.StartsWith("OrgAttr_", StringComparison.Ordinal))
                    {
                        return null;
                    }
                    break;
            }
            if (r == null)
            {
                return false;
            }
            if (key.StartsWith("OrgAttr_", StringComparison.Ordinal))
            {
                return TrackerHasAttribute("org", r[0], key.Substring(8), value);
            }
            if (address >= 0)
            {
                return TrackerAddressMatches("orgaddress", r[0], 3 + address, value);
            }
            switch (key)
            {
                case "OrgName": return TrackerLike(r[1], value);
                case "OrgAppOrgId": return TrackerSame(r[9], value);
                case "OrgConnection": return _TrackerTables["orgconnection"].Rows.Any(c => TrackerSame(c[1], r[0]) && TrackerLike(c[4], value));
                case "OrgOwnerId": return TrackerSame(r[5], value);
                case "OrgType": return TrackerSame(r[2], value);
                default: return TrackerFlag(r[3], value);
            }
        }

        /// <summary>A location condition (Loc...); an individual without one matches none.</summary>
        private bool? TrackerLocationMatches(string[] r, string key, string value)
        {
            int address = key.StartsWith("Loc", StringComparison.Ordinal) ? Array.IndexOf(TrackerAddressKeys, key.Substring(3)) : -1;
            if (address < 0 && key != "LocName" && key != "LocAppOrgId" && key != "LocAppLocId" && key != "LocConnection")
            {
                return null;
            }
            if (r == null)
            {
                return false;
            }
            if (address >= 0)
            {
                return TrackerAddressMatches("locaddress", r[0], 3 + address, value);
            }
            switch (key)
            {
                case "LocName": return TrackerLike(r[2], value);
                case "LocConnection": return _TrackerTables["locconnection"].Rows.Any(c => TrackerSame(c[1], r[0]) && TrackerLike(c[4], value));
                default: return TrackerSame(r[9], value);
            }
        }

        /// <summary>Runs a search: the rows that every condition matches; a key the search does not know refuses it.</summary>
        private ProcedureResult RunTrackerSearch(ProcedureCall call, IEnumerable<string[]> rows, Func<string[], string, string, bool?> matches, int columns, Func<string[], string[]> view)
        {
            var result = new ProcedureResult();
            lock (_TrackerLock)
            {
                var conditions = ParseTrackerFilter(call.Parameters.Count > 0 ? call.Parameters[0].Value : null);
                var found = new List<string[]>();
                foreach (var row in rows.ToList())
                {
                    bool all = true;
                    foreach (var condition in conditions)
                    {
                        bool? match = matches(row, condition.Key, condition.Value);
                        if (match == null)
                        {
                            return ProcedureResult.Failed(-1, "The search does not know the filter key '" + condition.Key + "'.");
                        }
                        all &= match.Value;
                    }
                    if (all)
                    {
                        found.Add(view(row));
                    }
                }
                TrackerRowSet(result, columns, found);
            }
            return result;
        }

        /// <summary>
        /// SearchIndivs(filter): a row set of id, last and first name, the default interaction
        /// address (id, type, value), the type's name, the organization's and the location's name.
        /// </summary>
        private ProcedureResult SearchTrackerIndividuals(ProcedureCall call)
        {
            return RunTrackerSearch(call, _TrackerTables["individual"].Rows, TrackerIndividualMatches, 9, r =>
            {
                string[] connection = _TrackerTables["indivconnection"].Rows.Where(c => TrackerSame(c[1], r[0])).OrderByDescending(c => c[5]).FirstOrDefault() ?? new string[8];
                return new[] { r[0], r[3], r[4], connection[0], connection[2], connection[4], (_TrackerTables["individualtype"].Find(r[1]) ?? new string[2])[1],
                    (_TrackerTables["organization"].Find(r[15]) ?? new string[2])[1], (_TrackerTables["location"].Find(r[18]) ?? new string[3])[2] };
            });
        }

        /// <summary>SearchOrgs(filter): a row set of id, name, the type's name, and city, state and country of the default address.</summary>
        private ProcedureResult SearchTrackerOrganizations(ProcedureCall call)
        {
            return RunTrackerSearch(call, _TrackerTables["organization"].Rows, TrackerOrganizationMatches, 6, r =>
            {
                string[] address = TrackerDefaultAddress("orgaddress", r[0]);
                return new[] { r[0], r[1], (_TrackerTables["organizationtype"].Find(r[2]) ?? new string[2])[1], address[4], address[5], address[7] };
            });
        }

        /// <summary>SearchLocs(filter): a row set of location views.</summary>
        private ProcedureResult SearchTrackerLocations(ProcedureCall call)
        {
            return RunTrackerSearch(call, _TrackerTables["location"].Rows, TrackerLocationMatches, 5, TrackerLocationView);
        }

        private static readonly string[] TrackerInteractionTypeNames = { "Unknown", "Call", "Chat", "Email", "Fax", "WebCollaboration", "InstantQuestion", "GenericObject", "WorkflowItem" };

        /// <summary>
        /// An interaction condition: My...ID (a participant is that individual, or of that
        /// organization or location), IntxSeg... of the segment, and the others of any participant
        /// (IntxPart... of its row, Indiv..., Org... and Loc... of its individual).
        /// </summary>
        private bool? TrackerInteractionMatches(string[] r, string key, string value)
        {
            var participants = _TrackerSegments.Where(s => TrackerSame(s[0], r[0])).ToList();
            if (key.StartsWith("IntxSegAttr_", StringComparison.Ordinal))
            {
                return TrackerHasAttribute("intx", r[0], key.Substring(12), value);
            }
            switch (key)
            {
                case "IntxSegWorkgroup": return TrackerLike(r[12], value);
                case "IntxSegAppIncidentId": return TrackerSame(r[19], value);
                case "IntxSegAccountCode": return TrackerSame(r[16], value);
                case "IntxSegSiteId": return TrackerSame(r[18], value);
                case "INTXSEGIntxTypeID": return TrackerSame(r[1], value);
                case "IntxSegType": return (TrackerNumber(r[7]) & TrackerNumber(value)) != 0;
                case "IntxSegStartDateTime": return TrackerInRange(r[9], value);
                case "IntxSegDuration": return TrackerInRange(r[10], value);
                case "IntxPartConnection": return participants.Any(p => TrackerLike(p[15], value));
                case "IntxPartStation": return participants.Any(p => TrackerLike(p[17], value));
                case "IntxPartWrapUpCode": return participants.Any(p => TrackerSame(p[20], value));
                case "IntxPartDisplayName": return participants.Any(p => TrackerLike(p[16], value));
                case "IntxPartRole": return participants.Any(p => TrackerSame(p[8], value));
                case "IntxPartCallIDKey": return participants.Any(p => TrackerSame(p[SegmentCallIdKey], value));
                case "MyIndivID": return participants.Any(p => TrackerSame(p[SegmentIndividual], value));
                case "MyOrgID": return participants.Any(p => TrackerSame(p[5], value));
                case "MyLocID": return participants.Any(p => TrackerSame((_TrackerTables["individual"].Find(p[SegmentIndividual]) ?? new string[26])[18], value));
            }
            bool known = false;
            foreach (var participant in participants)
            {
                bool? match = key.StartsWith("Org", StringComparison.Ordinal) ? TrackerOrganizationMatches(_TrackerTables["organization"].Find(participant[5]), key, value)
                    : TrackerIndividualMatches(_TrackerTables["individual"].Find(participant[SegmentIndividual]) ?? new string[26], key, value);
                if (match == null)
                {
                    return null;
                }
                known = true;
                if (match.Value)
                {
                    return true;
                }
            }
            return known ? false : TrackerIndividualMatches(new string[26], key, value) == null ? (bool?)null : false;
        }

        /// <summary>
        /// SearchInteractions(filter): a row set of id, conference, type id and name, segment
        /// types, start, duration, date offset, then of the first two participants last and first
        /// name, IC user, station, organization name, display name and interaction address.
        /// </summary>
        private ProcedureResult SearchTrackerInteractions(ProcedureCall call)
        {
            return RunTrackerSearch(call, _TrackerTables["interaction"].Rows, TrackerInteractionMatches, 22, r =>
            {
                var row = new List<string> { r[0], r[4], r[1], TrackerInteractionTypeNames[Math.Max(0, Math.Min(TrackerInteractionTypeNames.Length - 1, (int)TrackerNumber(r[1])))], r[7] ?? "0", r[9], r[10], r[17] };
                foreach (var participant in _TrackerSegments.Where(s => TrackerSame(s[0], r[0])).Concat(new[] { new string[21], new string[21] }).Take(2))
                {
                    string[] individual = _TrackerTables["individual"].Find(participant[SegmentIndividual]) ?? new string[26];
                    row.AddRange(new[] { participant[1], participant[2], individual[20], participant[17], participant[4], participant[16], participant[15] });
                }
                return row.ToArray();
            });
        }
    
        /// <summary>The value of an individual's first interaction address of the named type.</summary>
        private string TrackerConnectionOfType(string individualId, string typeName)
        {
            string[] type = _TrackerTables["connectiontype"].Rows.FirstOrDefault(t => TrackerSame(t[1], typeName));
            string[] connection = type == null ? null : _TrackerTables["indivconnection"].Rows.FirstOrDefault(c => TrackerSame(c[1], individualId) && c[2] == type[0]);
            return connection == null ? null : connection[4];
        }

        /// <summary>An owner's default address (else its first, else an empty one).</summary>
        private string[] TrackerDefaultAddress(string table, string ownerId)
        {
            return _TrackerTables[table].Rows.Where(a => TrackerSame(a[2], ownerId)).OrderByDescending(a => a[8]).FirstOrDefault() ?? new string[13];
        }

        /// <summary>
        /// ReverseAddressLookup(value, interaction type, IC user): a row set of the individuals
        /// with that interaction address (private ones only for their owner): id, first, middle
        /// and last name, IC user, department, company, private, location id and name,
        /// organization id and name, default address, phone, fax, e-mail and web address.
        /// </summary>
        private ProcedureResult TrackerReverseAddressLookup(ProcedureCall call)
        {
            string value = call.Parameters[0].Value;
            string user = call.Parameters[2].Value;
            var result = new ProcedureResult();
            lock (_TrackerLock)
            {
                var individuals = _TrackerTables["indivconnection"].Rows.Where(c => value != null && TrackerSame(c[4], value)).Select(c => _TrackerTables["individual"].Find(c[1]))
                    .Where(r => r != null && (r[17] != "1" || TrackerSame(r[21], user))).Distinct().ToList();
                TrackerRowSet(result, 21, individuals.Select(r =>
                {
                    string[] location = _TrackerTables["location"].Find(r[18]) ?? new string[13];
                    string[] organization = _TrackerTables["organization"].Find(r[15]) ?? new string[13];
                    string[] address = TrackerDefaultAddress("indivaddress", r[0]);
                    return new[] { r[0], r[4], r[5], r[3], r[20], r[6], r[7], r[17], location[0], location[2], organization[0], organization[1],
                        address[3], address[4], address[5], address[6], address[7],
                        TrackerConnectionOfType(r[0], "Phone"), TrackerConnectionOfType(r[0], "Fax"), TrackerConnectionOfType(r[0], "E-mail"), TrackerConnectionOfType(r[0], "Web") };
                }).ToList());
            }
            return result;
        }

        /// <summary>
        /// SearchForResolutionCandidates(interaction address, interaction type, first name, last
        /// name, organization id and name, location id and name; the candidates out, as the
        /// library's RWPResultSet XML): the individuals with that interaction address (definitive
        /// results) or, without one, those whose names, organization and location match.
        /// </summary>
        private ProcedureResult SearchTrackerResolutionCandidates(ProcedureCall call)
        {
            string[] given = call.Parameters.Take(8).Select(p => p.Value ?? string.Empty).ToArray();
            var rows = new List<RWPResultXML>();
            lock (_TrackerLock)
            {
                foreach (string[] r in _TrackerTables["individual"].Rows)
                {
                    bool byAddress = given[0].Length > 0 && _TrackerTables["indivconnection"].Rows.Any(c => TrackerSame(c[1], r[0]) && TrackerSame(c[4], given[0]));
                    string[] organization = _TrackerTables["organization"].Find(r[15]) ?? new string[13];
                    string[] location = _TrackerTables["location"].Find(r[18]) ?? new string[13];
                    bool byName = given[0].Length == 0 && TrackerLike(r[4], given[2]) && TrackerLike(r[3], given[3]) && (given[4].Length == 0 || TrackerSame(r[15], given[4]))
                        && TrackerLike(organization[1], given[5]) && (given[6].Length == 0 || TrackerSame(r[18], given[6])) && TrackerLike(location[2], given[7]);
                    if (!byAddress && !byName)
                    {
                        continue;
                    }
                    string[] address = TrackerDefaultAddress("indivaddress", r[0]);
                    rows.Add(new RWPResultXML
                    {
                        IndivIndividualId = r[0], IndivFirstName = r[4], IndivMiddleName = r[5], IndivLastName = r[3], IndivICUserId = r[20],
                        IndivCompany = r[7], IndivDepartment = r[6], IndivJobTitle = r[8], IndivIndividualTypeId = r[1], IndivTitleId = r[2],
                        IndivBusinessStreetAddress = address[3], IndivBusinessCity = address[4], IndivBusinessState = address[5], IndivBusinessZip = address[6], IndivBusinessCountry = address[7],
                        IndivBusinessPhone = TrackerConnectionOfType(r[0], "Phone"), IndivBusinessEmail = TrackerConnectionOfType(r[0], "E-mail"),
                        OrgOrganizationId = organization[0], OrgName = organization[1], LocLocationId = location[0], LocName = location[2],
                        GeneralInteractionAddress = given[0], GeneralSource = "Tracker",
                        GeneralIsPrivate = r[17] == "1" ? "1" : "0", GeneralIsDefinitiveResult = byAddress ? "1" : "0"
                    });
                }
            }
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                new XmlSerializer(typeof(RWPResultSet)).Serialize(writer, new RWPResultSet { Results = rows.ToArray() });
                TrackerOut(call, 8, writer.ToString());
            }
            return new ProcedureResult();
        }

        /// <summary>
        /// CompleteRwp(RWPResultSet XML, definitive): resolves each row's live interaction
        /// (ICInteractionID) to its individual, which GetCurSegOrgIndiv then reports for it.
        /// </summary>
        private ProcedureResult CompleteTrackerResolution(ProcedureCall call)
        {
            RWPResultSet resultSet;
            using (var reader = new StringReader(call.Parameters[0].Value ?? string.Empty))
            {
                resultSet = (RWPResultSet)new XmlSerializer(typeof(RWPResultSet)).Deserialize(reader);
            }
            lock (_TrackerLock)
            {
                foreach (RWPResultXML row in resultSet.Results ?? new RWPResultXML[0])
                {
                    string[] individual = _TrackerTables["individual"].Find(row.IndivIndividualId);
                    if (string.IsNullOrEmpty(row.SpecialICInteractionId) || individual == null)
                    {
                        return ProcedureResult.Failed(-1, "A resolution needs a live interaction and a known individual.");
                    }
                    _TrackerResolutions[row.SpecialICInteractionId] = new[] { individual[0], individual[15], individual[18], TrackerStored(call.Parameters[1]) };
                }
            }
            return new ProcedureResult();
        }

        /// <summary>
        /// The individuals that a tracker directory lists (StandInDirectories.cs), in table order:
        /// the active ones, other than an organization's or location's unknown individual, that
        /// pass its settings (OrganizationID, LocationID, Department, TypeID, and
        /// Address{address type id}City, State, Zip or Country) and its attributes (attribute type
        /// id to value); private ones only for the directory's owner. Each comes as its id and its
        /// contact fields by property name, TrackerData the XML that TrackerContactEntry reads.
        /// </summary>
        private List<KeyValuePair<string, Dictionary<string, string>>> TrackerDirectoryIndividuals(IDictionary<string, string> settings, IDictionary<string, string> attributes, string owner)
        {
            var listed = new List<KeyValuePair<string, Dictionary<string, string>>>();
            lock (_TrackerLock)
            {
                foreach (string[] r in _TrackerTables["individual"].Rows)
                {
                    bool unknown = _TrackerTables["organization"].Rows.Concat(_TrackerTables["location"].Rows).Any(o => TrackerSame(o[10], r[0]));
                    if (r[16] != "1" || unknown || (r[17] == "1" && !TrackerSame(r[21], owner))
                        || !settings.All(s => TrackerDirectorySettingMatches(r, s.Key, s.Value))
                        || !attributes.All(a => _TrackerTables["attribute"].Rows.Any(t => t[0] == "indiv" && TrackerSame(t[1], r[0]) && TrackerSame(t[2], a.Key) && TrackerSame(t[3], a.Value))))
                    {
                        continue;
                    }
                    var fields = new Dictionary<string, string>
                    {
                        { "FirstName", r[4] }, { "LastName", r[3] }, { "Department", r[6] }, { "Company", r[7] }, { "Title", r[8] }, { "UserId", r[20] },
                        { "BusinessPhone", TrackerConnectionOfType(r[0], "Phone") }, { "BusinessEmail", TrackerConnectionOfType(r[0], "E-mail") },
                        { "AccessRights", "Read" }, { "TrackerData", TrackerDataXml(r[0]) }
                    };
                    listed.Add(new KeyValuePair<string, Dictionary<string, string>>(r[0], fields.Where(f => !string.IsNullOrEmpty(f.Value)).ToDictionary(f => f.Key, f => f.Value)));
                }
            }
            return listed;
        }

        private bool TrackerDirectorySettingMatches(string[] r, string key, string value)
        {
            switch (key)
            {
                case "OrganizationID": return TrackerSame(r[15], value);
                case "LocationID": return TrackerSame(r[18], value);
                case "Department": return TrackerSame(r[6], value);
                case "TypeID": return TrackerSame(r[1], value);
            }
            // Address{address type id}City, State, Zip or Country: an address of that type with that value.
            int field = key.StartsWith("Address", StringComparison.Ordinal)
                ? Array.FindIndex(TrackerAddressKeys, k => k != "Address" && key.EndsWith(k, StringComparison.Ordinal) && key.Length > 7 + k.Length) : -1;
            if (field < 0)
            {
                return false;
            }
            string type = key.Substring(7, key.Length - 7 - TrackerAddressKeys[field].Length);
            return _TrackerTables["indivaddress"].Rows.Any(a => TrackerSame(a[2], r[0]) && TrackerSame(a[1], type) && TrackerSame(a[3 + field], value));
        }

        /// <summary>
        /// An individual's TrackerData: a row for each address (Type Address), interaction
        /// address (Type Connection, its insert time in UTC as yyyyMMddHHmmssZ) and attribute
        /// (Type Attribute), Type first; NULL fields are left out.
        /// </summary>
        private string TrackerDataXml(string individualId)
        {
            var data = new XElement("TrackerData");
            foreach (string[] a in _TrackerTables["indivaddress"].Rows.Where(a => TrackerSame(a[2], individualId)))
            {
                data.Add(TrackerDataRow("Address", "IndivID", a[2], "StreetAddress", a[3], "City", a[4], "State", a[5], "Zip", a[6], "Country", a[7],
                    "TypeID", a[1], "IsDefault", TrackerDataFlag(a[8]), "AddrInstID", a[0], "Version", a[10]));
            }
            foreach (string[] c in _TrackerTables["indivconnection"].Rows.Where(c => TrackerSame(c[1], individualId)))
            {
                DateTime inserted;
                data.Add(TrackerDataRow("Connection", "IndivID", c[1], "Value", c[4], "TypeID", c[2], "SubTypeID", c[3], "IsDefault", TrackerDataFlag(c[5]),
                    "InsertDate", DateTime.TryParse(c[6], CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out inserted) ? inserted.ToUniversalTime().ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "Z" : null,
                    "Version", c[7]));
            }
            foreach (string[] t in _TrackerTables["attribute"].Rows.Where(t => t[0] == "indiv" && TrackerSame(t[1], individualId)))
            {
                data.Add(TrackerDataRow("Attribute", "TypeID", t[2], "FldVal", t[3], "Version", t[4]));
            }
            return data.ToString(SaveOptions.DisableFormatting);
        }

        private static XElement TrackerDataRow(string type, params string[] pairs)
        {
            var row = new XElement("row", new XAttribute("Type", type));
            for (int i = 0; i < pairs.Length; i += 2)
            {
                if (pairs[i + 1] != null)
                {
                    row.Add(new XAttribute(pairs[i], pairs[i + 1]));
                }
            }
            return row;
        }

        private static string TrackerDataFlag(string flag)
        {
            return flag == null ? null : flag == "1" ? "True" : "False";
        }
    }
}
