/*
 * Exposes the session's password operations: reading the server's password policy, changing the
 * current user's password, and passing on server notifications that a password has expired or
 * entered its nag period. Each operation has a private Impl method that builds a request, sends it
 * through the session and interprets the reply. The public synchronous method calls that Impl
 * directly. The Async variant packs its arguments into an AsyncPasswordPolicyState and hands it to
 * the shared tracker with a perform delegate, which runs the Impl and stores any result on the
 * state, and a completion delegate, which turns the state into event args for the caller's
 * callback. The two notification handlers are registered in the constructor, so an instance
 * listens for those messages from the moment it is built.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

using PELMEDEX.IceLib.Internal;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Encapsulates the API's for managing security on IC.
    /// </summary>
    public class Security
    {
        /// <summary>
        /// The session creates and sends every request here, receives the two handler
        /// registrations, and supplies the session id for every trace context.
        /// </summary>
        private readonly Session _Session;
        /// <summary>
        /// One tracker serves both async operations and is typed to the single state class, which
        /// is why that class carries fields for both getting the policy and setting the password.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncPasswordPolicyState> _AsyncTaskTracker;
        /// <summary>
        /// Static, so one serializer is shared by every Security instance; it turns the XML string
        /// in the policy reply into an XmlPasswordPolicy.
        /// </summary>
        private static readonly XmlSerializer _PolicySerializer = new XmlPasswordPolicySerializer();
        /// <summary>
        /// Shared by both notification handlers to turn the XML string carried in their payloads
        /// into PasswordEventArgs.
        /// </summary>
        private static readonly XmlSerializer _PasswordEventArgsSerializer = new PasswordEventArgsSerializer();

        #region CTORS

        /// <summary>
        /// Security constructor.
        /// </summary>
        /// <param name="session">Reference to the <see cref="Session"/>.</param>
        public Security(Session session)
        {
            // Checked first because every later step of the constructor dereferences session.
            Guard.ArgumentNotNull(session, "session");
            _Session = session;
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncPasswordPolicyState>(session);

            // Both handlers are keyed by internal event ids, and each one also compares the
            // message's EventID before it reads the payload.
            _Session.RegisterMessageHandler(InternalThinSessionEventIds.eThinSessionEvt_UserPasswordExpired, HandleUserPasswordExpired);
            _Session.RegisterMessageHandler(InternalThinSessionEventIds.eThinSessionEvt_UserPasswordEnteredNagPeriod, HandleUserPasswordEnteredNagPeriod);
        }
        #endregion

        #region Get Password Policy methods

        /// <summary>
        /// Shared by the synchronous and async paths. It sends the get-policy request, reads one
        /// string from the response payload and deserializes it, then checks the Result embedded in
        /// that XML. Besides anything SendMessageAndThrowIfError raises, a delivered reply whose
        /// Result is not StandardResult.Success becomes an IceLibException carrying ResultString.
        /// </summary>
        private PasswordPolicy GetPasswordPolicyImpl()
        {
            using (TraceTopics.Session.scope())
            {
                try
                {
                    // Query for the password policy
                    Message request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetPasswordPolicy);
                    Message response = _Session.SendMessageAndThrowIfError(request);

                    // Get the resulting xml string and deserialize it.
                    var passwordPolicyXml = response.Payload.Reader.ReadString();
                    // StringReader lets XmlSerializer.Deserialize read the string as a TextReader;
                    // the cast throws InvalidCastException if the XML yields a different type.
                    var policyResult = (XmlPasswordPolicy)_PolicySerializer.Deserialize(new System.IO.StringReader(passwordPolicyXml));
                    if (policyResult.Result != StandardResult.Success)
                    {
                        throw new IceLibException(policyResult.ResultString);
                    }

                    // Only a reply that passed the Result check gets this far; the public
                    // PasswordPolicy is built from the deserialized XML object.
                    return new PasswordPolicy(policyResult);
                }
                catch (Exception e)
                {
                    // Tracing and then rethrowing with a bare throw keeps the original stack
                    // trace; the calling method traces the same exception again in its own scope.
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Gets the password policy.
        /// </summary>
        /// <returns>PasswordPolicy instance</returns>
        public PasswordPolicy GetPasswordPolicy()
        {
            _AsyncTaskTracker.CreateTaskId();

            // The session id context is opened before the scope, so the status line and any
            // exception trace are tagged with it.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    return GetPasswordPolicyImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronous method to retrieve the password policy.
        /// </summary>
        /// <param name="completedCallback">Method to call when this operation completes.</param>
        /// <param name="userState">User defined state object.</param>
        /// <remarks>
        /// The <see cref="System.EventHandler{PasswordPolicyAsyncCompletedEventArgs}">completedCallback</see> will be called when the operation is complete.
        /// </remarks>
        public void GetPasswordPolicyAsync(EventHandler<PasswordPolicyAsyncCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace contexts so it can tag them and travel on
            // the state; the perform and completion steps reopen a context with the same id, so
            // their trace output matches this call.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    var state = new AsyncPasswordPolicyState(taskId, completedCallback, userState);
                    // The catch below only sees exceptions thrown while building the state or
                    // calling PerformTask; the outcome of the operation itself reaches the caller
                    // through the completion callback.
                    _AsyncTaskTracker.PerformTask(state, GetPasswordPolicyAsyncPerformTask, GetPasswordPolicyAsyncTaskCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Perform step. If GetPasswordPolicyImpl throws, PasswordPolicy on the state stays null;
        /// the completion step reads the error from asyncState.Exception, which nothing in this
        /// class assigns.
        /// </summary>
        private void GetPasswordPolicyAsyncPerformTask(AsyncPasswordPolicyState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    asyncState.PasswordPolicy = GetPasswordPolicyImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        private void GetPasswordPolicyAsyncTaskCompleted(AsyncPasswordPolicyState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The arguments come straight from the state, so after a failed perform step the
                // policy passed here is null and the exception is set.
                var args = new PasswordPolicyAsyncCompletedEventArgs(asyncState.PasswordPolicy, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The callback receives this Security object as sender; SafeRaise is given the
                // same trace topic that every other trace call here uses.
                EventHelper.SafeRaise(asyncState.GetPasswordPolicyCompletedCallback, this, args, TraceTopics.Session);
            }
        }

        #endregion

        #region Set Password methods

        /// <summary>
        /// Writes the old password, the new password, then a false flag into the payload, in that
        /// order. Nothing is read back from the response, so success means only that no exception
        /// was thrown.
        /// </summary>
        private void SetPasswordImpl(string oldPassword, string newPassword)
        {
            using (TraceTopics.Session.scope())
            {
                try
                {
                    Message request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ChangePassword);
                    // Write returns the writer, which allows the chain; the field order is what
                    // the receiving side reads, so it must not change.
                    request.Payload.Writer.Write(oldPassword).Write(newPassword).Write(false);
                    _Session.SendMessageAndThrowIfError(request);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Set the password for the current user.
        /// </summary>
        /// <param name="oldPassword">The old password.</param>
        /// <param name="newPassword">The new password.</param>
        public void SetPassword(string oldPassword, string newPassword)
        {
            _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    // The checks sit inside the try so that a null argument is traced like any
                    // other failure before it reaches the caller; empty strings pass them.
                    Guard.ArgumentNotNull(oldPassword, "oldPassword");
                    Guard.ArgumentNotNull(newPassword, "newPassword");

                    SetPasswordImpl(oldPassword, newPassword);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronous method to set the password.
        /// </summary>
        /// <param name="oldPassword">Old password.</param>
        /// <param name="newPassword">New password.</param>
        /// <param name="completedCallback">Method to call when this operation completes.</param>
        /// <param name="userState">User defined state object.</param>
        /// <remarks>
        /// The <see cref="System.ComponentModel.AsyncCompletedEventHandler">completedCallback</see> will be called when the operation is complete.
        /// </remarks>
        public void SetPasswordAsync(string oldPassword, string newPassword, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // As with the policy request, the id tags this call's trace context and is stored on
            // the state for the later steps.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    // Validation happens before the state is built, so a null password fails
                    // synchronously from SetPasswordAsync instead of through the callback.
                    Guard.ArgumentNotNull(oldPassword, "oldPassword");
                    Guard.ArgumentNotNull(newPassword, "newPassword");

                    // The overload taking passwords sets only the set-password callback;
                    // GetPasswordPolicyCompletedCallback stays null on this state.
                    var state = new AsyncPasswordPolicyState(oldPassword, newPassword, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(state, SetPasswordAsyncPerformTask, SetPasswordAsyncTaskCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        private void SetPasswordAsyncPerformTask(AsyncPasswordPolicyState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    // The passwords are read back from the state, where they were stored when
                    // SetPasswordAsync was called.
                    SetPasswordImpl(asyncState.OldPassword, asyncState.NewPassword);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        private void SetPasswordAsyncTaskCompleted(AsyncPasswordPolicyState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Only error, cancelled flag and user state are reported, because setting a
                // password produces no result value.
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.SetPasswordCompletedCallback, this, args, TraceTopics.Session);
            }
        }

        #endregion

        #region Password Expired Event Processes

        /// <summary>
        /// Password expired event.
        /// </summary>
        public event EventHandler<PasswordEventArgs> PasswordExpired;

        /// <summary>
        /// Password entered nag period event.
        /// </summary>
        public event EventHandler<PasswordEventArgs> PasswordEnteredNagPeriod;

        /// <summary>
        /// Handles the receipt of the user password expired notification.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="PELMEDEX.IceLib.Internal.MessageReceivedEventArgs"/> instance containing the event data.</param>
        private void HandleUserPasswordExpired(object sender, MessageReceivedEventArgs args)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Session.scope())
            {
                try
                {
                    // The EventID is compared before anything is read; a message with any other id
                    // is ignored without error.
                    var messageId = args.Message.EventID;
                    if (messageId == 503u)
                    {
                        // The payload is read in a fixed order, so the XML string is reached only
                        // after the two UInt32 values and the item name.
                        var userGlobalId = args.Message.Payload.Reader.ReadUInt32();    //ID_FIELD_USER_GLOBALID
                        var itemType = args.Message.Payload.Reader.ReadUInt32();
                        var itemName = args.Message.Payload.Reader.ReadString();
                        var passwordArg = args.Message.Payload.Reader.ReadString(); //ID_FIELD_USER_PASSWORD_EXPIRE_ARGS_XML
                        var e = new PasswordEventArgs();
                        var reader = new System.IO.StringReader(passwordArg);
                        // The raw XML is written to the verbose trace before deserialization, so
                        // it is on record even if parsing fails.
                        TraceTopics.Session.verbose("Password XML: {}", passwordArg);
                        // The deserialized object replaces the instance created a few lines above.
                        e = (PasswordEventArgs) _PasswordEventArgsSerializer.Deserialize(reader);                    
                        
                         // With no subscribers nothing is raised; an exception from a subscriber
                         // goes to the catch below, is traced and is rethrown to whatever
                         // dispatched the message.
                         if (PasswordExpired != null)
                         {
                             PasswordExpired(this, e);
                         }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles the receipt of the user password entered nag period notification.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="PELMEDEX.IceLib.Internal.MessageReceivedEventArgs"/> instance containing the event data.</param>
        private void HandleUserPasswordEnteredNagPeriod(object sender, MessageReceivedEventArgs args)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Session.scope())
            {
                try
                {
                    var messageId = args.Message.EventID;
                    // Same pattern as the expired handler, with its own event id; messages with
                    // any other id are ignored.
                    if (messageId == 504u)
                    {
                        // Same read order as the expired notification: two UInt32 values and the
                        // item name come before the XML string.
                        var userGlobalId = args.Message.Payload.Reader.ReadUInt32();    //ID_FIELD_USER_GLOBALID
                        var itemType = args.Message.Payload.Reader.ReadUInt32();
                        var itemName = args.Message.Payload.Reader.ReadString();
                        var passwordArg = args.Message.Payload.Reader.ReadString(); //ID_FIELD_USER_PASSWORD_EXPIRE_ARGS_XML
                        var e = new PasswordEventArgs();
                        var reader = new System.IO.StringReader(passwordArg);
                        TraceTopics.Session.verbose("Password XML: {}", passwordArg);
                        // Parsing uses the same serializer as the expired notification, so both
                        // messages carry the same XML shape.
                        e = (PasswordEventArgs) _PasswordEventArgsSerializer.Deserialize(reader);
                        // Subscribers run on the thread that delivered the message, inside this
                        // trace scope.
                        if (PasswordEnteredNagPeriod != null)
                        {
                            PasswordEnteredNagPeriod(this, e);
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        #endregion

        #region AsyncPasswordPolicyState

        /// <summary>
        /// One state type serves both async operations. The constructor used decides which callback
        /// is set, and the other stays null; PasswordPolicy is filled only by the get-policy
        /// perform step.
        /// </summary>
        private class AsyncPasswordPolicyState : AsyncTaskState
        {
            public EventHandler<PasswordPolicyAsyncCompletedEventArgs> GetPasswordPolicyCompletedCallback { get { return _GetPasswordPolicyCompletedCallback;  } }
            public AsyncCompletedEventHandler SetPasswordCompletedCallback { get { return _SetPasswordCompletedCallback; } }
            public string OldPassword { get { return _OldPassword; } set { _OldPassword = value; } }
            public string NewPassword { get { return _NewPassword; } set { _NewPassword = value; } }
            public PasswordPolicy PasswordPolicy { get { return _PasswordPolicy; } set { _PasswordPolicy = value; } }

            private readonly AsyncCompletedEventHandler _SetPasswordCompletedCallback;
            private readonly EventHandler<PasswordPolicyAsyncCompletedEventArgs> _GetPasswordPolicyCompletedCallback;
            private string _OldPassword;
            private string _NewPassword;
            private PasswordPolicy _PasswordPolicy;

            /// <summary>
            /// Used by SetPasswordAsync; it stores the passwords for the perform step and the
            /// AsyncCompletedEventHandler for completion.
            /// </summary>
            public AsyncPasswordPolicyState(string oldPassword, string newPassword, long taskId, AsyncCompletedEventHandler setPasswordCompletedCallback, object userState)
                : base(taskId, userState)
            {
                _OldPassword = oldPassword;
                _NewPassword = newPassword;
                _SetPasswordCompletedCallback = setPasswordCompletedCallback;
            }

            /// <summary>
            /// Used by GetPasswordPolicyAsync; the password fields stay null because that path
            /// never reads them.
            /// </summary>
            public AsyncPasswordPolicyState(long taskId, EventHandler<PasswordPolicyAsyncCompletedEventArgs> getPasswordPolicyCompletedCallback,  object userState)
                : base(taskId, userState)
            {
                _GetPasswordPolicyCompletedCallback = getPasswordPolicyCompletedCallback;
            }
        }

        #endregion
    }
}
