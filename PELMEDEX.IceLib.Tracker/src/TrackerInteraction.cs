using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Tracker
{
	/// <summary>
	/// Provides access to an interaction known by Tracker.
	/// </summary>
	public class TrackerInteraction : Interaction
	{
		/// <summary>
		/// One tracker per instance, bound to this interaction's session; it hands out task IDs and
		/// runs the async account-code requests.
		/// </summary>
		private readonly AsyncTaskTracker<AsyncTrackerInteractionState> _AsyncTaskTracker;
		/// <summary>
		/// Shared by every instance and built once in the static constructor, so the unknown-node
		/// and unknown-attribute handlers are attached a single time.
		/// </summary>
		private static readonly XmlSerializer _Serializer;

		#region Properties

		/// <summary>
		/// Gets the Private reverse whitepages information.
		/// </summary>
		public ReadOnlyCollection<ReverseWhitepagesInfo> PrivateReverseWhitepages
		{
			get
			{
				using (TraceTopics.Tracker.scope())
				using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
				using (TraceContext.InteractionId.create(InteractionId.WireId))
				{
					// Filled as results are read and returned even if deserialization fails
					// partway, so callers may get an empty or partial list instead of an
					// exception.
					Collection<ReverseWhitepagesInfo> rwpResults=new Collection<ReverseWhitepagesInfo>();
					try
					{
						String rwpXml=GetWatchedStringAttributeImpl(AttributeKey.TrackerRWPPrivateInfo);  //Since the xml returned is always prefixed with 0 or 01, we trim the 0's and/or 1's before parsing.
						rwpXml=rwpXml.TrimStart('0','1');

						// An attribute made only of the prefix digits trims to "", so this returns
						// an empty list without calling the serializer.
						if(rwpXml==null || rwpXml=="")
						{
							TraceTopics.Tracker.verbose("Empty or null xml string.  Nothing to parse.");
							return new ReadOnlyCollection<ReverseWhitepagesInfo>(rwpResults);
						}

						using(StringReader reader=new StringReader(rwpXml))
						{
							try
							{
								// Parse failures are logged and swallowed here, leaving whatever
								// results were already added to the list.
								RWPResultSet rwpResultSet=(RWPResultSet)_Serializer.Deserialize(reader);

								// A result set with no Results element gives an empty list rather
								// than an error.
								if(rwpResultSet != null && rwpResultSet.Results != null)
								{
									foreach(RWPResultXML rwpResultXml in rwpResultSet.Results)
									{
										TraceTopics.Tracker.verbose("Adding rwpResultXML to rwpResults:  {}",rwpResultXml.ToString());
										rwpResults.Add(new ReverseWhitepagesInfo(rwpResultXml));
									}
								}
								
							}
							catch(Exception ex)
							{
								TraceTopics.Tracker.exception(ex, "Deserializing XML. Interaction Instance ID={}", _InstanceId);
							}
						}
					}
					// If this attribute is not cached we are not an observer and can not get the value without
					// causing a roundtrip. throw the exception so the caller can handle it as they see fit.
					catch(NotCachedException ex)
					{
						TraceTopics.Tracker.exception(ex, "Deserializing. Interaction Instance ID={}", _InstanceId);
						throw;
					}
					catch(Exception ex)
					{
						TraceTopics.Tracker.exception(ex, "Deserializing. Interaction Instance ID={}", _InstanceId);
					}

					return new ReadOnlyCollection<ReverseWhitepagesInfo>(rwpResults);
				}
			}
		}

		/// <summary>
		/// Gets the public reverse whitepages information.
		/// </summary>
		public ReadOnlyCollection<ReverseWhitepagesInfo> PublicReverseWhitepages
		{
			get
			{
				// Same flow as PrivateReverseWhitepages, but it reads the public attribute; the
				// parsing rules and error handling must stay in step with it.
				using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
				using (TraceContext.InteractionId.create(InteractionId.WireId))
				using (TraceTopics.Tracker.scope())
				{
					Collection<ReverseWhitepagesInfo> rwpResults=new Collection<ReverseWhitepagesInfo>();
					try
					{
						String rwpXml=GetWatchedStringAttributeImpl(AttributeKey.TrackerRWPInfo);  //Since the xml returned is always prefixed with 0 or 01, we trim the 0's and/or 1's before parsing.
						rwpXml=rwpXml.TrimStart('0','1');

						if(rwpXml==null || rwpXml=="")
						{
							TraceTopics.Tracker.verbose("Empty or null xml string.  Nothing to parse.");
							return new ReadOnlyCollection<ReverseWhitepagesInfo>(rwpResults);
						}

						using(StringReader reader=new StringReader(rwpXml))
						{
							try
							{
								RWPResultSet rwpResultSet=(RWPResultSet)_Serializer.Deserialize(reader);

								if(rwpResultSet != null && rwpResultSet.Results != null)
								{
									foreach(RWPResultXML rwpResultXml in rwpResultSet.Results)
									{
										TraceTopics.Tracker.verbose("Adding rwpResultXML to rwpResults:  {}",rwpResultXml.ToString());
										rwpResults.Add(new ReverseWhitepagesInfo(rwpResultXml));
									}
								}
								
							}
							catch(Exception ex)
							{
								TraceTopics.Tracker.exception(ex, "Deserializing XML. Interaction Instance ID={}", _InstanceId);
							}
						}
					}
					// If this attribute is not cached we are not an observer and can not get the value without
					// causing a roundtrip. throw the exception so the caller can handle it as they see fit.
					catch(NotCachedException ex)
					{
						TraceTopics.Tracker.exception(ex, "Deserializing. Interaction Instance ID={}", _InstanceId);
						throw;
					}
					catch(Exception ex)
					{
						TraceTopics.Tracker.exception(ex, "Deserializing. Interaction Instance ID={}", _InstanceId);
					}

					return new ReadOnlyCollection<ReverseWhitepagesInfo>(rwpResults);
				}
			}
		}

		/// <summary>
		/// Gets the multi-part account code, if any
		/// </summary>
		public string MultiPartAccountCode
		{
			get
			{
				using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
				using (TraceContext.InteractionId.create(InteractionId.WireId))
				{
					try
					{
						// Unlike the whitepages getters, any failure here, including
						// NotCachedException, is logged and rethrown.
						return GetWatchedStringAttributeImpl(AttributeKey.MultipartAccountCode);
					}
					catch (Exception ex)
					{
						TraceTopics.Tracker.exception(ex, "Interaction Instance ID={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether tracking for the interaction has been disabled
		/// </summary>
		public bool IsTrackingDisabled
		{
			get
			{
				using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
				using (TraceContext.InteractionId.create(InteractionId.WireId))
				{
					try
					{
						// Failures are logged and rethrown, so an unreadable flag never quietly
						// reads as false.
						return GetWatchedBooleanAttributeImpl(AttributeKey.TrackerDoNotTrack);
					}
					catch (Exception ex)
					{
						TraceTopics.Tracker.exception(ex, "Interaction Instance ID={}", _InstanceId);
						throw;
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="TrackerInteraction" /> class.
		/// </summary>
		/// <param name="interactionsManager">The interactions manager.</param>
		/// <param name="interactionId">The ID of the interaction this object represents.</param>
		public TrackerInteraction(InteractionsManager interactionsManager, InteractionId interactionId)
			: base(interactionsManager, interactionId)
		{
			// Relies on the base constructor having set InteractionsManager, since its Session is
			// read here.
			_AsyncTaskTracker=new AsyncTaskTracker<AsyncTrackerInteractionState>(InteractionsManager.Session);
		}

		/// <summary>
		/// Executes a Set_MultiPartAccountCode request.
		/// </summary>
		/// <param name="multiPartAccountCodeId">The multiPartAccountCode Id.</param>
		public void SetMultiPartAccountCodeId(string multiPartAccountCodeId)
		{
			// Blocks the calling thread until the server replies; SendMessageAndThrowIfError turns
			// a server error into an exception.
			using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
			using (TraceContext.InteractionId.create(InteractionId.WireId))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");
				try
				{
					Guard.ArgumentNotNull(multiPartAccountCodeId, "multiPartAccountCodeId");
					SetMultiPartAccountCodeImpl(multiPartAccountCodeId);
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Asynchronously executes a Set_MultiPartAccountCode request. An event will be fired when the operation
		/// completes.
		/// </summary>
		/// <param name="multiPartAccountCodeId">The multiPartAccountCodeId.  </param>
		/// <param name="completedCallback">The completed callback.  </param>
		/// <param name="userState">State of the user. </param>
		public void SetMultiPartAccountCodeIdAsync(
			string multiPartAccountCodeId, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task ID is made before the trace scopes open, so every trace line for this call,
			// including a failed null check, carries it.
			long taskId=_AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceContext.InteractionId.create(InteractionId.WireId))
			{
				TraceTopics.Tracker.status("Invoked.");
				try 
				{
					// A null code throws on the calling thread, before any background work is
					// queued and without calling the callback.
					Guard.ArgumentNotNull(multiPartAccountCodeId, "multiPartAccountCodeId");
					// Captures the code and callback now, so the background step and the
					// completion step use the values from this call.
					AsyncTrackerInteractionState stateObject =
						new AsyncTrackerInteractionState(multiPartAccountCodeId, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(stateObject, 
						SetMultiPartAccountCodeAsyncPerformTask, SetMultiPartAccountCodeAsyncCompleted);
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Runs the blocking request off the calling thread; the rethrow lets a failure reach the
		/// completion step instead of being lost.
		/// </summary>
		private void SetMultiPartAccountCodeAsyncPerformTask(AsyncTrackerInteractionState asyncState)
		{
			using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(InteractionId.WireId))
			using (TraceTopics.Tracker.scope())
			{
				TraceTopics.Tracker.status("Invoked.");
				try
				{
					SetMultiPartAccountCodeImpl(asyncState._MultiPartAccountCodeId);
				}
				catch (Exception ex)
				{
					TraceTopics.Tracker.exception(ex);
					throw;
				}
			}
		}
        
		/// <summary>
		/// The outcome is passed only through the callback, as the Exception, Cancelled and
		/// UserState of asyncState.
		/// </summary>
		private void SetMultiPartAccountCodeAsyncCompleted(AsyncTrackerInteractionState asyncState)
		{
			using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(InteractionId.WireId))
			{
				AsyncCompletedEventArgs args=new AsyncCompletedEventArgs(
					asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// A null callback or an exception thrown by the callback is handled through
				// EventHelper and logged under the Tracker topic.
				EventHelper.SafeRaise(
					asyncState._CompletedCallback, this, args, TraceTopics.Tracker);
			}
		}

		private void SetMultiPartAccountCodeImpl(string multiPartAccountCodeId)
		{
			// Checks the session before a message is built, so a dead session fails before
			// anything is written.
			InteractionsManager.Session.CheckSession();
			Message request = InteractionsManager.Session.CreateMessage(431L);

			// The payload order, wire ID first and then the code, is the layout expected for
			// message 431; changing the order changes the request.
			request.Payload.Writer.Write(InteractionId.WireId);
			request.Payload.Writer.Write(multiPartAccountCodeId);
			InteractionsManager.Session.SendMessageAndThrowIfError(request);
		}

		/// <summary>
		/// Holds the per-call arguments for one async set; the fields are readonly because the
		/// state is read on a background thread and again at completion.
		/// </summary>
		private class AsyncTrackerInteractionState : AsyncTaskState
		{
			public readonly AsyncCompletedEventHandler _CompletedCallback;
			public readonly string _MultiPartAccountCodeId;

			public AsyncTrackerInteractionState(
				string multiPartAccountCodeId, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_MultiPartAccountCodeId=multiPartAccountCodeId;
				_CompletedCallback=completedCallback;
			}
		}
		
		/// <summary>
		/// The serializer is expensive to build, so it is created once per type, and unexpected XML
		/// is logged as warnings instead of being silently dropped.
		/// </summary>
		static TrackerInteraction()
		{
			_Serializer=new RWPResultSetSerializer();
			_Serializer.UnknownNode+=new XmlNodeEventHandler(RWPResultsXml_UnknownNode);
			_Serializer.UnknownAttribute+=new XmlAttributeEventHandler(RWPResultsXml_UnknownAttribute);
		}

		/// <summary>
		/// Unknown elements do not stop deserialization; they are traced and then skipped.
		/// </summary>
		private static void RWPResultsXml_UnknownNode(object sender, XmlNodeEventArgs e)
		{
			TraceTopics.Tracker.warning("Found unknown node in xml:  Name = {}, Text = {}",
				e.Name, e.Text);
		}

		private static void RWPResultsXml_UnknownAttribute(object sender, XmlAttributeEventArgs e)
		{
			TraceTopics.Tracker.warning("Found unknown attribute in xml:  Name = {}, Value = {}",
				e.Attr.Name, e.Attr.Value);
		}
	}
}
