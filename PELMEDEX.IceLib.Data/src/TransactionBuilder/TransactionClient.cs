using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using Version = System.Version;

namespace PELMEDEX.IceLib.Data.TransactionBuilder
{
    /// <summary>
    /// TransactionClient is an intelligent data service provider that lets the client interface with a Tracker database.
    /// </summary>
    /// <remarks>
    /// Once the TransactionClient is created, tuned, and the logon options are set,
    /// you can interface with the data service provider using a generic set of methods.
    /// The parameters that are passed to these methods and returned from the event handlers
    /// are strings.
    /// </remarks>
    public class TransactionClient
    {
        #region Constants

        /// <summary>
        /// The required multi-purpose Session Manager version for functionality provided by this class.
        /// </summary>
        static readonly Version _RequiredMinimumSmVersion = new Version(3, 0);

        /// <summary>
        /// The required Session Manager version for out-of-band Transaction Builder queries.
        /// </summary>
        static readonly Version _RequiredMinimumSmVersionForOutOfBand = new Version(4, 3);

        /// <summary>
        /// The required Interaction Center version for out-of-band Transaction Builder queries.
        /// </summary>
        static readonly Version _RequiredMinimumIcVersionForOutOfBand = new Version(4, 0, 3);

        /// <summary>
        /// The magic token used for Transaction Builder queries.
        /// </summary>
        private const long _MagicToken = 314484753;

        /// <summary>
        /// The maximum trace message size.
        /// </summary>
        private const int _MaximumTraceMessageSize = 60535;

        /// <summary>
        /// The transaction name used for out-of-band Transaction Builder queries.
        /// </summary>
        private const string _OutOfBandTransactionName = "ExecAsyncTran";

        /// <summary>
        /// The name of the column that contains the token value for a transaction.
        /// </summary>
        private const string _TransactionTokenColumnName = "TranToken";

        /// <summary>
        /// The name of the column that contains the name of a parameter.
        /// </summary>
        private const string _NameColumnName = "Name";

        /// <summary>
        /// The name of the column that contains the value of a parameter.
        /// </summary>
        private const string _ValueColumnName = "Value";

        /// <summary>
        /// The minimum transaction token format version for which a transaction token is returned.
        /// </summary>
        private const int _TransactionTokenFormatVersion = 1000;

        /// <summary>
        /// The number of seconds to wait before performing a retry attempt when waiting for the transaction
        /// completed notification.
        /// </summary>
        private const int _TransactionCompletedWaitSecondsPerRetry = 20;

        /// <summary>
        /// The number of millseconds to wait before performing a retry attempt when waiting for the transaction
        /// completed notification.
        /// </summary>
        private const int _TransactionCompletedWaitMillisecondsPerRetry = 20000;

        /// <summary>
        /// The message type of a transaction execution request.
        /// </summary>
        private const long _ExecuteTransactionRequestMessageType = 350;

        /// <summary>
        /// The message type of a configuration strings request.
        /// </summary>
        private const int _ConfigurationStringsRequestMessageType = 9;

        /// <summary>
        /// The status returned by the server when the Tracker license is missing.
        /// </summary>
        private const int _NotLicensedStatus = -900;

        /// <summary>
        /// The value sent for a date/time parameter that carries no input value.
        /// </summary>
        private const string _AdoDateTimeNull = "1980-01-01 00:00:00.000";
        #endregion

        #region Private Fields

        /// <summary>
        /// The localized version of: "Unknown response from data provider."
        /// </summary>
        private readonly string _DataFormatErrorString;

        /// <summary>
        /// The localized version of: "The request to execute the stored procedure did not complete successfully. The server did not respond or there was a communication error."
        /// </summary>
        private readonly string _TransactionExecutionErrorString;

        /// <summary>
        /// The localized version of: "Statistic Parameter Value not valid."
        /// </summary>
        private readonly string _ReportParameterInvalidDataTypeString;

        /// <summary>
        /// The session to use to communicate.
        /// </summary>
        private readonly Session _Session;
        
        /// <summary>
        /// The transaction manager.
        /// </summary>
        private readonly TransactionManager _TransactionManager;

        /// <summary>
        /// The transaction settings transaction scope.
        /// </summary>
        private readonly TransactionSettings _TransactionSettingsTransactionScope;

        /// <summary>
        /// The transaction settings global scope.
        /// </summary>
        private readonly TransactionSettings _TransactionSettingsGlobalScope;

