/*
 * Keeps report parameter definitions for one session in step with a reporting database, using
 * procedures run by one shared TransactionClient. Add and update build a positional parameter
 * list, execute it, check the execution flag, the return code and the rows sent back, and then
 * store their result in a dictionary cache. Delete instead renumbers the later parameters of the
 * same report through the update path and then reloads everything. All read methods go through one
 * loader that serves from the cache once it is loaded or refills it. Every Async method packs its
 * arguments into a ParameterAsyncState, runs the matching synchronous worker through the task
 * tracker, and reports through a completion callback.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// This is used to manage the report parameters. Use this class to add,
    /// update, delete, or get all report parameters.
    /// </summary>
    class ParameterManager
    {
        #region Constructors


        /// <summary>
        /// Runs every Async method in this class. Each public Async entry takes a task id from it
        /// and hands it a state object, a worker and a completion handler. The constructor creates
        /// it once per instance from the session.
        /// </summary>
        private readonly AsyncTaskTracker<ParameterAsyncState> _ParameterAsyncTaskTracker;
        /// <summary>
        /// The session this manager was built for. It supplies the user id that add and update
        /// write as the modifying user, and the trace context attached to every call.
        /// </summary>
        private readonly Session _Session;
        /// <summary>
        /// One client shared by all operations of this instance. Each Impl method sets its
        /// transaction-scope settings and resets them in a finally block. Global-scope settings it
        /// writes, such as IncludeRowSetMetadata, RowLimit and ConnectionInformation, stay until
        /// another operation overwrites them. Failures also write its LastError.
        /// </summary>
        private readonly TransactionClient _TransactionClient;

        /// <summary>
        /// Private, so instances come only through GetInstance. Builds the cache dictionary, the
        /// task tracker and a transaction client whose user id is set once in global scope. Any
        /// failure is traced and rethrown with throw; so the caller sees the original exception and
        /// stack.
        /// </summary>
        private ParameterManager(Session session)
        {
            try
            {
                Guard.ArgumentNotNull(session, "session");

                _Session = session;
                // _ParameterCache is declared further down with the read methods, but it must
                // exist before any operation runs because add, update and the loader all write to
                // it.
                _ParameterCache = new Dictionary<Guid, ReportParameter>();
                _ParameterAsyncTaskTracker = new AsyncTaskTracker<ParameterAsyncState>(session);
                _TransactionClient = new TransactionClient(_Session);
                // The user id goes into global scope, which the Reset calls leave alone because
                // they are made only on TransactionSettingsTransactionScope.
                _TransactionClient.TransactionSettingsGlobalScope.UserId = _Session.UserId;
            }
            catch (Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Read-only view of the bound session; _Session is readonly, so it cannot change after
        /// construction.
        /// </summary>
        public Session Session { get { return _Session; } }

        #endregion

        #region Instance Management

        /// <summary>
        /// Static, so one cache serves every session and maps each session to its ParameterManager.
        /// The trace topic is handed to it for its own logging.
        /// </summary>
        private static ManagedWeakReferenceCache<Session, ParameterManager> _MetaDataSectionManagerCache
            = new ManagedWeakReferenceCache<Session, ParameterManager>(TraceTopics.Reporting);

        /// <summary>
        /// Gets an instance of a ParameterManager for use by the specified Session object.
        /// </summary>
        /// <param name="session">Reference to the session object to use in communications.</param>
        /// <returns>Reference to the shared ParameterManager instance.</returns>
        public static ParameterManager GetInstance(Session session)
        {
            try
            {
                Guard.ArgumentNotNull(session, "session");

                // The factory lambda is the only call site of the private constructor. Callers
                // passing the same session therefore go through this cache, and any managers it
                // hands out for that session share its parameter cache and transaction client.
                return _MetaDataSectionManagerCache.GetOrCreate(session, () => new ParameterManager(session));
            }
            catch (Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        #endregion

        #region AddReportParameter

        /// <summary>
        /// Inserts one parameter through the add procedure and returns a ReportParameter built from
        /// the caller's values plus the sequence and modified date read back. Values reach the
        /// procedure by position only, since no parameter names are set, so the order of the 32
        /// Parameters.Add calls below must match the procedure's parameter list. Success needs both
        /// Execute returning true and a Success return code; otherwise an IceLibException is
        /// thrown. Transaction-scope settings are reset in every case.
        /// </summary>
        private ReportParameter AddReportParameterImpl(AddReportParameterParameters addReportParameterParameters)
        {
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                // ProcedureName and TransactionName get the same constant, and the name appears in
                // the verbose trace before execution.
                TransactionData transactionData = new TransactionData();

                transactionData.ProcedureName = ReportingDatabaseConstants.ParameterTable.AddParametersSproc;
                transactionData.TransactionName = ReportingDatabaseConstants.ParameterTable.AddParametersSproc;
                TransactionParameter transactionParameter;

                try
                {
                    // Set transaction properties
                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    // This is a writable transaction, so ReadOnly is false. No row-set metadata is
                    // requested in either scope here, while the loader sets the same flags to
                    // true.
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    // ConnectionInformation lives in global scope, so it stays set after the
                    // finally block's Reset.
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    // Create Parameters
                    transactionParameter = new TransactionParameter();
                    // Position 1 is the new parameter's Id as Guid text, using Guid.ToString()'s
                    // default hyphenated format.
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.String;
                    transactionParameter.Value = addReportParameterParameters.Id.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    // Position 2 is the owning report's Id, formatted the same way.
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.String;
                    transactionParameter.Value = addReportParameterParameters.ReportId.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    // Position 3 is an output integer with no value. In the update procedure the
                    // same position carries the sequence as input. The sequence used for the new
                    // object is read back from the result rows after execution, not taken from the
                    // caller.
                    transactionParameter.Type = ParameterType.Out;
                    transactionParameter.DataType = ParameterDataType.Integer;
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    // Position 4 is Name, assigned directly with no null branch.
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.String;
                    transactionParameter.Value = addReportParameterParameters.Name;
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    // This is position 5. Each optional string follows the pattern seen here: the
                    // data type is String on both branches and only the non-null branch assigns
                    // Value. A null property therefore leaves Value at whatever a new
                    // TransactionParameter starts with. The parameter is added either way, which
                    // keeps every later position in place.
                    transactionParameter.Type = ParameterType.In;
                    if (addReportParameterParameters.NameResource == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportParameterParameters.NameResource;
                    }

                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    // Position 6 is Description, with the same null pattern.
                    transactionParameter.Type = ParameterType.In;
                    if (addReportParameterParameters.Description == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportParameterParameters.Description;
                    }

                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    // Position 7 is DescriptionResource, with the same null pattern.
                    transactionParameter.Type = ParameterType.In;
                    if (addReportParameterParameters.DescriptionResource == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportParameterParameters.DescriptionResource;
                    }

                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    // Position 8 is FriendlyKey. The lookup by friendly key later matches on this
                    // value within one report.
                    transactionParameter.Type = ParameterType.In;
                    if (addReportParameterParameters.FriendlyKey == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportParameterParameters.FriendlyKey;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    // Positions 9 to 12 are the assembly and class names and the user-control
                    // assembly and class names, each with the same null pattern.
                    transactionParameter.Type = ParameterType.In;
                    if (addReportParameterParameters.AssemblyName == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportParameterParameters.AssemblyName;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (addReportParameterParameters.ClassName == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportParameterParameters.ClassName;
                    }

                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (addReportParameterParameters.UserControlAssemblyName == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportParameterParameters.UserControlAssemblyName;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (addReportParameterParameters.UserControlClassName == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportParameterParameters.UserControlClassName;
                    }

                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Integer;
                    // Position 13: Utilities.ConvertToInternalParameterSource maps the public
                    // Source enum to the internal enum, which is cast to int and sent as decimal
                    // text. The stored number is therefore the internal value, and
                    // BuildReportParameterObject maps it back with ConvertToParameterSource.
                    transactionParameter.Value = ((int)Utilities.ConvertToInternalParameterSource(addReportParameterParameters.Source)).ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Integer;
                    // Position 14: DataType goes through the same internal mapping, then int and
                    // text. On read, ConvertToReportingParameterDataType maps the stored number
                    // back, and the loader collects rows that come back as None.
                    transactionParameter.Value = ((int)Utilities.ConvertToInternalReportingParameterDataType(addReportParameterParameters.DataType)).ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    // Position 15 is DefaultValue, with the same null pattern.
                    if (addReportParameterParameters.DefaultValue == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportParameterParameters.DefaultValue;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Boolean;
                    // Positions 16 to 18 are booleans sent as bool.ToString(), so the procedure
                    // receives the text True or False with the Boolean data type.
                    transactionParameter.Value = addReportParameterParameters.IsVisible.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Boolean;
                    transactionParameter.Value = addReportParameterParameters.IsRequired.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Boolean;
                    transactionParameter.Value = addReportParameterParameters.DisplayByDefault.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    // Positions 19 and 20 are ColumnName and ColumnName2, each with the same null
                    // pattern.
                    if (addReportParameterParameters.ColumnName == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportParameterParameters.ColumnName;
                    }

                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (addReportParameterParameters.ColumnName2 == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportParameterParameters.ColumnName2;
                    }

                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Boolean;
                    // Position 21 is ConvertDateToUtc, sent as True or False text.
                    transactionParameter.Value = addReportParameterParameters.ConvertDateToUtc.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Integer;
                    // Position 22: ParameterTypes is cast straight to int with no mapping helper,
                    // and BuildReportParameterObject casts the stored int straight back.
                    transactionParameter.Value = ((int)addReportParameterParameters.ParameterTypes).ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.String;
                    // Position 23 is License, assigned directly with no null branch, unlike the
                    // optional strings around it.
                    transactionParameter.Value = addReportParameterParameters.License;
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    // Positions 24 to 26 are the three custom data strings, each with the same
                    // null pattern.
                    if (addReportParameterParameters.CustomData1 == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportParameterParameters.CustomData1;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (addReportParameterParameters.CustomData2 == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportParameterParameters.CustomData2;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (addReportParameterParameters.CustomData3 == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportParameterParameters.CustomData3;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Boolean;
                    // Positions 27 to 29 are AllowSample, AllowOr and AllowAnd, sent as True or
                    // False text.
                    transactionParameter.Value = addReportParameterParameters.AllowSample.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Boolean;
                    transactionParameter.Value = addReportParameterParameters.AllowOr.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Boolean;
                    transactionParameter.Value = addReportParameterParameters.AllowAnd.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.String;
                    // Position 30 is the session's user id as the modifying user, the same value
                    // placed on the returned object.
                    transactionParameter.Value = _Session.UserId;
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.Out;
                    // Positions 31 and 32 are outputs with no values. After execution the code
                    // reads the modified date and sequence from rows of the first result table, at
                    // row indexes given by constants and at column 3, not from these parameter
                    // objects.
                    transactionParameter.DataType = ParameterDataType.DateTime;
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.Out;
                    transactionParameter.DataType = ParameterDataType.Integer;
                    transactionData.Parameters.Add(transactionParameter);

                    // transactionData.ToString() is evaluated as an argument before the trace
                    // call, whatever the trace level.
                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

                    // Execute takes the data by ref; ReturnCode, ResultSet and WarningMessage are
                    // read from it afterwards. A false result means the call itself failed, which
                    // is handled after this block.
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        // ReturnCode is traced before it is checked, so failed calls record it
                        // too.
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);

                        // ReturnCode will return ExecuteProcedureReturnValue.Success (0) on success
                        if (transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // These defaults are used when the result table has no rows: the local
                            // current time, and sequence 0.
                            DateTime lastModifiedDate = DateTime.Now;
                            int sequence = 0;

                            // Only the first result table is read. Both lookups below index rows
                            // by constants and read column 3, so once the table has any row it
                            // must have enough rows for both indexes.
                            if (transactionData.ResultSet.Tables[0].Rows.Count > 0)
                            {
                                //sometimes these values are empty, do not attemp to convert them or we will crash
                                if (transactionData.ResultSet.Tables[0].Rows[ReportingDatabaseConstants.ParameterTable.AddParametersSprocReturnIndexLastModifiedDate][3].ToString().Length > 0)
                                {
                                    // ExtractDateTime receives table 0, the row constant and
                                    // column 3. The length check before it skips the call for
                                    // empty text, which is what a DBNull cell gives from
                                    // ToString(), so such a row keeps the local DateTime.Now
                                    // default.
                                    lastModifiedDate = Utilities.ExtractDateTime(transactionData, 0, ReportingDatabaseConstants.ParameterTable.AddParametersSprocReturnIndexLastModifiedDate, 3, string.Empty, _TransactionClient, TraceTopics.Reporting);
                                }

                                //If the sequence returned is not int, we will ignore it.
                                sequence = Utilities.DataRowValueToInteger(transactionData.ResultSet.Tables[0].Rows[ReportingDatabaseConstants.ParameterTable.AddParametersSprocReturnIndexSequence][3]);
                            }

                            // The sequence argument here is the value read back from the procedure,
                            // or 0 if none came back. The later constant fills the version
                            // constructor slot.
                            ReportParameter parameterAdded = new ReportParameter(
                                addReportParameterParameters.Id,
                                addReportParameterParameters.ReportId,
                                sequence,
                                addReportParameterParameters.Name,
                                addReportParameterParameters.NameResource,
                                addReportParameterParameters.Description,
                                addReportParameterParameters.DescriptionResource,
                                addReportParameterParameters.FriendlyKey,
                                addReportParameterParameters.AssemblyName,
                                addReportParameterParameters.ClassName,
                                addReportParameterParameters.UserControlAssemblyName,
                                addReportParameterParameters.UserControlClassName,
                                addReportParameterParameters.Source,
                                addReportParameterParameters.DataType,
                                addReportParameterParameters.DefaultValue,
                                addReportParameterParameters.IsVisible,
                                addReportParameterParameters.IsRequired,
                                addReportParameterParameters.DisplayByDefault,
                                addReportParameterParameters.ColumnName,
                                addReportParameterParameters.ColumnName2,
                                addReportParameterParameters.ConvertDateToUtc,
                                addReportParameterParameters.ParameterTypes,
                                addReportParameterParameters.License,
                                addReportParameterParameters.CustomData1,
                                addReportParameterParameters.CustomData2,
                                addReportParameterParameters.CustomData3,
                                addReportParameterParameters.AllowSample,
                                addReportParameterParameters.AllowOr,
                                addReportParameterParameters.AllowAnd,
                                (int)ReportingVersions.ImportedConfigVersionNumber, //we set the initial parameter version number to 1.
                                _Session.UserId,
                                lastModifiedDate);

                            // Dictionary.Add throws on a key already present. If the cache already
                            // holds this Id, the call throws after the database insert has gone
                            // through, and the catch below traces and rethrows. When the cache has
                            // not been loaded yet, the new entry sits alone in it until the next
                            // load clears and refills the dictionary.
                            _ParameterCache.Add(parameterAdded.Id, parameterAdded);

                            // The returned object is the same instance stored in the cache.
                            return parameterAdded;
                        }

                        // otherwise we need to throw an error
                        var iceLibException = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                        // Execute succeeded but the return code was not Success. The exception
                        // message is the client's TransactionExecutionErrorString, and the
                        // procedure's WarningMessage goes to the trace and to LastError.
                        TraceTopics.Reporting.exception(iceLibException, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                        _TransactionClient.LastError = transactionData.WarningMessage;

                        throw iceLibException;
                    }

                    // otherwise the server isn't communicating with us
                    var iceLibException2 = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    // Execute returned false. Handling matches the bad-return-code case above, so
                    // the exception text alone does not tell the two cases apart.
                    TraceTopics.Reporting.exception(iceLibException2, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;

                    throw iceLibException2;
                }
                catch (Exception ex)
                {
                    // Every exception from the try, including the two IceLibExceptions thrown
                    // above, is traced here and rethrown unchanged.
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
                finally
                {
                    // Runs on success and on failure alike. It clears the transaction-scope
                    // settings set at the top, so the next operation on the shared client starts
                    // from its own settings.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// AddReportParameter adds a report parameter to a report. The parameters
        /// are what are shown to the user when a report is run, or they can contain
        /// filter queries and search parameters. They can also contain the columns
        /// and dataview that are displayed in a report when it is run. This will add
        /// a report parameter to the end of the list of parameters where the sequence is out
        /// of the range of 0  or less than the current list of parameters sequence.
        /// 
        /// AddReportParameter(AddReportParameterParameters)
        /// 
        /// Returns: ReportParameter
        /// </summary>
        /// <param name="addReportParameterParameters">
        /// addReportParameterParameters is a type of AddReportParameterParameters
        /// and is required.
        /// </param>
        public ReportParameter AddReportParameter(
            AddReportParameterParameters addReportParameterParameters
            )
        {
            // Attaches the session id to the trace context for the duration of the call. The using
            // blocks close the trace scope and the context even when the Impl throws.
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // The argument check comes first because AddReportParameterImpl reads
                    // properties of the argument without a check of its own.
                    Guard.ArgumentNotNull(addReportParameterParameters, "addReportParameterParameters");
                    return AddReportParameterImpl(addReportParameterParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// AddReportParameterAsync adds a report parameter to a report. The parameters
        /// are what are shown to the user when a report is run, or they can contain
        /// filter queries and search parameters. They can also contain the columns
        /// and dataview that are displayed in a report when it is run. This will add
        /// a report parameter to the end of the list of parameters where the sequence is out
        /// of the range of 0  or less than the current list of parameters sequence.
        /// 
        /// AddReportParameterAsync(AddReportParameterParameters, EventHandler&lt;AddReportParameterCompletedEventArgs&gt;, Object)
        /// 
        /// This is the Async version of: ReportParameter
        /// </summary>
        /// <param name="addReportParameterParameters">
        /// addReportParameterParameters is a type of AddReportParameterParameters
        /// and is required.
        /// </param>
        /// <param name="completedCallback">completedCallback is the delegate called when
        /// the async operation completes.</param>
        /// <param name="userState">An object that contains state information for this asynchronous operation.</param>
        public void AddReportParameterAsync(
            AddReportParameterParameters addReportParameterParameters
            , EventHandler<AddReportParameterCompletedEventArgs> completedCallback
            , object userState
        )
        {
            // The task id is created first and placed in the trace context, so even a call that
            // the argument check rejects is traced under its task id.
            long taskId = _ParameterAsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(addReportParameterParameters, "addReportParameterParameters");

                    // Uses the constructor overload that stores the add arguments and the add
                    // callback. Every other operation's fields in the state stay at their
                    // defaults.
                    ParameterAsyncState asyncState = new ParameterAsyncState(
                        addReportParameterParameters
                        , taskId
                        , completedCallback
                        , userState);

                    // PerformTask receives the worker and the completion handler. The worker
                    // writes ParameterReturn, and the completion handler reads it back when
                    // building the event args.
                    _ParameterAsyncTaskTracker.PerformTask(asyncState, AddReportParameterAsyncPerformTask, AddReportParameterAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Worker for AddReportParameterAsync. It re-enters the trace context under the same task
        /// id, runs the synchronous Impl and stores the result on the state. On failure it traces
        /// and rethrows, leaving ParameterReturn null.
        /// </summary>
        private void AddReportParameterAsyncPerformTask(ParameterAsyncState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // Perform async task here.
                    asyncState.ParameterReturn = AddReportParameterImpl(
                        asyncState.AddReportParameterParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the event args from ParameterReturn plus the Exception, Cancelled and UserState
        /// members inherited from AsyncTaskState. The callback is raised only when one was
        /// supplied; with a null callback the outcome is not reported anywhere.
        /// </summary>
        private void AddReportParameterAsyncCompleted(ParameterAsyncState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AddReportParameterCompletedEventArgs eventArgs = new AddReportParameterCompletedEventArgs(
                    asyncState.ParameterReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.AddReportParameterCompletedCallback != null)
                {
                    EventHelper.SafeRaise(
                        asyncState.AddReportParameterCompletedCallback, this, eventArgs, TraceTopics.Reporting);
                }
            }
        }

        #endregion

        #region GetReportParameters

        /// <summary>
        /// Cache of all parameters across every report, keyed by parameter Id. The loader fills it,
        /// add inserts into it, update overwrites by Id, and delete relies on a full reload.
        /// </summary>
        private readonly Dictionary<Guid, ReportParameter> _ParameterCache;
        /// <summary>
        /// Guards the clear-and-refill in GetReportParametersImpl.
        /// </summary>
        private readonly object _ParameterCacheLock = new object();
        /// <summary>
        /// True once the cache has been filled from the database.
        /// </summary>
        private bool _ParameterCacheLoaded;

        /// <summary>
        /// Returns all parameters, from the cache once it has been loaded, otherwise from the get
        /// procedure. refreshCache forces a database read.
        /// </summary>
        private ReadOnlyCollection<ReportParameter> GetReportParametersImpl(bool refreshCache)
        {
            // Shared by every read method, by delete's final refresh and by the async workers. The
            // fast path copies the cached values into a new list. The load path runs the get
            // procedure, requires at least two result tables, rebuilds the dictionary under the
            // lock and returns the values ordered by Sequence. It has no catch of its own: callers
            // trace failures, and the finally block resets transaction scope.
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                try
                {
                    // If cache is populated, return them.  Otherwise, populate first.
                    if (!refreshCache && _ParameterCacheLoaded)
                    {
                        // Fast path, taken when the cache is loaded and no refresh was asked for.
                        // It copies the dictionary values in their enumeration order with no sort,
                        // unlike the ordered list returned after a load. No query is made, so
                        // changes written through other managers are not seen until a refresh.
                        return new ReadOnlyCollection<ReportParameter>(
                            _ParameterCache.Values.ToList());
                    }

                    TransactionData transactionData = new TransactionData();

                    // Set transaction data
                    transactionData.ProcedureName = ReportingDatabaseConstants.ParameterTable.GetParametersSproc;
                    transactionData.TransactionName = ReportingDatabaseConstants.ParameterTable.GetParametersSproc;

                    // Set transaction properties
                    _TransactionClient.TransactionSettingsTransactionScope.Provider =
                        ReportingDatabaseConstants.BaseTable.TransProvider;
                    // Read-only transaction with row-set metadata requested in both scopes, the
                    // reverse of the add, update and delete settings.
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = true;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = true;
                    // RowLimit is set in global scope, so it stays at 100000 for every later call
                    // on this client.
                    _TransactionClient.TransactionSettingsGlobalScope.RowLimit = 100000;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation =
                        ReportingDatabaseConstants.DataSource;
                    // Timeout is set only in this method; add, update and delete do not set it.
                    _TransactionClient.TransactionSettingsTransactionScope.Timeout =
                        ReportingDatabaseConstants.BaseTable.ReportConfigTranProviderTimeoutSeconds;

                    // Create Parameters
                    var transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    // The single input is Utilities.ReleaseVersion. When it is null or empty the
                    // parameter is still added but Value stays unset, the same pattern as the
                    // optional strings in add and update.
                    if (string.IsNullOrEmpty(Utilities.ReleaseVersion))
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = Utilities.ReleaseVersion;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    // Here transactionData itself is passed to the trace, not the result of its
                    // ToString().
                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \n{}",
                        transactionData.TransactionName, transactionData);
                    // A false return skips the whole rebuild and leaves the cache and its loaded
                    // flag as they were. The exception built after this block uses the
                    // transaction-execution message.
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Sets: ");
                        // Requires at least two result tables; with a Tables.Count of 0 or 1 it
                        // throws before touching the cache. The message reports the constant table
                        // index against Count - 1 as the highest available index, so with one
                        // table it reports that index against 0.
                        if (1 >= transactionData.ResultSet.Tables.Count)
                        {
                            _TransactionClient.LastError =
                                string.Format(
                                    "The result set format contained an error. The current result set index ({0})" +
                                    " is out of range for the number of result sets ({1}) contained in" +
                                    " transactionData.ResultSet.Tables[].",
                                    ReportingDatabaseConstants.ParameterTable.GetParametersResultSetIndexParametersTable,
                                    transactionData.ResultSet.Tables.Count - 1);
                            // This failure uses DataFormatErrorString, while a failed Execute uses
                            // TransactionExecutionErrorString.
                            var iceLibException = new IceLibException(_TransactionClient.DataFormatErrorString);
                            TraceTopics.Reporting.exception(iceLibException,
                                "Error executing transaction. Message: {}", _TransactionClient.LastError);
                            throw iceLibException;
                        }

                        // The clear and refill run under the lock, so two loads on this instance
                        // do not interleave their writes to the dictionary.
                        lock (_ParameterCacheLock)
                        {
                            // The cache is cleared and marked unloaded first. If
                            // BuildReportParameterObject throws partway, the dictionary holds only
                            // the rows built so far and the flag stays false, so the next read
                            // reloads instead of serving the partial set.
                            _ParameterCache.Clear();
                            _ParameterCacheLoaded = false;
                            var invalidParameterDataTypesList = new List<string>();

                            // Case-insensitively convert column names to lowercase -- SProc does not respect
                            // casing for column names.
                            for (int j = 0;
                                j < transactionData.ResultSet.Tables[ReportingDatabaseConstants.ParameterTable.GetParametersResultSetIndexParametersTable].Columns.Count;
                                j++)
                            {
                                // Column names are rewritten in place on the result table before
                                // BuildReportParameterObject reads any row.
                                transactionData.ResultSet.Tables[ReportingDatabaseConstants.ParameterTable.GetParametersResultSetIndexParametersTable].Columns[j].ColumnName =
                                    transactionData.ResultSet.Tables[ReportingDatabaseConstants.ParameterTable.GetParametersResultSetIndexParametersTable].Columns[j].ColumnName.ToLowerInvariant();
                            }

                            // Each row becomes one ReportParameter. Row order does not decide the
                            // returned order; that comes from the Sequence sort at the end.
                            for (int i = 0;
                                i < transactionData.ResultSet.Tables[ReportingDatabaseConstants.ParameterTable.GetParametersResultSetIndexParametersTable].Rows.Count;
                                i++)
                            {
                                var parameter = BuildReportParameterObject(
                                    transactionData.ResultSet.Tables[ReportingDatabaseConstants.ParameterTable.GetParametersResultSetIndexParametersTable].Rows[i]);

                                // we have to check to see if the value is already stored in the cache.  If it is,
                                // we overwrite it in case something changed.  Otherwise, we add it to the cache.
                                if (_ParameterCache.ContainsKey(parameter.Id))
                                {
                                    // After the Clear above, a key can already exist only when the
                                    // result set holds two rows with the same Id, and the later
                                    // row then replaces the earlier one. For rows with Ids A, B,
                                    // A, the cache ends with two entries, and A holds the third
                                    // row's values.
                                    _ParameterCache[parameter.Id] = parameter;
                                }

                                // otherwise just add it
                                else
                                {
                                    _ParameterCache.Add(parameter.Id, parameter);
                                }

                                // Catalog parameters with unknown data types and alert the user to fix them.
                                if (parameter.DataType == ReportingParameterDataType.None)
                                {
                                    // A row whose stored data type maps to None is still cached
                                    // and returned. It only adds one line, naming its report, Id,
                                    // name and type, to the list handled after the loop.
                                    invalidParameterDataTypesList.Add(
                                        string.Format(
                                            "Unsupported report parameter data type: ReportID : {0}, ParameterID : {1}, Parameter Name : {2}, Data Type : {3}",
                                            parameter.ReportId, parameter.Id, parameter.Name, parameter.DataType));
                                }
                            }

                            // Runs only when at least one None row was found. The list goes to
                            // HandleInvalidParameterDataTypes, which appends more lines to it, and
                            // the procedure's WarningMessage is stored as LastError. The load
                            // still completes, and the flag below is still set.
                            if (invalidParameterDataTypesList.Any())
                            {
                                HandleInvalidParameterDataTypes(invalidParameterDataTypesList);
                                _TransactionClient.LastError = transactionData.WarningMessage;
                            }

                            // Set last, inside the lock, so the fast path is used only after a
                            // load that reached the end of the loop.
                            _ParameterCacheLoaded = true;
                        }

                        // Built after the lock is released, from the dictionary's current values
                        // ordered ascending by Sequence. OrderBy is a stable sort, so equal
                        // sequences keep their dictionary enumeration order.
                        return new ReadOnlyCollection<ReportParameter>(_ParameterCache.Values.ToList().OrderBy(p => p.Sequence).ToList<ReportParameter>());
                    }

                    // there was a problem communicating with the server
                    var iceLibException2 = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    // Execute returned false. WarningMessage is traced and stored as LastError,
                    // and the cache keeps its previous contents and loaded flag.
                    TraceTopics.Reporting.exception(iceLibException2, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;

                    throw iceLibException2;
                }
                finally
                {
                    // Resets the provider, read-only, metadata and timeout settings set above,
                    // whether the load succeeded, threw the format error or failed to execute.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// Raises an exception if the any report parameters with unknown ReportingParameterDataTypes 
        /// are encountered.  
        /// Any parameters that fall into this bucket have already been defaulted to report parameter
        /// data type of None.  
        /// </summary>
        /// <param name="invalidParameterDataTypesList">List of report parameters with the invalid data type(s).  
        /// This is used to craft a useful exception message prompting the user with a solution for 
        /// this problem.</param>
        internal void HandleInvalidParameterDataTypes(List<string> invalidParameterDataTypesList)
        {
            //Get the valid reporting parameter data types as a collection of strings.
            var validParameterDataTypes = Enum.GetValues(typeof(ReportingParameterDataType))
                .Cast<ReportingParameterDataType>()
                .Where(reportingParameterDataType => reportingParameterDataType != ReportingParameterDataType.None)
                .Select(reportingParameterDataType => reportingParameterDataType.ToString())
                .ToList();

            //Add a info about the invalid parameters at the end.
            invalidParameterDataTypesList.Add("Unknown parameter data types have been defaulted to data type None.  Correct these parameter data types and import the file again.");
            // Appends to the caller's list. After the per-parameter lines and the note come a
            // brace-opening line, the valid type names one per element, and a closing line. With
            // one invalid parameter and two valid types A and B, the joined text has six lines:
            // the entry, the note, the opener, A, B and the closing line.
            invalidParameterDataTypesList.Add("Valid reporting parameter data types include : {");
            // validParameterDataTypes holds every defined member of ReportingParameterDataType
            // except None, in the order Enum.GetValues returns them.
            invalidParameterDataTypesList.AddRange(validParameterDataTypes);
            invalidParameterDataTypesList.Add("}.");

            // The exception's own message is the client's ReportParameterInvalidDataTypeString.
            // The detailed lines go only to the trace call below, joined with Environment.NewLine.
            var iceLibException = new IceLibException(_TransactionClient.ReportParameterInvalidDataTypeString);

            //Join the list as a singe string to make it more readable.
            string iceLibExceptionMessage = string.Join(Environment.NewLine,
                invalidParameterDataTypesList.ToArray());

            // The exception object is handed to the trace together with the joined text. The
            // method then returns to the loader, which goes on to set LastError and mark the cache
            // loaded.
            TraceTopics.Reporting.exception(iceLibException, "Error executing transaction. Message: {}", iceLibExceptionMessage);
        }

        /// <summary>
        /// GetReportParameters gets the report parameters. The report parameters
        /// are those parameters that will be shown to the user when a report is run.
        /// Also, a report parameter may contain SQL queries that can be used for
        /// searching data or filtering data. They also contain the columns
        /// and dataview that are displayed in a report when a report is run.
        /// 
        /// GetReportParameters()
        /// 
        /// Returns: ReadOnlyCollection&lt;ReportParameter&gt;
        /// </summary>
        public ReadOnlyCollection<ReportParameter> GetReportParameters()
        {
            // Uses the cache once it is loaded. The first call on a new instance always queries,
            // because the loaded flag starts false.
            return GetReportParameters(false);
        }

        /// <summary>
        /// A refreshCache of true forces the get procedure and a rebuild of the cache even when it
        /// is already loaded.
        /// </summary>
        public ReadOnlyCollection<ReportParameter> GetReportParameters(bool refreshCache)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    return GetReportParametersImpl(refreshCache);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// GetReportParametersAsync gets the report parameters. The report parameters
        /// are those parameters that will be shown to the user when a report is run.
        /// Also, a report parameter may contain SQL queries that can be used for
        /// searching data or filtering data. They also contain the columns
        /// and dataview that are displayed in a report when a report is run.
        /// 
        /// GetReportParametersAsync(EventHandler&lt;GetReportParametersCompletedEventArgs&gt;, Object)
        /// 
        /// This is the Async version of: ReadOnlyCollection&lt;ReportParameter&gt;
        /// </summary>
        /// <param name="completedCallback">completedCallback is the delegate called when
        /// the async operation completes.</param>
        /// <param name="userState">An object that contains state information for this asynchronous operation.</param>
        public void GetReportParametersAsync(
            EventHandler<GetReportParametersCompletedEventArgs> completedCallback
            , object userState
        )
        {
            // Same as the overload below with refreshCache false.
            GetReportParametersAsync(false, completedCallback, userState);
        }

        public void GetReportParametersAsync(
            bool refreshCache
            , EventHandler<GetReportParametersCompletedEventArgs> completedCallback
            , object userState
        )
        {
            // Follows the same task-id-first pattern as AddReportParameterAsync. There is no
            // argument to check here, so the state is built straight away.
            long taskId = _ParameterAsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // Uses the bool overload of the state constructor, which stores refreshCache
                    // as RefreshParameterCache along with the get-all callback.
                    ParameterAsyncState asyncState = new ParameterAsyncState(
                        refreshCache, taskId, completedCallback, userState);

                    _ParameterAsyncTaskTracker.PerformTask(asyncState, GetReportParametersAsyncPerformTask, GetReportParametersAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Worker for GetReportParametersAsync. It runs the shared loader with the stored refresh
        /// flag and keeps the collection on the state as ParametersCollectionReturn.
        /// </summary>
        private void GetReportParametersAsyncPerformTask(ParameterAsyncState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // Perform async task here.
                    asyncState.ParametersCollectionReturn = GetReportParametersImpl(asyncState.RefreshParameterCache);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Wraps ParametersCollectionReturn, which is null when the worker threw, together with the
        /// inherited Exception, Cancelled and UserState.
        /// </summary>
        private void GetReportParametersAsyncCompleted(ParameterAsyncState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                GetReportParametersCompletedEventArgs eventArgs = new GetReportParametersCompletedEventArgs(
                    asyncState.ParametersCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.GetReportParametersCompletedCallback != null)
                {
                    EventHelper.SafeRaise(
                        asyncState.GetReportParametersCompletedCallback, this, eventArgs, TraceTopics.Reporting);
                }
            }
        }

        #endregion

        #region DeleteReportParameter

        /// <summary>
        /// Deletes one row through the delete procedure. On success it renumbers the remaining
        /// parameters of the same report through UpdateReportParameterImpl, then reloads the whole
        /// cache. It returns true only on success; every failure throws. The renumbering starts
        /// from the cached copy of the deleted parameter, so it happens only when that Id is in the
        /// cache at the time of the call.
        /// </summary>
        private bool DeleteReportParameterImpl(Guid reportParameterId)
        {
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                TransactionData transactionData = new TransactionData();

                transactionData.ProcedureName = ReportingDatabaseConstants.ParameterTable.DeleteParametersSproc;
                transactionData.TransactionName = ReportingDatabaseConstants.ParameterTable.DeleteParametersSproc;
                TransactionParameter transactionParameter;

                try
                {
                    // Set transaction properties
                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    // Same writable, no-metadata settings as add and update.
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    // Delete the parameter from the database
                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.String;
                    // Position 1 is the Id to delete as Guid text. Position 2 is an output integer
                    // with no value, and only ReturnCode is examined afterwards.
                    transactionParameter.Value = reportParameterId.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.Out;
                    transactionParameter.DataType = ParameterDataType.Integer;
                    transactionData.Parameters.Add(transactionParameter);

                    // Execute transaction
                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

                    // If Execute returns false, the transaction-execution error at the end is
                    // thrown. If it returns true with a non-Success code, the format error built
                    // from the return code is thrown.
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);
                        // ReturnCode will return ExecuteProcedureReturnValue.Success on success
                        if (transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // The lookup is done in the cache, after the delete has already run on
                            // the server.
                            ReportParameter deletedReportParameter =
                                _ParameterCache.Values.FirstOrDefault(r => r.Id.Equals(reportParameterId));

                            // Handle shifting of all the following parameters
                            if (deletedReportParameter != null)
                            {
                                //Get the sequence of the deleted parameter
                                var sequence = deletedReportParameter.Sequence;

                                //Get the Ids of the parameters of the same report which had a sequence greater than the deleted parameter.
                                var subsequentReportParametersIdsList = new List<Guid>(_ParameterCache.Values.Where(r => r.ReportId.Equals(deletedReportParameter.ReportId) && r.Sequence > sequence)
                                    .Select(parameter => parameter.Id)
                                    .ToList<Guid>());

                                // The Ids were copied into a list first, so the dictionary is not
                                // being enumerated while UpdateReportParameterImpl assigns into
                                // it; each Id is looked up again as the loop reaches it. The list
                                // follows dictionary enumeration order, not Sequence order.
                                // Example: for a report with sequences 1, 2, 3, 4 where 2 is
                                // deleted, updates move 3 to 2 and 4 to 3, each with its version
                                // raised by one.
                                foreach (
                                    var repParameter in subsequentReportParametersIdsList.Select(id => _ParameterCache[id]))
                                {
                                    // Each call is a full update built from the cached object with
                                    // Sequence - 1 and Version + 1. It runs its own transaction
                                    // and resets transaction scope in its own finally block. Any
                                    // failure, such as a non-zero save result, propagates out of
                                    // the delete after the row has already been removed.
                                    UpdateReportParameterImpl(
                                        new UpdateReportParameterParameters(repParameter.Id, repParameter.ReportId,
                                            repParameter.Sequence - 1,
                                            repParameter.Name,
                                            repParameter.NameResource, repParameter.Description,
                                            repParameter.DescriptionResource, repParameter.FriendlyKey,
                                            repParameter.AssemblyName, repParameter.ClassName,
                                            repParameter.UserControlAssemblyName,
                                            repParameter.UserControlClassName, repParameter.Source, repParameter.DataType,
                                            repParameter.DefaultValue, repParameter.IsVisible, repParameter.IsRequired,
                                            repParameter.DisplayByDefault, repParameter.ColumnName, repParameter.ColumnName2,
                                            repParameter.ConvertDateToGmt, repParameter.ParameterType, repParameter.License,
                                            repParameter.CustomData1, repParameter.CustomData2, repParameter.CustomData3,
                                            repParameter.AllowSample, repParameter.AllowOr, repParameter.AllowAnd,
                                            repParameter.Version + 1));
                                }
                            }
                            //Incase of import of config file - as a fallback, refresh the param cache

                            GetReportParametersImpl(true);
                            // Reached after the forced reload above, so the cache has been rebuilt
                            // from the get procedure, renumbered rows included. The reload's
                            // returned collection is discarded.
                            return true;
                        }

                        // otherwise we need to throw an error
                        _TransactionClient.LastError = string.Format(
                            "The result Condition indicated an error.  Error Details:  Result Condition: {0}",
                            transactionData.ReturnCode);
                        // The return code was not Success. LastError carries the code, and the
                        // exception uses DataFormatErrorString.
                        var iceLibException = new IceLibException(_TransactionClient.DataFormatErrorString);
                        TraceTopics.Reporting.exception(iceLibException, "Error executing transaction. Message: {}", _TransactionClient.LastError);

                        throw iceLibException;
                    }

                    // otherwise we need to throw an error
                    var iceLibException2 = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    // Execute returned false. The procedure's WarningMessage goes to the trace and
                    // to LastError.
                    TraceTopics.Reporting.exception(iceLibException2, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw iceLibException2;
                }
                finally
                {
                    // The nested update and reload calls have already reset the scope themselves;
                    // this resets it once more and also covers every throw above.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// DeleteReportParameter deletes the report parameter with the given
        /// report parameter ID. This will remove it, and sequence numbers will fixed
        /// to keep the sequence numbers consecutive. This will also clear the
        /// cache and repopulate it with the current parameters.
        /// 
        /// DeleteReportParameter(Guid)
        /// 
        /// Returns: boolean
        /// </summary>
        /// <param name="parameterId">
        /// parameterId is the ID of the report parameter to delete.
        /// </param>
        public bool DeleteReportParameter(Guid parameterId)
        {
            // Synchronous delete with the usual trace context. Exceptions from the Impl are traced
            // again here and rethrown.
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(parameterId, "parameterId");
                    return DeleteReportParameterImpl(parameterId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// DeleteReportParameterAsync deletes the report parameter with the given
        /// report parameter ID. This will remove it, and sequence numbers will fixed
        /// to keep the sequence numbers consecutive.
        /// 
        /// DeleteReportParameterAsync(Guid, EventHandler&lt;DeleteReportParameterCompletedEventArgs&gt;, Object)
        /// 
        /// This is the Async version of: boolean
        /// </summary>
        /// <param name="parameterId">
        /// parameterId is the ID of the report parameter to delete.
        /// </param>
        /// <param name="completedCallback">completedCallback is the delegate called when
        /// the async operation completes.</param>
        /// <param name="userState">An object that contains state information for this asynchronous operation.</param>
        public void DeleteReportParameterAsync(
            Guid parameterId
            , EventHandler<DeleteReportParameterCompletedEventArgs> completedCallback
            , object userState
        )
        {
            // Creates its task id first, as the other async entry points do, and stores the Guid
            // in DeleteParameterId through the Guid overload of the state constructor.
            long taskId = _ParameterAsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(parameterId, "parameterId");

                    ParameterAsyncState asyncState = new ParameterAsyncState(
                        parameterId
                        , taskId
                        , completedCallback
                        , userState);

                    _ParameterAsyncTaskTracker.PerformTask(asyncState, DeleteReportParameterAsyncPerformTask, DeleteReportParameterAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Worker for DeleteReportParameterAsync. It stores the Impl's result in
        /// ParameterDeleteCompleted, which stays false when the Impl throws.
        /// </summary>
        private void DeleteReportParameterAsyncPerformTask(ParameterAsyncState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // Perform async task here.
                    asyncState.ParameterDeleteCompleted = DeleteReportParameterImpl(
                        asyncState.DeleteParameterId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reports ParameterDeleteCompleted through DeleteReportParameterCompletedEventArgs,
        /// together with the inherited outcome fields.
        /// </summary>
        private void DeleteReportParameterAsyncCompleted(ParameterAsyncState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                DeleteReportParameterCompletedEventArgs eventArgs = new DeleteReportParameterCompletedEventArgs(
                    asyncState.ParameterDeleteCompleted, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.DeleteReportParameterCompletedCallback != null)
                {
                    EventHelper.SafeRaise(
                        asyncState.DeleteReportParameterCompletedCallback, this, eventArgs, TraceTopics.Reporting);
                }
            }
        }

        #endregion

        #region GetReportParameterByFriendlyKey

        /// <summary>
        /// Finds one parameter by FriendlyKey within one report using the shared loader, so
        /// RefreshCache on the argument decides whether the database is queried. Static
        /// string.Equals compares ordinally and case-sensitively, so the key ab does not match AB.
        /// </summary>
        public ReportParameter GetReportParameterByFriendlyKey(
            GetReportParameterByFriendlyKeyParameters getReportParameterByFriendlyKeyParameters)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(getReportParameterByFriendlyKeyParameters, "getReportParameterByFriendlyKeyParameters");

                    // Loads or reuses the full list across all reports, then filters it in memory.
                    var parameters = GetReportParametersImpl(getReportParameterByFriendlyKeyParameters.RefreshCache);

                    // First throws InvalidOperationException when nothing matches, so a missing
                    // key surfaces as an exception, not a null. A parameter whose FriendlyKey is
                    // null only matches a null key.
                    return parameters
                        .Where(s => string.Equals(s.FriendlyKey, getReportParameterByFriendlyKeyParameters.FriendlyKey) &&
                                    s.ReportId.Equals(getReportParameterByFriendlyKeyParameters.ParentId))
                        .ToList()
                        .First();
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async form of the friendly-key lookup. The argument is stored on the state through the
        /// friendly-key overload of the constructor.
        /// </summary>
        public void GetReportParameterByFriendlyKeyAsync(GetReportParameterByFriendlyKeyParameters getReportParameterByFriendlyKeyParameters, EventHandler<GetReportParameterByFriendlyKeyCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _ParameterAsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(getReportParameterByFriendlyKeyParameters,
                        "getReportParameterByFriendlyKeyParameters");

                    var asyncState = new ParameterAsyncState(
                        getReportParameterByFriendlyKeyParameters
                        , taskId
                        , completedCallback
                        , userState);

                    _ParameterAsyncTaskTracker.PerformTask(asyncState, GetReportParameterByFriendlyKeyAsyncPerformTask, GetReportParameterByFriendlyKeyAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Worker that repeats the filter of GetReportParameterByFriendlyKey without the
        /// intermediate ToList. A key with no match throws from First here too, and the state keeps
        /// ParameterReturn null.
        /// </summary>
        private void GetReportParameterByFriendlyKeyAsyncPerformTask(ParameterAsyncState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // Perform async task here.
                    asyncState.ParameterReturn =
                    GetReportParametersImpl(asyncState.GetReportParameterByFriendlyKeyParameters.RefreshCache).Where(
                        s =>
                        string.Equals(s.FriendlyKey, asyncState.GetReportParameterByFriendlyKeyParameters.FriendlyKey) &&
                        s.ReportId.Equals(asyncState
                            .GetReportParameterByFriendlyKeyParameters
                            .ParentId)).First();
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Raises the friendly-key callback, if one was given, with ParameterReturn and the
        /// inherited outcome fields.
        /// </summary>
        private void GetReportParameterByFriendlyKeyAsyncCompleted(ParameterAsyncState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                GetReportParameterByFriendlyKeyCompletedEventArgs eventArgs =
                    new GetReportParameterByFriendlyKeyCompletedEventArgs(
                        asyncState.ParameterReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.GetReportParameterByFriendlyKeyCompletedCallback != null)
                {
                    EventHelper.SafeRaise(
                        asyncState.GetReportParameterByFriendlyKeyCompletedCallback, this, eventArgs,
                        TraceTopics.Reporting);
                }
            }
        }

        #endregion

        #region GetReportParameterById

        /// <summary>
        /// Finds a parameter by Id through the shared loader. FirstOrDefault makes an unknown Id
        /// return null instead of throwing. Ids are dictionary keys in the cache, so at most one
        /// entry can match.
        /// </summary>
        public ReportParameter GetReportParameterById(
            GetReportParameterByIdParameters getReportParameterByIdParameters)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(getReportParameterByIdParameters, "getReportParameterByIdParameters");

                    var parameters = GetReportParametersImpl(getReportParameterByIdParameters.RefreshCache);

                    return parameters.Where(s => s.Id.Equals(getReportParameterByIdParameters.Id)).FirstOrDefault();
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async lookup by Id. The state is built through the GetReportParameterByIdParameters
        /// overload.
        /// </summary>
        public void GetReportParameterByIdAsync(GetReportParameterByIdParameters getReportParameterByIdParameters, EventHandler<GetReportParameterByIdCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _ParameterAsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(getReportParameterByIdParameters, "getReportParameterByIdParameters");

                    var asyncState = new ParameterAsyncState(
                        getReportParameterByIdParameters
                        , taskId
                        , completedCallback
                        , userState);

                    _ParameterAsyncTaskTracker.PerformTask(asyncState, GetReportParameterByIdAsyncPerformTask, GetReportParameterByIdAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Worker for the async lookup by Id. It uses First, so unlike the synchronous method an
        /// unknown Id makes it throw rather than store null, and ParameterReturn stays null.
        /// </summary>
        private void GetReportParameterByIdAsyncPerformTask(ParameterAsyncState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // Perform async task here.
                    asyncState.ParameterReturn =
                    GetReportParametersImpl(asyncState.GetReportParameterByIdParameters.RefreshCache).Where(
                        s =>
                        s.Id.Equals(asyncState
                            .GetReportParameterByIdParameters
                            .Id)).First();
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Raises the by-Id callback with ParameterReturn and the inherited outcome fields, only if
        /// a callback was given.
        /// </summary>
        private void GetReportParameterByIdAsyncCompleted(ParameterAsyncState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                GetReportParameterByIdCompletedEventArgs eventArgs =
                    new GetReportParameterByIdCompletedEventArgs(
                        asyncState.ParameterReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.GetReportParameterByIdCompletedCallback != null)
                {
                    EventHelper.SafeRaise(
                        asyncState.GetReportParameterByIdCompletedCallback, this, eventArgs,
                        TraceTopics.Reporting);
                }
            }
        }

        #endregion

        #region GetReportParametersByReportId

        /// <summary>
        /// Filters the shared list to one report. After a fresh load the list is in Sequence order
        /// and the filter keeps that order; from the cache fast path it keeps dictionary order. An
        /// unknown report Id gives an empty collection, not an error.
        /// </summary>
        public ReadOnlyCollection<ReportParameter> GetReportParametersByReportId(
            GetReportParametersByReportIdParameters getReportParametersByReportIdParameters)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(getReportParametersByReportIdParameters, "getReportParametersByReportIdParameters");

                    var parameters = GetReportParametersImpl(getReportParametersByReportIdParameters.RefreshCache);

                    var reportParameters = parameters.Where(s => s.ReportId.Equals(getReportParametersByReportIdParameters.ReportId));
                    return new ReadOnlyCollection<ReportParameter>(reportParameters.ToList());
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async filter by report Id. The state is built through the
        /// GetReportParametersByReportIdParameters overload.
        /// </summary>
        public void GetReportParametersByReportIdAsync(GetReportParametersByReportIdParameters getReportParametersByReportIdParameters, EventHandler<GetReportParametersByReportIdCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _ParameterAsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(getReportParametersByReportIdParameters,
                        "getReportParametersByReportIdParameters");

                    var asyncState = new ParameterAsyncState(
                        getReportParametersByReportIdParameters
                        , taskId
                        , completedCallback
                        , userState);

                    _ParameterAsyncTaskTracker.PerformTask(asyncState, GetReportParametersByReportIdAsyncPerformTask, GetReportParametersByReportIdAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Worker that applies the same filter as the synchronous method and writes the result to
        /// ParametersCollectionReturn.
        /// </summary>
        private void GetReportParametersByReportIdAsyncPerformTask(ParameterAsyncState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // Perform async task here.
                    asyncState.ParametersCollectionReturn =
                        new ReadOnlyCollection<ReportParameter>(
                            GetReportParametersImpl(
                            asyncState.GetReportParametersByReportIdParameters
                            .RefreshCache).Where(
                            s =>
                            s.ReportId.Equals(
                                asyncState.GetReportParametersByReportIdParameters.ReportId))
                                            .ToList());
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Raises the by-report callback with ParametersCollectionReturn and the inherited outcome
        /// fields.
        /// </summary>
        private void GetReportParametersByReportIdAsyncCompleted(ParameterAsyncState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                GetReportParametersByReportIdCompletedEventArgs eventArgs =
                    new GetReportParametersByReportIdCompletedEventArgs(
                        asyncState.ParametersCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.GetReportParametersByReportIdCompletedCallback != null)
                {
                    EventHelper.SafeRaise(
                        asyncState.GetReportParametersByReportIdCompletedCallback, this, eventArgs,
                        TraceTopics.Reporting);
                }
            }
        }

        #endregion

        #region UpdateReportParameter

        /// <summary>
        /// Writes every field of one parameter through the update procedure. When both the return
        /// code and the procedure's save result signal success, it replaces the cache entry with a
        /// new ReportParameter built from the input. The Version sent is the caller's value; delete
        /// passes the cached version plus one. A save result of 1, and any other non-zero or
        /// unreadable result, throws with a different LastError text.
        /// </summary>
        private ReportParameter UpdateReportParameterImpl(UpdateReportParameterParameters reportParameterParameters)
        {
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                TransactionData transactionData = new TransactionData();

                transactionData.ProcedureName = ReportingDatabaseConstants.ParameterTable.UpdateParametersSproc;
                transactionData.TransactionName = ReportingDatabaseConstants.ParameterTable.UpdateParametersSproc;
                TransactionParameter transactionParameter;

                try
                {
                    // Set transaction properties
                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    // Same writable, no-metadata settings as add.
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    // Create Parameters
                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.String;
                    // Positions 1 and 2 are the parameter Id and report Id as Guid text, as in
                    // add.
                    transactionParameter.Value = reportParameterParameters.Id.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.String;
                    transactionParameter.Value = reportParameterParameters.ReportId.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Integer;
                    // Position 3 is the sequence as an input, where add has an output integer. The
                    // caller chooses the new position; for example, delete sends the old sequence
                    // minus one.
                    transactionParameter.Value = reportParameterParameters.Sequence.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.String;
                    transactionParameter.Value = reportParameterParameters.Name;
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    // The optional strings from here on follow the same null pattern as in add:
                    // String type on both branches, Value set only when non-null, and the
                    // parameter added either way.
                    if (reportParameterParameters.NameResource == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportParameterParameters.NameResource;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (reportParameterParameters.Description == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportParameterParameters.Description;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (reportParameterParameters.DescriptionResource == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportParameterParameters.DescriptionResource;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (reportParameterParameters.FriendlyKey == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportParameterParameters.FriendlyKey;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (reportParameterParameters.AssemblyName == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportParameterParameters.AssemblyName;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (reportParameterParameters.ClassName == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportParameterParameters.ClassName;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (reportParameterParameters.UserControlAssemblyName == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportParameterParameters.UserControlAssemblyName;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (reportParameterParameters.UserControlClassName == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportParameterParameters.UserControlClassName;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Integer;
                    // Positions 13 and 14 use the same internal enum mapping as add.
                    transactionParameter.Value = ((int)Utilities.ConvertToInternalParameterSource(reportParameterParameters.Source)).ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Integer;
                    transactionParameter.Value = ((int)Utilities.ConvertToInternalReportingParameterDataType(reportParameterParameters.DataType)).ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (reportParameterParameters.DefaultValue == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportParameterParameters.DefaultValue;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Boolean;
                    // The booleans again go as True or False text.
                    transactionParameter.Value = reportParameterParameters.IsVisible.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Boolean;
                    transactionParameter.Value = reportParameterParameters.IsRequired.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Boolean;
                    transactionParameter.Value = reportParameterParameters.DisplayByDefault.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (reportParameterParameters.ColumnName == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportParameterParameters.ColumnName;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (reportParameterParameters.ColumnName2 == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportParameterParameters.ColumnName2;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Boolean;
                    transactionParameter.Value = reportParameterParameters.ConvertDateToUtc.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Integer;
                    // Position 22: ParameterTypes is cast straight to int.
                    transactionParameter.Value = ((int)reportParameterParameters.ParameterTypes).ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.String;
                    transactionParameter.Value = reportParameterParameters.License;
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (reportParameterParameters.CustomData1 == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportParameterParameters.CustomData1;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (reportParameterParameters.CustomData2 == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportParameterParameters.CustomData2;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    if (reportParameterParameters.CustomData3 == null)
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportParameterParameters.CustomData3;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Boolean;
                    transactionParameter.Value = reportParameterParameters.AllowSample.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Boolean;
                    transactionParameter.Value = reportParameterParameters.AllowOr.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Boolean;
                    transactionParameter.Value = reportParameterParameters.AllowAnd.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.Integer;
                    // Position 30 is Version, which add does not send. The remaining positions are
                    // the user id and two outputs, which makes 33 parameters here against 32 in
                    // add.
                    transactionParameter.Value = reportParameterParameters.Version.ToString();
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.In;
                    transactionParameter.DataType = ParameterDataType.String;
                    // Position 31 is the session user id as the modifying user.
                    transactionParameter.Value = _Session.UserId;
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.Out;
                    transactionParameter.DataType = ParameterDataType.DateTime;
                    // Positions 32 and 33 are outputs. The save result and modified date are read
                    // from rows of the first result table instead.
                    transactionData.Parameters.Add(transactionParameter);

                    transactionParameter = new TransactionParameter();
                    transactionParameter.Type = ParameterType.Out;
                    transactionParameter.DataType = ParameterDataType.Integer;
                    transactionData.Parameters.Add(transactionParameter);

                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
                    // Stays 0 when the result cell is null, and int.TryParse also writes 0 when it
                    // fails. Both cases lead to the out-of-date branch below.
                    int saveResult = 0;

                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);

                        // ReturnCode will return ExecuteProcedureReturnValue.Success (0) on success
                        if (transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // The row is chosen by the save-result constant, and the value is
                            // column 3 of ItemArray. A DBNull cell is not null and passes this
                            // check, but its text is empty, so the parse below fails.
                            if (transactionData.ResultSet.Tables[0].Rows[ReportingDatabaseConstants.ParameterTable.UpdateParametersSprocReturnIndexSaveResult].ItemArray[3] != null)
                            {

                                // A failed parse sets saveResult to 0, which skips the success
                                // block and falls through to the out-of-date error. Example: cell
                                // text abc gives saveResult 0 and the out-of-date message with
                                // result 0, text 1 gives the item-deleted message, and text 0
                                // takes the success path.
                                if (int.TryParse(transactionData.ResultSet.Tables[0].Rows[ReportingDatabaseConstants.ParameterTable.UpdateParametersSprocReturnIndexSaveResult].ItemArray[3].ToString(),
                                out saveResult))
                                {
                                    // SaveResult will return 0 on success
                                    if (saveResult == 0)
                                    {
                                        // Local-time default, kept when the modified-date cell is
                                        // empty.
                                        DateTime lastModifiedDate = DateTime.Now;

                                        // Transaction-scope settings are reset here, before
                                        // ExtractDateTime receives the client, and again in the
                                        // finally block.
                                        _TransactionClient.TransactionSettingsTransactionScope.Reset();

                                        //sometimes these values are empty, do not attemp to convert them or we will crash
                                        if (transactionData.ResultSet.Tables[0].Rows[ReportingDatabaseConstants.ParameterTable.UpdateParametersSprocReturnIndexLastModifiedDate][3].ToString().Length > 0)
                                        {
                                            // Same date extraction as add, using the update
                                            // procedure's row constant and column 3.
                                            lastModifiedDate = Utilities.ExtractDateTime(transactionData, 0, ReportingDatabaseConstants.ParameterTable.UpdateParametersSprocReturnIndexLastModifiedDate, 3, string.Empty, _TransactionClient, TraceTopics.Reporting);
                                        }

                                        // Built from the caller's input, not read back from the
                                        // database. Only LastModifiedDate comes from the
                                        // procedure, and the modifying user is the session's.
                                        ReportParameter parameterUpdated = new ReportParameter(
                                            reportParameterParameters.Id,
                                            reportParameterParameters.ReportId,
                                            reportParameterParameters.Sequence,
                                            reportParameterParameters.Name,
                                            reportParameterParameters.NameResource,
                                            reportParameterParameters.Description,
                                            reportParameterParameters.DescriptionResource,
                                            reportParameterParameters.FriendlyKey,
                                            reportParameterParameters.AssemblyName,
                                            reportParameterParameters.ClassName,
                                            reportParameterParameters.UserControlAssemblyName,
                                            reportParameterParameters.UserControlClassName,
                                            reportParameterParameters.Source,
                                            reportParameterParameters.DataType,
                                            reportParameterParameters.DefaultValue,
                                            reportParameterParameters.IsVisible,
                                            reportParameterParameters.IsRequired,
                                            reportParameterParameters.DisplayByDefault,
                                            reportParameterParameters.ColumnName,
                                            reportParameterParameters.ColumnName2,
                                            reportParameterParameters.ConvertDateToUtc,
                                            reportParameterParameters.ParameterTypes,
                                            reportParameterParameters.License,
                                            reportParameterParameters.CustomData1,
                                            reportParameterParameters.CustomData2,
                                            reportParameterParameters.CustomData3,
                                            reportParameterParameters.AllowSample,
                                            reportParameterParameters.AllowOr,
                                            reportParameterParameters.AllowAnd,
                                            reportParameterParameters.Version,
                                            _Session.UserId,
                                            lastModifiedDate);

                                        // The indexer inserts or overwrites, so an Id not yet
                                        // cached is added here instead of throwing as it would in
                                        // add.
                                        _ParameterCache[parameterUpdated.Id] = parameterUpdated;
                                        return parameterUpdated;
                                    }
                                }
                            }
                            // Reached when the save-result cell is null, fails to parse, or parses
                            // to a non-zero value. A value of 1 gives the item-deleted message,
                            // and every other value, including 0 from a failed parse, gives the
                            // out-of-date message. Both throw with DataFormatErrorString and leave
                            // the cache unchanged.
                            if (saveResult == 1)
                            {
                                // we need to throw an error
                                _TransactionClient.LastError = string.Format(
                                    "The result Condition indicated an error.  Error Details: Item Deleted. Result Condition: {0}",
                                    saveResult);
                                var iceLibException = new IceLibException(_TransactionClient.DataFormatErrorString);
                                TraceTopics.Reporting.exception(iceLibException, "Error executing transaction. Message: {}", _TransactionClient.LastError);

                                throw iceLibException;
                            }
                            else
                            {
                                // we need to throw an error
                                _TransactionClient.LastError = string.Format(
                                    "The result Condition indicated an error.  Error Details: Item out of date. Result Condition: {0}",
                                    saveResult);
                                var iceLibException = new IceLibException(_TransactionClient.DataFormatErrorString);
                                TraceTopics.Reporting.exception(iceLibException, "Error executing transaction. Message: {}", _TransactionClient.LastError);

                                throw iceLibException;
                            }
                        }

                        // we need to throw an error
                        _TransactionClient.LastError = string.Format(
                            "The result Condition indicated an error.  Error Details:  Result Condition: {0}",
                            transactionData.ReturnCode);
                        // The return code was not Success. LastError carries the code, and the
                        // result table is not read.
                        var iceLibException2 = new IceLibException(_TransactionClient.DataFormatErrorString);
                        TraceTopics.Reporting.exception(iceLibException2, "Error executing transaction. Message: {}", _TransactionClient.LastError);

                        throw iceLibException2;
                    }

                    // otherwise we need to throw an error
                    var iceLibException4 = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    // Execute returned false. WarningMessage goes to the trace and to LastError,
                    // as in add and delete.
                    TraceTopics.Reporting.exception(iceLibException4, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;

                    throw iceLibException4;
                }
                finally
                {
                    // Resets again after the early Reset on the success path, and also covers
                    // every throw above.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// UpdateReportParameter updates an existing report parameter with new
        /// information. Nothing will be modified except the values that you specify
        /// in the ReportParameter
        /// 
        /// UpdateReportParameter(UpdateReportParameterParameters)
        /// 
        /// Returns: ReportParameter
        /// </summary>
        /// <param name="updateReportParameterParameters">
        /// updateReportParameterParameters is a type of UpdateReportParameterParameters
        /// and is required.
        /// </param>
        public ReportParameter UpdateReportParameter(
            UpdateReportParameterParameters updateReportParameterParameters
            )
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(updateReportParameterParameters, "updateReportParameterParameters");
                    // Only the synchronous public path goes through here. Delete calls the Impl
                    // directly for each renumbered parameter, without this wrapper's trace context
                    // and argument check.
                    return UpdateReportParameterImpl(updateReportParameterParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// UpdateReportParameterAsync updates an existing report parameter with new
        /// information. Nothing will be modified except the values that you specify
        /// in the ReportParameter
        /// 
        /// UpdateReportParameterAsync(UpdateReportParameterParameters, EventHandler&lt;UpdateReportParameterCompletedEventArgs&gt;, Object)
        /// 
        /// This is the Async version of: ReportParameter
        /// </summary>
        /// <param name="updateReportParameterParameters">
        /// updateReportParameterParameters is a type of UpdateReportParameterParameters
        /// and is required.
        /// </param>
        /// <param name="completedCallback">completedCallback is the delegate called when
        /// the async operation completes.</param>
        /// <param name="userState">An object that contains state information for this asynchronous operation.</param>
        public void UpdateReportParameterAsync(
            UpdateReportParameterParameters updateReportParameterParameters
            , EventHandler<UpdateReportParameterCompletedEventArgs> completedCallback
            , object userState
        )
        {
            // Async update. The state is built through the UpdateReportParameterParameters
            // overload.
            long taskId = _ParameterAsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(updateReportParameterParameters, "updateReportParameterParameters");

                    ParameterAsyncState asyncState = new ParameterAsyncState(
                        updateReportParameterParameters
                        , taskId
                        , completedCallback
                        , userState);

                    _ParameterAsyncTaskTracker.PerformTask(asyncState, UpdateReportParameterAsyncPerformTask, UpdateReportParameterAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Worker that stores the Impl's result in ParameterReturn, which stays null when the
        /// update throws.
        /// </summary>
        private void UpdateReportParameterAsyncPerformTask(ParameterAsyncState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace trace = TraceTopics.Reporting.scope())
            {
                TraceTopics.Reporting.status("Invoked.");
                try
                {
                    // Perform async task here.
                    asyncState.ParameterReturn = UpdateReportParameterImpl(
                        asyncState.UpdateReportParameterParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Raises the update callback, if one was supplied, with ParameterReturn and the inherited
        /// outcome fields.
        /// </summary>
        private void UpdateReportParameterAsyncCompleted(ParameterAsyncState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer tracerTaskId = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                UpdateReportParameterCompletedEventArgs eventArgs = new UpdateReportParameterCompletedEventArgs(
                    asyncState.ParameterReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                if (asyncState.UpdateReportParameterCompletedCallback != null)
                {
                    EventHelper.SafeRaise(
                        asyncState.UpdateReportParameterCompletedCallback, this, eventArgs, TraceTopics.Reporting);
                }
            }
        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Private helper that takes a data row and returns it as a populated report parameter object.
        /// This is to prevent members from duplication
        /// </summary>
        /// <param name="dataRow">data row to build the report parameter from</param>
        /// <returns>populated report parameter</returns>
        private static ReportParameter BuildReportParameterObject(DataRow dataRow)
        {
            // Maps one row of the get procedure's parameter table to a ReportParameter, reading
            // each field by its column-name constant through the Utilities converters. The Source
            // and data type integers pass through mapping helpers, while the parameter-types
            // integer is cast straight to ReportingParameterTypes. A C# enum cast accepts any int,
            // so an undefined number becomes an unnamed enum value rather than an error. A missing
            // column or a failed conversion is traced and rethrown, which aborts the loader's
            // refill.
            try
            {
                Guard.ArgumentNotNull(dataRow, "dataRow");
                // The arguments follow the ReportParameter constructor's positional order, the
                // same order add and update use. Sequence, Version, modifying user and date all
                // come from the row here, not from the session.
                return new ReportParameter(
                    Utilities.DataRowValueToGuid(dataRow[ReportingDatabaseConstants.ParameterTable.IdField]),
                    Utilities.DataRowValueToGuid(dataRow[ReportingDatabaseConstants.ParameterTable.ReportIdField]),
                    Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.ParameterTable.SequenceField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ParameterTable.NameField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ParameterTable.NameResourceField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ParameterTable.DescriptionField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ParameterTable.DescriptionResourceField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ParameterTable.FriendlyKeyField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ParameterTable.AssemblyNameField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ParameterTable.ClassNameField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ParameterTable.UserControlAssemblyNameField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ParameterTable.UserControlClassNameField]),
                    Utilities.ConvertToParameterSource(
                        Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.ParameterTable.SourceField])),
                    Utilities.ConvertToReportingParameterDataType(
                        Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.ParameterTable.DataTypeField])),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ParameterTable.DefaultValueField]),
                    Utilities.DataRowValueToBoolean(dataRow[ReportingDatabaseConstants.ParameterTable.IsVisibleField]),
                    Utilities.DataRowValueToBoolean(dataRow[ReportingDatabaseConstants.ParameterTable.IsRequiredField]),
                    Utilities.DataRowValueToBoolean(
                        dataRow[ReportingDatabaseConstants.ParameterTable.DisplayByDefaultField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ParameterTable.ColumnNameField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ParameterTable.ColumnName2Field]),
                    Utilities.DataRowValueToBoolean(
                        dataRow[ReportingDatabaseConstants.ParameterTable.ConvertDateToUtcNameField]),
                    (ReportingParameterTypes)
                    Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.ParameterTable.ParameterTypeField])
                    ,
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ParameterTable.LicenseField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ParameterTable.CustomData1Field]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ParameterTable.CustomData2Field]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.ParameterTable.CustomData3Field]),
                    Utilities.DataRowValueToBoolean(dataRow[ReportingDatabaseConstants.ParameterTable.AllowSampleField]),
                    Utilities.DataRowValueToBoolean(dataRow[ReportingDatabaseConstants.ParameterTable.AllowOrField]),
                    Utilities.DataRowValueToBoolean(dataRow[ReportingDatabaseConstants.ParameterTable.AllowAndField]),
                    Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.ParameterTable.VersionField]),
                    Utilities.DataRowValueToString(
                        dataRow[ReportingDatabaseConstants.ParameterTable.LastModifiedUserField]),
                    Utilities.DataRowValueToDateTime(
                        dataRow[ReportingDatabaseConstants.ParameterTable.LastModifiedDateField]));
            }
            catch (Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }
        #endregion

        #region Async State

        /// <summary>
        /// Carries one async call from its public entry point through the worker to the completion
        /// handler. Each constructor fills only the input and callback fields of one operation and
        /// leaves the rest at their defaults, so each worker and handler reads only its own fields.
        /// The workers write the three result fields.
        /// </summary>
        private class ParameterAsyncState : AsyncTaskState
        {
            /// <summary>
            /// Seven callback fields, one per async operation. At most one is non-null on any
            /// state, set by the matching constructor.
            /// </summary>
            public readonly EventHandler<AddReportParameterCompletedEventArgs> AddReportParameterCompletedCallback;
            public readonly EventHandler<GetReportParametersCompletedEventArgs> GetReportParametersCompletedCallback;
            public readonly EventHandler<DeleteReportParameterCompletedEventArgs> DeleteReportParameterCompletedCallback;
            public readonly EventHandler<GetReportParameterByFriendlyKeyCompletedEventArgs> GetReportParameterByFriendlyKeyCompletedCallback;
            public readonly EventHandler<GetReportParameterByIdCompletedEventArgs> GetReportParameterByIdCompletedCallback;
            public readonly EventHandler<GetReportParametersByReportIdCompletedEventArgs> GetReportParametersByReportIdCompletedCallback;
            public readonly EventHandler<UpdateReportParameterCompletedEventArgs> UpdateReportParameterCompletedCallback;
            /// <summary>
            /// Input fields, readonly and set only in the constructors. DeleteParameterId and
            /// RefreshParameterCache are value types, so for other operations they hold Guid.Empty
            /// and false.
            /// </summary>
            public readonly Guid DeleteParameterId;
            public readonly bool RefreshParameterCache;
            public readonly AddReportParameterParameters AddReportParameterParameters;
            public readonly UpdateReportParameterParameters UpdateReportParameterParameters;
            public readonly GetReportParameterByFriendlyKeyParameters GetReportParameterByFriendlyKeyParameters;
            public readonly GetReportParameterByIdParameters GetReportParameterByIdParameters;
            public readonly GetReportParametersByReportIdParameters GetReportParametersByReportIdParameters;
            /// <summary>
            /// The result fields are not readonly because the workers assign them after
            /// construction. ParametersCollectionReturn serves both the get-all and by-report
            /// operations, and ParameterReturn serves add, update and both single lookups.
            /// </summary>
            public ReadOnlyCollection<ReportParameter> ParametersCollectionReturn;
            public ReportParameter ParameterReturn;
            public bool ParameterDeleteCompleted;

            /// <summary>
            /// Get-all overload: stores the refresh flag and the get-all callback, and passes the
            /// task id and user state to the base.
            /// </summary>
            public ParameterAsyncState(bool refreshCache, long taskId, EventHandler<GetReportParametersCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportParametersCompletedCallback = completedCallback;
                RefreshParameterCache = refreshCache;
            }

            /// <summary>
            /// By-Id overload: stores the lookup arguments, including their RefreshCache flag, and
            /// the by-Id callback.
            /// </summary>
            public ParameterAsyncState(GetReportParameterByIdParameters getReportParameterByIdParameters, long taskId, EventHandler<GetReportParameterByIdCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportParameterByIdParameters = getReportParameterByIdParameters;
                GetReportParameterByIdCompletedCallback = completedCallback;
            }

            /// <summary>
            /// By-report overload: stores the report filter arguments and the by-report callback.
            /// </summary>
            public ParameterAsyncState(GetReportParametersByReportIdParameters getReportParametersByReportIdParameters, long taskId, EventHandler<GetReportParametersByReportIdCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportParametersByReportIdParameters = getReportParametersByReportIdParameters;
                GetReportParametersByReportIdCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Friendly-key overload: stores the key, the parent report Id argument and the
            /// friendly-key callback.
            /// </summary>
            public ParameterAsyncState(GetReportParameterByFriendlyKeyParameters getReportParameterByFriendlyKeyParameters, long taskId, EventHandler<GetReportParameterByFriendlyKeyCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportParameterByFriendlyKeyParameters = getReportParameterByFriendlyKeyParameters;
                GetReportParameterByFriendlyKeyCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Add overload: stores the add arguments and the add callback.
            /// </summary>
            public ParameterAsyncState(AddReportParameterParameters addReportParameterParameters, long taskId, EventHandler<AddReportParameterCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                AddReportParameterParameters = addReportParameterParameters;
                AddReportParameterCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Update overload: stores the update arguments and the update callback.
            /// </summary>
            public ParameterAsyncState(UpdateReportParameterParameters updateReportParameterParameters, long taskId, EventHandler<UpdateReportParameterCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                UpdateReportParameterParameters = updateReportParameterParameters;
                UpdateReportParameterCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Delete overload, told apart from the others by its Guid first argument. It stores
            /// the Id to delete and the delete callback.
            /// </summary>
            public ParameterAsyncState(Guid parameterId, long taskId, EventHandler<DeleteReportParameterCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                DeleteParameterId = parameterId;
                DeleteReportParameterCompletedCallback = completedCallback;
            }
        }

        #endregion
    }
}
