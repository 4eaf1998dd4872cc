/*
 * Keeps a per-session set of report categories in memory and reads and writes them on the server
 * through stored-procedure transactions. Each write path (add, update, delete) builds an ordered
 * parameter list, runs it on the shared TransactionClient, checks the return code, and then
 * patches or reloads _CategoryCache. The read paths fill that cache from the second result table
 * and return copies sorted by Sequence. Each synchronous public method wraps a private Impl method
 * with tracing, and each Async variant packs its arguments into a CategoryAsyncState and hands a
 * perform step and a completion step to the task tracker. Report lists are attached afterwards
 * through the session's ReportManager, and every Impl that contacts the server does so under
 * _RefreshLock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Used to manage the various categories for both Cic and Custom Reports.
    /// </summary>
    internal class CategoryManager
    {
        /// <summary>
        /// One CategoryManager per Session. GetInstance looks the session up here and calls the
        /// private constructor only when no manager is cached for it. Because the field is static,
        /// every caller in the process goes through the same map.
        /// </summary>
        private static readonly ManagedWeakReferenceCache<Session, CategoryManager> _MetaDataSectionManagerCache =
            new ManagedWeakReferenceCache<Session, CategoryManager>(TraceTopics.Reporting);

        /// <summary>
        /// Issues the task ids and runs the perform and completed pairs for every Async method on
        /// this manager. It is built with the session in the constructor and shared by all async
        /// operations.
        /// </summary>
        private readonly AsyncTaskTracker<CategoryAsyncState> _CategoryAsyncTaskTracker;
        private readonly ReportManager _ReportManager;
        private readonly Session _Session;
        /// <summary>
        /// A single client reused by every transaction this manager runs. Each Impl overwrites its
        /// transaction-scope settings at the start and resets them in its finally block. Each Impl
        /// also sets the global-scope IncludeRowSetMetadata and ConnectionInformation again, so no
        /// call relies on settings left by an earlier one. LastError is written on the failure
        /// paths.
        /// </summary>
        private readonly TransactionClient _TransactionClient;

        /// <summary>
        /// Maps a category Id to its ReportCategory. GetReportCategoriesImpl fills it from the
        /// server, and the add and update paths patch it in place. The objects stored here are the
        /// same instances handed to callers, so SetReportList on a returned category also changes
        /// the cached one. An empty cache counts as not loaded and forces a server query.
        /// </summary>
        private Dictionary<Guid, ReportCategory> _CategoryCache;

        /// <summary>
        /// Shared by every call on this manager, so cache and client changes run one at a time.
        /// </summary>
        private readonly object _RefreshLock = new object();

        #region Constructor

        /// <summary>
        /// Called to construct the CategoryManager.
        /// </summary>
        /// <param name="session">Session to use to access properties.</param>
        private CategoryManager(Session session)
        {
            // Any failure while building the tracker, the client or the ReportManager link is
            // traced on the Reporting topic and rethrown unchanged, so the caller sees the
            // original exception type.
            try
            {
                PELMEDEX.Guard.ArgumentNotNull(session, "session");

                _Session = session;
                // The cache starts empty, so the first read on a new manager always goes to the
                // server, whatever refreshCache says.
                _CategoryCache = new Dictionary<Guid, ReportCategory>();
                _CategoryAsyncTaskTracker = new AsyncTaskTracker<CategoryAsyncState>(session);

                _TransactionClient = new TransactionClient(_Session);
                // The user id is set once on the global scope and stays for the life of the
                // manager. Each transaction's own settings live in the transaction scope and are
                // reset after use.
                _TransactionClient.TransactionSettingsGlobalScope.UserId = _Session.UserId;
                // The ReportManager for the same session supplies the report lists that are
                // attached to categories after reads. It also reloads report masters when a caller
                // asks for a refresh.
                _ReportManager = ReportManager.GetInstance(session);
            }
            catch (Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }
        #endregion

        public Session Session
        {
            get { return _Session; }
        }

        #region Public Methods
        /// <summary>
        /// Gets the CategoryManager for the given session.
        /// </summary>
        /// <param name="session">The <see cref="Session" /> required by the CategoryManager class.</param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="session" /> is null.</exception>
        public static CategoryManager GetInstance(
            Session session)
        {
            try
            {
                PELMEDEX.Guard.ArgumentNotNull(session, "session");

                // The factory lambda runs only when the cache holds no manager for this session.
                // Repeated calls with the same session therefore return the same instance and
                // share its category cache and lock.
                return _MetaDataSectionManagerCache.GetOrCreate(session, () => new CategoryManager(session));
            }
            catch (Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }
        #endregion

        #region AddMetaDataSection

        /// <summary>
        /// Runs the add-category procedure. On success it builds the new ReportCategory locally
        /// from the input parameters, adds the Sequence and last-modified date read back from the
        /// result, and stores it in _CategoryCache. Any failure ends in an exception, so there is
        /// no false or null return. The sync and async add paths call it, and so does the copy path
        /// through AddReportCategory.
        /// </summary>
        private ReportCategory AddReportCategoryImpl(AddReportCategoryParameters addReportCategoryParameters)
        {
            using (var scope = TraceTopics.Reporting.scope())
            {
                // The try/finally is the body of the lock, so the Reset in finally still runs
                // while the lock is held. Another thread therefore cannot pick up this call's
                // half-set client settings.
                lock (_RefreshLock)
                try
                {
                    // Parameters are positional. They are added in the exact order the procedure
                    // expects, and the row indices read back after execution line up with
                    // positions in this list. Inserting or reordering a parameter here shifts
                    // those positions.
                    var transactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.CategoryTable.AddCategorySproc,
                        TransactionName = ReportingDatabaseConstants.CategoryTable.AddCategorySproc
                    };

                    // ReadOnly is false for this write, and row-set metadata is switched off at
                    // both scopes. GetReportCategoriesImpl, the read path, switches metadata on
                    // instead.
                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    // Add a parameter
                    // Guid - Id - Required
                    var transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = addReportCategoryParameters.Id.ToString()
                    };
                    transactionData.Parameters.Add(transactionParameter);

                    // string - Name - Required.
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = addReportCategoryParameters.Name
                    };
                    transactionData.Parameters.Add(transactionParameter);

                    // Add a parameter
                    // string - NameResource - Null allowed
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In
                    };
                    // A null NameResource is sent as a typed null: StringNull with no Value. An
                    // empty string is not null here, so it goes out as an empty String value.
                    // UpdateReportCategoryImpl uses IsNullOrEmpty for this field, so an empty
                    // NameResource becomes null on update but not on add.
                    if (addReportCategoryParameters.NameResource == null)
                    {
                        transactionParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportCategoryParameters.NameResource;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    // string - Description - Null allowed
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In
                    };
                    if (addReportCategoryParameters.Description == null)
                    {
                        transactionParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportCategoryParameters.Description;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    // string - DescriptionResource - Null allowed
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In
                    };
                    if (addReportCategoryParameters.DescriptionResource == null)
                    {
                        transactionParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportCategoryParameters.DescriptionResource;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    // string - FriendlyKey - Null allowed
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In
                    };
                    // FriendlyKey is converted with ToString before sending. When it is null, the
                    // parameter goes out as StringNull instead.
                    if (addReportCategoryParameters.FriendlyKey == null)
                    {
                        transactionParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = addReportCategoryParameters.FriendlyKey.ToString();
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    // bool - IsVisible - Required
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.Boolean,
                        Value = addReportCategoryParameters.IsVisible.ToString()
                    };
                    // IsVisible is sent as the text form of the bool, "True" or "False" from
                    // Boolean.ToString, and tagged with the Boolean data type.
                    transactionData.Parameters.Add(transactionParameter);

                    // string - License - Required
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = addReportCategoryParameters.License
                    };
                    transactionData.Parameters.Add(transactionParameter);

                    // int - Sequence - Output
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.Out,
                        DataType = ParameterDataType.Integer
                    };
                    // This output parameter carries no value in, and the procedure fills it with
                    // the Sequence it assigns. Counting from 0, it sits at position 8 in the list.
                    // Row index 8 is the row read back as the sequence after execution.
                    transactionData.Parameters.Add(transactionParameter);

                    // string - LastModifiedUser - Required
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = _Session.UserId
                    };
                    // The last-modified user always comes from the session, not from the
                    // parameters object, so callers cannot set it through
                    // AddReportCategoryParameters.
                    transactionData.Parameters.Add(transactionParameter);

                    // This output parameter is for the last-modified date and sits at position 10
                    // in the list. Row 10 is where the date is read back after execution.
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.Out,
                        DataType = ParameterDataType.DateTime
                    };
                    transactionData.Parameters.Add(transactionParameter);

                    // int - Result - Required
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.Out,
                        DataType = ParameterDataType.Integer
                    };
                    // This output parameter is for the procedure's result and is the last of the
                    // twelve parameters added here.
                    transactionData.Parameters.Add(transactionParameter);

                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}",
                        transactionData.TransactionName,
                        transactionData.ToString());

                    // Execute takes transactionData by ref and returns false when the transaction
                    // itself fails. That case skips to the throw below with the warning message. A
                    // true result still needs ReturnCode to equal Success before anything is built
                    // or cached.
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);
                        if (transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // These are the fallbacks used when the first result table has no
                            // rows: Sequence 0 and the local current time.
                            var lastModifiedDate = DateTime.Now;
                            var sequence = 0;
                            if (transactionData.ResultSet.Tables[0].Rows.Count > 0)
                            {
                                // If the cell at row 10, column 3 is an empty string, the local
                                // time stays in place and ExtractDateTime is not called.
                                if (transactionData.ResultSet.Tables[0].Rows[10][3].ToString().Length > 0)
                                {
                                    lastModifiedDate = Utilities.ExtractDateTime(
                                        transactionData,
                                        0 /*table */,
                                        10 /* row index */,
                                        3 /* columnIndex */,
                                        string.Empty /* extraErrorStatement */,
                                        _TransactionClient,
                                        TraceTopics.Reporting /* tracing topic */);
                                }
                                // Sequence is read from row 8, column 3 whenever the table has
                                // rows, whether or not the date cell was empty.
                                sequence = Utilities.DataRowValueToInteger(transactionData.ResultSet.Tables[0].Rows[8][3]);
                            }

                            // The returned category is built from the caller's values, not re-read
                            // from the server. Only Sequence and the last-modified date come back
                            // from the procedure. Version is
                            // ReportingVersions.ImportedConfigVersionNumber cast to int,
                            // LastModifiedUser is the session's user, and no report list is set
                            // yet.
                            var result = new ReportCategory(
                                addReportCategoryParameters.Id, addReportCategoryParameters.Name, addReportCategoryParameters.NameResource,
                                addReportCategoryParameters.Description, addReportCategoryParameters.DescriptionResource, addReportCategoryParameters.FriendlyKey,
                                addReportCategoryParameters.IsVisible, addReportCategoryParameters.License, sequence,
                                (int)ReportingVersions.ImportedConfigVersionNumber, _Session.UserId, lastModifiedDate);
                            // Dictionary.Add throws ArgumentException if this Id is already
                            // cached. The catch below traces that exception and rethrows it, so
                            // the caller gets an error even though the procedure returned Success.
                            _CategoryCache.Add(result.Id, result);
                            return result;
                        }

                    }

                    // This point is reached when Execute returns false, and also when it returns
                    // true with a non-Success ReturnCode. Both cases throw with the client's
                    // TransactionExecutionErrorString and store the warning message in LastError.
                    var ex = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(ex, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw ex;
                }
                catch (Exception ex)
                {
                    // This catch also sees the IceLibException thrown just above, so that error is
                    // traced twice before it reaches the caller.
                    TraceTopics.Reporting.exception(ex);
                    throw;
                }
                finally
                {
                    // Only the transaction-scope settings are reset here. Global-scope settings
                    // stay until the next Impl overwrites them.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }

        }

        /// <summary>
        /// Adds the ReportCategory to the data manager.
        /// </summary>
        /// <param name="addReportCategoryParameters">The parameters to use to add the report category.</param>
        /// <returns>The newly added report category with it's generated ID.</returns>
        public ReportCategory AddReportCategory(AddReportCategoryParameters addReportCategoryParameters)
        {
            // Thin wrapper. It adds the session id and a trace scope, rejects a null parameters
            // object, and delegates to AddReportCategoryImpl, which does the locking.
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceTopics.Reporting.scope())
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        PELMEDEX.Guard.ArgumentNotNull(addReportCategoryParameters, "addReportCategoryParameters");

                        return AddReportCategoryImpl(addReportCategoryParameters);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Adds the report category to the DataManager Asynchronously.
        /// </summary>
        /// <param name="addReportCategoryParameters">The <see cref="AddReportCategoryParameters"/> to use to add the ReportCategory</param>
        /// <param name="completedCallback">The method to call when the Async has (or fails to have) completed.</param>
        /// <param name="userState">The user's state.</param>
        public void AddReportCategoryAsync(AddReportCategoryParameters addReportCategoryParameters, EventHandler<AddReportCategoryCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace context, so the context can carry it. The
            // same id is stored in the async state and reused by the perform and completed steps.
            var taskId = _CategoryAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        PELMEDEX.Guard.ArgumentNotNull(addReportCategoryParameters, "addReportCategoryParameters");

                        var asyncState = new CategoryAsyncState(addReportCategoryParameters, taskId, completedCallback, userState);

                        // The tracker receives the state, the perform step that does the work and
                        // fills CategoryReturn, and the completion step that raises the caller's
                        // callback. Exceptions from the guard or from PerformTask itself are
                        // traced and rethrown here to the caller of the Async method.
                        _CategoryAsyncTaskTracker.PerformTask(asyncState, AddReportCategoryAsyncPerformTask, AddReportCategoryAsyncCompleted);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Called to perform an AddMetaDataSection over the IceServer.
        /// </summary>
        /// <param name="asyncState">The state that will be passed to the EventHandler when completed.</param>
        private void AddReportCategoryAsyncPerformTask(CategoryAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                using (TraceTopics.Reporting.scope())
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        // Stores the new category on the state for the completion step. If the
                        // Impl throws, CategoryReturn keeps its default null, and the exception is
                        // traced and rethrown.
                        asyncState.CategoryReturn = AddReportCategoryImpl(asyncState.AddReportCategoryParameters);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Called when the AddMetaDataSection IceLib Async task has completed.
        /// </summary>
        /// <param name="asyncState">The state that will be passed to the EventHandler when completed.</param>
        private void AddReportCategoryAsyncCompleted(CategoryAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // The event args are built from whatever the perform step left on the state,
                    // plus the Exception and Cancelled values held by the AsyncTaskState base. If
                    // the caller passed no callback, nothing is raised.
                    var args = new AddReportCategoryCompletedEventArgs(asyncState.CategoryReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    if (asyncState.AddReportCategoryCompletedCallback != null)
                    {
                        EventHelper.SafeRaise(asyncState.AddReportCategoryCompletedCallback, this, args, TraceTopics.Reporting);
                    }
                }
        }
        #endregion

        #region CopyMetaDataSection

        /// <summary>
        /// Copies a category in four steps. It reads the source, chooses a unique name, adds a new
        /// category through the public AddReportCategory, and re-reads the result with a cache
        /// refresh. It takes no lock itself; each call it makes takes _RefreshLock on its own.
        /// </summary>
        private ReportCategory CopyReportCategoryImpl(CopyReportCategoryParameters copyReportCategoryParameters)
        {
            using (TraceTopics.Reporting.scope())
            {
                // GetReportCategoryById reads the cache or the server, depending on the
                // RefreshCache value of the parameters object built here, and attaches the
                // source's report list. A null result means no category with that Id is known,
                // which is reported as an ArgumentException.
                var metaDataSection = GetReportCategoryById(new GetReportCategoryByIdParameters(copyReportCategoryParameters.CategoryId));

                if (metaDataSection == null)
                {
                    throw new ArgumentException("Invalid Category Id.");
                }

                // A null or empty requested name falls back to the source's name. In both cases
                // GetCategoryName may still lengthen it to avoid a clash.
                var name = string.IsNullOrEmpty(copyReportCategoryParameters.Name)
                    ? metaDataSection.Name
                    : copyReportCategoryParameters.Name;

                var copyName = GetCategoryName(name);

                // The copy takes Description, IsVisible and License from the source. Its
                // FriendlyKey is the source key with "[Copy]" appended directly, with no space, so
                // Finance becomes Finance[Copy]. By C# string concatenation, a null source key
                // becomes just "[Copy]".
                var addParams = new AddReportCategoryParameters(string.Empty, copyName, string.Empty, metaDataSection.Description,
                    string.Empty, metaDataSection.FriendlyKey + "[Copy]", metaDataSection.IsVisible, metaDataSection.License);

                // Going through the public AddReportCategory gives the add its own trace scope and
                // null check before AddReportCategoryImpl runs under the lock.
                var copiedMetaDataSection =  AddReportCategory(addParams);

                // In order to get the report list set on the CategoryCache we need to reload the ServerResource
                // object because the subsequently added report lists are not set explicitly on the object that was
                // added.
                return GetReportCategoryById(new GetReportCategoryByIdParameters(copiedMetaDataSection.Id, true));
            }
        }

        /// <summary>
        /// Determines the copied category name and ensure no dupes
        /// </summary>
        /// <param name="name">base string to use</param>
        /// <returns>final copied category name</returns>
        private string GetCategoryName(string name)
        {
            // Starts from the given name and appends " [Copy]" until no cached category has
            // exactly that name. For example, with Sales and Sales [Copy] cached, Sales returns
            // Sales [Copy] [Copy], while a name with no clash comes back unchanged. Only
            // _CategoryCache is consulted, not the server, and string.Equals here is an ordinal,
            // case-sensitive comparison.
            var copiedName = new StringBuilder(name);
            while (_CategoryCache.Values.Any(c => c.Name.Equals(copiedName.ToString())))
            {
                copiedName.Append(" [Copy]");

                // The length check runs after each append, inside the loop. A name that never
                // enters the loop is returned without being compared to NameMaxLength.
                if (copiedName.Length > ReportingDatabaseConstants.CategoryTable.NameMaxLength)
                {
                    var iceLibException = new IceLibException(string.Format(
                        "Copied category name greater than allowed.  Max size {0} : Name size {1} : Name value {2}",
                        ReportingDatabaseConstants.CategoryTable.NameMaxLength,
                        copiedName.Length,
                        copiedName));
                    TraceTopics.Reporting.exception(iceLibException);
                    throw iceLibException;
                }
            }

            return copiedName.ToString();
        }

        /// <summary>
        /// Copies an existing MetaDataSection.
        /// </summary>
        /// <param name="copyReportCategoryParameters">The Parameters to use to Copy the metaDataSection.</param>
        /// <returns>The <see cref="ReportCategory" /> object.</returns>
        public ReportCategory CopyReportCategory(CopyReportCategoryParameters copyReportCategoryParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceTopics.Reporting.scope())
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        PELMEDEX.Guard.ArgumentNotNull(copyReportCategoryParameters, "copyCategoryParameters");

                        return CopyReportCategoryImpl(copyReportCategoryParameters);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Copies an existing MetaDataSection asynchronously.
        /// </summary>
        /// <param name="copyReportCategoryParameters">The Parameters to use to Copy the MetaDataSection</param>
        /// <param name="completedCallback">The method to call when the Async has (or fails to have) completed.</param>
        /// <param name="userState">The user's state.</param>
        public void CopyReportCategoryAsync(CopyReportCategoryParameters copyReportCategoryParameters, EventHandler<CopyReportCategoryCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _CategoryAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        PELMEDEX.Guard.ArgumentNotNull(copyReportCategoryParameters, "copyCategoryParameters");

                        var asyncState = new CategoryAsyncState(copyReportCategoryParameters, taskId, completedCallback, userState);

                        _CategoryAsyncTaskTracker.PerformTask(asyncState, CopyReportCategoryAsyncPerformTask, CopyReportCategoryAsyncCompleted);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Called to perform a CopyMetaDataSection over the IceServer.
        /// </summary>
        /// <param name="asyncState">The state that will be passed to the EventHandler when completed.</param>
        private void CopyReportCategoryAsyncPerformTask(CategoryAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                using (TraceTopics.Reporting.scope())
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        asyncState.CategoryReturn = CopyReportCategoryImpl(asyncState.CopyReportCategoryParameters);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Called when the CopyMetaDataSection IceLib Async task has completed.
        /// </summary>
        /// <param name="asyncState">The state that will be passed to the EventHandler when completed.</param>
        private void CopyReportCategoryAsyncCompleted(CategoryAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    var args = new CopyReportCategoryCompletedEventArgs(asyncState.CategoryReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    if (asyncState.CopyReportCategoryCompletedCallback != null)
                    {
                        EventHelper.SafeRaise(asyncState.CopyReportCategoryCompletedCallback, this, args, TraceTopics.Reporting);
                    }
                }
        }
        #endregion

        #region DeleteMetaDataSection

        /// <summary>
        /// Runs the delete procedure, then closes the gap in Sequence numbers by moving each later
        /// category down by one, then reloads the cache from the server. It returns true on success
        /// and throws on every failure, so false is never returned.
        /// </summary>
        private bool DeleteReportCategoryImpl(Guid reportCategoryId)
        {
            using (TraceTopics.Reporting.scope())
            {
                lock (_RefreshLock)
                try
                {
                    var transactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.CategoryTable.DeleteCategorySproc,
                        TransactionName = ReportingDatabaseConstants.CategoryTable.DeleteCategorySproc
                    };

                    // Same write settings as the add path: not read-only and no row-set metadata
                    // at either scope.
                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    // Add a parameter
                    // Guid - Id - Required
                    var transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportCategoryId.ToString()
                    };
                    transactionData.Parameters.Add(transactionParameter);

                    // int - Result - Required
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.Out,
                        DataType = ParameterDataType.Integer
                    };
                    // Only two parameters are sent: the Id as a string and an integer output
                    // parameter for the result.
                    transactionData.Parameters.Add(transactionParameter);

                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}",
                        transactionData.TransactionName,
                        transactionData.ToString());

                    // A false result from Execute means the transaction itself failed and drops to
                    // the throw at the end. A true result is still checked against Success.
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);
                        if (transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // The deleted category is still in _CategoryCache at this point, so
                            // its old Sequence can be read. If it is not cached, no renumbering
                            // happens and the code goes straight to the reload.
                            var reportCategory = _CategoryCache.Values.FirstOrDefault(r => r.Id.Equals(reportCategoryId));
                            if (reportCategory != null)
                            {
                                var sequence = reportCategory.Sequence;
                                // Worked example: the cached sequences are 1, 2, 3 and 4, and the
                                // category at 2 is deleted. The categories at 3 and 4 are updated
                                // to 2 and 3, each with Version raised by one. Categories with an
                                // equal or lower Sequence are left alone.
                                var reportCategoryIds = _CategoryCache.Values.Where(r => r.Sequence > sequence)
                                    .Select(report => report.Id).ToList();

                                // The ids are copied into a list first, so this loop does not
                                // enumerate _CategoryCache.Values while UpdateReportCategoryImpl
                                // writes replacement entries into the same dictionary.
                                foreach (var category in reportCategoryIds.Select(id => _CategoryCache[id]))
                                {
                                    // UpdateReportCategoryImpl takes _RefreshLock again, and a C#
                                    // lock is reentrant for the same thread, so this nested call
                                    // does not block. Each call runs its own server transaction,
                                    // and its finally resets the transaction-scope settings. An
                                    // update failure throws out of the delete after the delete
                                    // itself has succeeded.
                                    UpdateReportCategoryImpl(new UpdateReportCategoryParameters(
                                        category.Id, category.Name, category.NameResource,
                                        category.Description, category.DescriptionResource, category.FriendlyKey,
                                        category.IsVisible, category.License, category.Sequence - 1,
                                        category.Version + 1));
                                }
                            }

                            // Update the metadata caches
                            GetReportCategoriesImpl(true);

                            // The return follows a forced reload, so the deleted category is gone
                            // from the cache and every cached entry holds values read from the
                            // server.
                            return true;
                        }

                        // Execute succeeded but the procedure's ReturnCode was not Success. The
                        // code is written into LastError, and an IceLibException carrying
                        // DataFormatErrorString is thrown.
                        _TransactionClient.LastError = string.Format(
                                "The result Condition indicated an error.  Error Details:  Result Condition: {0}",
                                transactionData.ReturnCode);
                        var ex = new IceLibException(_TransactionClient.DataFormatErrorString);
                        TraceTopics.Reporting.exception(ex, "Error executing transaction. Message: {}", _TransactionClient.LastError);
                        throw ex;

                    }

                    // This point is reached only when Execute returns false.
                    var ex2 = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(ex2, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw ex2;
                }
                finally
                {
                    // This method has no catch, so exceptions pass straight to the public wrapper
                    // or the async perform step, and those trace them.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// Deletes an existing MetaDataSection.
        /// </summary>
        /// <param name="categoryId">Cometa/Custom Report Id of the report category to be deleted</param>
        public bool DeleteReportCategory(Guid categoryId)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceTopics.Reporting.scope())
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        PELMEDEX.Guard.ArgumentNotNull(categoryId, "categoryId");

                        // Delegates to DeleteReportCategoryImpl, which takes the lock, renumbers
                        // the remaining categories and reloads the cache.
                        return DeleteReportCategoryImpl(categoryId);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Deletes an existing MetaDataSection asynchronously.
        /// </summary>
        /// <param name="categoryId">Cometa/Custom Report Id of the report category to be deleted</param>
        /// <param name="completedCallback">The method to call when the Async has (or fails to have) completed.</param>
        /// <param name="userState">The user's state.</param>
        public void DeleteReportCategoryAsync(Guid categoryId, EventHandler<DeleteReportCategoryCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _CategoryAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        PELMEDEX.Guard.ArgumentNotNull(categoryId, "categoryId");

                        // The Guid overload of CategoryAsyncState stores the id in
                        // DeleteCategoryId and keeps the delete callback.
                        var asyncState = new CategoryAsyncState(categoryId, taskId, completedCallback, userState);

                        _CategoryAsyncTaskTracker.PerformTask(asyncState, DeleteReportCategoryAsyncPerformTask, DeleteReportCategoryAsyncCompleted);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Called to perform an DeleteMetaDataSection over the IceServer.
        /// </summary>
        /// <param name="asyncState">The state that will be passed to the EventHandler when completed.</param>
        private void DeleteReportCategoryAsyncPerformTask(CategoryAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                using (TraceTopics.Reporting.scope())
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        // If the Impl throws, CategoryDeleteCompleted stays false, and that is the
                        // value the completion step passes to the callback.
                        asyncState.CategoryDeleteCompleted = DeleteReportCategoryImpl(asyncState.DeleteCategoryId);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Called when the DeleteMetaDataSection IceLib Async task has completed.
        /// </summary>
        /// <param name="asyncState">The state that will be passed to the EventHandler when completed.</param>
        private void DeleteReportCategoryAsyncCompleted(CategoryAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    var args = new DeleteReportCategoryCompletedEventArgs(asyncState.CategoryDeleteCompleted, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    if (asyncState.DeleteCategoryCompletedCallback != null)
                    {
                        EventHelper.SafeRaise(asyncState.DeleteCategoryCompletedCallback, this, args, TraceTopics.Reporting);
                    }
                }
        }
        #endregion

        #region GetAllMetaDataSections

        /// <summary>
        /// Returns all categories sorted by Sequence. They come from the cache, or from the server
        /// when refreshCache is true or the cache is empty. A server read clears and refills
        /// _CategoryCache from the second result table. Report lists are not attached here; callers
        /// that want them add them afterwards.
        /// </summary>
        private ReadOnlyCollection<ReportCategory> GetReportCategoriesImpl(bool refreshCache)
        {
            using (TraceTopics.Reporting.scope())
            {
                // The lock is shared by every call on this manager, so it covers the whole query
                // and refill.
                lock (_RefreshLock)
                try
                {
                    // On a cache hit, a new sorted list is wrapped each time, so callers cannot
                    // add or remove cache entries through the result. They do share the
                    // ReportCategory objects themselves.
                    if (!refreshCache && _CategoryCache.Any())
                    {
                        return new ReadOnlyCollection<ReportCategory>(
                            _CategoryCache.Values.OrderBy(c => c.Sequence).ToList());
                    }

                    var transactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.CategoryTable.GetCategoriesSproc,
                        TransactionName = ReportingDatabaseConstants.CategoryTable.GetCategoriesSproc
                    };

                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    // This read is the only path here that sets ReadOnly to true and asks for
                    // row-set metadata. It is also the only one that sets a transaction timeout.
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = true;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = true;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;
                    _TransactionClient.TransactionSettingsTransactionScope.Timeout =
                        ReportingDatabaseConstants.BaseTable.ReportConfigTranProviderTimeoutSeconds;

                    var transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                    };
                    // The release version is the single input. A null or empty value is sent as
                    // StringNull.
                    if (string.IsNullOrEmpty(Utilities.ReleaseVersion))
                    {
                        transactionParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = Utilities.ReleaseVersion;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \n{}", transactionData.TransactionName, transactionData);
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Sets: ");

                        // The categories are expected in Tables[1], so at least two tables are
                        // required. The message prints Count minus 1, so with a single table it
                        // reports index 1 against a count of 0.
                        if (1 >= transactionData.ResultSet.Tables.Count)
                        {
                            _TransactionClient.LastError = string.Format(
                                "The result set format contained an error. The current result set index ({0}) is out of range for the number of result sets ({1}) contained in transactionData.ResultSet.Tables[].",
                                1, transactionData.ResultSet.Tables.Count - 1);

                            var ex = new IceLibException(_TransactionClient.DataFormatErrorString);
                            TraceTopics.Reporting.exception(ex, "Error executing transaction. Message: {}", _TransactionClient.LastError);
                            throw ex;
                        }

                        // The cache is cleared before refilling, so categories deleted on the
                        // server disappear. If building a row throws partway through, the cache is
                        // left holding only the rows before it.
                        // In order for us to re-populate the metadata we need to clear the current copy.
                        _CategoryCache.Clear();

                        // so the add in the dictionary does not fail if they were to use different cases
                        for (var index = 0; index < transactionData.ResultSet.Tables[1].Columns.Count; index++)
                        {
                            // Every column name in Tables[1] is lowercased with ToLowerInvariant
                            // before any row is read, so BuildReportCategoryObject looks up fields
                            // on the lowercased names.
                            transactionData.ResultSet.Tables[1].Columns[index].ColumnName =
                                transactionData.ResultSet.Tables[1].Columns[index].ColumnName.ToLowerInvariant();
                        }

                        // Each row becomes one ReportCategory. An exception from
                        // BuildReportCategoryObject stops the loop and propagates to the caller.
                        for (var reportIndex = 0; reportIndex < transactionData.ResultSet.Tables[1].Rows.Count; reportIndex++)
                        {
                            var metaDataSection = BuildReportCategoryObject(
                                transactionData.ResultSet.Tables[1].Rows[reportIndex]);

                            // If the same Id appears in more than one row, the later row replaces
                            // the earlier entry.
                            if (_CategoryCache.ContainsKey(metaDataSection.Id))
                            {
                                _CategoryCache[metaDataSection.Id] = metaDataSection;
                            }
                            else
                            {
                                _CategoryCache.Add(metaDataSection.Id, metaDataSection);
                            }
                        }

                        // Sorting is by Sequence only. Categories that share a Sequence keep the
                        // order in which they came out of the dictionary.
                        return new ReadOnlyCollection<ReportCategory>(_CategoryCache.Values.ToList().OrderBy(c => c.Sequence)
                            .ToList());
                    }

                    var ex2 = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(ex2, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw ex2;
                }
                finally
                {
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// Gets an <see cref="ReadOnlyCollection{ReportCategory}" /> describing all of the ReportCategorys that contain ReportMasters.
        /// </summary>
        public ReadOnlyCollection<ReportCategory> GetReportCategories()
        {
            // The parameterless overload never forces a server read. It uses the cache unless the
            // cache is empty.
            return GetReportCategories(false);
        }

        /// <summary>
        /// Gets an <see cref="ReadOnlyCollection{ReportCategory}" /> describing all of the ReportCategorys that contain ReportMasters.
        /// </summary>
        /// <param name="refreshCache">Whether to requery the server to get the updated data after the another session has made changes.</param>
        public ReadOnlyCollection<ReportCategory> GetReportCategories(bool refreshCache)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceTopics.Reporting.scope())
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        // The lock is released once this returns, so the report-list work below
                        // runs outside _RefreshLock.
                        var reportCategories = GetReportCategoriesImpl(refreshCache);

                        // Need to update the report master caches if refreshCache is true.
                        if (refreshCache)
                        {
                            // When refreshing, the report masters are reloaded first. The lists
                            // attached below then come from that reload rather than from the
                            // ReportManager's earlier data.
                            _ReportManager.GetReportMasters(refreshCache);
                        }

                        // This will update the ReportList on the CategoryCache.
                        foreach (var reportCategory in reportCategories)
                        {
                            // This mutates the same objects stored in _CategoryCache, so later
                            // cache hits also see these lists.
                            reportCategory.SetReportList(
                                _ReportManager.GetReportMastersByCategoryId(new GetReportMastersByCategoryIdParameters(reportCategory.Id)));
                        }

                        return reportCategories;
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Gets an <see cref="ReadOnlyCollection{ReportCategory}" /> describing all of the ReportCategorys
        /// that contain ReportMasters asynchronously.
        /// </summary>
        /// <param name="completedCallback">The method to call upon completion.</param>
        /// <param name="userState">User-defined state object.</param>
        public void GetReportCategoriesAsync(EventHandler<GetReportCategoriesCompletedEventArgs> completedCallback, object userState)
        {
            GetReportCategoriesAsync(false, completedCallback, userState);
        }

        /// <summary>
        /// Gets an <see cref="ReadOnlyCollection{ReportCategory}" /> describing all of the ReportCategorys
        /// that contain ReportMasters asynchronously.
        /// </summary>
        /// <param name="refreshCache">Whether to requery the server to get the updated data after the another session has made changes.</param>
        /// <param name="completedCallback">The method to call upon completion.</param>
        /// <param name="userState">User-defined state object.</param>
        public void GetReportCategoriesAsync(bool refreshCache, EventHandler<GetReportCategoriesCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _CategoryAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        // The bool overload of CategoryAsyncState is shared by the deep and
                        // shallow variants. It stores refreshCache and the
                        // GetReportCategoriesCompletedCallback.
                        var asyncState = new CategoryAsyncState(refreshCache, taskId, completedCallback, userState);

                        _CategoryAsyncTaskTracker.PerformTask(asyncState, GetReportCategoriesAsyncPerformTask, GetReportCategoriesAsyncCompleted);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Called to perform an GetMetaDataSections over the IceServer.
        /// </summary>
        /// <param name="asyncState">The state that will be passed to the EventHandler when completed.</param>
        private void GetReportCategoriesAsyncPerformTask(CategoryAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                using (TraceTopics.Reporting.scope())
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        // Same steps as the synchronous GetReportCategories: read or reload the
                        // categories, reload report masters when refreshing, then attach report
                        // lists.
                        var reportCategories = GetReportCategoriesImpl(asyncState.RefreshCategoryCache);

                        // Need to update the report master caches if refreshCache is true.
                        if (asyncState.RefreshCategoryCache)
                        {
                            _ReportManager.GetReportMasters(asyncState.RefreshCategoryCache);
                        }

                        // This will update the ReportList on the CategoryCache.
                        foreach (var reportCategory in reportCategories)
                        {
                            reportCategory.SetReportList(
                                _ReportManager.GetReportMastersByCategoryId(new GetReportMastersByCategoryIdParameters(reportCategory.Id)));
                        }

                        asyncState.CategorysCollectionReturn = reportCategories;
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Called when the GetMetaDataSections IceLib Async task has completed.
        /// </summary>
        /// <param name="asyncState">The state that will be passed to the EventHandler when completed.</param>
        private void GetReportCategoriesAsyncCompleted(CategoryAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // Report lists are attached again here, after the perform step already set
                    // them. The empty-sequence fallback covers a perform step that threw before
                    // setting CategorysCollectionReturn.
                    foreach (var reportCategory in asyncState.CategorysCollectionReturn ?? Enumerable.Empty<ReportCategory>())
                    {
                        reportCategory.SetReportList(
                                _ReportManager.GetReportMastersByCategoryId(
                                    new GetReportMastersByCategoryIdParameters(reportCategory.Id)));
                    }

                    var args = new GetReportCategoriesCompletedEventArgs(
                        asyncState.CategorysCollectionReturn,
                        asyncState.Exception,
                        asyncState.Cancelled,
                        asyncState.UserState);
                    if (asyncState.GetReportCategoriesCompletedCallback != null)
                    {
                        EventHelper.SafeRaise(asyncState.GetReportCategoriesCompletedCallback, this, args, TraceTopics.Reporting);
                    }
                }
        }

        #endregion

        #region GetAllMetaDataSectionsShallow

        /// <summary>
        /// Gets an <see cref="ReadOnlyCollection{ReportCategory}" /> describing all of the ReportCategorys that contain ReportMasters.
        /// </summary>
        public ReadOnlyCollection<ReportCategory> GetReportCategoriesShallow()
        {
            return GetReportCategoriesShallow(false);
        }

        /// <summary>
        /// Gets an <see cref="ReadOnlyCollection{ReportCategory}" /> describing all of the ReportCategorys
        /// that contain ReportMasters, without the associated ReportMasters.
        /// </summary>
        /// <param name="refreshCache">Whether to requery the server to get the updated data after the another session has made changes.</param>
        public ReadOnlyCollection<ReportCategory> GetReportCategoriesShallow(bool refreshCache)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceTopics.Reporting.scope())
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        // Returns the categories without attaching report lists. Any lists set
                        // earlier on the cached objects stay as they were.
                        return GetReportCategoriesImpl(refreshCache);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Gets an <see cref="ReadOnlyCollection{ReportCategory}" /> describing all of the ReportCategorys
        /// that contain ReportMasters asynchronously, without the associated ReportMasters.
        /// </summary>
        /// <param name="completedCallback">The method to call upon completion.</param>
        /// <param name="userState">User-defined state object.</param>
        public void GetReportCategoriesShallowAsync(EventHandler<GetReportCategoriesCompletedEventArgs> completedCallback, object userState)
        {
            GetReportCategoriesShallowAsync(false, completedCallback, userState);
        }

        /// <summary>
        /// Gets an <see cref="ReadOnlyCollection{ReportCategory}" /> describing all of the ReportCategorys
        /// that contain ReportMasters asynchronously, without the associated ReportMasters.
        /// </summary>
        /// <param name="refreshCache">Whether to requery the server to get the updated data after the another session has made changes.</param>
        /// <param name="completedCallback">The method to call upon completion.</param>
        /// <param name="userState">User-defined state object.</param>
        public void GetReportCategoriesShallowAsync(bool refreshCache, EventHandler<GetReportCategoriesCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _CategoryAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        var asyncState = new CategoryAsyncState(refreshCache, taskId, completedCallback, userState);

                        _CategoryAsyncTaskTracker.PerformTask(asyncState, GetReportCategoriesShallowAsyncPerformTask, GetReportCategoriesShallowAsyncCompleted);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Called to perform an GetMetaDataSections over the IceServer.
        /// </summary>
        /// <param name="asyncState">The state that will be passed to the EventHandler when completed.</param>
        private void GetReportCategoriesShallowAsyncPerformTask(CategoryAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                using (TraceTopics.Reporting.scope())
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        asyncState.CategorysCollectionReturn =
                            GetReportCategoriesImpl(asyncState.RefreshCategoryCache);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Called when the GetReportCategories IceLib Async task has completed.
        /// </summary>
        /// <param name="asyncState">The state that will be passed to the EventHandler when completed.</param>
        private void GetReportCategoriesShallowAsyncCompleted(CategoryAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // Unlike the synchronous shallow call, this completion step attaches a report
                    // list to each returned category before raising the callback. A null
                    // collection is treated as empty.
                    foreach (var reportCategory in asyncState.CategorysCollectionReturn ?? Enumerable.Empty<ReportCategory>())
                    {
                        reportCategory.SetReportList(
                                _ReportManager.GetReportMastersByCategoryId(
                                    new GetReportMastersByCategoryIdParameters(reportCategory.Id)));
                    }

                    var args = new GetReportCategoriesCompletedEventArgs(
                        asyncState.CategorysCollectionReturn,
                        asyncState.Exception,
                        asyncState.Cancelled,
                        asyncState.UserState);
                    if (asyncState.GetReportCategoriesCompletedCallback != null)
                    {
                        EventHelper.SafeRaise(asyncState.GetReportCategoriesCompletedCallback, this, args, TraceTopics.Reporting);
                    }
                }
        }

        #endregion

        #region GetMetaDataSectionByFriendlyKey

        /// <summary>
        /// Searches for and returns a <see cref="ReportCategory" /> with the specified FriendlyName.
        /// </summary>
        /// <param name="friendlyKeyParametersSearch"> <see cref="GetReportCategoryByFriendlyKeyParameters" /> parameters to search by.</param>
        ///   
        /// <returns>A <see cref="ReportCategory" /> with the given friendlyKey.</returns>
        public ReportCategory GetReportCategoryByFriendlyKey(GetReportCategoryByFriendlyKeyParameters friendlyKeyParametersSearch)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceTopics.Reporting.scope())
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        PELMEDEX.Guard.ArgumentNotNull(friendlyKeyParametersSearch, "FriendlyKeyParametersSearch");

                        // Loads or reuses the full category list, then picks the first category in
                        // Sequence order whose FriendlyKey equals the requested key. RefreshCache
                        // on the parameters decides whether the server is queried first.
                        var categories = GetReportCategoriesImpl(friendlyKeyParametersSearch.RefreshCache);

                        var category = categories.Where(
                                c => c.FriendlyKey.Equals(friendlyKeyParametersSearch.FriendlyKey)).FirstOrDefault();

                        // If nothing matches, null is returned and no report list is requested.
                        if (category != null)
                        {
                            category.SetReportList(_ReportManager.GetReportMastersByCategoryId(
                                new GetReportMastersByCategoryIdParameters(category.Id)));
                        }

                        return category;
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Searches for and returns a <see cref="ReportCategory" /> with the specified FriendlyName asynchronously.
        /// </summary>
        /// <param name="friendlyKeyParametersSearch"> <see cref="GetReportCategoryByFriendlyKeyParameters" /> parameters to search by.</param>
        /// <param name="completedCallback">The method to call upon completion.</param>
        /// <param name="userState">User-defined state object.</param>
        public void GetReportCategoryByFriendlyKeyAsync(GetReportCategoryByFriendlyKeyParameters friendlyKeyParametersSearch, EventHandler<GetReportCategoryByFriendlyKeyCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _CategoryAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        PELMEDEX.Guard.ArgumentNotNull(friendlyKeyParametersSearch, "FriendlyKeyParametersSearch");

                        var asyncState = new CategoryAsyncState(friendlyKeyParametersSearch, taskId, completedCallback, userState);

                        _CategoryAsyncTaskTracker.PerformTask(asyncState,
                            GetReportCategoryByFriendlyKeyAsyncPerformTask, GetReportCategoryByFriendlyKeyAsyncCompleted);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Called to perform an GetMetaDataByFriendlyKey over the IceServer.
        /// </summary>
        /// <param name="asyncState">The state that will be passed to the EventHandler when completed.</param>
        private void GetReportCategoryByFriendlyKeyAsyncPerformTask(CategoryAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                using (TraceTopics.Reporting.scope())
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        var categories = GetReportCategoriesImpl(asyncState.GetReportCategoryByFriendlyKeyParameters.RefreshCache);

                        // This step only finds the category. The report list is attached in the
                        // completion step, and only when a match was found.
                        asyncState.CategoryReturn = categories.Where(
                                s => s.FriendlyKey.Equals(
                                    asyncState.GetReportCategoryByFriendlyKeyParameters.FriendlyKey))
                            .FirstOrDefault();
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Called when the GetMetaDataByFriendlyKey IceLib Async task has completed.
        /// </summary>
        /// <param name="asyncState">The state that will be passed to the EventHandler when completed.</param>
        private void GetReportCategoryByFriendlyKeyAsyncCompleted(CategoryAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // CategoryReturn is null both when no category matched and when the perform
                    // step threw. Both cases skip the report-list lookup.
                    if (asyncState.CategoryReturn != null)
                    {
                        asyncState.CategoryReturn.SetReportList(_ReportManager.GetReportMastersByCategoryId(
                            new GetReportMastersByCategoryIdParameters(asyncState.CategoryReturn.Id)));
                    }

                    var args = new GetReportCategoryByFriendlyKeyCompletedEventArgs(
                        asyncState.CategoryReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    if (asyncState.GetReportCategoriesByFriendlyKeyCompletedCallback != null)
                    {
                        EventHelper.SafeRaise(asyncState.GetReportCategoriesByFriendlyKeyCompletedCallback, this, args, TraceTopics.Reporting);
                    }
                }
        }

        #endregion

        #region GetMetaDataSectionById

        /// <summary>
        /// Searches for and returns a <see cref="ReportCategory" /> with the specified Id.
        /// </summary>
        /// <param name="getMetaDataByIdParameters"> <see cref="GetReportCategoryByIdParameters" /> parameters to search by.</param>
        ///   
        /// <returns>A <see cref="ReportCategory" /> with the given ReportCategoryId.</returns>
        public ReportCategory GetReportCategoryById(GetReportCategoryByIdParameters getMetaDataByIdParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceTopics.Reporting.scope())
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        PELMEDEX.Guard.ArgumentNotNull(getMetaDataByIdParameters, "getById");

                        // Same as the friendly-key search but matching on Id. RefreshCache on the
                        // parameters decides whether the server is queried first, and null is
                        // returned when nothing matches.
                        var categories = GetReportCategoriesImpl(getMetaDataByIdParameters.RefreshCache);

                        var category = categories.Where(
                                c => c.Id.Equals(getMetaDataByIdParameters.Id)).FirstOrDefault();

                        if (category != null)
                        {
                            category.SetReportList(_ReportManager.GetReportMastersByCategoryId(
                                new GetReportMastersByCategoryIdParameters(category.Id)));
                        }

                        return category;
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Searches for and returns a <see cref="ReportCategory" /> with the specified Id asynchronously.
        /// </summary>
        /// <param name="getReportCategoryByIdParameters"> <see cref="GetReportCategoryByIdParameters" /> parameters to search by.</param>
        /// <param name="completedCallback">The method to call upon completion.</param>
        /// <param name="userState">User-defined state object.</param>
        public void GetReportCategoryByIdAsync(GetReportCategoryByIdParameters getReportCategoryByIdParameters, EventHandler<GetReportCategoryByIdCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _CategoryAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        PELMEDEX.Guard.ArgumentNotNull(getReportCategoryByIdParameters, "getReportCategoryByIdParameters");

                        var asyncState = new CategoryAsyncState(getReportCategoryByIdParameters, taskId, completedCallback, userState);

                        _CategoryAsyncTaskTracker.PerformTask(asyncState,
                            GetReportCategoryByIdAsyncPerformTask, GetReportCategoryByIdAsyncCompleted);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Called to perform an GetMetaDataById over the IceServer.
        /// </summary>
        /// <param name="asyncState">The state that will be passed to the EventHandler when completed.</param>
        private void GetReportCategoryByIdAsyncPerformTask(CategoryAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                using (TraceTopics.Reporting.scope())
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        var categories = GetReportCategoriesImpl(asyncState.GetReportCategoryByIdParameters.RefreshCache);

                        // Finds the category by Id without its report list. The completion step
                        // adds the list when a category was found.
                        asyncState.CategoryReturn = categories.Where(
                                s => s.Id.Equals(
                                    asyncState.GetReportCategoryByIdParameters.Id))
                            .FirstOrDefault();
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Called when the GetMetaDataById IceLib Async task has completed.
        /// </summary>
        /// <param name="asyncState">The state that will be passed to the EventHandler when completed.</param>
        private void GetReportCategoryByIdAsyncCompleted(CategoryAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    if (asyncState.CategoryReturn != null)
                    {
                        asyncState.CategoryReturn.SetReportList(_ReportManager.GetReportMastersByCategoryId(
                            new GetReportMastersByCategoryIdParameters(asyncState.CategoryReturn.Id)));
                    }

                    var args = new GetReportCategoryByIdCompletedEventArgs(
                        asyncState.CategoryReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    if (asyncState.GetReportCategoryByIdCompletedCallback != null)
                    {
                        EventHelper.SafeRaise(asyncState.GetReportCategoryByIdCompletedCallback, this, args, TraceTopics.Reporting);
                    }
                }
        }
        #endregion

        #region UpdateMetaDataSection

        /// <summary>
        /// Runs the update procedure. On success it replaces the cached entry with a ReportCategory
        /// built from the caller's values and the last-modified date read back. The procedure
        /// result read from row 12 decides between success, a deleted error and an out-of-date
        /// error. The update paths use it directly, and DeleteReportCategoryImpl uses it while
        /// renumbering.
        /// </summary>
        private ReportCategory UpdateReportCategoryImpl(UpdateReportCategoryParameters reportReportCategoryParameters)
        {
            using (TraceTopics.Reporting.scope())
            {
                lock (_RefreshLock)
                try
                {
                    var transactionData = new TransactionData
                    {
                        ProcedureName = ReportingDatabaseConstants.CategoryTable.UpdateCategorySproc,
                        TransactionName = ReportingDatabaseConstants.CategoryTable.UpdateCategorySproc
                    };

                    _TransactionClient.TransactionSettingsTransactionScope.Provider = ReportingDatabaseConstants.BaseTable.TransProvider;
                    _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
                    _TransactionClient.TransactionSettingsTransactionScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.IncludeRowSetMetadata = false;
                    _TransactionClient.TransactionSettingsGlobalScope.ConnectionInformation = ReportingDatabaseConstants.DataSource;

                    // Add a parameter
                    // Guid - Id - Required
                    var transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportReportCategoryParameters.Id.ToString()
                    };
                    transactionData.Parameters.Add(transactionParameter);

                    // string - Name - Required.
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportReportCategoryParameters.Name
                    };
                    transactionData.Parameters.Add(transactionParameter);

                    // Add a parameter
                    // string - NameResource - Null allowed
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In
                    };
                    // A null or empty NameResource is sent as StringNull here. Description,
                    // DescriptionResource and FriendlyKey switch to StringNull only when they are
                    // null.
                    if (string.IsNullOrEmpty(reportReportCategoryParameters.NameResource))
                    {
                        transactionParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportReportCategoryParameters.NameResource;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    // string - Description - Null allowed
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In
                    };
                    if (reportReportCategoryParameters.Description == null)
                    {
                        transactionParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportReportCategoryParameters.Description;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    // string - DescriptionResource - Null allowed
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In
                    };
                    if (reportReportCategoryParameters.DescriptionResource == null)
                    {
                        transactionParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportReportCategoryParameters.DescriptionResource;
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    // string - FriendlyKey - Null allowed
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In
                    };
                    if (reportReportCategoryParameters.FriendlyKey == null)
                    {
                        transactionParameter.DataType = ParameterDataType.StringNull;
                    }
                    else
                    {
                        transactionParameter.DataType = ParameterDataType.String;
                        transactionParameter.Value = reportReportCategoryParameters.FriendlyKey.ToString();
                    }
                    transactionData.Parameters.Add(transactionParameter);

                    // bool - IsVisible - Required
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.Boolean,
                        Value = reportReportCategoryParameters.IsVisible.ToString()
                    };
                    transactionData.Parameters.Add(transactionParameter);

                    // string - License - Required
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = reportReportCategoryParameters.License
                    };
                    transactionData.Parameters.Add(transactionParameter);

                    // int - Sequence - Required
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.Integer,
                        Value = reportReportCategoryParameters.Sequence.ToString()
                    };
                    // Sequence and Version are sent as the text of the integers.
                    // DeleteReportCategoryImpl passes Sequence minus one and Version plus one
                    // through these two parameters.
                    transactionData.Parameters.Add(transactionParameter);

                    // int - Version - Required
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.Integer,
                        Value = reportReportCategoryParameters.Version.ToString()
                    };
                    transactionData.Parameters.Add(transactionParameter);

                    // string - LastModifiedUser - Required
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.In,
                        DataType = ParameterDataType.String,
                        Value = _Session.UserId
                    };
                    transactionData.Parameters.Add(transactionParameter);

                    // This output parameter is for the last-modified date and sits at position 11;
                    // the result parameter follows at position 12. Those positions match the row
                    // indices read after execution.
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.Out,
                        DataType = ParameterDataType.DateTime
                    };
                    transactionData.Parameters.Add(transactionParameter);

                    // int - Result - Required
                    transactionParameter = new TransactionParameter
                    {
                        Type = ParameterType.Out,
                        DataType = ParameterDataType.Integer
                    };
                    transactionData.Parameters.Add(transactionParameter);

                    TraceTopics.Reporting.verbose("Executing Transaction {} with transaction data: \r\n{}",
                        transactionData.TransactionName,
                        transactionData.ToString());

                    // transVal holds the parsed procedure result. It stays 0 if the value is null,
                    // and int.TryParse also sets it to 0 when parsing fails.
                    var transVal = 0;
                    if (_TransactionClient.Execute(ref transactionData))
                    {
                        TraceTopics.Reporting.note("Result Condition: {}", transactionData.ReturnCode);
                        if (transactionData.ReturnCode == (int)ExecuteProcedureReturnValue.Success)
                        {
                            // The result is read from row 12, column 3 of the first table, through
                            // ItemArray, before any row-count check.
                            var result = transactionData.ResultSet.Tables[0].Rows[12].ItemArray[3];

                            // 0 - Success
                            if (result != null && int.TryParse(result.ToString(), out transVal) &&
                                transVal == 0)
                            {
                                // Only a parsed result of exactly 0 reaches this block.
                                var lastModifiedDate = DateTime.Now;

                                // The transaction-scope settings are reset here and again in
                                // finally, so the second reset repeats the first.
                                _TransactionClient.TransactionSettingsTransactionScope.Reset();

                                // If the date cell is empty, the local current time stays as the
                                // last-modified date.
                                if (transactionData.ResultSet.Tables[0].Rows.Count > 0 &&
                                    transactionData.ResultSet.Tables[0].Rows[11][3].ToString().Length > 0)
                                {
                                    lastModifiedDate = Utilities.ExtractDateTime(
                                        transactionData,
                                        0 /*table */,
                                        11 /* row index */,
                                        3 /* columnIndex */,
                                        string.Empty /* extraErrorStatement */,
                                        _TransactionClient,
                                        TraceTopics.Reporting /* tracing topic */);
                                }

                                var updatedCategory = new ReportCategory(reportReportCategoryParameters.Id, reportReportCategoryParameters.Name,
                                    reportReportCategoryParameters.NameResource, reportReportCategoryParameters.Description,
                                    reportReportCategoryParameters.DescriptionResource, reportReportCategoryParameters.FriendlyKey,
                                    reportReportCategoryParameters.IsVisible, reportReportCategoryParameters.License,
                                    reportReportCategoryParameters.Sequence, reportReportCategoryParameters.Version, _Session.UserId, lastModifiedDate);
                                // The indexer adds the entry if the Id is not cached and replaces
                                // it otherwise. Unlike Add on the add path, it cannot raise a
                                // duplicate-key error.
                                _CategoryCache[updatedCategory.Id] = updatedCategory;
                                return updatedCategory;
                            }

                            // 1 - Deleted
                            if (transVal == 1)
                            {
                                _TransactionClient.LastError = string.Format("The result Condition indicated an error.  Error Details: Item Deleted. Result Condition: {0}",
                                                                             transVal);
                                var ex = new IceLibException(_TransactionClient.DataFormatErrorString);
                                TraceTopics.Reporting.exception(ex, "Error executing transaction. Message: {}", _TransactionClient.LastError);
                                throw ex;
                            }

                            // Any result other than 0 or 1 ends here as out of date. Example: a
                            // result cell holding non-numeric text fails TryParse and transVal
                            // becomes 0. The success test has already failed and the deleted test
                            // fails too, so the error reports Item out of date with Result
                            // Condition 0.
                            _TransactionClient.LastError = string.Format(
                                "The result Condition indicated an error.  Error Details: Item out of date. Result Condition: {0}",
                                transVal);
                            var ex3 = new IceLibException(_TransactionClient.DataFormatErrorString);
                            TraceTopics.Reporting.exception(ex3, "Error executing transaction. Message: {}", _TransactionClient.LastError);
                            throw ex3;
                        }
                        // Execute succeeded but ReturnCode was not Success. This is a different
                        // check from the procedure result read from row 12 above.
                        _TransactionClient.LastError = string.Format(
                                "The result Condition indicated an error.  Error Details:  Result Condition: {0}",
                                transactionData.ReturnCode);
                        var ex2 = new IceLibException(_TransactionClient.DataFormatErrorString);
                        TraceTopics.Reporting.exception(ex2, "Error executing transaction. Message: {}", _TransactionClient.LastError);
                        throw ex2;

                    }

                    // This point is reached only when Execute returns false.
                    var ex4 = new IceLibException(_TransactionClient.TransactionExecutionErrorString);
                    TraceTopics.Reporting.exception(ex4, "Error executing transaction. Message: {}", transactionData.WarningMessage);
                    _TransactionClient.LastError = transactionData.WarningMessage;
                    throw ex4;
                }
                finally
                {
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();
                }
            }
        }

        /// <summary>
        /// Updates an existing MetaDataSection.
        /// </summary>
        /// <param name="updateReportCategoryParameters">The Parameters to use to update the metaDataSection.</param>
        /// <returns>The <see cref="ReportCategory" /> object.</returns>
        public ReportCategory UpdateReportCategory(UpdateReportCategoryParameters updateReportCategoryParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceTopics.Reporting.scope())
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        PELMEDEX.Guard.ArgumentNotNull(updateReportCategoryParameters, "updateReportCategoryParameters");

                        // Delegates to UpdateReportCategoryImpl, which takes the lock and writes
                        // the updated category into the cache.
                        return UpdateReportCategoryImpl(updateReportCategoryParameters);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Updates an existing ReportCategory asynchronously.
        /// </summary>
        /// <param name="updateReportCategoryParameters">The Parameters to use to update the ReportCategory</param>
        /// <param name="completedCallback">The method to call when the Async has (or fails to have) completed.</param>
        /// <param name="userState">The user's state.</param>
        public void UpdateReportCategoryAsync(UpdateReportCategoryParameters updateReportCategoryParameters, EventHandler<UpdateReportCategoryCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _CategoryAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        PELMEDEX.Guard.ArgumentNotNull(updateReportCategoryParameters, "updateReportCategoryParameters");

                        var asyncState = new CategoryAsyncState(updateReportCategoryParameters, taskId, completedCallback, userState);

                        _CategoryAsyncTaskTracker.PerformTask(asyncState, UpdateReportCategoryAsyncPerformTask, UpdateReportCategoryAsyncCompleted);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Called to perform an UpdateMetaDataSection over the IceServer.
        /// </summary>
        /// <param name="asyncState">The state that will be passed to the EventHandler when completed.</param>
        private void UpdateReportCategoryAsyncPerformTask(CategoryAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                using (TraceTopics.Reporting.scope())
                {
                    TraceTopics.Reporting.status("Invoked.");

                    try
                    {
                        // If the Impl throws, CategoryReturn stays null for the completion step.
                        asyncState.CategoryReturn = UpdateReportCategoryImpl(asyncState.UpdateReportCategoryParameters);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Called when the UpdateReportCategory IceLib Async task has completed.
        /// </summary>
        /// <param name="asyncState">The state that will be passed to the EventHandler when completed.</param>
        private void UpdateReportCategoryAsyncCompleted(CategoryAsyncState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    var args = new UpdateReportCategoryCompletedEventArgs(asyncState.CategoryReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    if (asyncState.UpdateReportCategoryCompletedCallback != null)
                    {
                        EventHelper.SafeRaise(asyncState.UpdateReportCategoryCompletedCallback, this, args, TraceTopics.Reporting);
                    }
                }
        }
        #endregion

        #region Async Callback State

        /// <summary>
        /// Carries one async operation's inputs, callback and result. Each constructor fills only
        /// its own operation's parameter and callback fields and leaves the rest at their defaults.
        /// The perform and completion steps read only the fields their constructor set. TaskId and
        /// UserState are passed to the AsyncTaskState base.
        /// </summary>
        private class CategoryAsyncState : AsyncTaskState
        {
            public readonly EventHandler<DeleteReportCategoryCompletedEventArgs> DeleteCategoryCompletedCallback;
            public readonly EventHandler<CopyReportCategoryCompletedEventArgs> CopyReportCategoryCompletedCallback;
            public readonly EventHandler<GetReportCategoriesCompletedEventArgs> GetReportCategoriesCompletedCallback;
            public readonly EventHandler<GetReportCategoryByIdCompletedEventArgs> GetReportCategoryByIdCompletedCallback;
            public readonly EventHandler<GetReportCategoryByFriendlyKeyCompletedEventArgs> GetReportCategoriesByFriendlyKeyCompletedCallback;
            public readonly EventHandler<UpdateReportCategoryCompletedEventArgs> UpdateReportCategoryCompletedCallback;
            public readonly EventHandler<AddReportCategoryCompletedEventArgs> AddReportCategoryCompletedCallback;
            public readonly Guid DeleteCategoryId;
            public readonly bool RefreshCategoryCache;
            public readonly GetReportCategoryByFriendlyKeyParameters GetReportCategoryByFriendlyKeyParameters;
            public readonly AddReportCategoryParameters AddReportCategoryParameters;
            public readonly UpdateReportCategoryParameters UpdateReportCategoryParameters;
            public readonly CopyReportCategoryParameters CopyReportCategoryParameters;
            public readonly GetReportCategoryByIdParameters GetReportCategoryByIdParameters;

            /// <summary>
            /// The perform steps write these and the completion steps read them. They stay null or
            /// false when the perform step throws.
            /// </summary>
            public ReadOnlyCollection<ReportCategory> CategorysCollectionReturn;
            public ReportCategory CategoryReturn;
            public bool CategoryDeleteCompleted;

            public CategoryAsyncState(CopyReportCategoryParameters copyReportCategoryParameters, long taskId,
                EventHandler<CopyReportCategoryCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                CopyReportCategoryParameters = copyReportCategoryParameters;
                CopyReportCategoryCompletedCallback = completedCallback;
            }

            public CategoryAsyncState(GetReportCategoryByIdParameters getMetaDataByIdParameters, long taskId,
                EventHandler<GetReportCategoryByIdCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportCategoryByIdParameters = getMetaDataByIdParameters;
                GetReportCategoryByIdCompletedCallback = completedCallback;
            }

            public CategoryAsyncState(bool refreshCache, long taskId,
                EventHandler<GetReportCategoriesCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportCategoriesCompletedCallback = completedCallback;
                RefreshCategoryCache = refreshCache;
            }

            public CategoryAsyncState(GetReportCategoryByFriendlyKeyParameters getReportCategoryByFriendlyKeyParameters, long taskId,
                EventHandler<GetReportCategoryByFriendlyKeyCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                GetReportCategoryByFriendlyKeyParameters = getReportCategoryByFriendlyKeyParameters;
                GetReportCategoriesByFriendlyKeyCompletedCallback = completedCallback;
            }

            public CategoryAsyncState(AddReportCategoryParameters addReportCategoryParameters, long taskId,
                EventHandler<AddReportCategoryCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                AddReportCategoryParameters = addReportCategoryParameters;
                AddReportCategoryCompletedCallback = completedCallback;
            }

            public CategoryAsyncState(UpdateReportCategoryParameters updateReportCategoryParameters, long taskId,
                EventHandler<UpdateReportCategoryCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                UpdateReportCategoryParameters = updateReportCategoryParameters;
                UpdateReportCategoryCompletedCallback = completedCallback;
            }

            /// <summary>
            /// This overload is the only internal constructor, and it takes a bare Guid for
            /// deletes.
            /// </summary>
            internal CategoryAsyncState(Guid categoryId, long taskId,
                EventHandler<DeleteReportCategoryCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                DeleteCategoryId = categoryId;
                DeleteCategoryCompletedCallback = completedCallback;
            }
        }
        #endregion

        #region DataRow to ReportCategory
        /// <summary>
        /// Maps one row of the categories result into a ReportCategory by field name, using a
        /// Utilities converter for each column.
        /// </summary>
        private static ReportCategory BuildReportCategoryObject(DataRow dataRow)
        {
            try
            {
                PELMEDEX.Guard.ArgumentNotNull(dataRow, "dataRow");

                // The visible column is read as an integer first and then turned into a bool. A
                // null row or any conversion error is traced and rethrown, which stops the refill
                // loop in GetReportCategoriesImpl.
                return new ReportCategory(
                    Utilities.DataRowValueToGuid(dataRow[ReportingDatabaseConstants.CategoryTable.IdField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.CategoryTable.NameField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.CategoryTable.NameResourceField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.CategoryTable.DescriptionField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.CategoryTable.DescriptionResourceField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.CategoryTable.FriendlyKeyField]),
                    Utilities.DataRowValueToBoolean(Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.CategoryTable.VisibleField])),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.CategoryTable.LicenseField]),
                    Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.CategoryTable.SequenceField]),
                    Utilities.DataRowValueToInteger(dataRow[ReportingDatabaseConstants.CategoryTable.VersionField]),
                    Utilities.DataRowValueToString(dataRow[ReportingDatabaseConstants.CategoryTable.LastModifiedUserField]),
                    Utilities.DataRowValueToDateTime(dataRow[ReportingDatabaseConstants.CategoryTable.LastModifiedDateField]));

            }
            catch (Exception ex)
            {
                    TraceTopics.Reporting.exception(ex);
                    throw;
            }
        }
        #endregion
    }
}
