// Part of the stand-in for the Interaction Center server: its reporting database (part 003). It
// runs, through the stored procedure codec of StandInData.cs, the current site id (GetSiteID), an
// interaction's snapshot (GetIntxSumDetail) and the interaction search with its filter string
// (SearchIntxSummary), and the report metadata procedures (sprpt_*): for each kind of metadata
// (categories, reports, parameters, tables, sections, custom data, flexible columns, system
// settings) one table, listed, inserted into, updated and deleted by one shared handler a shape;
// a row that changes reaches the sessions that watch part 001's reporting list of its kind as an
// admin objects event (StandInConfiguration.cs).
// Its tables, interactions, site id and reporting data source come from reporting.txt beside
// server.txt, and the procedures change them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.StandIn
{
    public partial class StandInServer
    {
        /// <summary>
        /// A kind of report metadata: its table, the procedures that list, insert, update and
        /// delete its rows, and which column each parameter of the insert and update fills.
        /// </summary>
        private class StandInReportingKind
        {
            public string Name;
            public string List, Insert, Update, Delete;

            /// <summary>The type of part 001's reporting configuration list that shows the rows.</summary>
            public InternalAdminObjectType AdminType;

            /// <summary>The columns in order (the first is the id); a type suffix :int, :bit or :date, else text.</summary>
            public string[] Columns;

            /// <summary>
            /// The parameters of the insert and the update in order: a column name fills that
            /// column, '-' is not kept, '>seqno' gets the next sequence (within the rows of the
            /// same SequenceScope), '>date' the time of the change and '>result' the outcome (0 done,
            /// 1 the row is gone).
            /// </summary>
            public string[] InsertParameters, UpdateParameters;

            public string SequenceScope;
            public readonly List<Dictionary<string, string>> Rows = new List<Dictionary<string, string>>();

            public string Id
            {
                get { return ColumnName(Columns[0]); }
            }

            public static string ColumnName(string column)
            {
                int colon = column.IndexOf(':');
                return colon < 0 ? column : column.Substring(0, colon);
            }

            public static string ColumnType(string column)
            {
                int colon = column.IndexOf(':');
                return colon < 0 ? string.Empty : column.Substring(colon + 1);
            }
        }

        private const string ReportingVersionColumn = "version";
        private const string ReportingDateColumn = "last_modified_dateUTC";
        private const string ReportingCommon = " version:int last_modified_user last_modified_dateUTC:date release_version";

        /// <summary>The metadata kinds, by the name their lines in reporting.txt begin with.</summary>
        private readonly Dictionary<string, StandInReportingKind> _ReportingKinds = new Dictionary<string, StandInReportingKind>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The interactions that GetIntxSumDetail and SearchIntxSummary read, each by its column names.</summary>
        private readonly List<Dictionary<string, string>> _ReportingInteractions = new List<Dictionary<string, string>>();

        private static readonly string[] ReportingInteractionColumns =
        {
            "SiteID:int", "SeqNo:int", "InteractionID", "InteractionIDKey", "Direction:int", "Disposition:int", "MediaType:int",
            "StartDateTimeUTC:date", "SegmentLog", "CallEventLog", "ANI", "DNIS", "LastICUserID", "LastWorkgroupID", "LineDurationMS:int"
        };

        private int _ReportingSiteId;
        private readonly object _ReportingLock = new object();

        partial void StartReporting(string folder)
        {
            AddReportingKind("category", InternalAdminObjectType.ReportCategory, "sprpt_query_all_categories_2", "sprpt_insert_category", "sprpt_update_category_by_id", "sprpt_delete_category_by_id",
                "category_id name name_resource description description_resource friendly_key is_visible:bit license seqno:int" + ReportingCommon,
                "category_id name name_resource description description_resource friendly_key is_visible license >seqno last_modified_user >date >result",
                "category_id name name_resource description description_resource friendly_key is_visible license seqno version last_modified_user >date >result", null);
            AddReportingKind("report", InternalAdminObjectType.ReportMaster, "sprpt_query_released_reports_3", "sprpt_insert_report_2", "sprpt_update_report_by_id_2", "sprpt_delete_report_by_id",
                "report_id category_id ds_key:int name name_resource description description_resource subtitle subtitle_resource friendly_key linked_report_fk "
                + "assembly_name class_name report_filename report_xml logo_file orientation:int maximum_rows:int last_run_date_time_UTC:date last_run_user_id run_count:int "
                + "is_locked:bit is_visible:bit ic_datasource stored_procedure stored_procedure_count stored_procedure_samp report_type:int license param_page_help_id "
                + "report_page_help_id allow_parameter_edit:bit allow_count:bit require_acl:bit seqno:int notes timeout_period:int is_released:bit" + ReportingCommon,
                "report_id category_id ds_key name name_resource description description_resource subtitle subtitle_resource friendly_key linked_report_fk assembly_name "
                + "class_name report_filename report_xml logo_file orientation maximum_rows is_locked is_visible ic_datasource stored_procedure stored_procedure_count "
                + "stored_procedure_samp report_type license param_page_help_id report_page_help_id allow_parameter_edit allow_count require_acl >seqno notes "
                + "timeout_period is_released last_modified_user >date >result",
                "report_id category_id ds_key name name_resource description description_resource subtitle subtitle_resource friendly_key linked_report_fk assembly_name "
                + "class_name report_filename report_xml logo_file orientation maximum_rows is_locked is_visible ic_datasource stored_procedure stored_procedure_count "
                + "stored_procedure_samp report_type license param_page_help_id report_page_help_id allow_parameter_edit allow_count require_acl seqno notes "
                + "timeout_period is_released version last_modified_user >date >result", "category_id");
            AddReportingKind("parameter", InternalAdminObjectType.ReportParameter, "sprpt_query_all_parameters_2", "sprpt_insert_parameter", "sprpt_update_parameter_by_id", "sprpt_delete_parameter_by_id",
                "parameter_id report_id seqno:int name name_resource description description_resource friendly_key assembly_name class_name user_control_assembly_name "
                + "user_control_class_name source:int data_type:int default_value is_visible:bit is_required:bit display_by_default:bit column_name column_name2 "
                + "convert_date_to_utc:bit parameter_type:int license custom_data_1 custom_data_2 custom_data_3 allow_sample:bit allow_or:bit allow_and:bit max_used:int" + ReportingCommon,
                "parameter_id report_id >seqno name name_resource description description_resource friendly_key assembly_name class_name user_control_assembly_name "
                + "user_control_class_name source data_type default_value is_visible is_required display_by_default column_name column_name2 convert_date_to_utc "
                + "parameter_type license custom_data_1 custom_data_2 custom_data_3 allow_sample allow_or allow_and last_modified_user >date >result",
                "parameter_id report_id seqno name name_resource description description_resource friendly_key assembly_name class_name user_control_assembly_name "
                + "user_control_class_name source data_type default_value is_visible is_required display_by_default column_name column_name2 convert_date_to_utc "
                + "parameter_type license custom_data_1 custom_data_2 custom_data_3 allow_sample allow_or allow_and version last_modified_user >date >result", "report_id");
            AddReportingKind("table", InternalAdminObjectType.ReportTable, "sprpt_query_all_tables", "sprpt_insert_table", "sprpt_update_table_by_id", "sprpt_delete_table_by_id",
                "table_id report_id table_name ic_datasource seqno:int" + ReportingCommon,
                "table_id report_id table_name ic_datasource seqno last_modified_user >date >result",
                "table_id report_id table_name ic_datasource seqno version last_modified_user >date >result", null);
            AddReportingKind("section", InternalAdminObjectType.ReportSection, "sprpt_query_all_sections_2", "sprpt_insert_section", "sprpt_update_section_by_id", "sprpt_delete_section_by_id",
                "section_id report_id section_name is_visible:bit" + ReportingCommon,
                "section_id report_id section_name is_visible last_modified_user >date >result",
                "section_id report_id section_name is_visible version last_modified_user >date >result", null);
            AddReportingKind("customdata", InternalAdminObjectType.ReportCustomData, "sprpt_query_all_customdata_2", "sprpt_insert_customdata", "sprpt_update_customdata_by_id", "sprpt_delete_customdata_by_id",
                "custom_data_id report_id name description encrypted:bit custom_data" + ReportingCommon,
                "custom_data_id report_id name description encrypted custom_data last_modified_user >date >result",
                "custom_data_id report_id name description encrypted custom_data version last_modified_user >date >result", null);
            AddReportingKind("flexcolumn", InternalAdminObjectType.ReportFlexibleColumn, "sprpt_query_all_flexcolumns_2", "sprpt_insert_flexcolumn", "sprpt_update_flexcolumn_by_id", "sprpt_delete_flexcolumn_by_id",
                "flexible_columns_id report_id name name_resource description description_resource column_name" + ReportingCommon,
                "flexible_columns_id report_id name name_resource description description_resource column_name last_modified_user >date >result",
                "flexible_columns_id report_id name name_resource description description_resource column_name version last_modified_user >date >result", null);
            // The system settings are one row, listed and updated only.
            AddReportingKind("systemsetting", InternalAdminObjectType.ReportSystemSetting, "sprpt_query_system_setting_2", null, "sprpt_update_system_set_by_id", null,
                "system_settings_id system_logo_file first_day_of_week:int timeout_period:int" + ReportingCommon, string.Empty,
                "system_settings_id system_logo_file first_day_of_week timeout_period version last_modified_user >date >result", null);

            LoadReporting(Path.Combine(folder, "reporting.txt"));
            foreach (var kind in _ReportingKinds.Values)
            {
                Procedure(kind.List, call => ListReportingRows(kind));
                Procedure(kind.Update, call => UpdateReportingRow(kind, call));
                if (kind.Insert != null)
                {
                    Procedure(kind.Insert, call => InsertReportingRow(kind, call));
                    Procedure(kind.Delete, call => DeleteReportingRow(kind, call));
                }
            }
            Procedure("GetSiteID", GetSiteId);
            Procedure("GetIntxSumDetail", GetInteractionDetail);
            Procedure("SearchIntxSummary", SearchInteractions);
        }

        private void AddReportingKind(string name, InternalAdminObjectType adminType, string list, string insert, string update, string delete, string columns, string insertParameters, string updateParameters, string sequenceScope)
        {
            _ReportingKinds[name] = new StandInReportingKind
            {
                Name = name,
                AdminType = adminType,
                List = list,
                Insert = insert,
                Update = update,
                Delete = delete,
                Columns = columns.Split(' '),
                InsertParameters = insertParameters.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries),
                UpdateParameters = updateParameters.Split(' '),
                SequenceScope = sequenceScope
            };
        }

        /// <summary>
        /// Reads reporting.txt: 'site|id' the current site id, 'interaction|column=value|...' an interaction of the
        /// interaction summary and '&lt;kind&gt;|column=value|...' a row of a metadata table.
        /// </summary>
        private void LoadReporting(string file)
        {
            foreach (string[] fields in DataLines(file))
            {
                string kindName = fields[0].Trim();
                StandInReportingKind kind;
                if (kindName == "site")
                {
                    _ReportingSiteId = int.Parse(fields[1].Trim(), CultureInfo.InvariantCulture);
                }
                else if (kindName == "interaction")
                {
                    _ReportingInteractions.Add(ReportingValues(fields));
                }
                else if (_ReportingKinds.TryGetValue(kindName, out kind))
                {
                    var row = ReportingValues(fields);
                    row[kind.Id] = row[kind.Id].ToLowerInvariant();
                    kind.Rows.Add(row);
                }
                else
                {
                    throw new InvalidDataException("Unknown line in " + file + ": " + string.Join("|", fields));
                }
            }
        }

        private static Dictionary<string, string> ReportingValues(IEnumerable<string> fields)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string field in fields.Skip(1))
            {
                int equals = field.IndexOf('=');
                values[field.Substring(0, equals).Trim()] = field.Substring(equals + 1);
            }
            return values;
        }

        private static ParameterDataType ReportingType(string column)
        {
            switch (StandInReportingKind.ColumnType(column))
            {
                case "int":
                case "bit":
                    return ParameterDataType.Integer;
                case "date":
                    return ParameterDataType.DateTime;
                default:
                    return ParameterDataType.String;
            }
        }

        /// <summary>A value as its column keeps it: a bit as 1 or 0 (the caller sends True or False).</summary>
        private static string ReportingStored(string column, string value)
        {
            if (value != null && StandInReportingKind.ColumnType(column) == "bit")
            {
                bool isSet;
                return (bool.TryParse(value, out isSet) ? isSet : value.Trim() == "1") ? "1" : "0";
            }
            return value;
        }

        /// <summary>The time now (UTC) as the server's rows and events write it.</summary>
        private static string UtcNowText()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>The list procedures (their release version parameter aside): every row of the kind's table.</summary>
        private ProcedureResult ListReportingRows(StandInReportingKind kind)
        {
            var result = new ProcedureResult();
            var rowSet = ReportingRowSet(result, kind.Columns);
            lock (_ReportingLock)
            {
                foreach (var row in kind.Rows)
                {
                    rowSet.Row(kind.Columns.Select(c => ReportingCell(row, StandInReportingKind.ColumnName(c))).ToArray());
                }
            }
            return result;
        }

        private static string ReportingCell(Dictionary<string, string> row, string column)
        {
            string value;
            return row.TryGetValue(column, out value) ? value : null;
        }

        /// <summary>The insert procedures: a new row from the parameters; an id that is taken is refused.</summary>
        private ProcedureResult InsertReportingRow(StandInReportingKind kind, ProcedureCall call)
        {
            List<Action> events;
            lock (_ReportingLock)
            {
                string id = (call.Parameters[0].Value ?? string.Empty).ToLowerInvariant();
                if (FindReportingRow(kind, id) != null)
                {
                    return ProcedureResult.Failed(-1, string.Format(CultureInfo.InvariantCulture, "A {0} with the id {1} exists.", kind.Name, id));
                }
                var row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                row[ReportingVersionColumn] = "1";
                FillReportingRow(kind, kind.InsertParameters, call, row);
                row[kind.Id] = id;
                kind.Rows.Add(row);
                events = TellReportingWatchers(kind, row, InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsAdded);
            }
            events.ForEach(tell => tell());
            return new ProcedureResult();
        }

        /// <summary>The update procedures: the row's columns from the parameters, or result 1 when the row is gone.</summary>
        private ProcedureResult UpdateReportingRow(StandInReportingKind kind, ProcedureCall call)
        {
            List<Action> events;
            lock (_ReportingLock)
            {
                var row = FindReportingRow(kind, call.Parameters[0].Value);
                if (row == null)
                {
                    call.Parameters[call.Parameters.Count - 1].Value = "1";
                    return new ProcedureResult();
                }
                string id = row[kind.Id];
                FillReportingRow(kind, kind.UpdateParameters, call, row);
                row[kind.Id] = id;
                events = TellReportingWatchers(kind, row, InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsUpdated);
            }
            events.ForEach(tell => tell());
            return new ProcedureResult();
        }

        /// <summary>The delete procedures (id, result): result 0 when the row was deleted, 1 when there was none.</summary>
        private ProcedureResult DeleteReportingRow(StandInReportingKind kind, ProcedureCall call)
        {
            var events = new List<Action>();
            lock (_ReportingLock)
            {
                var row = FindReportingRow(kind, call.Parameters[0].Value);
                if (row != null)
                {
                    kind.Rows.Remove(row);
                    events = TellReportingWatchers(kind, row, InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsRemoved);
                }
                if (call.Parameters.Count > 1)
                {
                    call.Parameters[call.Parameters.Count - 1].Value = row != null ? "0" : "1";
                }
            }
            events.ForEach(tell => tell());
            return new ProcedureResult();
        }

        /// <summary>
        /// The properties of part 001's reporting lists that columns fill where the property is
        /// not the column's name without its underscores (the id column fills Id).
        /// </summary>
        private static readonly Dictionary<string, string[]> ReportingPropertyColumns = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "Sequence", new[] { "seqno" } },
            { "LastModifiedDateTimeUtc", new[] { ReportingDateColumn } },
            { "LastModifiedDateTime", new[] { ReportingDateColumn } },
            { "Name", new[] { "name", "section_name" } },
            { "IsEncrypted", new[] { "encrypted" } },
            { "Data", new[] { "custom_data" } },
            { "LinkedReportFriendlyKey", new[] { "linked_report_fk" } },
            { "FileName", new[] { "report_filename" } },
            { "MaxRows", new[] { "maximum_rows" } },
            { "StoredProcedureSample", new[] { "stored_procedure_samp" } },
            { "ParameterPageHelpId", new[] { "param_page_help_id" } },
            { "ConvertDateToGmt", new[] { "convert_date_to_utc" } }
        };

        /// <summary>
        /// Tells the watchers of the kind's reporting list of a row that changed: its id, its name
        /// (the table's name for a table, the id for the system settings) and each watched
        /// property as that list reads it.
        /// </summary>
        private List<Action> TellReportingWatchers(StandInReportingKind kind, Dictionary<string, string> row, int eventId)
        {
            string id = row[kind.Id];
            string displayName = ReportingCell(row, "name") ?? ReportingCell(row, "section_name") ?? ReportingCell(row, "table_name") ?? id;
            return TellReportingWatchers(kind.AdminType, id, displayName ?? string.Empty, property =>
            {
                string[] aliases;
                string column = string.Equals(property, "Id", StringComparison.OrdinalIgnoreCase) ? kind.Columns[0]
                    : kind.Columns.FirstOrDefault(c => ReportingPropertyColumns.TryGetValue(property, out aliases)
                        ? aliases.Contains(StandInReportingKind.ColumnName(c), StringComparer.OrdinalIgnoreCase)
                        : string.Equals(StandInReportingKind.ColumnName(c).Replace("_", string.Empty), property, StringComparison.OrdinalIgnoreCase));
                return column == null ? null : ReportingPropertyValue(column, ReportingCell(row, StandInReportingKind.ColumnName(column)));
            }, eventId);
        }

        /// <summary>
        /// A cell as part 001's reporting lists write the property: a bit as True or False, a time
        /// in seconds since 1970 (0 before), a coded column by the name of its code.
        /// </summary>
        private static string ReportingPropertyValue(string column, string value)
        {
            if (value == null)
            {
                return null;
            }
            int code;
            int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out code);
            switch (StandInReportingKind.ColumnType(column))
            {
                case "bit":
                    return (value == "1").ToString();
                case "date":
                {
                    DateTime time;
                    var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    bool parsed = DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out time);
                    return (parsed && time > epoch ? (int)(time - epoch).TotalSeconds : 0).ToString(CultureInfo.InvariantCulture);
                }
            }
            switch (StandInReportingKind.ColumnName(column))
            {
                case "orientation":
                    return PELMEDEX.IceLib.Reporting.Metadata.Utilities.ConvertToOrientation(code).ToString();
                case "report_type":
                    return PELMEDEX.IceLib.Reporting.Metadata.Utilities.ConvertToReportType(code).ToString();
                case "source":
                    return PELMEDEX.IceLib.Reporting.Metadata.Utilities.ConvertToParameterSource(code).ToString();
                case "data_type":
                    return PELMEDEX.IceLib.Reporting.Metadata.Utilities.ConvertToReportingParameterDataType(code).ToString();
                case "parameter_type":
                    return ((PELMEDEX.IceLib.Reporting.Metadata.ReportingParameterTypes)code).ToString();
                case "first_day_of_week":
                    return ((DayOfWeek)code).ToString();
                default:
                    return value;
            }
        }

        private static Dictionary<string, string> FindReportingRow(StandInReportingKind kind, string id)
        {
            return kind.Rows.FirstOrDefault(r => string.Equals(ReportingCell(r, kind.Id), id, StringComparison.OrdinalIgnoreCase));
        }

        private static void FillReportingRow(StandInReportingKind kind, string[] parameters, ProcedureCall call, Dictionary<string, string> row)
        {
            for (int i = 0; i < parameters.Length && i < call.Parameters.Count; i++)
            {
                string name = parameters[i];
                var parameter = call.Parameters[i];
                switch (name)
                {
                    case "-":
                        break;
                    case ">seqno":
                    {
                        // One after the last of the kind's rows, or of those that share the scope (the report's category, ...).
                        string scope = kind.SequenceScope == null ? null : call.Parameters[Array.IndexOf(parameters, kind.SequenceScope)].Value;
                        int next = kind.Rows.Where(r => scope == null || string.Equals(ReportingCell(r, kind.SequenceScope), scope, StringComparison.OrdinalIgnoreCase))
                            .Select(r => ReportingCell(r, "seqno")).Select(s => string.IsNullOrEmpty(s) ? 0 : int.Parse(s, CultureInfo.InvariantCulture)).DefaultIfEmpty(0).Max() + 1;
                        parameter.Value = row["seqno"] = next.ToString(CultureInfo.InvariantCulture);
                        break;
                    }
                    case ">date":
                        parameter.Value = row[ReportingDateColumn] = UtcNowText();
                        break;
                    case ">result":
                        parameter.Value = "0";
                        break;
                    default:
                        string column = kind.Columns.First(c => StandInReportingKind.ColumnName(c) == name);
                        row[name] = ReportingStored(column, parameter.Value);
                        break;
                }
            }
        }

        /// <summary>GetSiteID(site Out): the current site id.</summary>
        private ProcedureResult GetSiteId(ProcedureCall call)
        {
            call.Parameters[0].Value = _ReportingSiteId.ToString(CultureInfo.InvariantCulture);
            return new ProcedureResult();
        }

        /// <summary>A row set of the columns given, each named and typed by its :int, :bit or :date suffix (none: text).</summary>
        private static ProcedureRowSet ReportingRowSet(ProcedureResult result, string[] columns)
        {
            var rowSet = result.AddRowSet();
            foreach (string column in columns)
            {
                rowSet.Column(StandInReportingKind.ColumnName(column), ReportingType(column));
            }
            return rowSet;
        }

        private static string[] ReportingInteractionRow(Dictionary<string, string> interaction)
        {
            return ReportingInteractionColumns.Select(c => ReportingCell(interaction, StandInReportingKind.ColumnName(c)) ?? string.Empty).ToArray();
        }

        /// <summary>GetIntxSumDetail(interaction id key, site id, sequence number, language id): the interaction's row, none when unknown.</summary>
        private ProcedureResult GetInteractionDetail(ProcedureCall call)
        {
            var result = new ProcedureResult();
            var rowSet = ReportingRowSet(result, ReportingInteractionColumns);
            lock (_ReportingLock)
            {
                foreach (var interaction in _ReportingInteractions.Where(i => ReportingCell(i, "InteractionIDKey") == call.Parameters[0].Value
                    && ReportingCell(i, "SiteID") == call.Parameters[1].Value && ReportingCell(i, "SeqNo") == call.Parameters[2].Value))
                {
                    rowSet.Row(ReportingInteractionRow(interaction));
                }
            }
            return result;
        }

        /// <summary>
        /// SearchIntxSummary(filter string): the interactions that match each 'NAME=value;' of the
        /// filter ('{a,b}' any of, '[a,b]' a range; SITEID -1 all sites), at most MAXROWS of them,
        /// then the number of all that match.
        /// </summary>
        private ProcedureResult SearchInteractions(ProcedureCall call)
        {
            var filters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string filter in (call.Parameters[0].Value ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = filter.IndexOf('=');
                if (equals <= 0)
                {
                    return ProcedureResult.Failed(-1, "The filter '" + filter + "' has no value.");
                }
                filters[filter.Substring(0, equals)] = filter.Substring(equals + 1);
            }
            int maxRows = int.MaxValue;
            string maxRowsText;
            if (filters.TryGetValue("MAXROWS", out maxRowsText))
            {
                maxRows = int.Parse(maxRowsText, CultureInfo.InvariantCulture);
                filters.Remove("MAXROWS");
            }
            var result = new ProcedureResult();
            var rowSet = ReportingRowSet(result, ReportingInteractionColumns);
            List<Dictionary<string, string>> found;
            lock (_ReportingLock)
            {
                found = _ReportingInteractions.Where(i => filters.All(f => MatchesInteractionFilter(i, f.Key, f.Value))).ToList();
            }
            foreach (var interaction in found.Take(maxRows))
            {
                rowSet.Row(ReportingInteractionRow(interaction));
            }
            result.AddRowSet().Column("TotalRows", ParameterDataType.Integer).Row(found.Count.ToString(CultureInfo.InvariantCulture));
            return result;
        }

        private static bool MatchesInteractionFilter(Dictionary<string, string> interaction, string name, string value)
        {
            switch (name.ToUpperInvariant())
            {
                case "SITEID":
                    return value == "-1" || ReportingCell(interaction, "SiteID") == value;
                case "ANI":
                    return ReportingCell(interaction, "ANI") == value;
                case "DNIS":
                    return ReportingCell(interaction, "DNIS") == value;
                case "DIRECTION":
                    return ReportingCell(interaction, "Direction") == value;
                case "INTERACTIONID":
                    return ReportingCell(interaction, "InteractionID") == value;
                case "ICUSERID":
                    return string.Equals(ReportingCell(interaction, "LastICUserID"), value, StringComparison.OrdinalIgnoreCase);
                case "WORKGROUPID":
                    return string.Equals(ReportingCell(interaction, "LastWorkgroupID"), value, StringComparison.OrdinalIgnoreCase);
                case "MEDIATYPE":
                    return value.Trim('{', '}').Split(',').Contains(ReportingCell(interaction, "MediaType"));
                case "DATETIMERANGE":
                {
                    var range = value.Trim('[', ']').Split(',');
                    DateTime start = DateTime.Parse(ReportingCell(interaction, "StartDateTimeUTC"), CultureInfo.InvariantCulture);
                    return start >= DateTime.Parse(range[0], CultureInfo.InvariantCulture) && start <= DateTime.Parse(range[1], CultureInfo.InvariantCulture);
                }
                case "LINEDURATIONRANGE":
                {
                    var range = value.Trim('[', ']').Split(',');
                    double duration = double.Parse(ReportingCell(interaction, "LineDurationMS"), CultureInfo.InvariantCulture);
                    return duration >= double.Parse(range[0], CultureInfo.InvariantCulture) && duration <= double.Parse(range[1], CultureInfo.InvariantCulture);
                }
                default:
                    throw new InvalidOperationException("The interaction summary has no filter " + name + ".");
            }
        }
    }
}
