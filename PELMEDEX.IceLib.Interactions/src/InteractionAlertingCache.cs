/*
 * Keeps, for one user, the list of handles watching interaction alerts and turns that list into
 * watch requests sent to the server through the manager's session. Each start registers the handle
 * and, when the session is up, sends a watch-on request and returns the initial alerts from the
 * reply. A stop unregisters the handle and sends watch-off only once the list is empty. Incoming
 * alert messages are parsed once and raised on every registered handle, and all access to the
 * list, message sends included, happens under its lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	internal class InteractionAlertingCache
    {
        internal InteractionsManager _Manager = null;
        internal string _UserId = String.Empty;
        readonly List<object> _ManagedWatchers = new List<object>();
        
        private InteractionAlertingCache()
		{ 
        }
        #region public
		public InteractionAlertingCache(InteractionsManager interactionsManager)
		{
            using(TraceContext.SessionIdFromSession(interactionsManager.Session))
            {
                TraceTopics.Interactions.status("Invoked.");
				// The user id is taken from the session once, here, and never updated.
				_UserId = interactionsManager.Session.UserId;
				_Manager = interactionsManager;
			}
		}

		public InteractionsManager InteractionsManager
		{
			get {return _Manager;}
		}

		public string UserId
		{
			get {return _UserId;}
		}
        #endregion
        #region protected

        /// <summary>
        /// Reads an Int32 count, then that many records in sequence; a count of 0 or below yields
        /// an empty list. Example: a count of 2 reads two records, each as long as its action field
        /// dictates.
        /// </summary>
        List<InteractionAlertingDetails> ReadAlertMessage(NotifierReader reader)
		{
			List<InteractionAlertingDetails> temp = new List<InteractionAlertingDetails>();

			int totalAlertingMessages = reader.ReadInt32();
			for (int i = 0; i < totalAlertingMessages; ++i)
			{
				InteractionAlertingDetails alertingDetails = new InteractionAlertingDetails(reader);
				temp.Add(alertingDetails);
			}
			return temp;
		}

		public bool IsWatching(InteractionAlerting watcher)
		{
			lock(_ManagedWatchers)
			{
				if(!_ManagedWatchers.Contains(watcher))
				{
					return false;
				}
				return true;
			}
		}

        public ReadOnlyCollection<InteractionAlertingDetails> StartWatchingImpl(InteractionAlerting watcher)
		{
            using (TraceTopics.Interactions.scope())
            {
                // This flag is true only when the handle was already registered before this call,
                // so the catch leaves that earlier registration in place. Otherwise a failure
                // removes the handle, and Remove does nothing if CheckSession threw before Add.
                bool managedWatchAdded = false;
                try
                {
                    lock (_ManagedWatchers)
                    {
                        if (_ManagedWatchers.Contains(watcher))
                        {
                            managedWatchAdded = true;
                            throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                        }
                        _Manager.Session.CheckSession();
                        _ManagedWatchers.Add(watcher);

                        List<InteractionAlertingDetails> initialState = new List<InteractionAlertingDetails>();

                        // When the session is not up, the handle stays registered, no request is
                        // sent and an empty list is returned.
                        if (_Manager.Session.ConnectionState != Connection.ConnectionState.Up)
                        {
                            TraceTopics.Interactions.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                            return new ReadOnlyCollection<InteractionAlertingDetails>(initialState);                            
                        }
                        TraceTopics.Interactions.status("Invoked.");

                        // A watch-on request is sent for every start, not only the first. The send
                        // runs with the list locked, so other calls on this cache wait for the
                        // reply.
                        Message requestMessage = _Manager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_WatchInteractionAlert);
                        requestMessage.Payload.Writer.Write(true);

                        Message response = _Manager.Session.SendMessageAndThrowIfError(requestMessage);
                        string userId = response.Payload.Reader.ReadString();
                        // A reply for a different user is only logged; the handle stays registered
                        // and the caller gets an empty list.
                        if (userId != _Manager.Session.UserId)
                        {
                            TraceTopics.Interactions.warning("Invalid message received. Expecting alerting messages for {0}, got for {1}", _Manager.Session.UserId, userId);
                            return new ReadOnlyCollection<InteractionAlertingDetails>(initialState);
                        }

                        List<InteractionAlertingDetails> alertingDetails = ReadAlertMessage(response.Payload.Reader);

                        return new ReadOnlyCollection<InteractionAlertingDetails>(alertingDetails);
                    }
                }
                catch (Exception exception)
                {
                    if (!managedWatchAdded)
                    {
                        lock (_ManagedWatchers)
                        {
                            _ManagedWatchers.Remove(watcher);
                        }
                    }
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
		}

		public void StopWatchingImpl(InteractionAlerting watcher)
		{
            using (TraceTopics.Interactions.scope())
            {
                lock (_ManagedWatchers)
                {
                    // An unknown handle throws before any count or connection check.
                    if (_ManagedWatchers.Contains(watcher))
                    {
                        _ManagedWatchers.Remove(watcher);
                    }
                    else
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    // Example: with two handles registered, the first stop leaves one and returns
                    // here; the second stop empties the list and sends watch-off if the session is
                    // up.
                    if (_ManagedWatchers.Count != 0)
                    {
                        TraceTopics.Interactions.status("Not sending a stop watch request since we still have managed watches");
                        return;
                    }

                    // When disconnected, the handle is still removed but no watch-off is sent.
                    if (_Manager.Session.ConnectionState != Connection.ConnectionState.Up)
                    {
                        TraceTopics.Interactions.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                        return;
                    }
                    try
                    {
                        TraceTopics.Interactions.status("Invoked.");
                        Message requestMessage = _Manager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_WatchInteractionAlert);
                        requestMessage.Payload.Writer.Write(false);

                        _Manager.Session.SendMessageAndThrowIfError(requestMessage);
                    }
                    catch (Exception exception)
                    {
                        TraceTopics.Interactions.exception(exception);
                        throw;
                    }
                }
            }
        }
        #endregion
        #region internal

        public void HandleAlerting(Message message)
        {
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                // Parsing happens before the lock and starts directly at the count; unlike the
                // start reply, no user id is read first.
                List<InteractionAlertingDetails> interactionAlertingDetails = ReadAlertMessage(message.Payload.Reader);
                try
                {
                    InteractionAlertingEventArgs e = new InteractionAlertingEventArgs(interactionAlertingDetails);
                    lock (_ManagedWatchers)
                    {
                        foreach (InteractionAlerting alerting in _ManagedWatchers)
                        {
                            // One args object over one list is shared by all handles, and each
                            // handle raises its own AlertReceived while this lock is held.
                            alerting.OnAlertReceived(e);
                        }
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
		}
        #endregion
	}
}
