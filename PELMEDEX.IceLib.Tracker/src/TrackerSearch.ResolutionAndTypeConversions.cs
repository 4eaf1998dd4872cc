/*
 * Runs reverse whitepages address lookups and interaction resolutions for a tracker session, each
 * in a synchronous form and an asynchronous form, and converts enum and flag values between the
 * public types and their internal counterparts. Each synchronous method checks its arguments and
 * calls a shared implementation. Each asynchronous method packs its arguments into an
 * AsyncTrackerSearchState and hands that state to _AsyncTaskTracker with two delegates: a work
 * step that runs the same implementation and stores any result in the state, and a completion step
 * that builds event args from the state and raises the caller's callback. Resolution builds a
 * "CompleteRwp" transaction whose scoped settings on TransactionClient must be reset after every
 * use.
 */
using System;
using System.Collections.ObjectModel;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Provides methods to search for tracker records of different types.
    /// </summary>
	public partial class TrackerSearch
	{
        #region Reverse Interaction Address Lookup

        /// <summary>
        /// Returns a collection of RWP information for a given interaction.  If you are comparing results from whitepages
        /// lookups, the first result will be either your customer if they are already in the database or will
        /// be the closest match.
        /// </summary>
        /// <param name="value">The Interaction value to use in the lookup of the RWP information (interaction id, session Id, and state table Id).</param>
        /// <param name="interactionType">The <see cref="Interactions.InteractionId.InteractionType"/>.</param>
        /// <param name="ICUserId">IC User ID of the requesting user.</param>
        /// <returns>Collection of <see cref="ReverseInteractionAddressLookupInformation"/> objects.</returns>
        public Collection<ReverseInteractionAddressLookupInformation> ReverseInteractionAddressLookup( string value, InteractionType interactionType, string ICUserId )
        {
            // Nested using blocks tag every trace line inside with the session id and open a
            // tracker trace scope; both are disposed in reverse order when the block exits, even
            // when an exception escapes.
            using ( TraceContext.SessionIdFromSession( _Session ) )
            using ( TraceTopics.Tracker.scope() )
            {
                TraceTopics.Tracker.status( "Invoked." );

                // Every exception, including argument-check failures, is traced once here and then
                // rethrown with a bare throw, so callers see the original exception type and stack
                // trace.
                try
                {
                    // Only the two strings are checked; interactionType is a value type, and any
                    // value it has no case for becomes Unknown in ToInternalInteractionType, with
                    // a warning, instead of failing.
                    Guard.ArgumentNotNull( value, "value" );
                    Guard.ArgumentNotNull( ICUserId, "ICUserId" );

                    // The public enum is converted to the internal enum before the shared
                    // implementation is called, so the implementation only ever works with
                    // internal values.
                    return ReverseInteractionAddressLookupImpl( value, ToInternalInteractionType( interactionType ), ICUserId );
                }
                catch ( Exception e )
                {
                    TraceTopics.Tracker.exception( e );
                    throw;
                }
            }
        }

        /// <summary>
        /// Starts an asynchronous request for Reverse Whitepages data.
        /// </summary>
        /// <param name="value">The Interaction value to use in the lookup of the RWP information (interaction id, session Id, and state table Id).</param>
        /// <param name="interactionType">The <see cref="Interactions.InteractionId.InteractionType"/>.</param>
        /// <param name="ICUserId">IC User ID of the requesting user.</param>
        /// <param name="completedCallback">The event handler to invoke when the request has completed.</param>
        /// <param name="userState">User-defined state to be passed to the callback.</param>
        public void ReverseInteractionAddressLookupAsync( string value, InteractionType interactionType, string ICUserId, EventHandler<QueryCollectionResultCompletedEventArgs<ReverseInteractionAddressLookupInformation>> completedCallback, object userState )
        {
            // The task id is created before the trace scopes are opened, so this method's own
            // trace lines already carry it; the same id goes into the state, and the work and
            // completion steps reopen a trace scope with it.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using ( TraceContext.SessionIdFromSession( _Session ) )
            using ( TraceContext.IceLibTaskId.create( taskId ) )
            {
                TraceTopics.Tracker.status( "Invoked." );

                try
                {
                    // Arguments are checked on the calling thread, so a null value or ICUserId
                    // throws straight to the caller and no task is started.
                    Guard.ArgumentNotNull( value, "value" );
                    Guard.ArgumentNotNull( ICUserId, "ICUserId" );

                    // The lookup value and the user id are stored in the state's first and second
                    // string slots; the work step reads them back as _StringValue and
                    // _StringValue2, so the two must stay in step if the order changes.
                    AsyncTrackerSearchState state = new AsyncTrackerSearchState( value, ToInternalInteractionType( interactionType ), ICUserId, taskId, completedCallback, userState );
                    // ReverseInteractionAddressLookupAsyncPerformTask is passed as the work step
                    // and ReverseInteractionAddressLookupAsyncCompleted as the completion step;
                    // both receive this same state object.
                    _AsyncTaskTracker.PerformTask( state, ReverseInteractionAddressLookupAsyncPerformTask, ReverseInteractionAddressLookupAsyncCompleted );
                }
                catch ( Exception e )
                {
                    TraceTopics.Tracker.exception( e );
                    throw;
                }
            }
        }


        /// <summary>
        /// Work step for the asynchronous lookup: it gives the same arguments to the synchronous
        /// implementation and returns its result through the shared state instead of a return
        /// value.
        /// </summary>
        void ReverseInteractionAddressLookupAsyncPerformTask( AsyncTrackerSearchState asyncState )
        {
            using ( TraceContext.SessionIdFromSession( _Session ) )
            using ( TraceContext.IceLibTaskId.create( asyncState.TaskId ) )
            using ( TraceTopics.Tracker.scope() )
            {
                TraceTopics.Tracker.status( "Invoked." );

                try
                {
                    // If the implementation throws, this assignment never runs and the return
                    // field keeps its default, which is null for a reference-typed field; the
                    // completion step then passes that null on together with the exception.
                    asyncState._ReverseInteractionAddressLookupInformationCollectionReturn =
                        ReverseInteractionAddressLookupImpl( asyncState._StringValue, asyncState._InternalInteractionTypeValue, asyncState._StringValue2 );
                }
                catch ( Exception e )
                {
                    // The exception is traced and rethrown for the task tracker; the completion
                    // step reports it only through asyncState.Exception, not by rethrowing.
                    TraceTopics.Tracker.exception( e );
                    throw;
                }
            }
        }


        /// <summary>
        /// Completion step: it turns the state into event args holding the result collection, the
        /// exception, the cancellation flag and the caller's user state.
        /// </summary>
        void ReverseInteractionAddressLookupAsyncCompleted( AsyncTrackerSearchState asyncState )
        {
            using ( TraceContext.SessionIdFromSession( _Session ) )
            using ( TraceContext.IceLibTaskId.create( asyncState.TaskId ) )
            {
                QueryCollectionResultCompletedEventArgs<ReverseInteractionAddressLookupInformation> args =
                    new QueryCollectionResultCompletedEventArgs<ReverseInteractionAddressLookupInformation>(
                        asyncState._ReverseInteractionAddressLookupInformationCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState );

                // The callback is raised through EventHelper.SafeRaise with the tracker trace
                // topic rather than by invoking the delegate directly.
                EventHelper.SafeRaise( asyncState._ReverseWhitepagesLookupCompletedCallback, this, args, TraceTopics.Tracker );
            }
        }

        #endregion

        #region ResolveInteraction

        /// <summary>
        /// Sends the resolved whitepages data for one interaction to the server as a "CompleteRwp"
        /// transaction, together with the definitive flag. The transaction settings scope on
        /// TransactionClient is changed for this call and reset on success, on failure and on a
        /// serialization error, so later transactions do not inherit these settings.
        /// </summary>
        void ResolveInteractionImpl( Interactions.InteractionId interactionId, ReverseWhitepagesInfo reverseWhitepagesInfo, bool isDefinitive )
        {
            TransactionData transactionData = new TransactionData();
            // The procedure name selects the server procedure; the transaction name is left empty
            // and is only used in the trace line below.
            transactionData.ProcedureName = "CompleteRwp";
            transactionData.TransactionName = "";

            // Each of the three settings is overridden only while it still holds its default, so a
            // caller who set a provider, read-only flag or request type beforehand keeps that
            // value. For example, a scope already set to ReadOnly true stays read-only.
            if ( TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider )
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.TrackerTranProvider.1";
            }
            if ( TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly )
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }
            if ( TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType )
            {
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
            }

            // The first transaction parameter carries the serialized whitepages result as an input
            // string.
            TransactionParameter transactionParameterRWP = new TransactionParameter();
            transactionParameterRWP.Type = ParameterType.In;
            // With a null reverseWhitepagesInfo, the parameter is still added, with its type and
            // data type set but no Value; both public entry points reject null before reaching
            // here.
            if ( reverseWhitepagesInfo != null )
            {
                RWPResultXML rwpResultXML = reverseWhitepagesInfo.ToRWPResultXML();
                // The converted result is stamped with the interaction id in string form so the
                // server can match the data to the interaction being resolved.
                rwpResultXML.SpecialICInteractionId = interactionId.ToString();

                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                try
                {
                    using ( System.IO.StringWriter stringWriter = new System.IO.StringWriter( stringBuilder ) )
                    {
                        // The serializer is given a result set that wraps this single result in a
                        // one-element array, not the bare result object.
                        RWPResultXML[] rwpResultsXML = { rwpResultXML };
                        RWPResultSet rwpResultSet = new RWPResultSet();
                        rwpResultSet.Results = rwpResultsXML;

                        try
                        {
                            // _Serializer writes the XML into the StringBuilder through the
                            // StringWriter, and ToString on the writer below returns that
                            // accumulated text.
                            _Serializer.Serialize( stringWriter, rwpResultSet );
                        }
                        catch ( Exception e )
                        {
                            // The inner handler only adds a trace line naming the XML step; the
                            // rethrow passes the exception to the outer handler, which does the
                            // cleanup.
                            TraceTopics.Tracker.exception( e, "Serializing XML" );
                            throw;
                        }

                        transactionParameterRWP.Value = stringWriter.ToString();
                    }
                }
                catch ( Exception e )
                {
                    TraceTopics.Tracker.exception( e, "Serializing" );
                    // Resetting here is needed because the settings were already changed above and
                    // no transaction will run to reset them.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    throw;
                }
            }
            // The data type is set after the null check, so the parameter is typed as a string
            // whether or not a value was attached.
            transactionParameterRWP.DataType = ParameterDataType.String;
            transactionData.Parameters.Add( transactionParameterRWP );

            TransactionParameter transactionParameterIsDefinitive = new TransactionParameter();
            transactionParameterIsDefinitive.Type = ParameterType.In;
            // bool.ToString produces "True" or "False", which is the text sent for the
            // Boolean-typed parameter.
            transactionParameterIsDefinitive.Value = isDefinitive.ToString();
            transactionParameterIsDefinitive.DataType = ParameterDataType.Boolean;
            transactionData.Parameters.Add( transactionParameterIsDefinitive );


            TraceTopics.Tracker.verbose( "Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString() );

            // Execute takes the transaction data by reference and reports success as a bool; on
            // success the settings are reset and nothing is returned.
            if ( TransactionClient.Execute( ref transactionData ) )
            {
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return;
            }

            // Failure path: the settings are reset first, then the exception is built from
            // TransactionExecutionErrorString, and the warning message from the transaction data
            // is traced and stored in LastError before the exception is thrown.
            TransactionClient.TransactionSettingsTransactionScope.Reset();
            IceLibException iceLibException = new IceLibException( TransactionClient.TransactionExecutionErrorString );
            TraceTopics.Tracker.error( "Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage );
            TransactionClient.LastError = transactionData.WarningMessage;
            throw iceLibException;
        }


        /// <summary>
        /// Starts a request for an RWP lookup and updates the interaction with the 
        /// RWP information.
        /// </summary>
        /// <param name="interactionId">The object value to use in the lookup of the RWP information (interaction id, session Id, and state table Id).</param>
        /// <param name="reverseWhitepagesInfo">A <see cref="ReverseWhitepagesInfo"/> with information to be resolved.</param>
        /// <param name="isDefinitive">Whether the resolution came from a lookup that created a definitive match.</param>
        public void ResolveInteraction( Interactions.InteractionId interactionId, ReverseWhitepagesInfo reverseWhitepagesInfo, bool isDefinitive )
        {
            using ( TraceContext.SessionIdFromSession( _Session ) )
            using ( TraceTopics.Tracker.scope() )
            {
                TraceTopics.Tracker.status( "Invoked." );

                try
                {
                    // Both the interaction id and the whitepages info must be non-null; the null
                    // branch inside ResolveInteractionImpl is therefore never taken from this
                    // entry point.
                    Guard.ArgumentNotNull( interactionId, "interactionId" );
                    Guard.ArgumentNotNull( reverseWhitepagesInfo, "reverseWhitepagesInfo" );


                    // isDefinitive is passed through unchanged and ends up as the second
                    // transaction parameter.
                    ResolveInteractionImpl( interactionId, reverseWhitepagesInfo, isDefinitive );
                }
                catch ( Exception e )
                {
                    TraceTopics.Tracker.exception( e );
                    throw;
                }
            }
        }

        /// <summary>
        /// Starts an asynchronous request for a RWP lookup and updates the interaction with the RWP information.
        /// </summary>
        /// <param name="interactionId">ID and segment information for interaction to be resolved.</param>
        /// <param name="reverseWhitepagesInfo">Detailed information from the reverse whitepages query results.</param>
        /// <param name="isDefinitive">Whether the resolution came from a lookup that created a definitive match.</param>
        /// <param name="completedCallback">The event handler to invoke when the request has completed.</param>
        /// <param name="userState">User-defined state to be passed to the callback.</param>
        public void ResolveInteractionAsync( Interactions.InteractionId interactionId, ReverseWhitepagesInfo reverseWhitepagesInfo, bool isDefinitive, System.ComponentModel.AsyncCompletedEventHandler completedCallback, object userState )
        {
            // As with the lookup, the id is created first so the trace scope and the state carry
            // the same task id.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using ( TraceContext.SessionIdFromSession( _Session ) )
            using ( TraceContext.IceLibTaskId.create( taskId ) )
            {
                TraceTopics.Tracker.status( "Invoked." );

                try
                {
                    Guard.ArgumentNotNull( interactionId, "interactionId" );
                    // Checks run synchronously on the caller's thread, so a null argument throws
                    // here and no task is queued.
                    Guard.ArgumentNotNull( reverseWhitepagesInfo, "reverseWhitepagesInfo" );

                    // This overload of the state constructor stores the interaction id, the
                    // whitepages info, the flag and the plain completion callback; the work step
                    // reads them back from _InteractionIdValue, _ReverseWhitepagesInfoValue and
                    // _BoolValue.
                    AsyncTrackerSearchState state = new AsyncTrackerSearchState( interactionId, reverseWhitepagesInfo, isDefinitive, taskId, completedCallback, userState );
                    _AsyncTaskTracker.PerformTask( state, ResolveInteractionAsyncPerformTask, ResolveInteractionAsyncCompleted );
                }
                catch ( Exception e )
                {
                    TraceTopics.Tracker.exception( e );
                    throw;
                }
            }
        }



        /// <summary>
        /// Work step for asynchronous resolution: there is no result to store, so success or
        /// failure reaches the callback only through the state's Exception and Cancelled values.
        /// </summary>
        void ResolveInteractionAsyncPerformTask( AsyncTrackerSearchState asyncState )
        {
            using ( TraceContext.SessionIdFromSession( _Session ) )
            using ( TraceContext.IceLibTaskId.create( asyncState.TaskId ) )
            using ( TraceTopics.Tracker.scope() )
            {
                TraceTopics.Tracker.status( "Invoked." );

                try
                {
                    ResolveInteractionImpl( asyncState._InteractionIdValue, asyncState._ReverseWhitepagesInfoValue, asyncState._BoolValue );
                }
                catch ( Exception e )
                {
                    TraceTopics.Tracker.exception( e );
                    throw;
                }
            }
        }


        /// <summary>
        /// Completion step: it builds standard AsyncCompletedEventArgs, with no result payload, and
        /// raises the caller's plain completion callback.
        /// </summary>
        void ResolveInteractionAsyncCompleted( AsyncTrackerSearchState asyncState )
        {
            using ( TraceContext.SessionIdFromSession( _Session ) )
            using ( TraceContext.IceLibTaskId.create( asyncState.TaskId ) )
            {
                System.ComponentModel.AsyncCompletedEventArgs args =
                    new System.ComponentModel.AsyncCompletedEventArgs( asyncState.Exception, asyncState.Cancelled, asyncState.UserState );

                EventHelper.SafeRaise( asyncState._CompletedCallback, this, args, TraceTopics.Tracker );
            }
        }
        #endregion


        #region Utility Static Methods

        /// <summary>
        /// Maps each internal interaction type to the public member of the same name; any other
        /// value is traced as a warning and becomes Unknown instead of throwing.
        /// </summary>
        internal static InteractionType ToInteractionType( InternalInteractionType internalInteractionType )
        {
            switch ( internalInteractionType )
            {
                case InternalInteractionType.Unknown    : return InteractionType.Unknown;
                case InternalInteractionType.Call       : return InteractionType.Call;
                case InternalInteractionType.Chat       : return InteractionType.Chat;
                case InternalInteractionType.Email      : return InteractionType.Email;
                case InternalInteractionType.Fax        : return InteractionType.Fax;
                case InternalInteractionType.GenericObject: return InteractionType.GenericObject;
                case InternalInteractionType.WebCollaboration: return InteractionType.WebCollaboration;
                case InternalInteractionType.InstantQuestion: return InteractionType.InstantQuestion;
                case InternalInteractionType.WorkflowItem: return InteractionType.WorkflowItem;
                default                                 :
                    TraceTopics.Tracker.warning( "Unknown internal enum value, defaulted to Unknown." );
                    return InteractionType.Unknown;
            }
        }


        /// <summary>
        /// Reverse of ToInteractionType, covering the same nine members; a value with no case, such
        /// as an integer cast to the enum, becomes Unknown with a warning.
        /// </summary>
        internal static InternalInteractionType ToInternalInteractionType( InteractionType interactionType )
        {
            switch ( interactionType )
            {
                case InteractionType.Unknown        : return InternalInteractionType.Unknown;
                case InteractionType.Call           : return InternalInteractionType.Call;
                case InteractionType.Chat           : return InternalInteractionType.Chat;
                case InteractionType.Email          : return InternalInteractionType.Email;
                case InteractionType.Fax            : return InternalInteractionType.Fax;
                case InteractionType.GenericObject  : return InternalInteractionType.GenericObject;
                case InteractionType.WebCollaboration: return InternalInteractionType.WebCollaboration;
                case InteractionType.InstantQuestion: return InternalInteractionType.InstantQuestion;
                case InteractionType.WorkflowItem: return InternalInteractionType.WorkflowItem;
                default                             :
                    TraceTopics.Tracker.warning( "Unknown internal enum value, defaulted to Unknown." );
                    return InternalInteractionType.Unknown;
            }
        }


        /// <summary>
        /// Flag conversion, checked bit by bit: each of the ten named internal flags that is set
        /// adds the public flag of the same name. Internal bits that match none of these ten are
        /// dropped without a warning.
        /// </summary>
        internal static SegmentTypes ToSegmentTypes( InternalSegmentTypes internalSegmentTypes )
        {
            // The result starts at zero, so an input with none of the ten flags set converts to
            // zero rather than to a named member.
            SegmentTypes segmentTypes = 0;
            if ( ( internalSegmentTypes & InternalSegmentTypes.Alert ) != 0 )
                segmentTypes |= SegmentTypes.Alert;
            if ( ( internalSegmentTypes & InternalSegmentTypes.System ) != 0 )
                segmentTypes |= SegmentTypes.System;
            if ( ( internalSegmentTypes & InternalSegmentTypes.WorkgroupQueue ) != 0 )
                segmentTypes |= SegmentTypes.WorkgroupQueue;
            if ( ( internalSegmentTypes & InternalSegmentTypes.Hold ) != 0 )
                segmentTypes |= SegmentTypes.Hold;
            if ( ( internalSegmentTypes & InternalSegmentTypes.Messaging ) != 0 )
                segmentTypes |= SegmentTypes.Messaging;
            if ( ( internalSegmentTypes & InternalSegmentTypes.Interaction ) != 0 )
                segmentTypes |= SegmentTypes.Interaction;
            if ( ( internalSegmentTypes & InternalSegmentTypes.Conference ) != 0 )
                segmentTypes |= SegmentTypes.Conference;
            if ( ( internalSegmentTypes & InternalSegmentTypes.ConsultCall ) != 0 )
                segmentTypes |= SegmentTypes.ConsultCall;
            if ( ( internalSegmentTypes & InternalSegmentTypes.NotAnswered ) != 0 )
                segmentTypes |= SegmentTypes.NotAnswered;
            if ( ( internalSegmentTypes & InternalSegmentTypes.SecurityChange ) != 0 )
                segmentTypes |= SegmentTypes.SecurityChange;        
            
            // For example, Alert combined with Hold comes out as SegmentTypes.Alert combined with
            // SegmentTypes.Hold, whatever numeric values the two enums give those members.
            return segmentTypes;
        }


        /// <summary>
        /// Reverse flag conversion over the same ten flags; zero input yields zero, and public bits
        /// outside these ten are dropped.
        /// </summary>
        internal static InternalSegmentTypes ToInternalSegmentTypes( SegmentTypes segmentTypes )
        {
            InternalSegmentTypes internalSegmentTypes = 0;
            if ( ( segmentTypes & SegmentTypes.Alert ) != 0 )
                internalSegmentTypes |= InternalSegmentTypes.Alert;
            if ( ( segmentTypes & SegmentTypes.System ) != 0 )
                internalSegmentTypes |= InternalSegmentTypes.System;
            if ( ( segmentTypes & SegmentTypes.WorkgroupQueue ) != 0 )
                internalSegmentTypes |= InternalSegmentTypes.WorkgroupQueue;
            if ( ( segmentTypes & SegmentTypes.Hold ) != 0 )
                internalSegmentTypes |= InternalSegmentTypes.Hold;
            if ( ( segmentTypes & SegmentTypes.Messaging ) != 0 )
                internalSegmentTypes |= InternalSegmentTypes.Messaging;
            if ( ( segmentTypes & SegmentTypes.Interaction ) != 0 )
                internalSegmentTypes |= InternalSegmentTypes.Interaction;
            if ( ( segmentTypes & SegmentTypes.Conference ) != 0 )
                internalSegmentTypes |= InternalSegmentTypes.Conference;
            if ( ( segmentTypes & SegmentTypes.ConsultCall ) != 0 )
                internalSegmentTypes |= InternalSegmentTypes.ConsultCall;
            if ( ( segmentTypes & SegmentTypes.NotAnswered ) != 0 )
                internalSegmentTypes |= InternalSegmentTypes.NotAnswered;
            if ( ( segmentTypes & SegmentTypes.SecurityChange ) != 0 )
                internalSegmentTypes |= InternalSegmentTypes.SecurityChange;

            return internalSegmentTypes;
        }

        /// <summary>
        /// Maps the three internal privacy values by name; any other value falls back to
        /// PublicAndPrivate with a warning.
        /// </summary>
        internal static PrivateType ToPrivateType( InternalPrivateType internalPrivateType )
        {
            switch ( internalPrivateType )
            {
                case InternalPrivateType.Private        : return PrivateType.Private;
                case InternalPrivateType.Public         : return PrivateType.Public;
                case InternalPrivateType.PublicAndPrivate: return PrivateType.PublicAndPrivate;
                default                                 :
                    TraceTopics.Tracker.warning( "Unknown internal enum value, defaulted to PublicAndPrivate." );
                    return PrivateType.PublicAndPrivate;
            }
        }


        /// <summary>
        /// Reverse of ToPrivateType with the same PublicAndPrivate fallback for values that have no
        /// case.
        /// </summary>
        internal static InternalPrivateType ToInternalPrivateType( PrivateType privateType )
        {
            switch ( privateType )
            {
                case PrivateType.Private        : return InternalPrivateType.Private;
                case PrivateType.Public         : return InternalPrivateType.Public;
                case PrivateType.PublicAndPrivate: return InternalPrivateType.PublicAndPrivate;
                default                         :
                    TraceTopics.Tracker.warning( "Unknown internal enum value, defaulted to PublicAndPrivate." );
                    return InternalPrivateType.PublicAndPrivate;
            }
        }


        /// <summary>
        /// Converts only from public to internal; any value besides the two admin kinds becomes
        /// NonTrackerAdmin with a warning.
        /// </summary>
        internal static InternalAdminType ToInternalAdminType( AdminType adminType )
        {
            switch ( adminType )
            {
                case AdminType.NonTrackerAdmin  : return InternalAdminType.NonTrackerAdmin;
                case AdminType.TrackerAdmin     : return InternalAdminType.TrackerAdmin;
                default                         :
                    TraceTopics.Tracker.warning( "Unknown internal enum value, defaulted to NonTrackerAdmin." );
                    return InternalAdminType.NonTrackerAdmin;
            }
        }


        /// <summary>
        /// Maps the three active-state values by name; an unmatched value becomes Both, the widest
        /// option, with a warning.
        /// </summary>
        internal static ActiveType ToActiveType( InternalActiveType internalActiveType )
        {
            switch ( internalActiveType )
            {
                case InternalActiveType.Inactive    : return ActiveType.Inactive;
                case InternalActiveType.Active      : return ActiveType.Active;
                case InternalActiveType.Both        : return ActiveType.Both;
                default                             :
                    TraceTopics.Tracker.warning( "Unknown internal enum value, defaulted to Both." );
                    return ActiveType.Both;
            }
        }


        /// <summary>
        /// Reverse of ToActiveType with the same fallback to Both.
        /// </summary>
        internal static InternalActiveType ToInternalActiveType( ActiveType activeType )
        {
            switch ( activeType )
            {
                case ActiveType.Inactive    : return InternalActiveType.Inactive;
                case ActiveType.Active      : return InternalActiveType.Active;
                case ActiveType.Both        : return InternalActiveType.Both;
                default                     :
                    TraceTopics.Tracker.warning( "Unknown internal enum value, defaulted to Both." );
                    return InternalActiveType.Both;
            }
        }


        /// <summary>
        /// Maps the four role values by name; an unmatched value becomes Unknown with a warning.
        /// </summary>
        internal static RoleType ToRoleType( InternalRoleType internalRoleType )
        {
            switch ( internalRoleType )
            {
                case InternalRoleType.Unknown   : return RoleType.Unknown;
                case InternalRoleType.Initiator : return RoleType.Initiator;
                case InternalRoleType.Respondent: return RoleType.Respondent;
                case InternalRoleType.Participant : return RoleType.Participant;
                default                         :
                    TraceTopics.Tracker.warning( "Unknown internal enum value, defaulted to Unknown." );
                    return RoleType.Unknown;
            }
        }


        /// <summary>
        /// Reverse of ToRoleType with the same fallback to Unknown.
        /// </summary>
        internal static InternalRoleType ToInternalRoleType( RoleType roleType )
        {
            switch ( roleType )
            {
                case RoleType.Unknown       : return InternalRoleType.Unknown;
                case RoleType.Initiator     : return InternalRoleType.Initiator;
                case RoleType.Respondent    : return InternalRoleType.Respondent;
                case RoleType.Participant   : return InternalRoleType.Participant;
                default                     :
                    TraceTopics.Tracker.warning( "Unknown internal enum value, defaulted to Unknown." );
                    return InternalRoleType.Unknown;
            }
        }


        /// <summary>
        /// Maps the four internal direction values by name; an unmatched value becomes Unknown with
        /// a warning.
        /// </summary>
        internal static DirectionType ToDirectionTypeType( InternalDirectionType internalDirectionType )
        {
            switch ( internalDirectionType )
            {
                case InternalDirectionType.Unknown  : return DirectionType.Unknown;
                case InternalDirectionType.Inbound  : return DirectionType.Inbound;
                case InternalDirectionType.Outbound : return DirectionType.Outbound;
                case InternalDirectionType.Intercom : return DirectionType.Intercom;
                default                             :
                    TraceTopics.Tracker.warning( "Unknown internal enum value, defaulted to Unknown." );
                    return DirectionType.Unknown;
            }
        }


        /// <summary>
        /// Reverse of ToDirectionTypeType with the same fallback to Unknown.
        /// </summary>
        internal static InternalDirectionType ToInternalDirectionType( DirectionType directionType )
        {
            switch ( directionType )
            {
                case DirectionType.Unknown  : return InternalDirectionType.Unknown;
                case DirectionType.Inbound  : return InternalDirectionType.Inbound;
                case DirectionType.Outbound : return InternalDirectionType.Outbound;
                case DirectionType.Intercom : return InternalDirectionType.Intercom;
                default                     :
                    TraceTopics.Tracker.warning( "Unknown internal enum value, defaulted to Unknown." );
                    return InternalDirectionType.Unknown;
            }
        }


        /// <summary>
        /// Maps how-ended members by name. Unmapped values become NotEnded with a warning.
        /// </summary>
        internal static HowEnded ToHowEnded( InternalHowEnded internalHowEnded )
        {
            switch ( internalHowEnded )
            {
                case InternalHowEnded.NotEnded        : return HowEnded.NotEnded;
                case InternalHowEnded.Disconnect      : return HowEnded.Disconnect;
                case InternalHowEnded.LocalDisconnect : return HowEnded.LocalDisconnect;
                case InternalHowEnded.RemoteDisconnect: return HowEnded.RemoteDisconnect;
                case InternalHowEnded.Transfer        : return HowEnded.Transfer;
                case InternalHowEnded.LocalTransfer   : return HowEnded.LocalTransfer;
                case InternalHowEnded.RemoteTransfer  : return HowEnded.RemoteTransfer;
                case InternalHowEnded.Conference      : return HowEnded.Conference;
                case InternalHowEnded.System          : return HowEnded.System;
                case InternalHowEnded.Connect         : return HowEnded.Connect;
                case InternalHowEnded.Messaging       : return HowEnded.Messaging;
                case InternalHowEnded.Alert           : return HowEnded.Alert;
                case InternalHowEnded.Hold            : return HowEnded.Hold;
                case InternalHowEnded.Retrieve        : return HowEnded.Retrieve;
                case InternalHowEnded.Park            : return HowEnded.Park;
                case InternalHowEnded.ConsultTransfer : return HowEnded.ConsultTransfer;
                case InternalHowEnded.Grabbed         : return HowEnded.Grabbed;
                case InternalHowEnded.WorkgroupChanged: return HowEnded.WorkgroupChanged;
                case InternalHowEnded.IVR             : return HowEnded.IVR;
                case InternalHowEnded.Suspend         : return HowEnded.Suspend;
                case InternalHowEnded.Delay           : return HowEnded.Delay;
                case InternalHowEnded.Survey          : return HowEnded.Survey;
                case InternalHowEnded.Snoozed         : return HowEnded.Snoozed;
                case InternalHowEnded.Dialing         : return HowEnded.Dialing;
                // Reached for any internal value without a case above; the result then reads as
                // NotEnded even though the source value named something else.
                default                             :
                    TraceTopics.Tracker.warning( "Unknown internal enum value, defaulted to NotEnded." );
                    return HowEnded.NotEnded;
            }
        }

        #endregion


        /// <summary>
        /// Returns a DirectionType based upon an Int64 interaction direction value. 
        /// </summary>
        /// <param name="direction">Int64 direction value to convert.</param>
        /// <returns>A DirectionType enum value.</returns>
        public static DirectionType ToDirectionType( Int64 direction )
        {
            // Maps a raw numeric direction to the enum by fixed position: 0 is Unknown, 1 Inbound,
            // 2 Outbound and 3 Intercom, whatever numeric values the enum members themselves have.
            switch ( direction )
            {
                case 0 : return DirectionType.Unknown;
                case 1 : return DirectionType.Inbound;
                case 2 : return DirectionType.Outbound;
                case 3 : return DirectionType.Intercom;

                // Any other number, for example 7 or -1, also becomes Unknown, and unlike the enum
                // converters no warning is traced.
                default: return DirectionType.Unknown;
            }
        }
		
		
		#region Class AsyncWhitepageState

		partial class AsyncTrackerSearchState : AsyncTaskState
		{
			/// <summary>
			/// One state class serves every asynchronous tracker search; each constructor fills
			/// only the callback and inputs its own operation uses, and the remaining fields stay
			/// at their defaults.
			/// </summary>
			public readonly System.ComponentModel.AsyncCompletedEventHandler _CompletedCallback;
			public readonly EventHandler<SearchForResolutionCandidatesCompletedEventArgs> _SearchForResolutionCandidatesCompletedCallback;
			public readonly EventHandler<QueryCollectionResultCompletedEventArgs<IndividualView>> _SearchIndividualsCompletedCallback;
			public readonly EventHandler<QueryCollectionResultCompletedEventArgs<InteractionView>> _SearchInteractionsCompletedCallback;
			public readonly EventHandler<QueryCollectionResultCompletedEventArgs<LocationView>> _SearchLocationsCompletedCallback;
			public readonly EventHandler<QueryCollectionResultCompletedEventArgs<OrganizationView>> _SearchOrganizationsCompletedCallback;
			public readonly EventHandler<QueryCollectionResultCompletedEventArgs<ReverseInteractionAddressLookupInformation>> _ReverseWhitepagesLookupCompletedCallback;
			/// <summary>
			/// The readonly input fields are set only in constructors, so the work step can read
			/// them from another thread without seeing them change.
			/// </summary>
			public readonly InternalInteractionType _InternalInteractionTypeValue;
			/// <summary>
			/// The numbered string slots have no fixed meaning; each operation's work step decides
			/// which slot holds which argument, as the lookup does with its value and user id.
			/// </summary>
			public readonly string _StringValue;
			public readonly string _StringValue2;
			public readonly string _StringValue3;
			public readonly string _StringValue4;
			public readonly string _StringValue5;
			public readonly string _StringValue6;
			public readonly string _StringValue7;
            public readonly bool _BoolValue;
            public readonly Interactions.InteractionId _InteractionIdValue;
			public readonly ReverseWhitepagesInfo _ReverseWhitepagesInfoValue;
            /// <summary>
            /// The result fields are not readonly because the work step writes them after
            /// construction and the completion step reads them.
            /// </summary>
            public Collection<ReverseWhitepagesInfo> _ReverseWhitepagesInfosReturn;
			public Collection<IndividualView> _IndividualViewCollectionReturn;
			public Collection<InteractionView> _InteractionViewCollectionReturn;
			public Collection<LocationView> _LocationViewCollectionReturn;
			public Collection<OrganizationView> _OrganizationViewCollectionReturn;
			public Collection<ReverseInteractionAddressLookupInformation> _ReverseInteractionAddressLookupInformationCollectionReturn;
			
			/// <summary>
			/// The first four constructors take the same arguments except for the callback's
			/// event-args type, so the compiler picks the overload, and the callback field that
			/// gets set, from the delegate type the caller passes.
			/// </summary>
			public AsyncTrackerSearchState( string stringValue, long taskId,
												EventHandler<QueryCollectionResultCompletedEventArgs<IndividualView>> completedCallback, object userState )
				: base( taskId, userState )
			{
				_StringValue = stringValue;
				_SearchIndividualsCompletedCallback = completedCallback;
			}
			public AsyncTrackerSearchState( string stringValue, long taskId,
												EventHandler<QueryCollectionResultCompletedEventArgs<InteractionView>> completedCallback, object userState )
				: base( taskId, userState )
			{
				_StringValue = stringValue;
				_SearchInteractionsCompletedCallback = completedCallback;
			}
			public AsyncTrackerSearchState( string stringValue, long taskId,
												EventHandler<QueryCollectionResultCompletedEventArgs<LocationView>> completedCallback, object userState )
				: base( taskId, userState )
			{
				_StringValue = stringValue;
				_SearchLocationsCompletedCallback = completedCallback;
			}
			public AsyncTrackerSearchState( string stringValue, long taskId,
												EventHandler<QueryCollectionResultCompletedEventArgs<OrganizationView>> completedCallback, object userState )
				: base( taskId, userState )
			{
				_StringValue = stringValue;
				_SearchOrganizationsCompletedCallback = completedCallback;
			}
            /// <summary>
            /// Used by ResolveInteractionAsync; it is the only constructor shown that fills
            /// _CompletedCallback, which ResolveInteractionAsyncCompleted raises.
            /// </summary>
            public AsyncTrackerSearchState( Interactions.InteractionId interactionIdValue, ReverseWhitepagesInfo reverseWhitepagesInfoValue, bool boolValue, long taskId,
                                                System.ComponentModel.AsyncCompletedEventHandler completedCallback, object userState )
                : base( taskId, userState )
            {
                _InteractionIdValue = interactionIdValue;
                _ReverseWhitepagesInfoValue = reverseWhitepagesInfoValue;
                _BoolValue = boolValue;
                _CompletedCallback = completedCallback;
            }
            /// <summary>
            /// Constructor for resolution-candidate searches: it fills all seven string slots and
            /// the interaction type, and only the resolution-candidates callback.
            /// </summary>
            public AsyncTrackerSearchState( string stringValue, InternalInteractionType internalInteractionTypeValue, string stringValue2, 
                                                string stringValue3, string stringValue4, string stringValue5, string stringValue6, string stringValue7, 
                                                long taskId, EventHandler<SearchForResolutionCandidatesCompletedEventArgs> completedCallback, object userState )
                : base( taskId, userState )
            {
                _StringValue = stringValue;
                _InternalInteractionTypeValue = internalInteractionTypeValue;
                _StringValue2 = stringValue2;
                _StringValue3 = stringValue3;
                _StringValue4 = stringValue4;
                _StringValue5 = stringValue5;
                _StringValue6 = stringValue6;
                _StringValue7 = stringValue7;

                _SearchForResolutionCandidatesCompletedCallback = completedCallback;
            }
            
        }
		#endregion
	}
}
