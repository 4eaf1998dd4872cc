/*
 * Runs three tracker administration operations as stored-procedure transactions through
 * TransactionClient: fetching titles, flagging an IC user as modified, and importing IC users.
 * Each has a synchronous and an asynchronous form. Public methods wrap a private Impl method in
 * session and scope tracing, log any exception and rethrow it. Async variants pack their arguments
 * into an AsyncTrackerAdminState and hand a perform-task and a completed method to
 * _AsyncTaskTracker. Each Impl sets TransactionClient.TransactionSettingsTransactionScope values
 * only where they still hold defaults, executes, and resets that shared scope on every exit path
 * shown, so the next transaction starts from defaults.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;
namespace PELMEDEX.IceLib.Tracker
{
	/// <summary>
	/// Provides methods to administer interactions tracker and channel recording.
	/// </summary>
  public partial class TrackerAdmin
  {
    #region Operations

		/// <summary>
		/// Executes the titles query and maps its rows to Title objects by column position: 0 is
		/// Id, 1 is Name, 2 is AdminEditable and 3 is Version. It throws IceLibException when
		/// execution fails or the result layout is too short, and it resets the shared transaction
		/// scope before each of those throws.
		/// </summary>
		Collection<Title> GetTitlesImpl()
		{
			//Create a new transaction data object
			TransactionData transactionData = new TransactionData();

			//Set the procedure name
			transactionData.ProcedureName = "GetTitles";

			//Setup the transaction data settings
			transactionData.TransactionName = "spintx_query_titles";

			//Set the default transactionscope read only default if allowed
			if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
			{
				// The read-only flag is forced only while it still holds its default, so a value a
				// caller set on the scope before this call is kept for this transaction. The Reset
				// calls below clear it again afterwards.
				TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
			}

			// Traces the transaction name and the full request data before execution. The same
			// object is then passed by ref and read back as the result.
			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",
				transactionData.TransactionName,
				transactionData.ToString());
      
			//Perform the transaction
			if (TransactionClient.Execute(ref transactionData))
			{
				//Receive the results
				TraceTopics.Tracker.note("Result Sets: ");
				// Starts at 0 but is pre-incremented in the check below, so table 0 is never read
				// as titles. Titles are taken from table 1, or from table 2 when table 1 is a
				// row-count marker.
				Int32 resultSet = 0;

        //Process the next resultset or if row count, skip it
        if (++resultSet < transactionData.ResultSet.Tables.Count
            && transactionData.ResultSet.Tables[resultSet].Rows.Count >= 1
            && transactionData.ResultSet.Tables[resultSet].Columns.Count == 1
            && Int64.Parse(transactionData.ResultSet.Tables[resultSet].Rows[0][0].ToString()) == (Int64)SqlReturnValues.Rows)
				{
					// Table 1 counts as a row-count marker only when it has at least one row,
					// exactly one column, and a first cell that parses to SqlReturnValues.Rows.
					// For example, with three tables and table 1 a marker, the titles come from
					// table 2.
					TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", resultSet);
					++resultSet;
				}

        // Reached when no table is left for the titles. For example, two tables with table 1 a
        // marker give index 2 against a count of 2. The message reports Count - 1, the highest
        // valid index, as the number of result sets.
        if (resultSet >= transactionData.ResultSet.Tables.Count)
        {
          // Reset before throwing so that the read-only setting forced above does not carry over
          // into the next transaction on this client.
          TransactionClient.TransactionSettingsTransactionScope.Reset();
          TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
          TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].",
            resultSet, transactionData.ResultSet.Tables.Count - 1);
          // LastError holds the detailed layout message, while the thrown exception carries only
          // the generic DataFormatErrorString.
          TransactionClient.LastError = "The current result set index (" + resultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
          throw new IceLibException(TransactionClient.DataFormatErrorString);
        }

        //Create a collection to return
        Collection<Title> titles = new Collection<Title>();

        //Process the rows of the Titles result set
        //Skipping the header row
        for (int curRow = 1; curRow < transactionData.ResultSet.Tables[resultSet].Rows.Count; curRow++)
        {
          //Create the local model object
          Title Title = new Title();

          // Process the columns contained in this results set
          // ID			
          if (transactionData.ResultSet.Tables[resultSet].Columns.Count > 0)
          {
            // The row loop starts at 1 because row 0 is treated as a header. A table holding only
            // that row therefore yields an empty collection, and no column check runs at all.
            // Column counts are checked per row before each read, so a short table throws on the
            // first data row.
            string idString = transactionData.ResultSet.Tables[resultSet].Rows[curRow][0].ToString();
            // An empty cell becomes a null Id rather than a parse failure; any other text must
            // parse as Int64. For example, "42" gives 42 and "" gives null.
            Title.Id = (idString != null && idString != "") ? Int64.Parse(idString) : (Int64?)null;
            TraceTopics.Tracker.note("titles[{}].Id = {}", curRow, Title.Id);
          }
          else
          {
            // Column 0 is missing: this is the same reset, trace and LastError sequence as the
            // other layout errors, differing only in the column index reported.
            TransactionClient.TransactionSettingsTransactionScope.Reset();
            TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
            TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[resultSet].Columns.Count);
            TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[resultSet].Columns.Count + ".";
            throw new IceLibException(TransactionClient.DataFormatErrorString);
          }

          // Name			
          if (transactionData.ResultSet.Tables[resultSet].Columns.Count > 1)
          {
            // Name is copied as text with no empty check, so an empty cell gives an empty string
            // rather than null.
            Title.Name = transactionData.ResultSet.Tables[resultSet].Rows[curRow][1].ToString();
            TraceTopics.Tracker.note("titles[{}].Name = {}", curRow, Title.Name);
          }
          else
          {
            TransactionClient.TransactionSettingsTransactionScope.Reset();
            TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
            TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[resultSet].Columns.Count);
            TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[resultSet].Columns.Count + ".";
            throw new IceLibException(TransactionClient.DataFormatErrorString);
          }

          // The editable flag			
          if (transactionData.ResultSet.Tables[resultSet].Columns.Count > 2)
          {
            string adminEditableString = transactionData.ResultSet.Tables[resultSet].Rows[curRow][2].ToString();
            // Follows the same empty-to-null rule as Id. The flag is kept as a nullable Int64, not
            // a bool, so whatever integer the procedure returns is preserved.
            Title.AdminEditable = (adminEditableString != null && adminEditableString != "") ? Int64.Parse(adminEditableString) : (Int64?)null;
            TraceTopics.Tracker.note("titles[{}].AdminEditable = {}", curRow, Title.AdminEditable);
          }
          else
          {
            TransactionClient.TransactionSettingsTransactionScope.Reset();
            TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
            TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[resultSet].Columns.Count);
            TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[resultSet].Columns.Count + ".";
            throw new IceLibException(TransactionClient.DataFormatErrorString);
          }

          // Version			
          if (transactionData.ResultSet.Tables[resultSet].Columns.Count > 3)
          {
            string versionString = transactionData.ResultSet.Tables[resultSet].Rows[curRow][3].ToString();
            // Version follows the same empty-to-null Int64 rule. It is the last column read, so
            // any extra columns in the table are ignored.
            Title.Version = (versionString != null && versionString != "") ? Int64.Parse(versionString) : (Int64?)null;
            TraceTopics.Tracker.note("titles[{}].Version = {}", curRow, Title.Version);
          }
          else
          {
            TransactionClient.TransactionSettingsTransactionScope.Reset();
            TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
            TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[resultSet].Columns.Count);
            TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[resultSet].Columns.Count + ".";
            throw new IceLibException(TransactionClient.DataFormatErrorString);
          }

          // Add the new Title to the collection.
          titles.Add(Title);
        } // Endfor - Process another Titles result set

        //Reset the transaction settings
        TransactionClient.TransactionSettingsTransactionScope.Reset();

        //Return the collection of Titles
        return titles;
			}//EndIf - the transaction was performed successfully
			else
			{
				//Reset the transaction settings
				TransactionClient.TransactionSettingsTransactionScope.Reset();

				//Build up the service exception
				IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);

				// Only the warning message from the returned transaction data is traced and stored
				// in LastError; the thrown exception carries the generic
				// TransactionExecutionErrorString.
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}",
					transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				throw ex;
			}//EndElse - The transaction was not executed successfully.
		}
    #endregion

    #region TopicTracker

    /// <summary>
    /// Synchronous entry point: sets the session id as trace context and opens a trace scope around
    /// GetTitlesImpl. Any exception is logged and rethrown with a bare throw, which keeps its
    /// original stack.
    /// </summary>
    public Collection<Title> GetTitles()
    {
      using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
      {
        using (ScopeTrace scope = TraceTopics.Tracker.scope())
        {
          TraceTopics.Tracker.status("Invoked.");

          try
          {
            return GetTitlesImpl();
          }
          catch (Exception ex)
          {
            TraceTopics.Tracker.exception(ex);
            throw;
          }
        } //EndUsing - trace scope
      } // Endusing - Trace context
    }

    /// <summary>
    /// Asynchronously gets a list of titles.
    /// </summary>
    /// <param name="completedCallback">The method to call when complete.</param>
    /// <param name="userState">A state object to track progress.</param>
    public void GetTitlesAsync(EventHandler<QueryCollectionResultCompletedEventArgs<Title>> completedCallback, object userState)
    {
      // The task id is created before the trace contexts so that the submission and both later
      // callbacks are logged under the same IceLib task id.
      long taskId = _AsyncTaskTracker.CreateTaskId();
      using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
      using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(taskId))
      {
        TraceTopics.Tracker.status("Invoked.");
        try
        {
          // No query argument is needed, so the state carries only the task id, callback and user
          // state. Its result slot is filled later by the perform task.
          AsyncTrackerAdminState asyncState = new AsyncTrackerAdminState(taskId, completedCallback, userState);
          // PerformTask receives the work method and the completion method. Exceptions thrown
          // while building the state or submitting are logged and rethrown to the caller here, not
          // delivered through the callback.
          _AsyncTaskTracker.PerformTask(asyncState, GetTitlesAsyncPerformTask, GetTitlesAsyncCompleted);
        } 
        catch (Exception ex)
        {
          TraceTopics.Tracker.exception(ex);
          throw;
        }
      }
    }


    /// <summary>
    /// Work half of the async call. It runs the same GetTitlesImpl as the synchronous path, with
    /// session and task id context restored from the state, and stores the collection in the state
    /// for the completed method. Exceptions are logged and rethrown to the task tracker.
    /// </summary>
    void GetTitlesAsyncPerformTask(AsyncTrackerAdminState asyncState)
    {
      using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
      using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(asyncState.TaskId))
      using (ScopeTrace scope = TraceTopics.Tracker.scope())
      {
        TraceTopics.Tracker.status("Invoked.");
        try
        {
          asyncState._TitleCollectionReturn = GetTitlesImpl();
        } 
        catch (Exception ex)
        {
          TraceTopics.Tracker.exception(ex);
          throw;
        }
      }
    }

    /// <summary>
    /// Builds the completion arguments from the state's collection, Exception, Cancelled and
    /// UserState. It raises the caller's titles callback through EventHelper.SafeRaise under the
    /// tracker trace topic.
    /// </summary>
    void GetTitlesAsyncCompleted(AsyncTrackerAdminState asyncState)
    {
      using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
      using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(asyncState.TaskId))
      {
        QueryCollectionResultCompletedEventArgs<Title> args = new QueryCollectionResultCompletedEventArgs<Title>(
          asyncState._TitleCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
        EventHelper.SafeRaise(asyncState._QueryTitlesCompletedCallback, this, args, TraceTopics.Tracker);
      }
    }
    #endregion TopicTracker
    #region Operations

    /// <summary>
    /// Runs the ICUserModified procedure with the user id as its only input parameter. It reads no
    /// result sets, so success means only that Execute returned true.
    /// </summary>
    void ICUserModifiedImpl(string ICUserId)
    {
      //Create a new transaction data object
      TransactionData transactionData = new TransactionData();

      //Set the procedure name
      transactionData.ProcedureName = "ICUserModified";

      //Setup the transaction data settings
      transactionData.TransactionName = "";

      //Set the default transactionscope provider default if allowed
      if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
      {
        // Provider, read-only, row limit and request type are each set only while they still hold
        // their defaults. This call asks for a writable transaction under the named tracker
        // provider, with row limit 0 and request type Requires.
        TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.TrackerTranProvider.1";
      }

      //Set the default transactionscope read only default if allowed
      if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
      {
        TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
      }

      //Set the default transactionscope row limit default if allowed
      if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
      {
        TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
      }

      //Set the default transactionscope request type default if allowed
      if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
      {
        TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
      }
      //Build up the procedure parameters
      TransactionParameter param0 = new TransactionParameter();

      param0.Type = ParameterType.In;
      // The value stays unset for a null id; both public wrappers reject null through Guard before
      // reaching this point.
      if (ICUserId != null)
        param0.Value = ICUserId.ToString();
      param0.DataType = ParameterDataType.String;
      
      transactionData.Parameters.Add(param0);

      TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",
        transactionData.TransactionName,
        transactionData.ToString());

      //Perform the transaction
      if (TransactionClient.Execute(ref transactionData))
      {
        //Reset the transaction settings
        TransactionClient.TransactionSettingsTransactionScope.Reset();
      }//EndIf - the transaction was performed successfully
      else
      {
        //Reset the transaction settings
        TransactionClient.TransactionSettingsTransactionScope.Reset();

        //Build up the service exception
        IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);

        // Same failure path as the titles query: the scope is reset, the warning message is traced
        // and copied to LastError, and a generic IceLibException is thrown.
        TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}",
          transactionData.WarningMessage);
        TransactionClient.LastError = transactionData.WarningMessage;
        throw ex;
      }//EndElse - The transaction was not executed successfully.
    }


    #endregion
    #region TopicTracker

    /// <summary>
    /// Synchronous wrapper around ICUserModifiedImpl, with the same session context, trace scope
    /// and log-and-rethrow handling as GetTitles.
    /// </summary>
    public void ICUserModified(string ICUserId)
    {
      using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
      {
        using (ScopeTrace scope = TraceTopics.Tracker.scope())
        {
          TraceTopics.Tracker.status("Invoked.");

          try
          {
            // The guard runs inside the try, so a null id is logged as an exception and rethrown
            // before any transaction setting is touched.
            Guard.ArgumentNotNull(ICUserId, "ICUserId");
            ICUserModifiedImpl(ICUserId);
          }
          catch (Exception ex)
          {
            TraceTopics.Tracker.exception(ex);
            throw;
          }
        } //EndUsing - trace scope
      } // Endusing - Trace context
    }

    /// <summary>
    /// Asynchronously sets whether a user is subscribed to optional work
    /// items to track. Intended for internal use only.
    /// </summary>
    /// <param name="ICUserId"></param>
    /// <param name="completedCallback"></param>
    /// <param name="userState"></param>
    public void ICUserModifiedAsync(string ICUserId, AsyncCompletedEventHandler completedCallback, object userState)
    {
      long taskId = _AsyncTaskTracker.CreateTaskId();
      using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
      using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(taskId))
      {
        TraceTopics.Tracker.status("Invoked.");
        try
        {
          // The null check runs at submission time, so a null id throws to the caller
          // synchronously instead of reaching the callback.
          Guard.ArgumentNotNull(ICUserId, "ICUserId");
          // This constructor overload keeps the id in _StringValue, which the perform task reads
          // back.
          AsyncTrackerAdminState asyncState = new AsyncTrackerAdminState(ICUserId, taskId, completedCallback, userState);
          _AsyncTaskTracker.PerformTask(asyncState, ICUserModifiedAsyncPerformTask, ICUserModifiedAsyncCompleted);
        } 
        catch (Exception ex)
        {
          TraceTopics.Tracker.exception(ex);
          throw;
        }
      }
    }


    void ICUserModifiedAsyncPerformTask(AsyncTrackerAdminState asyncState)
    {
      using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
      using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(asyncState.TaskId))
      using (ScopeTrace scope = TraceTopics.Tracker.scope())
      {
        TraceTopics.Tracker.status("Invoked.");
        try
        {
          // Reads the id back from _StringValue. There is no result to store, so completion
          // reports only the exception, cancel flag and user state.
          ICUserModifiedImpl(asyncState._StringValue);
        } 
        catch (Exception ex)
        {
          TraceTopics.Tracker.exception(ex);
          throw;
        }
      }
    }

    void ICUserModifiedAsyncCompleted(AsyncTrackerAdminState asyncState)
    {
      using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
      using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(asyncState.TaskId))
      {
        // Uses plain AsyncCompletedEventArgs because the operation returns nothing. It raises the
        // state's _CompletedCallback rather than a titles callback.
        System.ComponentModel.AsyncCompletedEventArgs args = new System.ComponentModel.AsyncCompletedEventArgs(
          asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
        EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
      }
    }
    #endregion TopicTracker
    #region Operations

    /// <summary>
    /// Runs the ImportICUsers procedure with two inputs in this order: the update flag, then the
    /// site id string. Like ICUserModifiedImpl, it reads no results, but it leaves the row limit
    /// setting untouched.
    /// </summary>
    void ImportICUsersImpl(bool updateExistingUsers, string siteIds)
    {
      //Create a new transaction data object
      TransactionData transactionData = new TransactionData();

      //Set the procedure name
      transactionData.ProcedureName = "ImportICUsers";

      //Setup the transaction data settings
      transactionData.TransactionName = "";

      //Set the default transactionscope provider default if allowed
      if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
      {
        TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.TrackerTranProvider.1";
      }

      //Set the default transactionscope read only default if allowed
      if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
      {
        TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
      }

      //Set the default transactionscope request type default if allowed
      if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
      {
        TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
      }
      //Build up the procedure parameters
      TransactionParameter param0 = new TransactionParameter();

      param0.Type = ParameterType.In;
      // bool.ToString gives "True" or "False", and that text is sent with data type Boolean.
      param0.Value = updateExistingUsers.ToString();
      param0.DataType = ParameterDataType.Boolean;
      
      transactionData.Parameters.Add(param0);
      //Build up the procedure parameters
      TransactionParameter param1 = new TransactionParameter();

      param1.Type = ParameterType.In;
      // A null siteIds leaves the value unset. Both public wrappers reject null before this point,
      // so an empty string is the smallest value that gets through.
      if (siteIds != null)
        param1.Value = siteIds.ToString();
      param1.DataType = ParameterDataType.String;
      
      // Added after param0, so the flag comes first and the site ids second in the parameter list.
      transactionData.Parameters.Add(param1);

      TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",
        transactionData.TransactionName,
        transactionData.ToString());

      //Perform the transaction
      if (TransactionClient.Execute(ref transactionData))
      {
        //Reset the transaction settings
        TransactionClient.TransactionSettingsTransactionScope.Reset();
      }//EndIf - the transaction was performed successfully
      else
      {
        //Reset the transaction settings
        TransactionClient.TransactionSettingsTransactionScope.Reset();

        //Build up the service exception
        IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);

        TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}",
          transactionData.WarningMessage);
        TransactionClient.LastError = transactionData.WarningMessage;
        throw ex;
      }//EndElse - The transaction was not executed successfully.
    }


    #endregion
    #region TopicTracker

    /// <summary>
    /// Synchronous wrapper: siteIds must be non-null, while updateExistingUsers is passed through
    /// as given.
    /// </summary>
    public void ImportICUsers(bool updateExistingUsers, string siteIds)
    {
      using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
      {
        using (ScopeTrace scope = TraceTopics.Tracker.scope())
        {
          TraceTopics.Tracker.status("Invoked.");

          try
          {
            Guard.ArgumentNotNull(siteIds, "siteIds");
            ImportICUsersImpl(updateExistingUsers, siteIds);
          }
          catch (Exception ex)
          {
            TraceTopics.Tracker.exception(ex);
            throw;
          }
        } //EndUsing - trace scope
      } // Endusing - Trace context
    }

    /// <summary>
    /// Asynchronously imports IceCards users from the ICUsers table in the administration database 
    /// into PELMEDEXTracker. Intended for internal use only.
    /// </summary>
    /// <param name="updateExistingUsers"></param>
    /// <param name="siteIds"></param>
    /// <param name="completedCallback"></param>
    /// <param name="userState"></param>
    public void ImportICUsersAsync(bool updateExistingUsers, string siteIds, AsyncCompletedEventHandler completedCallback, object userState)
    {
      long taskId = _AsyncTaskTracker.CreateTaskId();
      using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
      using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(taskId))
      {
        TraceTopics.Tracker.status("Invoked.");
        try
        {
          Guard.ArgumentNotNull(siteIds, "siteIds");
          // This constructor overload keeps the flag in _BoolValue and the site ids in
          // _StringValue, and ImportICUsersAsyncPerformTask reads them back in that pairing.
          AsyncTrackerAdminState asyncState = new AsyncTrackerAdminState(updateExistingUsers, siteIds, taskId, completedCallback, userState);
          _AsyncTaskTracker.PerformTask(asyncState, ImportICUsersAsyncPerformTask, ImportICUsersAsyncCompleted);
        } 
        catch (Exception ex)
        {
          TraceTopics.Tracker.exception(ex);
          throw;
        }
      }
    }


    void ImportICUsersAsyncPerformTask(AsyncTrackerAdminState asyncState)
    {
      using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
      using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(asyncState.TaskId))
      using (ScopeTrace scope = TraceTopics.Tracker.scope())
      {
        TraceTopics.Tracker.status("Invoked.");
        try
        {
          // Passes the stored pair back in the Impl's parameter order: flag first, then site ids.
          ImportICUsersImpl(asyncState._BoolValue, asyncState._StringValue);
        } 
        catch (Exception ex)
        {
          TraceTopics.Tracker.exception(ex);
          throw;
        }
      }
    }

    /// <summary>
    /// Shares the no-result completion shape of ICUserModifiedAsyncCompleted, raising
    /// _CompletedCallback with AsyncCompletedEventArgs built from the state.
    /// </summary>
    void ImportICUsersAsyncCompleted(AsyncTrackerAdminState asyncState)
    {
      using (ContextAttributeTracer sessionTracer = TraceContext.SessionIdFromSession(_Session))
      using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(asyncState.TaskId))
      {
        System.ComponentModel.AsyncCompletedEventArgs args = new System.ComponentModel.AsyncCompletedEventArgs(
          asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
        EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
      }
    }
    #endregion TopicTracker

  } //EndClass - TrackerAdmin
} //EndNamespace - PELMEDEX.IceLib.Tracker