        /// <summary>
        /// The async task tracker.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncTransactionClientState> _AsyncTaskTracker;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the session.
        /// </summary>
        /// <value>
        /// The session.
        /// </value>
        internal Session Session
        {
            get
            {
                return _Session;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionClient"/> class.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
        public TransactionClient(Session session)
        {
            Guard.ArgumentNotNull(session, "session");

            _AsyncTaskTracker = new AsyncTaskTracker<AsyncTransactionClientState>(session);
            
            _Session = session;
            _TransactionSettingsTransactionScope = new TransactionSettings();
            _TransactionSettingsGlobalScope = new TransactionSettings();

            //Load localized strings
            _DataFormatErrorString = Localization.LoadString(_Session, "DATA_FORMAT_ERROR");
            _TransactionExecutionErrorString = Localization.LoadString(_Session, "EXECUTE_NOT_SUCCESSFUL_ERROR");
            _TransactionManager = TransactionManager.GetInstance(_Session);
            _ReportParameterInvalidDataTypeString = Localization.LoadString(_Session, "REPORT_PARAMETER_INVALID_DATA_TYPE");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionClient"/> class.
        /// </summary>
        /// <param name="transactionManager">The transaction manager.</param>
        /// <remarks>
        /// This constructor should only be called by an instance of
        /// <see cref="TransactionManager"/>.
        /// </remarks>
        /// <exception cref="ArgumentNullException"><paramref name="transactionManager"/> is <see langword="null"/>.</exception>
        public TransactionClient(TransactionManager transactionManager)
        {
            Guard.ArgumentNotNull(transactionManager, "transactionManager");

            _AsyncTaskTracker = new AsyncTaskTracker<AsyncTransactionClientState>(transactionManager.Session);
            _Session = transactionManager.Session;
            _TransactionSettingsTransactionScope = new TransactionSettings();
            _TransactionSettingsGlobalScope = new TransactionSettings();

            //Load localized strings
            _DataFormatErrorString = Localization.LoadString(_Session, "DATA_FORMAT_ERROR");
            _TransactionExecutionErrorString = Localization.LoadString(_Session, "EXECUTE_NOT_SUCCESSFUL_ERROR");

            _TransactionManager = transactionManager;
            _ReportParameterInvalidDataTypeString = Localization.LoadString(_Session, "REPORT_PARAMETER_INVALID_DATA_TYPE");
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the transaction settings.
        /// </summary>
        /// <value>
        /// The transaction settings.
        /// </value>
        public TransactionSettings TransactionSettingsTransactionScope
        {
            get
            {
                return _TransactionSettingsTransactionScope;
            }
        }

        /// <summary>
        /// Gets the transaction settings.
        /// </summary>
        /// <value>
        /// The transaction settings.
        /// </value>
        public TransactionSettings TransactionSettingsGlobalScope
        {
            get
            {
                return _TransactionSettingsGlobalScope;
            }
        }

        /// <summary>
        /// Gets the data format error string.
        /// </summary>
        /// <value>
        /// The data format error string.
        /// </value>
        public string DataFormatErrorString
        {
            get
            {
                return _DataFormatErrorString;
            }
        }

        /// <summary>
        /// Gets the transaction execution error string.
        /// </summary>
        /// <value>
        /// The transaction execution error string.
        /// </value>
        public string TransactionExecutionErrorString
        {
            get
            {
                return _TransactionExecutionErrorString;
            }
        }

        /// <summary>
        /// Gets the report parameter invalid data type string.
        /// </summary>
        /// <value>
        /// The report parameter invalid data type string.
        /// </value>
        public string ReportParameterInvalidDataTypeString
        {
            get
            {
                return _ReportParameterInvalidDataTypeString;
            }
        }

        /// <summary>
        /// Gets or sets the last error.
        /// </summary>
        /// <value>
        /// The last error.
        /// </value>
        public string LastError
        {
            get;
            set;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Synchronously executes the operation described by the passed in <paramref name="transactionData"/> parameter.
        /// </summary>
        /// <remarks>
        /// This method should be used in circumstances when it is desirable for an application to halt
        /// execution until the Transaction Builder operation is performed.  Because it is a blocking operation
        /// care should be taken when executing the Transaction Builder functon in the main thread of the application.
        /// In these instances <see cref="ExecuteAsync(TransactionData, EventHandler&lt;ExecuteCompletedEventArgs&gt;, object)"/>
        /// should be used instead.
        /// </remarks>
        /// <param name="transactionData">The <see cref="TransactionData"/> object that contains the information
        /// needed to describe the Transaction Builder operation to be performed.</param>
        /// <returns><see langword="true"/> if the operation completed successfully; otherwise <see langword="false"/>.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="transactionData"/> is <see langword="null"/>.</exception>
        public bool Execute(ref TransactionData transactionData)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.TransactionBuilder.scope())
            {
                TraceTopics.TransactionBuilder.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(transactionData, "transactionData");

                    return ExecuteImpl(ref transactionData);
                }
                catch (Exception exception)
                {
                    TraceTopics.TransactionBuilder.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously executes the operation described by the passed in <paramref name="transactionData"/> parameter.
        /// </summary>
        /// <remarks>
        /// <para>This method is the recommended way of executing Transaction Builder operations.  Because it is an
        /// asynchronous method it will not block the calling thread.</para>
        /// <para>If successful, an asynchronous operation is started to execute the Transaction Builder operation.
        /// Immediately thereafter, the calling thread is released allowing an application to do other work
        /// when the call returns.  Upon completion of the operation the event handler in <paramref name="completedCallback"/>
        /// will be invoked.</para>
        /// </remarks>
        /// <param name="transactionData">The <see cref="TransactionData"/> object that contains the information
        /// needed to describe the Transaction Builder operation to be performed.</param>
        /// <param name="completedCallback">The method to invoke when the operation is completed.</param>
        /// <param name="userState">The user state to give back when the <paramref name="completedCallback"/> is the operation completes.
        /// This parameter may be <see langword="null"/>.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="transactionData"/> is <see langword="null"/>.</exception>
        public void ExecuteAsync(TransactionData transactionData,
                                 EventHandler<ExecuteCompletedEventArgs> completedCallback,
                                 object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.TransactionBuilder.scope())
            {
                TraceTopics.TransactionBuilder.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(transactionData, "transactionData");

                    var asyncState = new AsyncTransactionClientState(transactionData,
                                                                     taskId,
                                                                     completedCallback,
                                                                     userState);

                    _AsyncTaskTracker.PerformTask(asyncState,
                                                  ExecuteAsyncPerformTask,
                                                  ExecuteAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.TransactionBuilder.exception(exception);
                    throw;
                }
            }
        }
        #endregion

        #region Converting server response to TransactionClient's format

        /// <summary>
        /// Creates a data column.
        /// </summary>
        /// <param name="colName">Name of the column.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>The data column.</returns>
        private static DataColumn GetDataColumn(string colName, int dataType)
        {
            return new DataColumn(colName, typeof(string));
        }

        /// <summary>
        /// Unpacks the response.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="buff">The buff.</param>
        /// <param name="data">The data.</param>
        /// <returns>
        /// The client response results.
        /// </returns>
        internal static TransactionClientResponseResults UnpackResponse(Session session,
                                                                        TransactionBuffer buff,
                                                                        TransactionData data)
        {
            using (TraceTopics.TransactionBuilder.scope())
            {
                bool returnBool = true;
                int resultValue = 0;
                string exceptionMessage = string.Empty;
                if (buff.Buffer.Length >= _MaximumTraceMessageSize)
                {
                    TraceTopics.TransactionBuilder.note("Response String is: {}...Truncated by TransactionBuilder.",
                                                        buff.Buffer.Substring(0, _MaximumTraceMessageSize - 1));
                }
                else
                {
                    TraceTopics.TransactionBuilder.note("Response String is: {}", buff.Buffer);
                }

                string[] unPackedBuff = ParseBuff(buff);

                // A single element holds an error message instead of a response.
                if (unPackedBuff.Length == 1)
                {
                    data.ReturnCode = -1;
                    data.WarningMessage = unPackedBuff[0];
                    if (data.WarningMessage.Length == 0)
                    {
                        data.WarningMessage = Localization.LoadString(session, "UNKNOWN_COMMUNICATION_ERROR");
                        TraceTopics.TransactionBuilder.warning(
                            "An unknown error occurred while communicating with the server.");
                    }

                    TraceTopics.TransactionBuilder.warning("An error occurred while communicating with the server: {}",
                                                           data.WarningMessage);
                    return new TransactionClientResponseResults(true);
                }

                try
                {
                    // Reply layout: element 0 is the result format version, 1 the return code, 2
                    // the warning text, 3 the returned-parameter count. A reply of 2 or 3 elements
                    // makes these indexes throw, and the catch below turns that into an unpack
                    // error with ReturnCode -1.
                    resultValue = int.Parse(unPackedBuff[0]);
                    data.ReturnCode = int.Parse(unPackedBuff[1]);
                    data.WarningMessage = unPackedBuff[2];

                    if (data.ReturnCode < 0)
                    {
                        if (data.WarningMessage.Length == 0)
                        {
                            data.WarningMessage = Localization.LoadString(session, "UNKNOWN_COMMUNICATION_ERROR");
                        }

                        return new TransactionClientResponseResults(true, resultValue);
                    }

                    int numReturnedParameters = int.Parse(unPackedBuff[3]);
                    int curBuffIndex = 3;

                    curBuffIndex++;

                    // only add parameter names to the dataset if they are wanted.
                    if (numReturnedParameters > 0)
                    {
                        data.ResultSet.Tables.Add();
                        data.ResultSet.Tables[0].Columns.Add("Ordinal Position");
                        data.ResultSet.Tables[0].Columns.Add("Include Metadata");
                        data.ResultSet.Tables[0].Columns.Add(_NameColumnName);
                        data.ResultSet.Tables[0].Columns.Add("Parameter Type");
                        data.ResultSet.Tables[0].Columns.Add("Db Type");
                        data.ResultSet.Tables[0].Columns.Add("Db Type Name");
                        data.ResultSet.Tables[0].Columns.Add("Size");
                        data.ResultSet.Tables[0].Columns.Add("Radix");
                        data.ResultSet.Tables[0].Columns.Add("Nullable");
                        data.ResultSet.Tables[0].Columns.Add("Remarks");
                        data.ResultSet.Tables[0].Columns.Add("DataType");
                        data.ResultSet.Tables[0].Columns.Add(_ValueColumnName);

                        for (int i = 0; i < numReturnedParameters; i++)
                        {
                            DataRow r = data.ResultSet.Tables[0].NewRow();
                            int rowPos = int.Parse(unPackedBuff[curBuffIndex]);
                            bool includeMetaData = unPackedBuff[curBuffIndex + 1] == "1";

                            bool fillWithValue;
                            string colValue;

                            // Each parameter row has 12 columns, in the order of the columns added
                            // above. Without metadata only columns 0, 1, 10 and 11 are read from
                            // the reply; the other 8 are left empty. For example, 3 parameters
                            // without metadata use 3 × 4 = 12 reply elements instead of 36.
                            for (int j = 0; j < 12; j++)
                            {
                                fillWithValue = false;
                                colValue = string.Empty;

                                // if metadata was included, then they are all filled up
                                if (includeMetaData)
                                {
                                    fillWithValue = true;
                                }
                                    // if metadata was not included, only the first two and the
                                    // last two columns are sent
                                else if (j < 2 || j > 9)
                                {
                                    fillWithValue = true;
                                }

                                if (fillWithValue)
                                {
                                    colValue = unPackedBuff[curBuffIndex];
                                    curBuffIndex++;
                                }

                                r[j] = colValue;
                            }

                            // ADO.NET doesn't allow inserting empty rows, so create some empty ones
                            while (data.ResultSet.Tables[0].Rows.Count < rowPos - 1)
                            {
                                DataRow r2 = data.ResultSet.Tables[0].NewRow();
                                data.ResultSet.Tables[0].Rows.InsertAt(r2, data.ResultSet.Tables[0].Rows.Count);
                            }

                            data.ResultSet.Tables[0].Rows.InsertAt(r, rowPos - 1);
                        }
                    }
                    else
                    {
                        data.ResultSet.Tables.Add();
                    }

                    // Move the data type and value columns next to the ordinal position and metadata columns
                    if (data.ResultSet.Tables[0].Columns.Count > 4)
                    {
                        data.ResultSet.Tables[0].Columns[10].SetOrdinal(2);
                        data.ResultSet.Tables[0].Columns[11].SetOrdinal(3);
                    }

                    // The value-set count sits right after the last parameter field. The loop
                    // variable i only counts the sets from firstTableBuffIndex; the reply is read
                    // through curBuffIndex.
                    int numValueSets = int.Parse(unPackedBuff[curBuffIndex]);
                    int firstTableBuffIndex = curBuffIndex;
                    int lastTableBuffIndex = curBuffIndex + numValueSets;
                    int tableCount = 1;

                    curBuffIndex++;
                    for (int i = firstTableBuffIndex; i < lastTableBuffIndex; i++)
                    {
                        int numRowsInValueSet = int.Parse(unPackedBuff[curBuffIndex++]);
                        int numColumnsInValueSet = int.Parse(unPackedBuff[curBuffIndex++]);
                        int rowHeaderSize = 0;
                        bool includeRowsetMetaData = data.TransactionSettingsGlobal.IncludeRowSetMetadata
                                                     || data.TransactionSettings.IncludeRowSetMetadata;
                        
                        if (includeRowsetMetaData)
                        {
                            // With rowset metadata, each column spans 8 reply elements. The name
                            // comes first, the type code sits 2 elements after it, and the next
                            // name follows 6 elements after the type. The type code is parsed but
                            // GetDataColumn ignores it, so every column is typed as string.
                            var colName = unPackedBuff[curBuffIndex];

                            data.ResultSet.Tables.Add();
                            for (int j = 0; j < numColumnsInValueSet; j++)
                            {
                                curBuffIndex++;
                                curBuffIndex++;
                                var strType = unPackedBuff[curBuffIndex];
                                int valType = -9;
                                // If the type code is not a number, TryParse sets valType to 0,
                                // not to -9. This has no effect because every column is typed as
                                // string anyway.
                                int.TryParse(strType, out valType);

                                data.ResultSet.Tables[tableCount].Columns.Add(GetDataColumn(GetUniqueColumnName(colName,
                                                                                                                 data.ResultSet.Tables[
                                                                                                                         tableCount].Columns),
                                                                                            valType));
                                // Skip over unused columns
                                curBuffIndex += 6;

                                // This stops reading names once the reply runs out. The remaining
                                // columns then reuse the previous name and get numeric suffixes
                                // from GetUniqueColumnName.
                                if (curBuffIndex >= unPackedBuff.Length)
                                {
                                    continue;
                                }
                                
                                colName = unPackedBuff[curBuffIndex];

                            }

                            // we are at the last table and we haven't read in any of the data rows yet
                            if (curBuffIndex >= unPackedBuff.Length)
                            {
                                continue;
                            }

                            if (numRowsInValueSet > 0)
                            {
                                rowHeaderSize = int.Parse(unPackedBuff[curBuffIndex++]);
                            }
                        }
                        else if (numRowsInValueSet > 0)
                        {
                            rowHeaderSize = int.Parse(unPackedBuff[curBuffIndex++]);
                            data.ResultSet.Tables.Add();
                            for (int j = 0; j < rowHeaderSize; j++)
                            {
                                data.ResultSet.Tables[tableCount].Columns.Add("Data Type " + j);
                            }
                        }

                        if (numRowsInValueSet > 0)
                        {
                            // BeginLoadData suspends constraint checks and events while many rows
                            // are added. Each call here is paired with the EndLoadData call below.
                            data.ResultSet.Tables[tableCount].BeginLoadData();

                            object[] tableHeader = new object[rowHeaderSize];

                            for (int j = 0; j < rowHeaderSize; j++)
                            {
                                tableHeader[j] = unPackedBuff[curBuffIndex++];
                            }

                            // The header row is only added when no row set metadata was requested
                            if (includeRowsetMetaData == false)
                            {
                                data.ResultSet.Tables[tableCount].Rows.Add(tableHeader);
                            }

                            // One array is reused for every row. This relies on Rows.Add copying
                            // the values into the new DataRow, so a row never keeps a reference to
                            // the array.
                            object[] tableRow = new object[rowHeaderSize];

                            for (int j = 0; j < numRowsInValueSet; j++)
                            {
                                for (int k = 0; k < rowHeaderSize; k++)
                                {
                                    tableRow[k] = unPackedBuff[curBuffIndex++];
                                }
                                data.ResultSet.Tables[tableCount].Rows.Add(tableRow);
                            }

                            data.ResultSet.Tables[tableCount].EndLoadData();
                        }
                        else
                        {
                            data.ResultSet.Tables.Add();
                        }

                        tableCount++;
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.TransactionBuilder.warning("Caught an exception in UnpackResponse: {}", ex.Message);
                    data.ReturnCode = -1;
                    data.WarningMessage = Localization.LoadString(session, "UNPACK_RESPONSE_ERROR");
                    exceptionMessage = ex.Message;
                    returnBool = false;
                }

                TransactionClientResponseResults results = new TransactionClientResponseResults(returnBool, exceptionMessage,
                                                                                                resultValue);
                return (results);
            }
        }

        /// <summary>
        /// Gets the name of the unique column.
        /// </summary>
        /// <param name="colName">Name of the col.</param>
        /// <param name="cols">The cols.</param>
        /// <returns>
        /// The unique column name.
        /// </returns>
        private static string GetUniqueColumnName(string colName, DataColumnCollection cols)
        {
            if (!cols.Contains(colName))
            {
                return colName;
            }

            int curIndex = 1;
            string newColName = colName + curIndex;

            while (cols.Contains(newColName))
            {
                curIndex++;
                newColName = colName + curIndex;
            }

            return newColName;
        }

        /// <summary>
        /// Extracts the transaction token from the response data.
        /// </summary>
        /// <param name="dataSet">The data.</param>
        /// <param name="includedParameterMetadata">The included parameter metadata.</param>
        /// <returns>
        /// The transaction token.
        /// </returns>
        private static string ExtractTransactionToken(DataSet dataSet, bool includedParameterMetadata)
        {
            var result = string.Empty;
            using (TraceTopics.TransactionBuilder.scope())
            {
                TraceTopics.TransactionBuilder.note("includedParameterMetaData='{}'", includedParameterMetadata);
                if (dataSet != null && dataSet.Tables.Count > 0)
                {
                    // A second table means the value sets came back. The token is read from the
                    // first data row of table 1 when metadata was included, otherwise from row 1,
                    // because row 0 then holds the header values. Both cases throw if the table
                    // has too few rows.
                    if (dataSet.Tables.Count > 1)
                    {
                        DataTable table = dataSet.Tables[1];
                        DataRow row = includedParameterMetadata ? table.Rows[0] : table.Rows[1];
                        result = includedParameterMetadata
                                     ? row[_TransactionTokenColumnName].ToString()
                                     : row[0].ToString();
                    }
                    else
                    {
                        DataTable tbl = dataSet.Tables[0];
                        if (includedParameterMetadata)
                        {
                            foreach (DataRow row in tbl.Rows)
                            {
                                string rowName = row[_NameColumnName].ToString();
                                if (string.CompareOrdinal(rowName, _TransactionTokenColumnName) == 0)
                                {
                                    result = row[_ValueColumnName].ToString();
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Without metadata, the last parameter row is taken as the token's
                            // row.
                            if (tbl.Rows.Count > 0)
                            {
                                DataRow row = tbl.Rows[tbl.Rows.Count - 1];
                                result = row[_ValueColumnName].ToString();
                            }
                        }
                    }

                    TraceTopics.TransactionBuilder.verbose("Transaction token='{}'", result);
                }
                else
                {
                    TraceTopics.TransactionBuilder.verbose("Transaction token not present.");
                }
            }
            return result;
        }

        /// <summary>
        /// Waits for the transaction completed notification.
        /// </summary>
        /// <param name="transactionData">
        /// <see cref="TransactionData"/> of the transaction waiting on.
        /// </param>
        /// <returns>
        /// <see langword="true"/>, if notification delivered; otherwise, <see langword="false"/>.
        /// </returns>
        private static bool WaitForTransactionCompletedNotification(TransactionData transactionData)
        {
            bool result = false;
            try
            {
                // This rounds the timeout up to a whole number of 20-second waits. For example, a
                // timeout of 45 gives portion 5 and remainder 15, so 60 / 20 = 3 waits; a timeout
                // of 40 gives 2 waits. A zero or negative timeout still waits once.
                long portion = transactionData.TransactionSettings.Timeout % _TransactionCompletedWaitSecondsPerRetry;
                long remainder = portion > 0 ? _TransactionCompletedWaitSecondsPerRetry - portion : 0;
                long timeout = transactionData.TransactionSettings.Timeout + remainder;
                long numberOfWaitOperations = timeout / _TransactionCompletedWaitSecondsPerRetry;
                if (numberOfWaitOperations <= 0)
                {
                    // in case timeout was set to zero
                    numberOfWaitOperations = 1;
                }

                // The flag was reset when the data was stored with the transaction manager; a
                // notice that arrived since then has already set it.
                var timer = new EggTimer();

                TraceTopics.TransactionBuilder.status("Waiting for transaction completed event");
                for (int idx = 0; idx < numberOfWaitOperations; idx++)
                {
                    if (transactionData.TransactionCompletedManualResetEvent.WaitOne(
                        _TransactionCompletedWaitMillisecondsPerRetry, false))
                    {
                        TraceTopics.TransactionBuilder.status(
                            "Fired off  transaction completed event, elapsed time {}", timer.ElapsedTime);
                        result = true;
                        break;
                    }
                    TraceTopics.TransactionBuilder.status(
                        "Timeout waiting for  transaction completed event, trying again, elapsed time {}",
                        timer.ElapsedTime);
                }
                if (!result)
                {
                    TraceTopics.TransactionBuilder.warning(
                        "Timeout waiting for transaction completed event, giving up, elapsed time {}",
                        timer.ElapsedTime);
                }
            }
            catch (Exception exception)
            {
                TraceTopics.TransactionBuilder.exception(exception);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Executes the transaction described by <paramref name="data"/>.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns><see langword="true"/> if the transaction succeeded; otherwise <see langword="false"/>.</returns>
        private bool ExecuteImpl(ref TransactionData data)
        {
            if (_Session.SessionManagerVersion < _RequiredMinimumSmVersion)
            {
                throw new ServerOperationNotSupportedException();
            }

            TransactionBuffer buff = new TransactionBuffer();

            Message msg = _Session.CreateMessage(_ExecuteTransactionRequestMessageType);
            msg.Payload.Writer.Write(data.ProcedureName);
            msg.Payload.Writer.Write(BuildRequest(data));
            if (!string.IsNullOrEmpty(data.WebRequestorToken))
            {
                msg.Payload.Writer.Write(data.WebRequestorToken);
            }
            // The transaction-scope timeout takes priority over the global one, the same way
            // BuildRequest resolves it. Seconds are multiplied by the constant 1000 (the
            // token-format version constant happens to equal 1000), so 30 gives a 30000 ms
            // override. The int cast of a large timeout can overflow the product.
            if (TransactionSettingsTransactionScope.Timeout != TransactionSettingDefaults.Timeout)
            {
                // multiplying by 1000 to convert to milliseconds
                msg.WaitTimeoutOverride = (int)TransactionSettingsTransactionScope.Timeout *
                                          _TransactionTokenFormatVersion;
            }
            else if (TransactionSettingsGlobalScope.Timeout != TransactionSettingDefaults.Timeout)
            {
                // multiplying by 1000 to convert to milliseconds
                msg.WaitTimeoutOverride = (int)TransactionSettingsGlobalScope.Timeout *
                                          _TransactionTokenFormatVersion;
            }

            Message result = _Session.SendMessage(msg);

            int status = result.Payload.Reader.ReadInt32();
            string returnString = result.Payload.Reader.ReadString();
            // Only the license status is checked here. Every other status falls through, and the
            // reply text alone decides success.
            if (status == _NotLicensedStatus)
            {
                throw new IceLibLicenseException(Localization.LoadString(_Session, "TRACKER_NOT_LICENCED_ERROR"))
                { FailedLicenses = new[] { "I3_LICENSE_TRACKER" } };
            }


            buff.Buffer = returnString;
#pragma warning disable 612,618
            // These clones freeze the settings that UnpackResponse and the token lookup read.
            // Later changes to the client's settings therefore do not affect this result.
            data.TransactionSettingsGlobal = TransactionSettingsGlobalScope.Clone();
            data.TransactionSettings = TransactionSettingsTransactionScope.Clone();
#pragma warning restore 612,618

            TransactionClientResponseResults results = UnpackResponse(_Session, buff, data);

            bool success = results.Result && data.ReturnCode == 0;
            LastError = results.LastError;

            if (success)
            {
                data.TransactionTime = DateTime.Now;
                // A token is only looked for when the reply's format version is 1000. Older
                // formats get a generated GUID token and no completion wait.
                string transactionToken = results.ResultFormatVersion == _TransactionTokenFormatVersion
                                    ? ExtractTransactionToken(data.ResultSet,
                                                              data.TransactionSettingsGlobal.IncludeParameterMetadata ||
                                                              data.TransactionSettings.IncludeParameterMetadata)
                                    : string.Empty;
                var completedCallback = data.CompletedAction;

                // Token exists (not old api) and completed callback exists, so wait for the transaction to be completed
                if (!string.IsNullOrEmpty(transactionToken))
                {
                    data.TransactionToken = transactionToken;
                    // The clone is registered before waiting so that the completion notice can
                    // find the data by its token. After a successful wait, the stored entry
                    // replaces data for the caller and is removed, so entries do not build up.
                    _TransactionManager.AddTransactionData(data.Clone());

                    // When a completed callback is set, this call returns at once and the notice
                    // is left to finish the work. Without a callback, the call blocks until the
                    // notice arrives or the timeout passes.
                    if (completedCallback == null)
                    {
                        var waitResult = WaitForTransactionCompletedNotification(data);
                        if (waitResult)
                        {
                            TransactionData gotData = _TransactionManager.TryGetTransactionData(data.TransactionToken);
                            if (gotData != null)
                            {
                                _TransactionManager.RemoveTransactionData(data.TransactionToken);
                                data = gotData;
                                success = data.ReturnCode == 0;
                            }
                            else
                            {
                                TraceTopics.TransactionBuilder.warning(
                                    "Could not retrieve transaction data for TransactionToken '{}'",
                                    data.TransactionToken);
                                success = false;
                            }
                        }
                        else
                        {
                            TraceTopics.TransactionBuilder.warning(
                                "Transaction notification was not received for TransactionToken '{}'",
                                data.TransactionToken);
                            success = false;
                        }
                    }
                }
                else
                {
                    // This path has no server token, so a GUID stands in as the token. The
                    // callback runs synchronously on the caller's thread here.
                    data.TransactionToken = Guid.NewGuid().ToString();
                    if (completedCallback != null)
                    {
                        completedCallback.Invoke(new ExecuteCompletedEventArgs(true,
                                                                               data.Clone(), null, false, data.UserState));
                    }
                }
            }
            return success;
        }


        /// <summary>
        /// Asynchronously executes the operation described by the passed in <paramref name="asyncState"/> parameter.
        /// </summary>
        /// <param name="asyncState">The async state.</param>
        private void ExecuteAsyncPerformTask(AsyncTransactionClientState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.TransactionBuilder.scope())
            {
                TraceTopics.TransactionBuilder.status("Invoked.");
                
                try
                {
                    // The field is passed by ref because ExecuteImpl may replace the data with the
                    // copy returned by the completion notice. The completed handler then reports
                    // that replacement.
                    asyncState._BoolReturn = ExecuteImpl(ref asyncState._TransactionDataValue);
                }
                catch (Exception exception)
                {
                    TraceTopics.TransactionBuilder.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously executes the operation completion callback that was described by the passed in
        /// <paramref name="asyncState"/> parameter.
        /// </summary>
        /// <param name="asyncState">The async state.</param>
        private void ExecuteAsyncCompleted(AsyncTransactionClientState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var args = new ExecuteCompletedEventArgs(asyncState._BoolReturn,
                                                                      asyncState._TransactionDataValue,
                                                                      asyncState.Exception,
                                                                      asyncState.Cancelled,
                                                                      asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback,
                                      this,
                                      args,
                                      TraceTopics.TransactionBuilder);
            }
        }

        #endregion

        #region Executing and Transmitting Sections of the Query

        /// <summary>
        /// Builds the request.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>
        /// A request string.
        /// </returns>
        private string BuildRequest(TransactionData data)
        {
            using (TraceTopics.TransactionBuilder.scope())
            {
                TraceTopics.TransactionBuilder.note(
                    "Building transaction request string with the following Transaction settings:" +
                    "\nTransactionScope:\n{}\nGlobalScope:\n{}",
                    _TransactionSettingsTransactionScope,
                    _TransactionSettingsGlobalScope);
                StringBuilder request = new StringBuilder();

                //Add the Format Version

                if (_TransactionSettingsTransactionScope.FormatVersion !=
                    TransactionSettingDefaults.FormatVersion)
                {
                    request.Append(_TransactionSettingsTransactionScope.FormatVersion.ToString());
                }
                else
                {
                    request.Append(_TransactionSettingsGlobalScope.FormatVersion.ToString());
                }

                request.Append("|");

                //Add the Magic Token Value
                request.Append(_MagicToken.ToString());
                request.Append("|");

                if (_TransactionSettingsTransactionScope.UserId != TransactionSettingDefaults.UserId)
                {
                    request.Append(_TransactionSettingsTransactionScope.UserId);
                }
                else
                {
                    request.Append(_TransactionSettingsGlobalScope.UserId);
                }

                request.Append("|");

                // Out-of-band needs both server versions at or above their minimums. If either is
                // too low, the request silently falls back to a direct call, and only a verbose
                // trace records it.
                var outOfBand = data.ForceOutOfBand 
                                && _Session.SessionManagerVersion >= _RequiredMinimumSmVersionForOutOfBand
                                && _Session.InteractionCenterReleaseVersion >= _RequiredMinimumIcVersionForOutOfBand;

                List<TransactionParameter> parameters = new List<TransactionParameter>(data.Parameters.Count);
                
                if (data.ForceOutOfBand && !outOfBand)
                {
                    TraceTopics.TransactionBuilder.verbose("Out of Band was requested; however, either the " +
                        "Session Manager version ({}) or the Interaction Center version ({}) " +
                        "is not compatible.", 
                        _Session.SessionManagerVersion,
                        _Session.InteractionCenterReleaseVersion);
                }

                // The parameters are cloned because the loop below calls SetNull on them and
                // rewrites escaped values. The caller's parameters stay unchanged.
                parameters.AddRange(data.Parameters.Select(parameter => parameter.Clone()));

                //Add the ProcName
                if (outOfBand)
                {
                    request.Append(_OutOfBandTransactionName);

                    // For out-of-band requests, the real procedure name travels as an extra string
                    // parameter after the caller's parameters, and ExecAsyncTran is named in its
                    // place.
                    parameters.Add(new TransactionParameter
                        { DataType = ParameterDataType.String, 
                            Type = ParameterType.InOut, 
                            Value = data.ProcedureName });
                }
                else
                {
                    request.Append(data.ProcedureName);
                }
                request.Append("|");

                //Add the Transaction Name (Param Name)
                request.Append(data.TransactionName);
                request.Append("|");

                //Add provider
                if (_TransactionSettingsTransactionScope.Provider != TransactionSettingDefaults.Provider)
                {
                    request.Append(_TransactionSettingsTransactionScope.Provider);
                }
                else
                {
                    request.Append(_TransactionSettingsGlobalScope.Provider);
                }
                request.Append("|");

                //Add connection Information
                if (_TransactionSettingsTransactionScope.ConnectionInformation !=
                    TransactionSettingDefaults.ConnectionInformation)
                {
                    request.Append(_TransactionSettingsTransactionScope.ConnectionInformation);
                }
                else
                {
                    string connInfo = _TransactionSettingsGlobalScope.ConnectionInformation;
                    // Only when both scopes hold the default does the server-configured data
                    // source apply. That lookup may send a message and take locks.
                    if (_TransactionSettingsGlobalScope.ConnectionInformation ==
                        TransactionSettingDefaults.ConnectionInformation)
                    {
                        connInfo = GetDefaultConnectionInformation();
                    }
                    request.Append(connInfo);
                }
                request.Append("|");

                //Add catalog
                if (_TransactionSettingsTransactionScope.Catalog != TransactionSettingDefaults.Catalog)
                {
                    request.Append(_TransactionSettingsTransactionScope.Catalog);
                }
                else
                {
                    request.Append(_TransactionSettingsGlobalScope.Catalog);
                }
                request.Append("|");

                //Add schema
                if (_TransactionSettingsTransactionScope.Schema != TransactionSettingDefaults.Schema)
                {
                    request.Append(_TransactionSettingsTransactionScope.Schema);
                }
                else
                {
                    request.Append(_TransactionSettingsGlobalScope.Schema);
                }
                request.Append("|");

                //Add timeout
                if (_TransactionSettingsTransactionScope.Timeout != TransactionSettingDefaults.Timeout)
                {
                    request.Append(_TransactionSettingsTransactionScope.Timeout.ToString());
                }
                else
                {
                    request.Append(_TransactionSettingsGlobalScope.Timeout.ToString());
                }
                request.Append("|");

                //Add transaction ID
                if (_TransactionSettingsTransactionScope.TransactionId != TransactionSettingDefaults.TransactionId)
                {
                    request.Append(_TransactionSettingsTransactionScope.TransactionId);
                }
                else
                {
                    request.Append(_TransactionSettingsGlobalScope.TransactionId);
                }
                request.Append("|");

                //Add request type
                if (_TransactionSettingsTransactionScope.RequestType !=
                    TransactionSettingDefaults.RequestType)
                {
                    request.AppendFormat("{0:d}", _TransactionSettingsTransactionScope.RequestType);
                }
                else
                {
                    request.AppendFormat("{0:d}", _TransactionSettingsGlobalScope.RequestType);
                }
                request.Append("|");

                //Add isolation type
                if (_TransactionSettingsTransactionScope.IsolationType !=
                    TransactionSettingDefaults.IsolationType)
                {
                    request.AppendFormat("{0:d}", _TransactionSettingsTransactionScope.IsolationType);
                }
                else
                {
                    request.AppendFormat("{0:d}", _TransactionSettingsGlobalScope.IsolationType);
                }

                request.Append("|");

                //Add read only
                if (_TransactionSettingsTransactionScope.ReadOnly != TransactionSettingDefaults.ReadOnly)
                {
                    request.Append(Convert.ToInt32(_TransactionSettingsTransactionScope.ReadOnly));
                }
                else
                {
                    request.Append(Convert.ToInt32(_TransactionSettingsGlobalScope.ReadOnly));
                }
                request.Append("|");

                //Add metadata include
                if (_TransactionSettingsTransactionScope.IncludeParameterMetadata !=
                    TransactionSettingDefaults.IncludeParameterMetadata)
                {
                    request.Append(Convert.ToInt32(_TransactionSettingsTransactionScope.IncludeParameterMetadata));
                }
                else
                {
                    request.Append(Convert.ToInt32(_TransactionSettingsGlobalScope.IncludeParameterMetadata));
                }
                request.Append("|");

                //Add number of parameters
                request.Append(parameters.Count);
                request.Append("|");

                //Add the parameters
                foreach (TransactionParameter parameter in parameters)
                {
                    // Out and Return parameters are cleared before being sent, because null values
                    // are not passed back and a stale value would otherwise survive.
                    if (parameter.Type == ParameterType.Out || parameter.Type == ParameterType.Return)
                    {
                        //Assume this parameter is NULL.  NULL values do not get passed back and must be manually set.
                        parameter.SetNull();
                    }

                    //Set the Parameter In/Out Type
                    request.AppendFormat("{0:d}", parameter.Type);

                    //Bar
                    request.Append("|");

                    //Set the Parameter Data Type
                    request.AppendFormat("{0:d}", parameter.DataType);

                    //Bar
                    request.Append("|");

                    //Set the Parameter Value(Data)
                    if (parameter.DataType == ParameterDataType.Boolean)
                    {
                        // Only "true" in any case and "1" are sent as 1; any other text, including
                        // an empty one, is sent as 0.
                        if (string.Compare(parameter.Value, bool.TrueString, true,
                                           System.Globalization.CultureInfo.InvariantCulture) == 0
                            || string.Compare(parameter.Value, "1", true,
                                              System.Globalization.CultureInfo.InvariantCulture) == 0)
                        {
                            request.AppendFormat("{0:d}", "1");
                        }
                        else
                        {
                            request.AppendFormat("{0:d}", "0");
                        }
                    }
                    else if (parameter.DataType == ParameterDataType.DateTime)
                    {
                        // Out and Return parameters were made null above, so only In and InOut
                        // parameters get here; an empty value sends the fixed placeholder date.
                        if (parameter.Value == string.Empty)
                        {
                            TraceTopics.TransactionBuilder.warning(
                                "Warning, input datetime parameter was not initialized properly.  Using initialization value of {}",
                                _AdoDateTimeNull);
                            request.Append(_AdoDateTimeNull);
                        }
                        else
                        {
                            request.Append(parameter.Value);
                        }
                    }
                    else if (parameter.DataType == ParameterDataType.DateTimeNull)
                    {
                        request.Append(string.Empty);
                    }
                    else if (parameter.DataType == ParameterDataType.IntegerNull
                             || parameter.DataType == ParameterDataType.BooleanNull
                             || parameter.DataType == ParameterDataType.RealNull
                             || parameter.DataType == ParameterDataType.RowCountIntegerNull
                             || parameter.DataType == ParameterDataType.GuidNull
                             || parameter.DataType == ParameterDataType.StringNull)
                    {
                        //Null values are sent without data.
                    }
                    else
                    {
                        // A value containing the separator or a quote is wrapped in quotes, and
                        // inner quotes are doubled. ParseBuff reverses this, so a value like a"b
                        // is sent as "a""b".
                        if (parameter.Value.LastIndexOf("|") >= 0 || parameter.Value.Contains("\""))
                        {
                            parameter.Value = parameter.Value.Replace("\"", "\"\"");
                            string s = "\"" + parameter.Value + "\"";
                            request.Append(s);
                        }
                        else
                        {
                            request.Append(parameter.Value);
                        }
                    }
                    request.Append("|");
                }

                //Add the result-set size limit
                if (_TransactionSettingsTransactionScope.RowLimit != TransactionSettingDefaults.RowLimit)
                {
                    request.Append(_TransactionSettingsTransactionScope.RowLimit);
                }
                else
                {
                    request.Append(_TransactionSettingsGlobalScope.RowLimit);
                }
                request.Append("|");

                //Add Including Metadata
                if (
                    _TransactionSettingsTransactionScope.IncludeRowSetMetadata !=
                    TransactionSettingDefaults.IncludeRowSetMetadata)
                {
                    request.Append(Convert.ToInt32(_TransactionSettingsTransactionScope.IncludeRowSetMetadata));
                }
                else
                {
                    request.Append(Convert.ToInt32(_TransactionSettingsGlobalScope.IncludeRowSetMetadata));
                }
                request.Append("|");

                //Add Additional Information
                if (_TransactionSettingsTransactionScope.AdditionalInformation !=
                    TransactionSettingDefaults.AdditionalInformation)
                {
                    request.Append(_TransactionSettingsTransactionScope.AdditionalInformation);
                }
                else
                {
                    request.Append(_TransactionSettingsGlobalScope.AdditionalInformation);
                }
                request.Append("|");

                // Only the trace is cut at the size limit; the full request string is always
                // returned.
                if (request.Length >= _MaximumTraceMessageSize)
                {
                    TraceTopics.TransactionBuilder.note("Request String is: {}",
                                                        request.ToString().Substring(0, _MaximumTraceMessageSize - 1));
                }
                else
                {
                    TraceTopics.TransactionBuilder.note("Request String is: {}", request.ToString());
                }
                return request.ToString();
            }
        }

        /// <summary>
        /// Parses the buff.
        /// </summary>
        /// <param name="buff">The buff.</param>
        /// <returns>The separated values of the buffer.</returns>
        internal static string[] ParseBuff(TransactionBuffer buff)
        {
            using (TraceTopics.TransactionBuilder.scope())
            {
                List<string> returnVal = new List<string>();
                StringBuilder inString = new StringBuilder();
                bool withinValue = false;
                int pos = 0;

                try
                {
                    // One leading separator is skipped so that a reply starting with '|' does not
                    // produce an empty first element. Only one is skipped: "||x" still yields an
                    // empty string before "x".
                    if (buff.Buffer.Length > 0 && buff.Buffer[pos] == buff.Separator)
                    {
                        pos++;
                    }

                    while (pos < buff.Buffer.Length)
                    {
                        char curChar = buff.Buffer[pos];

                        if (curChar == buff.Separator)
                        {
                            if (withinValue)
                            {
                                inString.Append(curChar);
                            }
                            else
                            {
                                returnVal.Add(inString.ToString());
                                inString.Length = 0;
                            }
                        }
                        else if (withinValue && curChar == '"')
                        {
                            // A closing quote must be followed by the separator or by the end of
                            // the buffer. A quote that is the last character only ends the quoted
                            // value implicitly, because the loop stops there.
                            if (pos < buff.Buffer.Length - 1)
                            {
                                if (buff.Buffer[pos + 1] == '"')
                                {
                                    pos++;
                                    inString.Append('"');
                                }
                                else
                                {
                                    // A lone quote not followed by a separator is kept as literal
                                    // text, but it still ends quoting. Any later separator inside
                                    // that field therefore splits it.
                                    if (buff.Buffer[pos + 1] != buff.Separator)
                                    {
                                        TraceTopics.TransactionBuilder.error(
                                            "Found an escape character with an invalid escape value.");
                                        inString.Append(curChar);
                                    }
                                    withinValue = false;
                                }
                            }
                        }
                        else if (inString.Length == 0 && curChar == '"')
                        {
                            withinValue = true;
                        }
                        else
                        {
                            inString.Append(curChar);
                        }

                        pos++;
                    }
                }
                catch (ArgumentOutOfRangeException badIndex)
                {
                    TraceTopics.TransactionBuilder.exception(badIndex,
                                                             "Inside TransactionClient:ParseBuff: {}",
                                                             badIndex.Message);
                    // An index failure turns into a single-element array that holds the message.
                    // UnpackResponse treats any single-element result as an error text, so this
                    // keeps the two in step.
                    return new[] { badIndex.Message };
                }

                // A trailing separator flushes the last value itself, so this adds a final value
                // only when the buffer does not end with a separator. An empty last field after a
                // trailing separator is never added.
                if (inString.Length > 0)
                {
                    returnVal.Add(inString.ToString());
                }

                return returnVal.ToArray();
            }
        }
        #endregion

        #region REPORT_GENERATOR_INFO

        /// <summary>
        /// Used to keep track of the ICDS strings that may be defined in IC Server.
        /// </summary>
        private static readonly Dictionary<string, string> _DefaultTrackerDataSources =
            new Dictionary<string, string>();

        /// <summary>
        /// Used to control concurrent access to the _DefaultTrackerDataSources dictionary.
        /// </summary>
        private static readonly ReaderWriterLock _DefaultTrackerDataSourcesLock = new ReaderWriterLock();

        /// <summary>
        /// The default tracker data source default.  (Returned if any part of the process fails
        /// to retrieve the default data source name from the IC Server.
        /// </summary>
        private const string _DefaultTrackerDataSourceDefault = "ICDS:IC Tracker";

        /// <summary>
        /// Gets the default connection information.
        /// </summary>
        /// <returns>
        /// The default connection information.
        /// </returns>
        public string GetDefaultConnectionInformation()
        {
            string result = _DefaultTrackerDataSourceDefault;
            try
            {
                // The cache is static and keyed by server name, so all clients share one lookup
                // per server. A failed lookup is never cached and is retried on the next call.
                string cacheKey = _Session.ICServer;
                if (string.IsNullOrEmpty(cacheKey))
                {
                    TraceTopics.TransactionBuilder.warning("SessionManager connection has not been " +
                        "established, so the Tracker data source name cannot be retrieved.  The " +
                        "default of \"{}\" will be used.", _DefaultTrackerDataSourceDefault);
                }
                else
                {
                    bool releaseReaderLock = false;
                    try
                    {
                        // If this thread already holds the writer lock, taking a reader lock is
                        // skipped, and the finally block then leaves the lock alone.
                        if (!_DefaultTrackerDataSourcesLock.IsWriterLockHeld)
                        {
                            _DefaultTrackerDataSourcesLock.AcquireReaderLock(-1);
                            releaseReaderLock = true;
                        }

                        string dataSourceName = string.Empty;
                        if (_DefaultTrackerDataSources.TryGetValue(cacheKey, out dataSourceName))
                        {
                            result = dataSourceName;
                        }
                        else
                        {
                            if (_Session.ConnectionState == PELMEDEX.IceLib.Connection.ConnectionState.Up)
                            {
                                LockCookie writeLockCookie = new LockCookie();
                                try
                                {
                                    // The upgrade can let another writer run first, so the cache
                                    // is checked again before sending the request. Otherwise two
                                    // threads could both query the server.
                                    writeLockCookie = _DefaultTrackerDataSourcesLock.UpgradeToWriterLock(-1);

                                    if (!_DefaultTrackerDataSources.TryGetValue(cacheKey, out dataSourceName))
                                    {
                                        string[] attributeNames = new[] { "TrackerICDataSource" };

                                        Message request = _Session.CreateMessage(
                                            _ConfigurationStringsRequestMessageType);

                                        request.Payload.Writer.Write(attributeNames);

                                        IAsyncResult outerResult =
                                            _Session.BeginSendMessage(request, null, null);

                                        Message response = _Session.EndSendMessage(outerResult);

                                        int retCode = response.Payload.Reader.ReadInt32();
                                        if (retCode == 0)
                                        {
                                            int numConfigEntriesRetrieved = response.Payload.Reader.ReadInt32();
                                            // A count of zero still reads a name and an array;
                                            // only a negative count skips reading.
                                            if (numConfigEntriesRetrieved >= 0)
                                            {
                                                if (numConfigEntriesRetrieved > 1)
                                                {
                                                    TraceTopics.TransactionBuilder.warning("The response from " +
                                                        "SessionManager should have contained exactly one " +
                                                        "entry, but it contained {}.  Only the first value will be read.", 
                                                        numConfigEntriesRetrieved);
                                                }
                                                else
                                                {
                                                    TraceTopics.TransactionBuilder.note("The response from" +
                                                        " " +
                                                        "Session Manager contained exactly one entry.  GOOD!");
                                                }

                                                //Read the data from the retrieved response message.  There should
                                                //only be one attribute retrieved so only read the first data source 
                                                //name.

                                                string retAttributeName =
                                                    response.Payload.Reader.ReadString();
                                                string[] responseData = response.Payload.Reader.ReadStrings();
                                                if (responseData.Length >= 1)
                                                    dataSourceName = responseData[0];

                                                TraceTopics.TransactionBuilder.note("retAttributeName is: {}, " +
                                                    "dataSourceName is: {}", retAttributeName, dataSourceName);

                                                //check to see if the SessionManager request returned a data source name
                                                if (!string.IsNullOrEmpty(dataSourceName))
                                                {
                                                    TraceTopics.TransactionBuilder.status("Retrieved Tracker " +
                                                        "data source name from the IC Server.  \"{}\".  Using " +
                                                        "it.", dataSourceName);
                                                    TraceTopics.TransactionBuilder.note("Prepending \"ICDS:\" to the " +
                                                        "Tracker data source Name.  It is now: \"ICDS:{}\"",
                                                        dataSourceName);

                                                    //ICDS prefix is internally used to determine how to connect to
                                                    //the database server.
                                                    dataSourceName = "ICDS:" + dataSourceName;

                                                    // Only a non-empty name that has been given the
                                                    // ICDS: prefix is cached. Failures return the
                                                    // default each time without storing it.
                                                    _DefaultTrackerDataSources[cacheKey] = dataSourceName;

                                                    //dataSourceName will be used as the result
                                                    result = dataSourceName;
                                                }
                                                else
                                                {
                                                    TraceTopics.TransactionBuilder.warning("Could not retrieve data " +
                                                        "source name from the IC Server (data source name was " +
                                                        "empty).  The default of \"{}\" will be used.",
                                                        _DefaultTrackerDataSourceDefault);
                                                }
                                            }
                                            else
                                            {
                                                TraceTopics.TransactionBuilder.warning("Could not retrieve data " +
                                                    "source name from the IC Server (the response from Session " +
                                                    "Manager contained no values).  The default of \"{}\" will be " +
                                                    "used.", _DefaultTrackerDataSourceDefault);
                                            }
                                        }
                                        else
                                        {
                                            TraceTopics.TransactionBuilder.warning("Could not retrieve data " +
                                                "source name from the IC Server (retCode != 0).  The " +
                                                "default of \"{}\" will be used.", 
                                                _DefaultTrackerDataSourceDefault);
                                        }
                                    }
                                    else
                                    {
                                        // Another thread cached it while this one waited for the writer lock.
                                        result = dataSourceName;
                                    }
                                }
                                finally
                                {
                                    {
                                        // The downgrade restores the reader lock that was held
                                        // before the upgrade, so the outer finally releases it
                                        // normally.
                                        if (_DefaultTrackerDataSourcesLock.IsWriterLockHeld)
                                        {
                                            _DefaultTrackerDataSourcesLock.DowngradeFromWriterLock(
                                                ref writeLockCookie);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //The session connection to SessionManager is down so the default data source cannot be retrieved.
                                TraceTopics.TransactionBuilder.warning(
                                    "SessionManager connection is not up, " +
                                    "so the Tracker data source name cannot " +
                                    "be retrieved.  The default of \"{}\" " +
                                    "will be used.",
                                    _DefaultTrackerDataSourceDefault);
                            }
                        }
                    }
                    finally
                    {
                        if (releaseReaderLock && _DefaultTrackerDataSourcesLock.IsReaderLockHeld)
                        {
                            _DefaultTrackerDataSourcesLock.ReleaseReaderLock();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                TraceTopics.TransactionBuilder.exception(exception,
                                                         "Encountered exception retrieving Tracker data source name.  " +
                                                         "The default of \"{}\" will be used.",
                                                         _DefaultTrackerDataSourceDefault);
                result = _DefaultTrackerDataSourceDefault;
            }
            return result;
        }
        #endregion

        #region REPORT_GENERATOR_ASYNC_INFO

        /// <summary>
        /// Begins the execute.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="state">The state.</param>
        /// <returns>The asynchronous result to pass to <see cref="EndExecute"/>.</returns>
        public IAsyncResult BeginExecute(TransactionData data, AsyncCallback callback, object state)
        {
            using (TraceTopics.TransactionBuilder.scope())
            {
                // Check the version
                Version targetVersion = new Version(3, 0);

                if (_Session.SessionManagerVersion < targetVersion)
                {
                    throw new ServerOperationNotSupportedException();
                }

                // Check the parameters
                Guard.ArgumentNotNull(data, "data");

                // Build the appropriate messages objects to send.
                ExecTranWaitState execData = new ExecTranWaitState(callback, data, state);
                Message msgRequest = _Session.CreateMessage(_ExecuteTransactionRequestMessageType);
                msgRequest.Payload.Writer.Write(data.ProcedureName);
                msgRequest.Payload.Writer.Write(BuildRequest(data));
                if (!string.IsNullOrEmpty(data.WebRequestorToken))
                {
                    msgRequest.Payload.Writer.Write(data.WebRequestorToken);
                }

                // Now send the wait request.
                execData.IntermediateResult = _Session.BeginSendMessage(
                    msgRequest,
                    new AsyncCallback(ExecTranCallback),
                    execData);

                return execData;
            }
        }

        /// <summary>
        /// Ends the execute.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="data">The data.</param>
        /// <returns><see langword="true"/> if the transaction succeeded; otherwise <see langword="false"/>.</returns>
        public bool EndExecute(IAsyncResult result, out TransactionData data)
        {
            using (TraceTopics.TransactionBuilder.scope())
            {
                // Validate the parameters
                Guard.ArgumentNotNull(result, "result");

                // Validate against the expected result data type
                ExecTranWaitState execTranWaitState = result as ExecTranWaitState;

                if (execTranWaitState == null)
                {
                    throw new ArgumentException("Mismatched result object", "result");
                }

                // Wait for the response to come from the server
                execTranWaitState.Event.WaitOne();
                data = execTranWaitState.TransactionData;

                // Throw the appropriate error if need be.
                if (execTranWaitState.Error != null)
                {
                    throw execTranWaitState.Error;
                }

                TransactionBuffer buff = new TransactionBuffer();

                buff.Buffer = execTranWaitState.ResultString;
#pragma warning disable 612,618
                // Unlike ExecuteImpl, the settings are assigned, not cloned. Changes to the
                // client's settings made afterwards show through the returned data.
                data.TransactionSettingsGlobal = TransactionSettingsGlobalScope;
                data.TransactionSettings = TransactionSettingsTransactionScope;
#pragma warning restore 612,618

                TransactionClientResponseResults results = UnpackResponse(_Session, buff, data);

                execTranWaitState.Success = results.Result;
                LastError = results.LastError;

                return execTranWaitState.Success && data.ReturnCode == 0;
            }
        }

        /// <summary>
        /// Execs the tran callback.
        /// </summary>
        /// <param name="result">The result.</param>
        private void ExecTranCallback(IAsyncResult result)
        {
            using (TraceTopics.TransactionBuilder.scope())
            {
                // Validate the parameters
                Guard.ArgumentNotNull(result, "result");

                ExecTranWaitState execTranWaitState = result.AsyncState as ExecTranWaitState;

                if (execTranWaitState == null)
                {
                    throw new ArgumentException("Mismatched result object", "result");
                }

                // IntermediateResult blocks until BeginExecute has stored it. That covers a
                // callback that fires before BeginSendMessage returns.
                Message response = _Session.EndSendMessage(execTranWaitState.IntermediateResult);

                execTranWaitState.Success = true;
                int status = response.Payload.Reader.ReadInt32();
                execTranWaitState.ResultString = response.Payload.Reader.ReadString();

                if (status == _NotLicensedStatus)
                {
                    var error = new IceLibLicenseException(
                        Localization.LoadString(_Session, "TRACKER_NOT_LICENCED_ERROR"));
                    error.FailedLicenses = new[] { "I3_LICENSE_TRACKER" };
                    execTranWaitState.Error = error;
                }

                // This sets the wait event and then runs the caller's callback. An exception from
                // the callback is only traced and never reaches anyone.
                TransactionClient.IntermediateWaitState.WaitComplete(result);
            }
        }

        /// <summary>
        /// Helper class for dealing with SMSX synchronization and sessionCulture protection
        /// </summary>
        internal class IntermediateWaitState : System.IAsyncResult
        {
            private object _State;
            private AsyncCallback _Callback;
            private ManualResetEvent _Event = new ManualResetEvent(false);
            private bool _Success;
            private readonly ManualResetEvent m_IntermediateResultAvailable = new ManualResetEvent(false);
            private IAsyncResult m_IntermediateResult = null;

            public IntermediateWaitState(AsyncCallback p_Callback, object p_State)
            {
                Callback = p_Callback;
                State = p_State;
            }

            public void SetCompletedSynchronously()
            {
                IntermediateResult = this;
                Event.Set();
            }

            private bool GetCompletedSynchronously()
            {
                return m_IntermediateResult == this;
            }
            public static void WaitComplete(IAsyncResult p_Result)
            {
                TransactionClient.IntermediateWaitState p_State = p_Result.AsyncState as TransactionClient.IntermediateWaitState;
                p_State.Event.Set();

                if (p_State.Callback != null)
                {
                    try
                    {
                        p_State.Callback(p_State);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(string.Format(
                            "Unexpected exception while executing AsyncCallback: {0}", e.Message));
                    }
                }
            }

            public object AsyncState
            {
                get
                {
                    return State;
                }
            }

            public WaitHandle AsyncWaitHandle
            {
                get
                {
                    return Event;
                }
            }

            public bool CompletedSynchronously
            {
                get
                {
                    return GetCompletedSynchronously();
                }
            }

            public bool IsCompleted
            {
                get
                {
                    // IsCompleted blocks in IntermediateResult until the inner result has been
                    // set.
                    return CompletedSynchronously ? true : m_IntermediateResult.IsCompleted;
                }
            }

            public object State
            {
                get { return _State; }
                set { _State = value; }
            }

            public AsyncCallback Callback
            {
                get { return _Callback; }
                set { _Callback = value; }
            }

            public ManualResetEvent Event
            {
                get { return _Event; }
                set { _Event = value; }
            }

            public bool Success
            {
                get { return _Success; }
                set { _Success = value; }
            }

            public IAsyncResult IntermediateResult
            {
                get
                {
                    // The getter blocks until the setter has run once. Every reader depends on
                    // BeginExecute assigning the result.
                    m_IntermediateResultAvailable.WaitOne();
                    return m_IntermediateResult;
                }
                set
                {
                    m_IntermediateResult = value;
                    m_IntermediateResultAvailable.Set();
                }
            }
        }


        /// <summary>
        /// The AsyncTransactionClientState class.
        /// Holds async task state information specific to the TransactionClient.
        /// </summary>
        private class AsyncTransactionClientState : AsyncTaskState
        {
            public TransactionData _TransactionDataValue;
            public bool _BoolReturn;
            public readonly EventHandler<ExecuteCompletedEventArgs> _CompletedCallback;

            public AsyncTransactionClientState(TransactionData transactionData,
                                               long taskId,
                                               EventHandler<ExecuteCompletedEventArgs>
                                                   completedCallback,
                                               object userState)
                : base(taskId, userState)
            {
                _TransactionDataValue = transactionData;
                _CompletedCallback = completedCallback;
            }
        }

        /// <summary>
        /// Helper class for dealing with SMSX synchronization and sessionCulture protection
        /// </summary>
        internal class ExecTranWaitState : TransactionClient.IntermediateWaitState
        {
            private TransactionData _TransactionData;
            private Exception _error;
            private string _ResultString = "";

            public ExecTranWaitState(AsyncCallback callback, TransactionData data, object state)
                : base(callback, state)
            {
                TransactionData = data;
            }

            public TransactionData TransactionData
            {
                get { return _TransactionData; }
                set { _TransactionData = value; }
            }

            public string ResultString
            {
                get { return _ResultString; }
                set { _ResultString = value; }
            }

            public Exception Error
            {
                get { return _error; }
                set { _error = value; }
            }
        }
        #endregion
    }
}
