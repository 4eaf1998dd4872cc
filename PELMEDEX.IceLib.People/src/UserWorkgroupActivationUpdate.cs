/*
 * Holds an editable copy of one user's activation state in one workgroup and sends it to the
 * server as an activation change request, either synchronously or as a tracked async task. The
 * constructor copies Workgroup, IsActive and UserId from a UserWorkgroupActivation. The setters
 * change only this local copy until UpdateRequest or UpdateRequestAsync is called. Both calls go
 * through UpdateRequestImpl, and the async path reports completion, error or cancellation to the
 * caller's callback together with the caller's userState.
 */
using System;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.People.Internal;
using System.ComponentModel;

namespace PELMEDEX.IceLib.People
{
    public class UserWorkgroupActivationUpdate
    {
        private readonly PeopleManager _PeopleManager;

        private string _Workgroup;
        private bool _IsActive;
        private string _UserId;
        private readonly AsyncTaskTracker<AsyncUserWorkgroupActivationUpdateState> _AsyncTaskTracker;

        /// <summary>
        /// Private, so every instance comes from the public constructor with its argument checks.
        /// </summary>
        private UserWorkgroupActivationUpdate()
        {
            // By default constructor is private.
        }

        /// <summary>
        /// Both Guard checks run before any field is set, so a null argument throws before the
        /// tracker is created. The tracker is bound to the manager's session.
        /// </summary>
        public UserWorkgroupActivationUpdate(PeopleManager peopleManager, UserWorkgroupActivation userWorkgroupActivation)
        {
            Guard.ArgumentNotNull(peopleManager, "peopleManager");
            Guard.ArgumentNotNull(userWorkgroupActivation, "userWorkgroupActivation");

            _AsyncTaskTracker = new AsyncTaskTracker<AsyncUserWorkgroupActivationUpdateState>(peopleManager.Session);

            _PeopleManager = peopleManager;
            Workgroup = userWorkgroupActivation.Workgroup;
            IsActive = userWorkgroupActivation.IsActive;
            UserId = userWorkgroupActivation.UserId;
        }

        public string Workgroup
        {
            get => _Workgroup;

            set => _Workgroup = value;
        }

        public bool IsActive
        {
            get => _IsActive;

            set => _IsActive = value;
        }

        public string UserId
        {
            get => _UserId;

            set => _UserId = value;
        }

        internal PeopleManager PeopleManager
        {
            get => _PeopleManager;
        }

        /// <summary>
        /// Writes the workgroup, then an activate list and a deactivate list, each as a count
        /// followed by that many user ids; the user goes in exactly one of them. Example: Sales
        /// with IsActive true writes "Sales", 1, uid, 0, and with IsActive false writes "Sales", 0,
        /// 1, uid. A list with a count of 0 has no ids after it.
        /// </summary>
        private void UpdateRequestImpl()
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    // Checks the session before a message is built, so a request is never written
                    // for a session that fails the check.
                    _PeopleManager.Session.CheckSession();
                    var requestMessage = _PeopleManager.Session.CreateMessage((long)SMMessageType.UserWorkgroupActivationChangeRequest);
                    requestMessage.Payload.Writer.Write(_Workgroup);

                    if (_IsActive)
                    {
                        requestMessage.Payload.Writer.Write((int)1);   // ActivateUserCount = 1
                        requestMessage.Payload.Writer.Write(_UserId);
                        requestMessage.Payload.Writer.Write((int)0);   // DeactivateUserCount = 0
                    }
                    else
                    {
                        requestMessage.Payload.Writer.Write((int)0);    // ActivateUserCount = 0
                        requestMessage.Payload.Writer.Write((int)1);    // DeactivateUserCount = 1
                        requestMessage.Payload.Writer.Write(_UserId);
                    }
                    // A server error comes back as an exception, which is logged and rethrown to
                    // UpdateRequest or to the async task.
                    _PeopleManager.Session.SendMessageAndThrowIfError(requestMessage);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Blocks the calling thread until the server replies. The session id is placed in the
        /// trace context so the log lines can be tied to this session.
        /// </summary>
        public void UpdateRequest()
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                using (TraceTopics.People.scope())
                {
                    TraceTopics.People.status("Invoked. peopleId={}", _PeopleManager.PeopleId);

                    try
                    {
                        UpdateRequestImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e);
                        throw;
                    }
                }
            }
        }

        public void UpdateRequestAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the trace scopes, so the same id tags this call's log
            // lines and the task's later callbacks.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.People.status("Invoked. peopleId={}", _PeopleManager.PeopleId);

                    try
                    {
                        // The state carries the task id, the completion callback and the caller's
                        // userState through to UpdateRequestAsyncCompleted.
                        var asyncState = new AsyncUserWorkgroupActivationUpdateState(taskId, completedCallback, userState);

                        _AsyncTaskTracker.PerformTask(asyncState,
                                                      UpdateRequestAsyncPerformTask,
                                                      UpdateRequestAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same request as UpdateRequest under the task's trace context; exceptions are
        /// logged and rethrown to the tracker.
        /// </summary>
        private void UpdateRequestAsyncPerformTask(AsyncUserWorkgroupActivationUpdateState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.People.scope())
                    {
                        TraceTopics.People.note("Invoked. peopleId={}", _PeopleManager.PeopleId);

                        try
                        {
                            UpdateRequestImpl();
                        }
                        catch (Exception e)
                        {
                            TraceTopics.People.exception(e);
                            throw;
                        }
                    }
                }
            }
        }

        private void UpdateRequestAsyncCompleted(AsyncUserWorkgroupActivationUpdateState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // The completion arguments are built from the state's Exception, Cancelled and
                    // UserState, so the callback can tell a failure from a cancellation.
                    var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.People, _PeopleManager.PeopleId);
                }
            }
        }

        /// <summary>
        /// Adds only the completion callback to the base task state, which holds the task id and
        /// userState.
        /// </summary>
        private class AsyncUserWorkgroupActivationUpdateState : AsyncTaskState
        {
            public readonly AsyncCompletedEventHandler _CompletedCallback;

            public AsyncUserWorkgroupActivationUpdateState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
			{
				_CompletedCallback = completedCallback;
			}
        }
    }
}
