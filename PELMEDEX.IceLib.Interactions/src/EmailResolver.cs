using System;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.ThinBridge;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// Resolves a given search for a list of email addresses, where the search can include wild cards,
	/// e.g. "Do" could return "Doe, Jane &lt;jane.doe@mail.example&gt;, Doe, John &lt;john.doe@mail.example&gt;", etc.
	/// Addresses are distinct. An EmailResolver must be created before the resolver can be used.
	/// </summary>
	public class EmailResolver
	{
        private class AsyncEmailResolverState : AsyncTaskState
        {
            public AsyncCompletedEventHandler _CompletedCallback;
            public string _AddressSearch;

            public AsyncEmailResolverState(string addressSearch, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                :base(taskId, userState)
            {
                _AddressSearch = addressSearch;
                _CompletedCallback = completedCallback;
            }
        }

		#region Public properties
		/// <summary>
		/// Reference to InteractionsManager to use.
		/// </summary>
		public InteractionsManager InteractionsManager
		{
			get { return _InteractionsManager; }
		}

        /// <summary>
        /// Maximum number of results for the search. Setting to -1
        /// indicates no limit. Setting to a positive number will not
        /// result in more results than what was requested but it may
        /// result in fewer results.
        /// 
        /// Default is -1
        /// </summary>
	    public int MaxResults
	    {
            get { return _MaxResults; }
            set { _MaxResults = value; }
	    }
		#endregion

		#region Public methods
        /// <summary>
        /// Creates an email resolver attached to <paramref name="interactionsManager"/>.
        /// </summary>
        /// <param name="interactionsManager">The instance of <see cref="InteractionsManager"/> with which this resolver is to be associated.</param>
        public EmailResolver(InteractionsManager interactionsManager)
		{
			Guard.ArgumentNotNull(interactionsManager, "interactionsManager");

			// The resolver registers itself with the manager, which routes resolve results to
			// HandleEmailResolveResult.
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncEmailResolverState>(interactionsManager.Session);
			_InteractionsManager = interactionsManager;
            _InteractionsManager.RegisterEmailResolver(this);
		}

        private void ResolveNameImpl(string addressSearch)
        {
            InteractionsManager.Session.CheckSession();
            Message request = _InteractionsManager.Session.CreateMessage(InteractionsRequestType.ResolveName);
			// Payload order is search text, correlation id, then max results (-1 means unlimited).
			// The same order must be kept on both sides.
			request.Payload.Writer
				.Write(addressSearch)
				.Write(_CorrelationId)
                .Write(_MaxResults);
			    _InteractionsManager.Session.SendMessageAndThrowIfError(request);			
        }

		/// <summary>
		/// Resolve an email address given a search string, where the string can include wild cards.
		/// This  search does not match internal matching; even using a single character  might return several results.
		/// </summary>
		/// <param name="addressSearch">The search string, where may include wild cards.</param>
		public void ResolveName(string addressSearch)
		{
			using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
			using (TraceTopics.Interactions.scope())
			{
				TraceTopics.Interactions.status("Invoked.");

				try
				{
					Guard.ArgumentNotNull(addressSearch, "addressSearch");
                    ResolveNameImpl(addressSearch);
				}
				catch (Exception ex)
				{
					TraceTopics.Interactions.exception(ex);			
					throw;
				}
			}
		}

		/// <summary>
		/// Resolve an email address given a search string, where the string can include wild cards.
		/// This  search does not match internal matching; even using a single character  might return several results.
		/// </summary>
		/// <param name="addressSearch">The search string, where may include wild cards.</param>
        /// <param name="completedCallback">The callback to call when the method completes</param>
        /// <param name="userState">State to pass back through to the callback</param>
		public void ResolveNameAsync(string addressSearch, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Interactions.status("Invoked.");
			
				try
				{
					Guard.ArgumentNotNull(addressSearch, "addressSearch");

					var asyncState = new AsyncEmailResolverState(addressSearch, taskId, completedCallback, userState);

					// The request runs on the tracker's worker. ResolveNameAsyncCompleted then
					// reports only whether the send succeeded. The addresses themselves arrive
					// later through EmailResolved.
					_AsyncTaskTracker.PerformTask(asyncState, ResolveNameAsyncPerformTask, ResolveNameAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Interactions.exception(ex);
					throw;
				}
			}
		}

		private void ResolveNameAsyncPerformTask (AsyncEmailResolverState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Interactions.scope())
			{
				TraceTopics.Interactions.status("Invoked.");

				try
				{
                    ResolveNameImpl(asyncState._AddressSearch);
                }
				catch (Exception ex)
				{
					TraceTopics.Interactions.exception(ex);
					throw;
				}
			}
		}

		private void ResolveNameAsyncCompleted (AsyncEmailResolverState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				AsyncCompletedEventHandler handler = asyncState._CompletedCallback;
				if (handler != null)
				{
					try
					{
						var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
						TraceTopics.Interactions.verbose("Calling event handler");
						handler(this, eventArgs);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex);
						throw;
					}
				}
				else
				{
					TraceTopics.Interactions.verbose("Event handler not set by the client");
				}
			}
		}

        /// <summary>
        /// Raised when an email address resolution has been returned.
        /// </summary>
        public event EventHandler<EmailAddressesEventArgs> EmailResolved;
            
        private void OnEmailResolved(EmailAddressesEventArgs e)
        {
            TraceTopics.Interactions.note("addressSearch={}, results={}", e.AddressSearch, e.Results);

            var emailResolved = EmailResolved;
            if (emailResolved != null)
            {
                try
                {
                    TraceTopics.Interactions.note("calling event handler");
                    emailResolved(this, e);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
            else
            {
                TraceTopics.Interactions.note("Event handler not set by the client.");
            }
        }
		#endregion

		#region Internal properties
		internal uint CorrelationId
		{
			get { return _CorrelationId; }
			set { _CorrelationId = value; }
		}
		#endregion

		#region Internal methods
		internal void HandleEmailResolveResult(string addressSearch, Message message)
		{
			TraceTopics.Interactions.status("addressSearch={}", addressSearch);

			try
			{
				NotifierReader reader = message.Payload.Reader;
				int numResults = reader.ReadInt32();
                // If the server returns more entries than MaxResults, only MaxResults are read and
                // the result is flagged as having more. For example, with 10 returned and
                // MaxResults 3, three addresses are read and moreResults is true.
                int maxResults = numResults;
			    bool moreResults = false;
                if (_MaxResults >= 0 && _MaxResults < numResults)
                {
				    maxResults = _MaxResults;
                    moreResults = true;
                }

				var results = new EmailAddress[maxResults];
                for (int i = 0; i < maxResults; i++)
				{
					string address = reader.ReadString();
					string displayName = reader.ReadString();
					// The third string in each record is read and discarded to stay aligned with
					// the next record.
					reader.ReadString();
					
					EmailAddress result = new EmailAddress(address, displayName);
					results[i] = result;
				}

                if (!moreResults)
                {
                    // Might be more, the initial 3.5 SM didn't support this.
                    // If SM indicates they is more return it.
                    if (reader.BaseStream.Position < reader.BaseStream.Length)
                    {
                        moreResults = reader.ReadBoolean();
                    }
                }

			    var emailArgs = new EmailAddressesEventArgs(addressSearch, results, moreResults);
				OnEmailResolved(emailArgs);
			}
			catch (Exception ex)
			{
				TraceTopics.Interactions.exception(ex);
				throw;
			}
		}
		#endregion

		#region Private/protected properties
		private readonly InteractionsManager _InteractionsManager = null;
		private uint _CorrelationId = 0;
        private int _MaxResults = -1;
		private AsyncTaskTracker<AsyncEmailResolverState> _AsyncTaskTracker = null;
		#endregion
	}
}
