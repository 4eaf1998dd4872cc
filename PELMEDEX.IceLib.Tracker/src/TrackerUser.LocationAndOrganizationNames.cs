using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using System;
using System.Collections.ObjectModel;
using System.Xml.XPath;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using Session = PELMEDEX.IceLib.Connection.Session;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// The TrackerUser class provides methods to retrieve tracking-related 
    /// information.
    /// </summary>
    public partial class TrackerUser
    {
        #region GetLocationNamesByOrganizationId
        /// <summary>
        /// Query the database to return location names for a specified organization.
        /// </summary>
        ///
        /// <param name="organizationId">
        /// The unique identification of the organization to use when determining which
        /// locations to return.
        /// </param>
        ///
        /// <returns>
        /// LocationNames - collection of locations that belong to the specified
        /// organization id.
        /// </returns>
        ///
        /// <remarks>
        /// Some optional charm parameters are available to better target a
        /// file:<para /><list type="bullet">
        /// <item><c>RowLimit</c> - The maximum number of rows to return per
        /// result set.</item> </list>
        /// </remarks>
        private Collection<LocationName> GetLocationNamesByOrganizationIdImpl(string organizationId)
        {
            var transactionData = new TransactionData();

            // SP Name
            transactionData.ProcedureName = "QueryLocNamesByOrgID";

            // Transaction name
            // This is where the definition document defines the transaction name.
            transactionData.TransactionName = "spintx_query_LocNameIDbyOrgID";

            // Default settings if it's not set
            if (TransactionClient.TransactionSettingsTransactionScope.Provider ==
                TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly ==
                TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            }
            if (TransactionClient.TransactionSettingsTransactionScope.RowLimit ==
                TransactionSettingDefaults.RowLimit)
            {
                TransactionClient.TransactionSettingsTransactionScope.RowLimit = 50000;
            }
            if (TransactionClient.TransactionSettingsTransactionScope.Timeout ==
                TransactionSettingDefaults.Timeout)
            {
                TransactionClient.TransactionSettingsTransactionScope.Timeout = 60;
            }
            if (TransactionClient.TransactionSettingsTransactionScope.RequestType ==
                TransactionSettingDefaults.RequestType)
            {
                TransactionClient.TransactionSettingsTransactionScope.RequestType =
                    TransactionRequestType.Requires;
            }

            // Setup parameters.
            var orgIdparam = new TransactionParameter();

            orgIdparam.Type = ParameterType.In;
            // A null id leaves Value unset. The public entry points reject null before reaching
            // here.
            if (organizationId != null)
                orgIdparam.Value = organizationId;
            orgIdparam.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(orgIdparam);

            // Start the transaction
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // A false return means the transaction failed; execution then falls through to the
            // reset and throw after this block.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Result Sets: ");
                int curResultSet = 0;

                // Use the querycount to ensure we got something back.
                ++curResultSet;
                // The table at index 1 is treated as a row-count result set and skipped only when
                // it has at least one row, exactly one column, and a first cell that parses as 2.
                // When it parses to anything else, index 1 stays the data table. long.Parse throws
                // if that cell is not numeric.
                if (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 &&
                    transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 &&
                    long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
                {
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);

                    ++curResultSet;
                }

                // Check bounds
                if (curResultSet >= transactionData.ResultSet.Tables.Count)
                {
                    // The scope settings are reset before every throw and before the return in
                    // this method, so the defaults applied above do not leak into the next query.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();

                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");

                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
                    TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";

                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                var locationNames = new Collection<LocationName>();

                // Row 0 is never read: the loop starts at 1, so a data table with N rows yields N
                // - 1 entries, and a table with one row or none yields an empty collection.
                for (int curRow = 1; curRow < transactionData.ResultSet.Tables[curResultSet].Rows.Count; curRow++)
                {
                    var locationName = new LocationName();

                    // LocationName
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
                    {
                        locationName.Name = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][0].ToString();
                        TraceTopics.Tracker.note("locationNames[{}].LocationName = {}", curRow, locationName.Name);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();

                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");

                        TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";

                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // LocationId
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
                    {
                        locationName.LocationId = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][1].ToString();
                        TraceTopics.Tracker.note("locationNames[{}].LocationId = {}", curRow, locationName.LocationId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();

                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");

                        TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";

                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    locationNames.Add(locationName);
                }

                // This reset runs only after every row is read, so a format error part-way through
                // still resets once, in its own branch.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // We're done!  Return the result.
                return locationNames;
            }

            // This is reached only when Execute returned false. LastError receives the
            // transaction's warning text, while the exception carries the generic execution error
            // string.
            TransactionClient.TransactionSettingsTransactionScope.Reset();

            var exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);

            TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
            TransactionClient.LastError = transactionData.WarningMessage;

            throw exception;
        }

        /// <summary>
        /// Performs a query on the database to return location names for a specified organization.
        /// </summary>
        ///
        /// <param name="organizationId">
        /// The unique identification of the organization to use when determining which
        /// locations to return.
        /// </param>
        ///
        /// <returns>
        /// LocationNames - collection of locations that belong to the specified
        /// organization id.
        /// </returns>
        ///
        /// <remarks>
        /// Some optional charm parameters are available to better target a
        /// file:<para /><list type="bullet">
        /// <item><c>RowLimit</c> - The maximum number of rows to return per
        /// result set.</item> </list>
        /// </remarks>
        public Collection<LocationName> GetLocationNamesByOrganizationId(string organizationId)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The null check runs before any transaction setup, so a null id throws
                    // without touching the shared transaction scope.
                    Guard.ArgumentNotNull(organizationId, "organizationId");

                    return GetLocationNamesByOrganizationIdImpl(organizationId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// <para>Performs a query on the database to return location names for a
        /// specified organization.</para>
        /// </summary>
        ///
        /// <param name="organizationId">
        /// The unique identification of the organization to use when determining which
        /// locations to return.
        /// </param>
        ///
        /// <param name="completedCallback">
        /// Specify a <c>QueryLocationNamesCompleted</c> callback to determine command
        /// completion. This event handler receives an argument of type
        /// <c>QueryCollectionCompletedEventArgs &lt;LocationName&gt;</c> containing data related to this
        /// event. The following <c>QueryCollectionCompletedEventArgs &lt;LocationName&gt;</c> properties
        /// provide information specific to this event:
        /// <para>
        /// <list type="table">
        /// <listheader>
        /// <term>Property</term>
        /// <description>Description</description>
        /// </listheader>
        /// <item>
        /// <term><c>Cancelled</c></term>
        /// <description>Indicates if the operation was cancelled.</description>
        /// </item>
        /// <item>
        /// <term><c>Error</c></term>
        /// <description>If an error occurred, contains error information.
        /// </description>
        /// </item>
        /// </list>
        /// In addition, you can retrieve the unique task identifier (task ID) that was
        /// returned when this task was performed asynchronously. Use the task ID to
        /// distinguish among pending tasks when you make multiple calls to the same
        /// asynchronous method or use the same event handler for different asynchronous
        /// tasks. The <c>QueryCollectionCompletedEventArgs &lt;LocationName&gt;</c> properties listed
        /// below contain the task ID for this task that can retrieved from this argument
        /// in the completedCallback event handler:
        /// <list type="table">
        /// <listheader>
        /// <term>Property</term>
        /// <description>Description</description>
        /// </listheader>
        /// <item>
        /// <term><c>TaskNumber</c></term>
        /// <description>The unique task identifier.</description>
        /// </item>
        /// <item>
        /// <term><c>TaskState</c></term>
        /// <description>The user state given to the async operation.</description>
        /// </item>
        /// <item>
        /// <term><c>UserState</c></term>
        /// <description>A user-defined state object that distinguishes this
        /// particular event from other pending events.</description>
        /// </item>
        ///</list>
        /// </para>
        /// </param>
        ///
        /// <param name="userState">
        /// <para>A user-defined state object that distinguishes this particular method
        /// invocation from other invocations of the method. If your application needs
        /// only one outstanding method call, you can pass a null.
        /// </para>
        /// </param>
        ///
        /// <remarks>
        /// Some optional charm parameters are available to better target a
        /// file:<para /><list type="bullet">
        /// <item><c>RowLimit</c> - The maximum number of rows to return per
        /// result set.</item> </list>
        /// </remarks>
        public void GetLocationNamesByOrganizationIdAsync(string organizationId, EventHandler<QueryCollectionResultCompletedEventArgs<LocationName>> completedCallback, object userState)
        {
            // The task id is created before validation, so a call rejected for a null argument
            // still consumes an id.
            long asyncTaskId = _AsyncTaskTracker.CreateTaskId();
            AsyncTrackerUserState asyncState;
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncTaskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(organizationId, "organizationId");

                    // The organization id travels in _StringValue, and the worker method reads it
                    // back from there.
                    asyncState = new AsyncTrackerUserState(organizationId, asyncTaskId, completedCallback, userState);

                    // Argument errors surface synchronously to the caller. Errors from the query
                    // itself run on the worker and reach the callback through
                    // asyncState.Exception.
                    _AsyncTaskTracker.PerformTask(asyncState, GetLocationNamesByOrganizationIdAsyncPerformTask, GetLocationNamesByOrganizationIdAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        private void GetLocationNamesByOrganizationIdAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The exception is rethrown after logging so the task tracker can record it on
                    // asyncState for the completion step.
                    asyncState._LocationNameCollectionReturn = GetLocationNamesByOrganizationIdImpl(asyncState._StringValue);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        private void GetLocationNamesByOrganizationIdAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // On failure or cancellation the collection here is whatever the worker left,
                // which may be null.
                var completedArgs = new QueryCollectionResultCompletedEventArgs<LocationName>(asyncState._LocationNameCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The callback is raised through EventHelper.SafeRaise with the Tracker trace
                // topic, rather than invoked directly.
                EventHelper.SafeRaise(asyncState._QueryLocationNamesCompletedCallback, this, completedArgs, TraceTopics.Tracker);
            }
        }
        #endregion

        #region GetOrganizationNamesByName

        /// <summary>
        /// Performs a query on the database to return organization names using the
        /// query parameters specified.
        /// </summary>
        ///
        /// <param name="isPrivate">
        /// This parameter decides if the query looks at private or system organizations.
        /// </param>
        ///
        /// <param name="ownerId">
        /// The unique identification of the owner of the organization names to query.
        /// For system organizations, this should be the null guid (empty string).
        /// </param>
        ///
        /// <param name="organizationName">
        /// The partial or full name of the organization or organizations that the query
        /// should return.  If no organization name is provided, the query returns all
        /// organizations based on the values of isPrivate and ownerId.
        /// </param>
        ///
        /// <returns>
        /// OrganizationNames - collection of organization names that match the query.
        /// </returns>
        ///
        /// <remarks>
        /// Some optional charm parameters are available to better target a
        /// file:<para /><list type="bullet">
        /// <item><c>RowLimit</c> - The maximum number of rows to return per
        /// result set.</item> </list>
        /// </remarks>
        private Collection<OrganizationName> GetOrganizationNamesByNameImpl(long isPrivate, string ownerId, string organizationName)
        {
            var transactionData = new TransactionData();

            // SP Name
            transactionData.ProcedureName = "QueryOrgNamesByName";

            // Transaction name
            // This is where the definition document defines the transaction name.
            transactionData.TransactionName = "spintx_query_OrgNames_by_Name";

            // Default settings if it's not set
            if (TransactionClient.TransactionSettingsTransactionScope.Provider ==
                TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly ==
                TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            }
            if (TransactionClient.TransactionSettingsTransactionScope.RequestType ==
                TransactionSettingDefaults.RequestType)
            {
                TransactionClient.TransactionSettingsTransactionScope.RequestType =
                    TransactionRequestType.Requires;
            }

            // Setup parameters.
            var isPrivateParam = new TransactionParameter();

            isPrivateParam.Type = ParameterType.In;
            // isPrivate is sent as its decimal text, for example 1 becomes "1", and is typed
            // Integer for the procedure.
            isPrivateParam.Value = isPrivate.ToString();
            isPrivateParam.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(isPrivateParam);

            var ownerIdparam = new TransactionParameter();

            ownerIdparam.Type = ParameterType.In;
            // ownerId and organizationName are added after isPrivate. Parameters are positional,
            // so this order must match the procedure's.
            if (ownerId != null)
                ownerIdparam.Value = ownerId;
            ownerIdparam.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(ownerIdparam);

            var organizationNameparam = new TransactionParameter();

            organizationNameparam.Type = ParameterType.In;
            if (organizationName != null)
                organizationNameparam.Value = organizationName;
            organizationNameparam.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(organizationNameparam);

            // Start the transaction
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Result Sets: ");
                int curResultSet = 0;

                // Use the querycount to ensure we got something back.
                ++curResultSet;
                // The same skip rule as the location query: index 1 is passed over only when it is
                // a single-column table whose first cell parses as 2.
                if (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 &&
                    transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 &&
                    long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
                {
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);

                    ++curResultSet;
                }

                // Check bounds
                if (curResultSet >= transactionData.ResultSet.Tables.Count)
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();

                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");

                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
                    TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";

                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                var organizationNames = new Collection<OrganizationName>();

                // Row 0 of the data table is not turned into an entry, so N rows give N - 1
                // organization names.
                for (int curRow = 1; curRow < transactionData.ResultSet.Tables[curResultSet].Rows.Count; curRow++)
                {
                    var orgName = new OrganizationName();

                    // organizationName
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
                    {
                        orgName.Name = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][0].ToString();
                        TraceTopics.Tracker.note("organizationNames[{}].organizationName = {}", curRow, orgName.Name);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();

                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");

                        TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";

                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // organizationId
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
                    {
                        orgName.OrganizationId = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][1].ToString();
                        TraceTopics.Tracker.note("organizationNames[{}].OrganizationId = {}", curRow, orgName.OrganizationId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();

                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");

                        TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";

                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    organizationNames.Add(orgName);
                }

                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // We're done!  Return the result.
                return organizationNames;
            }

            TransactionClient.TransactionSettingsTransactionScope.Reset();

            var exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);

            TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
            TransactionClient.LastError = transactionData.WarningMessage;

            throw exception;
        }

        /// <summary>
        /// Performs a query on the database to return organization names using the
        /// query parameters specified.
        /// </summary>
        ///
        /// <param name="isPrivate">
        /// This parameter decides if the query looks at private or system organizations.
        /// </param>
        ///
        /// <param name="ownerId">
        /// The unique identification of the owner of the organization names to query.
        /// For system organizations, this should be the null guid (empty string).
        /// </param>
        ///
        /// <param name="organizationName">
        /// The partial or full name of the organization or organizations that the query
        /// should return.  If no organization name is provided, the query returns all
        /// organizations based on the values of isPrivate and ownerId.
        /// </param>
        ///
        /// <returns>
        /// OrganizationNames - collection of organization names that match the query.
        /// </returns>
        ///
        /// <remarks>
        /// Some optional charm parameters are available to better target a
        /// file:<para /><list type="bullet">
        /// <item><c>RowLimit</c> - The maximum number of rows to return per
        /// result set.</item> </list>
        /// </remarks>
        public Collection<OrganizationName> GetOrganizationNamesByName(long isPrivate, string ownerId, string organizationName)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // Both strings must be non-null, but empty strings pass. The parameter
                    // documentation treats an empty ownerId as system organizations and an empty
                    // name as "all".
                    Guard.ArgumentNotNull(ownerId, "ownerId");
                    Guard.ArgumentNotNull(organizationName, "organizationName");

                    return GetOrganizationNamesByNameImpl(isPrivate, ownerId, organizationName);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// <para>Performs a query on the database to return organization names using
        /// the query parameters specified.</para>
        /// </summary>
        ///
        /// <param name="isPrivate">
        /// This parameter decides if the query looks at private or system organizations.
        /// </param>
        ///
        /// <param name="ownerId">
        /// The unique identification of the owner of the organization names to query.
        /// For system organizations, this should be the null guid (empty string).
        /// </param>
        ///
        /// <param name="organizationName">
        /// The partial or full name of the organization or organizations that the query
        /// should return.  If no organization name is provided, the query returns all
        /// organizations based on the values of isPrivate and ownerId.
        /// </param>
        ///
        /// <param name="completedCallback">
        /// Specify a <c>QueryOrganizationNamesCompleted</c> callback to determine command
        /// completion. This event handler receives an argument of type
        /// <c>QueryCollectionCompletedEventArgs &lt;OrganizationName&gt;</c> containing data related to this
        /// event. The following <c>QueryCollectionCompletedEventArgs &lt;OrganizationName&gt;</c> properties
        /// provide information specific to this event:
        /// <para>
        /// <list type="table">
        /// <listheader>
        /// <term>Property</term>
        /// <description>Description</description>
        /// </listheader>
        /// <item>
        /// <term><c>Cancelled</c></term>
        /// <description>Indicates if the operation was cancelled.</description>
        /// </item>
        /// <item>
        /// <term><c>Error</c></term>
        /// <description>If an error occurred, contains error information.
        /// </description>
        /// </item>
        /// </list>
        /// In addition, you can retrieve the unique task identifier (task ID) that was
        /// returned when this task was performed asynchronously. Use the task ID to
        /// distinguish among pending tasks when you make multiple calls to the same
        /// asynchronous method or use the same event handler for different asynchronous
        /// tasks. The <c>QueryCollectionCompletedEventArgs &lt;OrganizationName&gt;</c> properties listed
        /// below contain the task ID for this task that can retrieved from this argument
        /// in the completedCallback event handler:
        /// <list type="table">
        /// <listheader>
        /// <term>Property</term>
        /// <description>Description</description>
        /// </listheader>
        /// <item>
        /// <term><c>TaskNumber</c></term>
        /// <description>The unique task identifier.</description>
        /// </item>
        /// <item>
        /// <term><c>TaskState</c></term>
        /// <description>The user state given to the async operation.</description>
        /// </item>
        /// <item>
        /// <term><c>UserState</c></term>
        /// <description>A user-defined state object that distinguishes this
        /// particular event from other pending events.</description>
        /// </item>
        ///</list>
        /// </para>
        /// </param>
        ///
        /// <param name="userState">
        /// <para>A user-defined state object that distinguishes this particular method
        /// invocation from other invocations of the method. If your application needs
        /// only one outstanding method call, you can pass a null.
        /// </para>
        /// </param>
        ///
        /// <remarks>
        /// Some optional charm parameters are available to better target a
        /// file:<para /><list type="bullet">
        /// <item><c>RowLimit</c> - The maximum number of rows to return per
        /// result set.</item> </list>
        /// </remarks>
        public void GetOrganizationNamesByNameAsync(long isPrivate, string ownerId, string organizationName, EventHandler<QueryCollectionResultCompletedEventArgs<OrganizationName>> completedCallback, object userState)
        {
            long asyncTaskId = _AsyncTaskTracker.CreateTaskId();
            AsyncTrackerUserState asyncState;
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncTaskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(ownerId, "ownerId");
                    Guard.ArgumentNotNull(organizationName, "organizationName");

                    // This overload stores isPrivate in _LongValue, ownerId in _StringValue and
                    // organizationName in _StringValue2. The worker below depends on that mapping.
                    asyncState = new AsyncTrackerUserState(isPrivate, ownerId, organizationName, asyncTaskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(asyncState, GetOrganizationNamesByNameAsyncPerformTask, GetOrganizationNamesByNameAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        private void GetOrganizationNamesByNameAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The argument order must mirror the constructor mapping; swapping
                    // _StringValue and _StringValue2 would send the name as the owner.
                    asyncState._OrganizationNameCollectionReturn = GetOrganizationNamesByNameImpl(asyncState._LongValue, asyncState._StringValue, asyncState._StringValue2);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        private void GetOrganizationNamesByNameAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The arguments are built the same way as for locations, using the organization
                // collection slot and callback field of the shared state type.
                var completedArgs = new QueryCollectionResultCompletedEventArgs<OrganizationName>(asyncState._OrganizationNameCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._QueryOrganizationNamesCompletedCallback, this, completedArgs, TraceTopics.Tracker);
            }
        }
        #endregion
    }
}
