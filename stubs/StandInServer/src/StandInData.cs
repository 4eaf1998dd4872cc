// Part of the stand-in for the Interaction Center server: its data sources, where the library's
// TransactionClient runs stored procedures (request 350), and the configuration strings that name
// the default data source (request 9). It loads data.txt (the data sources and whether each is
// licensed, the configuration strings, and the notes table of its own procedures).
//
// The stored procedure registry, for the other parts' stand-in files (StandInTracker.cs,
// StandInReporting.cs, ...). In your Start method register one handler a procedure name (the enums
// ParameterType and ParameterDataType are the library's, in PELMEDEX.IceLib.Data.TransactionBuilder):
//
//     Procedure("GetThing", call =>
//     {
//         var result = new ProcedureResult();                 // ReturnCode 0, no warning
//         string id = call.Parameters[0].Value;               // null when the caller sent NULL
//         call.Parameters[1].Value = "42";                    // an Out / InOut / Return value (null = NULL)
//         result.AddRowSet().Column("Id", ParameterDataType.Integer).Column("Name", ParameterDataType.String)
//               .Row("42", "forty-two");                      // one row set (Tables[1], [2], ... on the client)
//         return result;
//     });
//
// - ProcedureCall: Procedure (the real name, also for an out-of-band "ExecAsyncTran" call),
//   TransactionName, DataSource (connection information without "ICDS:"), User (the logged-in user
//   id), UserId (the settings' user id), ReadOnly, RowLimit, WebRequestorToken, and Parameters in the
//   caller's order: Position (1-based), Direction (ParameterType In/Out/InOut/Return), DataType (the
//   ParameterDataType without its Null form: Integer, String, DateTime, ...), Value (string, null for
//   NULL; Out and Return parameters arrive null) and Name (sent back as the parameter metadata name).
// - ProcedureResult: ReturnCode (negative: the client reports failure with WarningMessage), the
//   WarningMessage, and RowSets; ProcedureResult.Failed(code, text) refuses a call, and
//   ProcedureRowSet.Count(n) is a row-count set (one RowCountInteger column). A Return parameter
//   left null gets the ReturnCode. A handler that throws answers with ReturnCode -1 and the
//   exception's message.
// - What the client sees: the returned parameters in ResultSet.Tables[0], row Position-1 (column 2
//   the data type code, its Null form when NULL; column 3 the value); each row set in Tables[1],
//   [2], ...: without row set metadata its columns are "Data Type 0", ... and its first row holds
//   the columns' type codes; with it, the columns carry their names and the rows follow alone.
// - The codec (TransactionClient's request string in, its reply string out, with or without the
//   parameter and row set metadata, the row limit, out-of-band execution and its completion event,
//   an unknown procedure or data source, the -900 status of an unlicensed data source) is done once
//   here; a handler only works on its tables. Guard a handler's tables with a lock of its own.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.StandIn
{
    /// <summary>A stored procedure of a part's stand-in: the decoded call in, what the reply carries out.</summary>
    internal delegate ProcedureResult ProcedureHandler(ProcedureCall call);

    /// <summary>A stored procedure call as the client sent it.</summary>
    internal class ProcedureCall
    {
        public string Procedure;
        public string TransactionName;
        public string DataSource;
        public string User;
        public string UserId;
        public bool ReadOnly;
        public int RowLimit;
        public string WebRequestorToken;
        public readonly List<ProcedureParameter> Parameters = new List<ProcedureParameter>();
    }

    /// <summary>A parameter of a call; Value is null for NULL.</summary>
    internal class ProcedureParameter
    {
        public int Position;
        public string Name;
        public ParameterType Direction;
        public ParameterDataType DataType;
        public string Value;

        public bool IsReturned
        {
            get { return Direction == ParameterType.Out || Direction == ParameterType.InOut || Direction == ParameterType.Return; }
        }
    }

    /// <summary>What a procedure gives back.</summary>
    internal class ProcedureResult
    {
        public int ReturnCode;
        public string WarningMessage = string.Empty;
        public readonly List<ProcedureRowSet> RowSets = new List<ProcedureRowSet>();

        public ProcedureRowSet AddRowSet()
        {
            var rowSet = new ProcedureRowSet();
            RowSets.Add(rowSet);
            return rowSet;
        }

        /// <summary>A result that refuses the call: a negative return code and its message.</summary>
        public static ProcedureResult Failed(int returnCode, string warningMessage)
        {
            return new ProcedureResult { ReturnCode = returnCode, WarningMessage = warningMessage };
        }
    }

    /// <summary>A row set: named, typed columns and rows of values (null for NULL).</summary>
    internal class ProcedureRowSet
    {
        public readonly List<string> Columns = new List<string>();
        public readonly List<ParameterDataType> Types = new List<ParameterDataType>();
        public readonly List<string[]> Rows = new List<string[]>();

        public ProcedureRowSet Column(string name, ParameterDataType type)
        {
            Columns.Add(name);
            Types.Add(type);
            return this;
        }

        public ProcedureRowSet Row(params string[] values)
        {
            if (values.Length != Columns.Count)
            {
                throw new ArgumentException("A row needs one value a column.");
            }
            Rows.Add(values);
            return this;
        }

        /// <summary>A row-count set: one RowCountInteger column, one row.</summary>
        public static ProcedureRowSet Count(long rows)
        {
            return new ProcedureRowSet().Column("RowCount", ParameterDataType.RowCountInteger).Row(rows.ToString(CultureInfo.InvariantCulture));
        }
    }

    public partial class StandInServer
    {
        private const int ExecuteTransactionRequest = 350;
        private const int ConfigurationStringsRequest = 9;
        private const int TransactionCompletedEvent = 350;
        private const string MagicToken = "314484753";
        private const string OutOfBandProcedure = "ExecAsyncTran";
        private const string TransactionTokenName = "TranToken";
        private const int OutOfBandFormatVersion = 1000;
        private const int NotLicensedStatus = -900;

        /// <summary>How long an out-of-band procedure takes before its completion event goes out.</summary>
        private const int OutOfBandRunMilliseconds = 1000;

        private readonly Dictionary<string, ProcedureHandler> _Procedures = new Dictionary<string, ProcedureHandler>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, bool> _DataSources = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _ConfigurationStrings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string[]> _Notes = new List<string[]>();
        private readonly object _DataLock = new object();

        partial void StartData(string folder)
        {
            LoadData(Path.Combine(folder, "data.txt"));
            Answers(AnswerData, ExecuteTransactionRequest, ConfigurationStringsRequest);
            Procedure("GetNotes", GetNotes);
            Procedure("AddNote", AddNote);
            Procedure("CountNotes", CountNotes);
        }

        /// <summary>Registers the handler of a stored procedure; a name registered twice throws at start.</summary>
        private void Procedure(string name, ProcedureHandler handler)
        {
            if (_Procedures.ContainsKey(name))
            {
                throw new InvalidOperationException("Two handlers for stored procedure " + name + ".");
            }
            _Procedures[name] = handler;
        }

        /// <summary>
        /// Reads data.txt: 'source|name|1 or 0' data sources and whether each is licensed,
        /// 'config|name|value' configuration strings and 'note|id|owner|text' rows of the notes table.
        /// </summary>
        private void LoadData(string dataFile)
        {
            foreach (string[] fields in DataLines(dataFile))
            {
                switch (fields[0].Trim())
                {
                    case "source":
                        _DataSources[fields[1].Trim()] = fields[2].Trim() == "1";
                        break;
                    case "config":
                        _ConfigurationStrings[fields[1].Trim()] = fields[2];
                        break;
                    case "note":
                        _Notes.Add(new[] { fields[1].Trim(), fields[2].Trim(), fields[3] });
                        break;
                    default:
                        throw new InvalidDataException("Unknown line in " + dataFile + ": " + string.Join("|", fields));
                }
            }
        }

        /// <summary>Both requests are read with plain SendMessage: their replies carry no error block.</summary>
        private void AnswerData(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            if (request.EventID == ConfigurationStringsRequest)
            {
                // A return code, the count, then each name with its values (none when not set).
                string[] names = reader.ReadStrings();
                writer.Write(0).Write(names.Length);
                lock (_DataLock)
                {
                    foreach (string name in names)
                    {
                        string value;
                        writer.Write(name).Write(_ConfigurationStrings.TryGetValue(name, out value) ? new[] { value } : new string[0]);
                    }
                }
                return;
            }

            string procedure = reader.ReadString();
            string requestString = reader.ReadString();
            string webRequestorToken = reader.BaseStream.Position < reader.BaseStream.Length ? reader.ReadString() : null;
            ExecuteTransaction(connection, procedure, requestString, webRequestorToken, writer);
        }

        /// <summary>Decodes the request string, runs the procedure (or queues it, out of band) and writes status and reply string.</summary>
        private void ExecuteTransaction(Connection connection, string procedure, string requestString, string webRequestorToken, NotifierWriter writer)
        {
            string[] fields = TransactionClient.ParseBuff(new TransactionBuffer(requestString));
            int count;
            if (fields.Length < 19 || fields[1] != MagicToken || !int.TryParse(fields[15], NumberStyles.Integer, CultureInfo.InvariantCulture, out count)
                || count < 0 || fields.Length < 19 + 3 * count)
            {
                writer.Write(0).Write(Field("The request string is not one of a stored procedure call."));
                return;
            }
            string dataSource = fields[6].StartsWith("ICDS:", StringComparison.Ordinal) ? fields[6].Substring(5) : fields[6];
            bool licensed;
            lock (_DataLock)
            {
                if (!_DataSources.TryGetValue(dataSource, out licensed))
                {
                    writer.Write(0).Write(Field("The data source '" + dataSource + "' is not known."));
                    return;
                }
            }
            if (!licensed)
            {
                writer.Write(NotLicensedStatus).Write(Field("The data source '" + dataSource + "' is not licensed."));
                return;
            }

            var call = new ProcedureCall
            {
                Procedure = fields[3],
                TransactionName = fields[4],
                DataSource = dataSource,
                User = connection.User.Id,
                UserId = fields[2],
                ReadOnly = fields[13] == "1",
                WebRequestorToken = webRequestorToken
            };
            int.TryParse(fields[16 + 3 * count], NumberStyles.Integer, CultureInfo.InvariantCulture, out call.RowLimit);
            bool parameterMetadata = fields[14] == "1";
            bool rowSetMetadata = fields[17 + 3 * count] == "1";
            for (int i = 0; i < count; i++)
            {
                int type, dataType;
                if (!int.TryParse(fields[16 + 3 * i], NumberStyles.Integer, CultureInfo.InvariantCulture, out type)
                    || !int.TryParse(fields[17 + 3 * i], NumberStyles.Integer, CultureInfo.InvariantCulture, out dataType))
                {
                    writer.Write(0).Write(Field("Parameter " + (i + 1) + " has no direction or data type."));
                    return;
                }
                // Each data type's NULL form is the code after it (Integer 0, IntegerNull 1, ...).
                call.Parameters.Add(new ProcedureParameter
                {
                    Position = i + 1,
                    Name = "@p" + (i + 1),
                    Direction = (ParameterType)type,
                    DataType = (ParameterDataType)(dataType & ~1),
                    Value = (dataType & 1) == 1 ? null : fields[18 + 3 * i]
                });
            }

            bool outOfBand = string.Equals(call.Procedure, OutOfBandProcedure, StringComparison.OrdinalIgnoreCase) && call.Parameters.Count > 0;
            if (outOfBand)
            {
                // The real name is the last parameter; the reply carries the transaction token in
                // its place, and the procedure's own reply comes later in the completion event.
                ProcedureParameter tokenParameter = call.Parameters[call.Parameters.Count - 1];
                call.Parameters.RemoveAt(call.Parameters.Count - 1);
                call.Procedure = tokenParameter.Value ?? string.Empty;
                string token = Guid.NewGuid().ToString("N");
                tokenParameter.Name = TransactionTokenName;
                tokenParameter.Value = token;
                ProcedureHandler queued;
                if (!_Procedures.TryGetValue(call.Procedure, out queued))
                {
                    writer.Write(0).Write(Field("The stored procedure '" + call.Procedure + "' is not known."));
                    return;
                }
                writer.Write(0).Write(EncodeReply(OutOfBandFormatVersion, new ProcedureResult(), new[] { tokenParameter }, parameterMetadata, rowSetMetadata, call.RowLimit));
                ThreadPool.QueueUserWorkItem(state =>
                {
                    Thread.Sleep(OutOfBandRunMilliseconds);
                    string reply = EncodeReply(1, Run(queued, call), call.Parameters, parameterMetadata, rowSetMetadata, call.RowLimit);
                    if (connection.User != null)
                    {
                        Push(connection, TransactionCompletedEvent, w => w.Write(token).Write(0).Write(reply));
                    }
                });
                return;
            }

            ProcedureHandler handler;
            if (!_Procedures.TryGetValue(call.Procedure, out handler))
            {
                writer.Write(0).Write(Field("The stored procedure '" + call.Procedure + "' is not known."));
                return;
            }
            writer.Write(0).Write(EncodeReply(1, Run(handler, call), call.Parameters, parameterMetadata, rowSetMetadata, call.RowLimit));
        }

        private static ProcedureResult Run(ProcedureHandler handler, ProcedureCall call)
        {
            ProcedureResult result;
            try
            {
                result = handler(call);
            }
            catch (Exception ex)
            {
                result = ProcedureResult.Failed(-1, ex.Message);
            }
            foreach (var parameter in call.Parameters.Where(p => p.Direction == ParameterType.Return && p.Value == null))
            {
                parameter.Value = result.ReturnCode.ToString(CultureInfo.InvariantCulture);
            }
            return result;
        }

        /// <summary>
        /// The reply string that TransactionClient.UnpackResponse reads: format version, return code,
        /// warning; then the returned parameters (ordinal, metadata flag, the metadata when asked
        /// for, data type, value) and the row sets (rows, columns, the column metadata when asked
        /// for, then the column count, the columns' type codes and the rows).
        /// </summary>
        private static string EncodeReply(int formatVersion, ProcedureResult result, IEnumerable<ProcedureParameter> parameters, bool parameterMetadata, bool rowSetMetadata, int rowLimit)
        {
            var reply = new StringBuilder();
            reply.Append(formatVersion).Append('|').Append(result.ReturnCode.ToString(CultureInfo.InvariantCulture)).Append('|').Append(Field(result.WarningMessage));
            if (result.ReturnCode < 0)
            {
                return reply.ToString();
            }
            var returned = parameters.Where(p => p.IsReturned).OrderBy(p => p.Position).ToList();
            reply.Append(returned.Count).Append('|');
            foreach (var parameter in returned)
            {
                int dataType = (int)parameter.DataType | (parameter.Value == null ? 1 : 0);
                reply.Append(parameter.Position).Append('|').Append(parameterMetadata ? "1|" : "0|");
                if (parameterMetadata)
                {
                    reply.Append(Field(parameter.Name)).Append((int)parameter.Direction).Append('|').Append((int)parameter.DataType).Append('|')
                        .Append(Field(TypeName(parameter.DataType))).Append(Field((parameter.Value ?? string.Empty).Length.ToString(CultureInfo.InvariantCulture)))
                        .Append(Field(Radix(parameter.DataType))).Append("1|").Append('|');
                }
                reply.Append(dataType).Append('|').Append(Field(parameter.Value));
            }
            reply.Append(result.RowSets.Count).Append('|');
            foreach (var rowSet in result.RowSets)
            {
                var rows = rowLimit > 0 ? rowSet.Rows.Take(rowLimit).ToList() : rowSet.Rows;
                reply.Append(rows.Count).Append('|').Append(rowSet.Columns.Count).Append('|');
                if (rowSetMetadata)
                {
                    // Name, ordinal, type code, type name, size, precision, scale, nullable.
                    for (int i = 0; i < rowSet.Columns.Count; i++)
                    {
                        reply.Append(Field(rowSet.Columns[i])).Append(i + 1).Append('|').Append((int)rowSet.Types[i]).Append('|')
                            .Append(Field(TypeName(rowSet.Types[i]))).Append("0|").Append(Field(Radix(rowSet.Types[i]))).Append("0|1|");
                    }
                }
                if (rows.Count > 0)
                {
                    reply.Append(rowSet.Columns.Count).Append('|');
                    foreach (var type in rowSet.Types)
                    {
                        reply.Append((int)type).Append('|');
                    }
                    foreach (var row in rows)
                    {
                        foreach (string value in row)
                        {
                            reply.Append(Field(value));
                        }
                    }
                }
            }
            return reply.ToString();
        }

        /// <summary>The name of a data type code.</summary>
        private static string TypeName(ParameterDataType type)
        {
            string[] names = { "Integer", "RowCountInteger", "Boolean", "String", "Real", "DateTime", "Guid" };
            int code = (int)type;
            return code >= 0 && code / 2 < names.Length ? names[code / 2] + ((code & 1) == 1 ? "Null" : string.Empty) : code.ToString(CultureInfo.InvariantCulture);
        }

        private static string Radix(ParameterDataType type)
        {
            return type == ParameterDataType.Integer || type == ParameterDataType.RowCountInteger || type == ParameterDataType.Real ? "10" : string.Empty;
        }

        /// <summary>A value and its separator, quoted as ParseBuff reads it where it holds '|' or '"'.</summary>
        private static string Field(string value)
        {
            value = value ?? string.Empty;
            if (value.IndexOf('|') >= 0 || value.IndexOf('"') >= 0)
            {
                value = "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            return value + "|";
        }

        /// <summary>The notes of an owner, all of them for NULL or an empty owner; read under _DataLock.</summary>
        private IEnumerable<string[]> NotesOf(string owner)
        {
            return _Notes.Where(n => string.IsNullOrEmpty(owner) || string.Equals(n[1], owner, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>GetNotes(owner In, NULL for all): the notes as a row set NoteId, Owner, Text.</summary>
        private ProcedureResult GetNotes(ProcedureCall call)
        {
            string owner = call.Parameters.Count > 0 ? call.Parameters[0].Value : null;
            var result = new ProcedureResult();
            var rowSet = result.AddRowSet().Column("NoteId", ParameterDataType.Integer).Column("Owner", ParameterDataType.String).Column("Text", ParameterDataType.String);
            lock (_DataLock)
            {
                foreach (var note in NotesOf(owner))
                {
                    rowSet.Row(note);
                }
            }
            return result;
        }

        /// <summary>AddNote(owner In, text In, NoteId Out): adds a note; an empty text is refused.</summary>
        private ProcedureResult AddNote(ProcedureCall call)
        {
            if (call.Parameters.Count < 3)
            {
                return ProcedureResult.Failed(-2, "AddNote takes an owner, a text and the new note's id.");
            }
            string text = call.Parameters[1].Value;
            if (string.IsNullOrEmpty(text))
            {
                return ProcedureResult.Failed(-1, "A note needs a text.");
            }
            lock (_DataLock)
            {
                long id = _Notes.Select(n => long.Parse(n[0], CultureInfo.InvariantCulture)).DefaultIfEmpty(0).Max() + 1;
                string idText = id.ToString(CultureInfo.InvariantCulture);
                _Notes.Add(new[] { idText, call.Parameters[0].Value ?? call.User, text });
                call.Parameters[2].Value = idText;
            }
            return new ProcedureResult();
        }

        /// <summary>CountNotes(owner In, NULL for all, Count Out): the number of notes.</summary>
        private ProcedureResult CountNotes(ProcedureCall call)
        {
            if (call.Parameters.Count < 2)
            {
                return ProcedureResult.Failed(-2, "CountNotes takes an owner and the count.");
            }
            string owner = call.Parameters[0].Value;
            lock (_DataLock)
            {
                call.Parameters[1].Value = NotesOf(owner).Count().ToString(CultureInfo.InvariantCulture);
            }
            return new ProcedureResult();
        }
    }
}
