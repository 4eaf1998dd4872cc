using System;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// The TrackerAdmin class is used to set tracker information from the 
    /// administration client module.
    /// </summary>
    /// <threadsafety static="true" instance="true" />
    public partial class TrackerAdmin 
    {
        #region Private Fields

        private readonly PELMEDEX.IceLib.Connection.Session _Session;
        private readonly PELMEDEX.IceLib.Data.TransactionBuilder.TransactionClient _TransactionClient;
        private readonly PELMEDEX.IceLib.Internal.AsyncTaskTracker<AsyncTrackerAdminState> _AsyncTaskTracker;

        #endregion


        #region Constructors

        /// <summary>
        /// Creates a TrackerAdmin item.
        /// </summary>
        /// <param name="session">An active session to the server that the TrackerAdmin item will manipulate data on.</param>
        /// <exception cref="ArgumentNotNullException">One of the arguments provided to the method is null.</exception>
        /// <threadsafety static="true" instance="false" />
        public TrackerAdmin(PELMEDEX.IceLib.Connection.Session session)
        {
            PELMEDEX.Guard.ArgumentNotNull(session, "session");

            this._AsyncTaskTracker = new PELMEDEX.IceLib.Internal.AsyncTaskTracker<AsyncTrackerAdminState>(session);
            this._Session = session;
            // Set up the transaction client
            this._TransactionClient = new PELMEDEX.IceLib.Data.TransactionBuilder.TransactionClient(this._Session);
            this._TransactionClient.TransactionSettingsGlobalScope.UserId = this._Session.UserId;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the <see cref="TransactionClient"/> containing this item.
        /// </summary>
        public PELMEDEX.IceLib.Data.TransactionBuilder.TransactionClient TransactionClient
        {
            get
            {
                return this._TransactionClient;
            }
        }
        #endregion
        #region Public Methods
        #region AddressType Methods
        /// <summary>
        /// Adds the given <see cref="AddressType"/> name/value pair to the database.
        /// </summary>
        /// <param name="addressType">The <see cref="AddressType"/> to add to the database.</param>
        /// <returns>Returns the new identifier of the <see cref="AddressType"/> that was added.</returns>
        /// <exception cref="ArgumentNotNullException">One of the arguments provided to the method is null.</exception>
        /// <exception cref="InvalidRequestException">It was not possible to determine the reason the exception occurred.</exception>
        private long AddAddressTypeImpl(AddressType addressType)
        {
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "AddAddressType";
            transactionData.TransactionName = "spintx_insert_AddressType";
            // Each transaction-scope setting is overwritten only while it still equals its library
            // default, so a value already set on the client's transaction scope wins over these
            // procedure defaults.
            if (this.TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                this.TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            if (this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }
            if (this.TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
            {
                // A row limit of 0 is the value this procedure call needs. The code does not show
                // whether 0 means no limit.
                this.TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
            }
            if (this.TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
            {
                this.TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
            }
            // Format the data parameters
            // Parameter 0
            TransactionParameter paramOne = new TransactionParameter();
            paramOne.Type = ParameterType.In;
            // Parameters must be added in exactly the order the stored procedure declares them,
            // because the output row is later located by its position. A missing nullable value is
            // sent as an explicit Null-typed parameter, not omitted, so the positions stay fixed.
            if (!addressType.Id.HasValue)
            {
                paramOne.DataType = ParameterDataType.StringNull;
            }
            else
            {
                paramOne.DataType = ParameterDataType.Integer;
                paramOne.Value = addressType.Id.ToString();
            }
            transactionData.Parameters.Add(paramOne);
            // Parameter 1
            TransactionParameter paramTwo = new TransactionParameter();
            paramTwo.Type = ParameterType.In;
            // A null Name still sends a String parameter with no value, unlike the nullable
            // integers, which switch to the Null data type.
            if (addressType.Name == null)
            {
                paramTwo.DataType = ParameterDataType.String;
            }
            else
            {
                paramTwo.DataType = ParameterDataType.String;
                paramTwo.Value = addressType.Name.ToString();
            }
            transactionData.Parameters.Add(paramTwo);

            // Parameter 2
            TransactionParameter paramThree = new TransactionParameter();
            paramThree.Type = ParameterType.In;
            if (!addressType.InsertionOrder.HasValue)
            {
                paramThree.DataType = ParameterDataType.StringNull;
            }
            else
            {
                paramThree.DataType = ParameterDataType.Integer;
                paramThree.Value = addressType.InsertionOrder.ToString();
            }
            transactionData.Parameters.Add(paramThree);

            // Parameter 3
            TransactionParameter paramFour = new TransactionParameter();
            paramFour.Type = ParameterType.In;
            if (!addressType.AdminEditable.HasValue)
            {
                paramFour.DataType = ParameterDataType.StringNull;
            }
            else
            {
                paramFour.DataType = ParameterDataType.Integer;
                // The nullable value is sent through its ToString() text, so the Integer parameter
                // gets whatever the underlying type prints, for example "1" for 1.
                paramFour.Value = addressType.AdminEditable.ToString();
            }
            transactionData.Parameters.Add(paramFour);

            // Parameter 4
            TransactionParameter paramFive = new TransactionParameter();
            paramFive.Type = ParameterType.In;
            if (!addressType.Version.HasValue)
            {
                paramFive.DataType = ParameterDataType.StringNull;
            }
            else
            {
                paramFive.DataType = ParameterDataType.Integer;
                paramFive.Value = addressType.Version.ToString();
            }
            transactionData.Parameters.Add(paramFive);

            // Parameter 5 (for return value, aka newId)
            TransactionParameter paramSix = new TransactionParameter();
            paramSix.Type = ParameterType.Out;
            paramSix.DataType = ParameterDataType.Integer;

            transactionData.Parameters.Add(paramSix);
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            if (this.TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");

                // newId stays 0 when the procedure reports the output as NULL or returns an empty
                // value, so callers receive 0 rather than an exception in those cases.
                long newId = 0;
                // Assumption is that the 6th result set is the output parameter 5 (paramSix, above), Rows[5]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 5)
                {
                    // A value of 1 in column 2 marks the output as NULL, and column 3 is then not
                    // read. A non-numeric value here makes Convert.ToInt64 throw a FormatException
                    // instead of the data-format IceLibException.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
                    {
                        newId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][3]);
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", newId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for newId (transactionData.ResultSet.Tables[0].Rows[5][3])");
                    }
                }
                else
                {
                    // Transaction-scope settings are reset on every exit path, so the defaults
                    // filled in above do not carry over into the next transaction run on this
                    // shared client.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    // LastError is set before the throw, so a caller can read the detailed reason
                    // from the client after catching the generic DataFormatErrorString exception.
                    this.TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                return newId;
            }
            else
            {
                // LastError is taken from the transaction's warning message, while the thrown
                // exception carries only the generic execution-error text.
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException err = new IceLibException(this.TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                this.TransactionClient.LastError = transactionData.WarningMessage;
                throw err;
            }
        }

        /// <summary>
        /// Adds the given <see cref="AddressType"/> name/value pair to the database.
        /// </summary>
        /// <param name="addressType">The <see cref="AddressType"/> to add to the database.</param>
        /// <returns>Returns the new identifier of the <see cref="AddressType"/> that was added.</returns>
        /// <exception cref="ArgumentNotNullException">One of the arguments provided to the method is null.</exception>
        /// <exception cref="InvalidRequestException">It was not possible to determine the reason the exception occurred.</exception>
        /// <remarks>
        /// <para>
        /// You must have the TrackerAdministration permission to add address types.
        /// </para>
        /// <para>
        /// All <see cref="AddressType"/> properties are required 
        /// with the exception of <see cref="AddressType.Id"/>.
        /// </para>
        /// <para>
        /// To edit a <see cref="AddressType"/> you must add a new <see cref="AddressType"/>
        /// with the same <see cref="AddressType.Name"/> and the correct 
        /// <see cref="AddressType.Version"/> number to the database. The new <see cref="AddressType"/>
        /// object added to the database will replace the old <see cref="AddressType"/> object in the 
        /// database.    
        /// </para>
        /// <para>
        /// The minimum <see cref="AddressType.Version"/>  is zero. If the <see cref="AddressType.Version"/> 
        /// added does not match the version in the database an exception is thrown.
        /// </para>
        /// </remarks>
        public long AddAddressType(AddressType addressType)
        {
            // The session id is pushed into the trace context so every trace line from this call,
            // including those logged in the Impl method, can be tied to the session.
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The null check sits inside the try so that an ArgumentNotNullException is
                    // traced like any other failure before it is rethrown.
                    PELMEDEX.Guard.ArgumentNotNull(addressType, "addressType");

                    return AddAddressTypeImpl(addressType);
                }
                catch (Exception err)
                {
                    TraceTopics.Tracker.exception(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// An asynchronous version of <see cref="AddAddressType"/>. 
        /// The <see cref="EventHandler"/> delegate is called when the method completes.
        /// </summary>
        /// <remarks>
        /// Async operations must have the <see cref="EventHandler"/> defined. See 
        /// <see cref="AddAddressType"/> for more information.
        /// </remarks>
        /// <param name="addressType">See <see cref="AddAddressType"/>.</param>
        /// <param name="completedCallback">See remarks.</param>
        /// <param name="userState">See remarks.</param>
        /// <exception cref="ArgumentNotNullException">One of the arguments provided to the method is null.</exception>
        public void AddAddressTypeAsync(AddressType addressType, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
        {
            // The task id is created before argument validation, so a call rejected for a null
            // argument still consumes an id and its trace lines carry that id.
            long taskId = this._AsyncTaskTracker.CreateTaskId();
            AsyncTrackerAdminState asyncState;

            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    PELMEDEX.Guard.ArgumentNotNull(addressType, "addressType");

                    // The state object carries the input, the callback and the user state to the
                    // background task, and it receives the result in _LongReturn for the
                    // completion handler.
                    asyncState = new AsyncTrackerAdminState(addressType, taskId, completedCallback, userState);

                    // The work delegate runs AddAddressTypeImpl, and the completion delegate
                    // raises the callback. Exceptions rethrown by the work delegate are expected
                    // to surface through asyncState.Exception rather than to this caller.
                    this._AsyncTaskTracker.PerformTask(asyncState, AddAddressTypeAsyncPerformTask, AddAddressTypeAsyncCompleted);
                }
                catch (Exception err)
                {
                    TraceTopics.Tracker.exception(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// Used by async task path to execute the actual task.
        /// </summary>
        /// <param name="asyncState"></param>
        private void AddAddressTypeAsyncPerformTask(AsyncTrackerAdminState asyncState)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The result is stored on the shared state and not returned, because the
                    // completion handler reads it from there.
                    asyncState._LongReturn = AddAddressTypeImpl(asyncState._AddressType);
                }
                catch (Exception err)
                {
                    TraceTopics.Tracker.exception(err);
                    throw;
                }
            }
        }
        /// <summary>
        /// Used by async task path and used for event handler notification.
        /// </summary>
        /// <param name="asyncState"></param>
        private void AddAddressTypeAsyncCompleted(AsyncTrackerAdminState asyncState)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // When the task failed, _LongReturn keeps its unassigned value and the exception
                // travels in the args instead.
                NewIdCompletedEventArgs<long> args = new NewIdCompletedEventArgs<long>(asyncState._LongReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // SafeRaise is given the trace topic so a null or throwing callback is handled and
                // logged by the helper rather than here.
                PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(asyncState._NewLongIdCompletedCallback, this, args, TraceTopics.Tracker);
            }
        }
        #endregion

        #region TrackerAttributeType Methods
        /// <summary>
        /// Adds the <see cref="TrackerAttributeType"/> name/value pair to the database.
        /// </summary>
        /// <param name="trackerAttributeType">The <see cref="TrackerAttributeType"/> to add to the database.</param>
        /// <returns>Returns the new identifier of the <see cref="TrackerAttributeType"/> that was added.</returns>
        /// <exception cref="ArgumentNotNullException">One of the arguments provided to the method is null.</exception>
        /// <exception cref="InvalidRequestException">It was not possible to determine the reason the exception occurred.</exception>
        /// <exception cref="InvalidArgumentException">The <see cref="TrackerAttributeType.LegalValues"/> in <see cref="TrackerAttributeType"/> cannot be converted to an XML string.</exception> 
        private long AddTrackerAttributeTypeImpl(TrackerAttributeType trackerAttributeType)
        {
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "AddAttributeType";
            transactionData.TransactionName = "spintx_insert_AttributeType";
            if (this.TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                this.TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            if (this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }
            if (this.TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
            {
                this.TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
            }
            if (this.TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
            {
                this.TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
            }

            // Format the data parameters
            // Parameter 0
            TransactionParameter paramOne = new TransactionParameter();
            paramOne.Type = ParameterType.In;
            if (!trackerAttributeType.Id.HasValue)
            {
                paramOne.DataType = ParameterDataType.StringNull;
            }
            else
            {
                paramOne.DataType = ParameterDataType.Integer;
                paramOne.Value = trackerAttributeType.Id.ToString();
            }
            transactionData.Parameters.Add(paramOne);

            // Parameter 1
            TransactionParameter paramTwo = new TransactionParameter();
            paramTwo.Type = ParameterType.In;
            if (trackerAttributeType.Name == null)
            {
                paramTwo.DataType = ParameterDataType.String;
            }
            else
            {
                paramTwo.DataType = ParameterDataType.String;
                paramTwo.Value = trackerAttributeType.Name.ToString();
            }
            transactionData.Parameters.Add(paramTwo);

            // Parameter 2
            TransactionParameter paramThree = new TransactionParameter();
            paramThree.Type = ParameterType.In;
            // When LegalValues is null, the parameter is added with neither data type nor value
            // set, keeping its slot at index 2. When present, the internal serialized form is sent
            // instead of the public property.
            if (trackerAttributeType.LegalValues != null)
            {
                if (trackerAttributeType.LegalValues == null)
                {
                    paramThree.DataType = ParameterDataType.String;
                }
                else
                {
                    paramThree.DataType = ParameterDataType.String;
                    paramThree.Value = trackerAttributeType.InternalLegalValues;
                }
            }
            transactionData.Parameters.Add(paramThree);

            // Parameter 3
            TransactionParameter paramFour = new TransactionParameter();
            paramFour.Type = ParameterType.In;
            // ShowIfEmpty is always sent as Boolean. When it has no value, only the type is set
            // and no value is attached, instead of switching to the Null data type.
            if (!trackerAttributeType.ShowIfEmpty.HasValue)
            {
                paramFour.DataType = ParameterDataType.Boolean;
            }
            else
            {
                paramFour.DataType = ParameterDataType.Boolean;
                paramFour.Value = trackerAttributeType.ShowIfEmpty.ToString();
            }
            transactionData.Parameters.Add(paramFour);

            // Parameter 4
            TransactionParameter paramFive = new TransactionParameter();
            paramFive.Type = ParameterType.In;
            if (!trackerAttributeType.AppliesTo.HasValue)
            {
                paramFive.DataType = ParameterDataType.StringNull;
            }
            else
            {
                paramFive.DataType = ParameterDataType.Integer;
                // AppliesTo is not sent directly. It is converted to its internal representation
                // before being rendered as an integer string.
                paramFive.Value = ConvertToInternalAppliesTo(trackerAttributeType.AppliesTo).ToString();
            }
            transactionData.Parameters.Add(paramFive);

            // Parameter 5
            TransactionParameter paramSix = new TransactionParameter();
            paramSix.Type = ParameterType.In;
            if (!trackerAttributeType.AdminEditable.HasValue)
            {
                paramSix.DataType = ParameterDataType.StringNull;
            }
            else
            {
                paramSix.DataType = ParameterDataType.Integer;
                paramSix.Value = trackerAttributeType.AdminEditable.ToString();
            }
            transactionData.Parameters.Add(paramSix);

            // Parameter 6
            TransactionParameter paramSeven = new TransactionParameter();
            paramSeven.Type = ParameterType.In;
            if (!trackerAttributeType.Version.HasValue)
            {
                paramSeven.DataType = ParameterDataType.StringNull;
            }
            else
            {
                paramSeven.DataType = ParameterDataType.Integer;
                paramSeven.Value = trackerAttributeType.Version.ToString();
            }
            transactionData.Parameters.Add(paramSeven);

            // Parameter 7 (for return value, aka newId)
            TransactionParameter paramEight = new TransactionParameter();
            paramEight.Type = ParameterType.Out;
            paramEight.DataType = ParameterDataType.Integer;

            transactionData.Parameters.Add(paramEight);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            if (this.TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                long newId = 0;
                // Assumption is that the 8th result set is the output parameter 7 (paramEight, above), Rows[7]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 7)
                {
                    // This uses the same null-flag convention as the address-type path: column 2
                    // equal to 1 means NULL, and newId is then returned as 0.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[7][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[7][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[7][3].ToString().Length > 0)
                    {
                        newId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[7][3]);
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[7][3] = {}", newId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for  newId (transactionData.ResultSet.Tables[0].Rows[7][3])");
                    }
                }
                else
                {
                    // The reset happens before the throw, so a malformed result does not leave
                    // modified scope settings behind on the client.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    this.TransactionClient.LastError = "Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                return newId;

            }
            else
            {
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException err = new IceLibException(this.TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                this.TransactionClient.LastError = transactionData.WarningMessage;
                throw err;
            }
        }

        /// <summary>
        /// Adds the <see cref="TrackerAttributeType"/> name/value pair to the database.
        /// </summary>
        /// <param name="trackerAttributeType">The <see cref="TrackerAttributeType"/> to add to the database.</param>
        /// <returns>Returns the new identifier of the <see cref="TrackerAttributeType"/> that was added.</returns>
        /// <exception cref="ArgumentNotNullException">One of the arguments provided to the method is null.</exception>
        /// <exception cref="InvalidRequestException">It was not possible to determine the reason the exception occurred.</exception>
        /// <exception cref="InvalidArgumentException">The <see cref="TrackerAttributeType.LegalValues"/> in <see cref="TrackerAttributeType"/> cannot be converted to an XML string.</exception>
        /// <remarks>
        /// <para>
        /// You must have the TrackerAdministration permission to add tracker attribute types.
        /// </para>
        /// <para>
        /// All <see cref="TrackerAttributeType"/> properties are required 
        /// with the exception of <see cref="TrackerAttributeType.Id"/> and 
        /// <see cref="TrackerAttributeType.LegalValues"/>.
        /// </para>
        /// <para>
        /// The <see cref="TrackerAttributeType.LegalValues"/> must conform to 
        /// a specific XML schema. See the PELMEDEX.I3DB.TranSP module for more information 
        /// on the format of the data in this schema.
        /// </para>
        /// <para>
        /// To edit a <see cref="TrackerAttributeType"/> you must add a new 
        /// <see cref="TrackerAttributeType"/>  with the same 
        /// <see cref="TrackerAttributeType.Name"/> and the correct 
        /// <see cref="TrackerAttributeType.Version"/> number to the database. 
        /// The new <see cref="TrackerAttributeType"/> object added to the database 
        /// will replace the old <see cref="TrackerAttributeType"/> object in the database.          
        /// </para>
        /// <para>
        /// The minimum <see cref="TrackerAttributeType.Version"/> is zero. 
        /// If the <see cref="TrackerAttributeType.Version"/> added does not match the 
        /// version in the database an exception is thrown.
        /// </para>
        /// </remarks>
        public long AddTrackerAttributeType(TrackerAttributeType trackerAttributeType)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    PELMEDEX.Guard.ArgumentNotNull(trackerAttributeType, "trackerAttributeType");

                    return AddTrackerAttributeTypeImpl(trackerAttributeType);
                }
                catch (Exception err)
                {
                    TraceTopics.Tracker.exception(err);
                    throw;
                }
            }

        }

        /// <summary>
        /// An asynchronous version of <see cref="AddTrackerAttributeType"/>. 
        /// The <see cref="EventHandler"/> delegate is called when the method completes.
        /// </summary>
        /// <remarks>
        /// Async operations must have the <see cref="EventHandler"/> defined. See 
        /// <see cref="AddTrackerAttributeType"/> for more information.
        /// </remarks>
        /// <param name="trackerAttributeType">See <see cref="AddTrackerAttributeType"/>.</param>
        /// <param name="completedCallback">See remarks.</param>
        /// <param name="userState">See remarks.</param>
        /// <exception cref="ArgumentNotNullException">One of the arguments provided to the method is null.</exception>
        public void AddTrackerAttributeTypeAsync(TrackerAttributeType trackerAttributeType, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
        {
            // The id is allocated up front so that the trace scope opened below and the background
            // task share one task id.
            long taskId = this._AsyncTaskTracker.CreateTaskId();
            AsyncTrackerAdminState asyncState;

            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    PELMEDEX.Guard.ArgumentNotNull(trackerAttributeType, "trackerAttributeType");

                    asyncState = new AsyncTrackerAdminState(trackerAttributeType, taskId, completedCallback, userState);

                    this._AsyncTaskTracker.PerformTask(asyncState, AddTrackerAttributeTypeAsyncPerformTask, AddTrackerAttributeTypeAsyncCompleted);
                }
                catch (Exception err)
                {
                    TraceTopics.Tracker.exception(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// Used by async task path to execute the actual task.
        /// </summary>
        /// <param name="asyncState"></param>
        private void AddTrackerAttributeTypeAsyncPerformTask(AsyncTrackerAdminState asyncState)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // Any exception is traced and rethrown here, leaving the async tracker to
                    // record it on the state for the completion callback.
                    asyncState._LongReturn = AddTrackerAttributeTypeImpl(asyncState._TrackerAttributeType);
                }
                catch (Exception err)
                {
                    TraceTopics.Tracker.exception(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// Used by async task path and used for event handler notification.
        /// </summary>
        /// <param name="asyncState"></param>
        private void AddTrackerAttributeTypeAsyncCompleted(AsyncTrackerAdminState asyncState)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Cancelled and Exception come from the tracker-managed state, not from anything
                // set in this class.
                NewIdCompletedEventArgs<long> args = new NewIdCompletedEventArgs<long>(asyncState._LongReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(asyncState._NewLongIdCompletedCallback, this, args, TraceTopics.Tracker);
            }
        }

        #endregion

        #endregion

    }
}
