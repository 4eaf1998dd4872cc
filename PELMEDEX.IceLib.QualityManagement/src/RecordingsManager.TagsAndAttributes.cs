using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.QualityManagement
{
	/// <summary>
	/// Provides control over serveral areas of the recording object, including
	/// metadata.
	/// </summary>
	public partial class RecordingsManager
	{
		// Operation:  RemoveRecordingTags
		#region RemoveRecordingTags (Sync)

		/// <summary>
		/// Removes tags from a recording.
		/// </summary>
		/// <param name="recordingId">The ID of the recording.</param>
		/// <param name="tags">The list of tags to be removed</param>
		/// <exception cref="System.ArgumentNullException">recordingId is null.</exception>
		/// <exception cref="System.ArgumentNullException">tags is null.</exception>
		/// <exception cref="System.ArgumentException">tags is empty.</exception>
		/// <exception cref="IceLibException">A system level exception occured.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.SessionException">A sesssion level exception occurred.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		private void RemoveRecordingTagsImpl( string recordingId, System.Collections.Generic.IEnumerable<string> tags )
		{
			using (ScopeTrace qualityManagementScope = TraceTopics.QualityManagement.scope())
			{
				try
				{
					PELMEDEX.ThinBridge.Message request;
					PELMEDEX.Ion.Serialization.BinaryWriter writer;
					PELMEDEX.ThinBridge.Message response;
					PELMEDEX.Ion.Serialization.BinaryReader reader;
					int status;
					string errorMessage;
					// The session is checked before the arguments, so a closed or missing session
					// is reported first even when the arguments are also bad.
					_Session.CheckSession();
					Guard.ArgumentNotNullOrEmptyString(recordingId, "recordingId");
					// Null and empty tag collections are rejected before the per-tag loop, so the
					// loop always has at least one tag to check.
					Guard.ArgumentCollectionNotNullOrEmpty(tags, "tags");
					foreach (var tag in tags)
					{
						// Each tag is trimmed only for this check, so a null, empty or
						// whitespace-only tag is rejected before anything is sent; the tags
						// written below are the original, untrimmed strings.
						Guard.ArgumentNotNullOrEmptyString(tag != null ? tag.Trim() : null, "tags");
					}

					// The request is built only after every argument has passed, so a bad argument
					// never reaches the server.
					request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_RemoveRecordingTags);
					writer = new PELMEDEX.Ion.Serialization.BinaryWriter(request.Payload.Writer.BaseStream);
					// The payload is one marked block holding the recording ID and then the tags;
					// the server reads the fields in this order.
					writer.WriteMarkerStart();
					writer.Write(recordingId);
					// The whole tags sequence is written as given, in the caller's order and with
					// any duplicates kept.
					writer.Write(tags);
					writer.WriteMarkerEnd();

					// Transport and session errors surface as exceptions from this call; the
					// status read below covers failures the server reports as a result.
					response = _Session.SendMessageAndThrowIfError(request);
							
					reader = new PELMEDEX.Ion.Serialization.BinaryReader(response.Payload.Reader.BaseStream);
					// The reply holds a block with the status, followed by a second block with an
					// error message only when the status is not OK.
					reader.ReadMarkerStart();
					status = reader.ReadInt32();
					reader.ReadMarkerEnd();

					// Any status other than OK is turned into an IceLibException that carries the
					// server's message text.
					if (status != (int) RecordingManager.UpdateStatus.OK)
					{
						// The message block is read only on failure, because a successful reply
						// has no second block.
						reader.ReadMarkerStart();
						errorMessage = reader.ReadString();
						reader.ReadMarkerEnd();

						throw new IceLibException(errorMessage);
					}
				}
				catch (Exception exc)
				{
					// Every failure is traced with the instance ID and then rethrown unchanged, so
					// callers still see the original exception type.
					TraceTopics.QualityManagement.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		#endregion

		// Operation:  RemoveRecordingTagsAsync
		#region RemoveRecordingTagsAsync (Async)

		/// <summary>
		/// Removes the tags from the recording.
		/// </summary>
		/// <param name="recordingId">The ID of the recording.</param>
		/// <param name="tags">The list of tags to be removed</param>
		/// <param name="completedCallback">Called when the method completes. Can be null.</param>
		/// <param name="userState">User state that is passed to the completion callback.</param>
		/// <exception cref="System.ArgumentNullException">recordingId is null.</exception>
		/// <exception cref="System.ArgumentNullException">tags is null.</exception>
		/// <exception cref="System.ArgumentException">tags is empty.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.SessionException">A sesssion level exception occurred.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		/// <exception cref="IceLibException">A system level exception occured when executing the operation.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		public void RemoveRecordingTagsAsync(string recordingId, System.Collections.Generic.IEnumerable<string> tags, System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> completedCallback, object userState)
		{
			// The task ID is created before the trace scopes so the note below and the background
			// work are traced under the same ID.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			RecordingsManager.AsyncRecordingsManagerState state;
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.QualityManagement.note("Removing tags from recording. recordingId={}, InstanceId={}", recordingId, _InstanceId);
				try
				{
					// Arguments are not checked here; they are stored as given and checked by the
					// implementation when the task runs, so bad input is reported through the
					// callback rather than thrown from this call.
					state = new RecordingsManager.AsyncRecordingsManagerState(recordingId, tags, taskId, completedCallback, userState);
					// The perform delegate does the work and the completion delegate raises the
					// caller's callback; only failures while starting the task are thrown from
					// this method.
					_AsyncTaskTracker.PerformTask(state, new PELMEDEX.IceLib.Internal.AsyncTaskTracker<RecordingsManager.AsyncRecordingsManagerState>.AsyncTaskDelegate(RemoveRecordingTagsAsyncPerformTask), new PELMEDEX.IceLib.Internal.AsyncTaskTracker<RecordingsManager.AsyncRecordingsManagerState>.AsyncTaskDelegate(RemoveRecordingTagsAsyncCompleted));
				}
				catch (Exception exc)
				{
					TraceTopics.QualityManagement.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Performs the RemoveRecordingTagsAsync IceLib task.
		/// </summary>
		/// <param name="asyncState">asyncState</param>
		private void RemoveRecordingTagsAsyncPerformTask(RecordingsManager.AsyncRecordingsManagerState asyncState)
		{
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (ScopeTrace qualityManagementScope = TraceTopics.QualityManagement.scope())
			{
				TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);
				try
				{
					// Any exception here is rethrown for the tracker; the completion step reads
					// the failure from the state's Exception property.
					RemoveRecordingTagsImpl(asyncState.StringValue, asyncState.StringEnumerable);
				}
				catch (Exception exc)
				{
					TraceTopics.QualityManagement.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Completes the RemoveRecordingTagsAsync IceLib task.
		/// </summary>
		/// <param name="asyncState">asyncState</param>
		private void RemoveRecordingTagsAsyncCompleted(RecordingsManager.AsyncRecordingsManagerState asyncState)
		{
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// The event arguments carry the stored exception, the cancelled flag and the
				// caller's user state, so the callback sees failures rather than having them
				// thrown.
				System.ComponentModel.AsyncCompletedEventArgs eventArgs = new System.ComponentModel.AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// The callback may be null; the call goes through SafeRaise instead of being
				// invoked directly.
				PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.QualityManagement, _InstanceId);
			}
		}

		#endregion
		// Operation:  QueryRecordingAttributes
		#region QueryRecordingAttributes (Sync)

		/// <summary>
		/// Queries the attributes on a recording.
		/// </summary>
		/// <param name="recordingId">The ID of the recording.</param>
		/// <exception cref="System.ArgumentNullException">recordingId is null.</exception>
		/// <exception cref="IceLibException">A system level exception occured.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.SessionException">A sesssion level exception occurred.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		/// <returns>The list of attributes.</returns>
		public System.Collections.Generic.IDictionary<string, string> QueryRecordingAttributes(string recordingId)
		{
			try
			{
				// The recording ID is traced before the implementation validates it, so a null or
				// empty ID still appears in the trace.
				TraceTopics.QualityManagement.note("Querying recording attributes.  recordingId={}, InstanceId={}", recordingId, _InstanceId);
				return QueryRecordingAttributesImpl(recordingId);
			}
			catch (Exception exc)
			{
				TraceTopics.QualityManagement.exception(exc, "InstanceId={}", _InstanceId);
				throw;
			}
		}

		/// <summary>
		/// QueryRecordingAttributes IceLib implementation.
		/// </summary>
		/// <param name="recordingId">The ID of the recording.</param>
		/// <exception cref="System.ArgumentNullException">recordingId is null.</exception>
		/// <exception cref="IceLibException">A system level exception occured.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.SessionException">A sesssion level exception occurred.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		/// <returns>The list of attributes.</returns>
		private System.Collections.Generic.IDictionary<string, string> QueryRecordingAttributesImpl(string recordingId)
		{
			try
			{
				PELMEDEX.ThinBridge.Message request;
				PELMEDEX.Ion.Serialization.BinaryWriter writer;
				PELMEDEX.ThinBridge.Message response;
				int status;
				string errorMessage;

				_Session.CheckSession();
				Guard.ArgumentNotNullOrEmptyString(recordingId, "recordingId");

				// Validation is finished before the request is built, so a bad recording ID never
				// reaches the server.
				request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_QueryRecordingAttributes);
				writer = new PELMEDEX.Ion.Serialization.BinaryWriter(request.Payload.Writer.BaseStream);
				// The query payload holds only the recording ID.
				writer.WriteMarkerStart();
				writer.Write(recordingId);
				writer.WriteMarkerEnd();

				response = _Session.SendMessageAndThrowIfError(request);

				var reader = new PELMEDEX.Ion.Serialization.BinaryReader(response.Payload.Reader.BaseStream);
				// The reply has a status block first, then either a block with the attribute
				// sequence on OK or a block with an error message otherwise.
				reader.ReadMarkerStart();
				status = reader.ReadInt32();
				reader.ReadMarkerEnd();

				// Success here is tested against the query status set, while the update operations
				// test against the update status set.
				if (status == (int)RecordingManager.QueryStatus.OK)
				{
					reader.ReadMarkerStart();
					List<KeyValuePair<String, String>> kvpList = new List<KeyValuePair<string, string>>();
					// Each element is read as two strings in order, name then value; both
					// ReadString calls run on the shared reader, so their order inside the
					// constructor call decides which string becomes the key.
					reader.ReadSequence(kvpList, kvpConverter => new KeyValuePair<String, String>(reader.ReadString(), reader.ReadString()));
					reader.ReadMarkerEnd();
					// ToDictionary throws ArgumentException if the reply carries the same
					// attribute name twice, so a duplicate name fails the whole query rather than
					// keeping one of the values.
					var dictionary = kvpList.ToDictionary(listItem => listItem.Key, listItem => listItem.Value);

					// The caller gets a read-only wrapper, so the returned attributes cannot be
					// changed to edit the recording; changes go through the add, modify and remove
					// operations.
					return new ReadOnlyDictionary<string, string>(dictionary);
				}
				// Reached only when the status is not OK; the reply then has a message block
				// instead of attributes.
				reader.ReadMarkerStart();
				errorMessage = reader.ReadString();
				reader.ReadMarkerEnd();

				throw new IceLibException(errorMessage);
			}
			catch (Exception exc)
			{
				TraceTopics.QualityManagement.exception(exc, "InstanceId={}", _InstanceId);
				throw;
			}
		}

		#endregion

		// Operation:  QueryRecordingAttributesAsync
		#region QueryRecordingAttributesAsync (Async)

		/// <summary>
		/// Queries the attributes on a recording.
		/// </summary>
		/// <param name="recordingId">The ID of the recording.</param>
		/// <param name="completedCallback">Called when the method completes. Can be null.</param>
		/// <param name="userState">User state that is passed to the completion callback.</param>
		/// <exception cref="System.ArgumentNullException">recordingId is null.</exception>
		/// <exception cref="IceLibException">A system level exception occured when executing the operation. See the Message and InnerException properties for more information.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.SessionException">A sesssion level exception occurred.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		public void QueryRecordingAttributesAsync(string recordingId, System.EventHandler<QueryRecordingAttributesCompletedEventArgs> completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			RecordingsManager.AsyncRecordingsManagerState state;
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.QualityManagement.note("Querying recording attributes.  recordingId={}, InstanceId={}", recordingId, _InstanceId);
				try
				{
					// This state overload holds no attributes; the perform step fills Attributes
					// when the query succeeds.
					state = new RecordingsManager.AsyncRecordingsManagerState(recordingId, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(state, new PELMEDEX.IceLib.Internal.AsyncTaskTracker<RecordingsManager.AsyncRecordingsManagerState>.AsyncTaskDelegate(QueryRecordingAttributesAsyncPerformTask), new PELMEDEX.IceLib.Internal.AsyncTaskTracker<RecordingsManager.AsyncRecordingsManagerState>.AsyncTaskDelegate(QueryRecordingAttributesAsyncCompleted));
				}
				catch (Exception exc)
				{
					TraceTopics.QualityManagement.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Performs the QueryRecordingAttributesAsync IceLib task.
		/// </summary>
		/// <param name="asyncState">asyncState</param>
		private void QueryRecordingAttributesAsyncPerformTask(RecordingsManager.AsyncRecordingsManagerState asyncState)
		{
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (ScopeTrace qualityManagementScope = TraceTopics.QualityManagement.scope())
			{
				TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);
				try
				{
					// The result is stored on the state so the completion step can hand it to the
					// callback.
					asyncState.Attributes = QueryRecordingAttributesImpl(asyncState.StringValue);
				}
				catch (Exception exc)
				{
					TraceTopics.QualityManagement.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Completes the QueryRecordingAttributesAsync IceLib task.
		/// </summary>
		/// <param name="asyncState">asyncState</param>
		private void QueryRecordingAttributesAsyncCompleted(RecordingsManager.AsyncRecordingsManagerState asyncState)
		{
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// On failure Attributes is still unset, so the callback should check Error before
				// using the result.
				QueryRecordingAttributesCompletedEventArgs eventArgs = new QueryRecordingAttributesCompletedEventArgs(asyncState.Attributes, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// The query callback is stored apart from the plain completion callback because
				// its event arguments type differs.
				PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(asyncState._QueryRecordingAttributesCompletedCallback, this, eventArgs, TraceTopics.QualityManagement, _InstanceId);
			}
		}

		#endregion
		// Operation:  AddRecordingAttributes
		#region AddRecordingAttributes (Sync)

		/// <summary>
		/// Adds attributes to a recording.
		/// </summary>
		/// <param name="recordingId">The ID of the recording.</param>
		/// <param name="attributes">The recordings attributes to add.</param>
		/// <exception cref="System.ArgumentNullException">recordingId is null.</exception>
		/// <exception cref="System.ArgumentNullException">attributes is null.</exception>
		/// <exception cref="IceLibException">A system level exception occured.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.SessionException">A sesssion level exception occurred.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		public void AddRecordingAttributes(string recordingId, System.Collections.Generic.IDictionary<string, string> attributes)
		{
			try
			{
				TraceTopics.QualityManagement.note("Adding recording attributes.  recordingId={}, InstanceId={}", recordingId, _InstanceId);
				AddRecordingAttributesImpl(recordingId, attributes);
			}
			catch (Exception exc)
			{
				TraceTopics.QualityManagement.exception(exc, "InstanceId={}", _InstanceId);
				throw;
			}
		}

		/// <summary>
		/// AddRecordingAttributes IceLib implementation.
		/// </summary>
		/// <param name="recordingId">The ID of the recording.</param>
		/// <param name="attributes">The recordings attributes to add.</param>
		/// <exception cref="System.ArgumentNullException">recordingId is null.</exception>
		/// <exception cref="System.ArgumentNullException">attributes is null.</exception>
		/// <exception cref="IceLibException">A system level exception occured.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.SessionException">A sesssion level exception occurred.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		private void AddRecordingAttributesImpl(string recordingId, System.Collections.Generic.IDictionary<string, string> attributes)
		{
			using (ScopeTrace qualityManagementScope = TraceTopics.QualityManagement.scope())
			{
				try
				{
					PELMEDEX.ThinBridge.Message request;
					PELMEDEX.Ion.Serialization.BinaryWriter writer;
					PELMEDEX.ThinBridge.Message response;
					PELMEDEX.Ion.Serialization.BinaryReader reader;
					int status;
					string errorMessage;
					_Session.CheckSession();
					Guard.ArgumentNotNullOrEmptyString(recordingId, "recordingId");
					// The dictionary itself is checked for null before its Keys are read, so a
					// null dictionary gives the argument exception rather than a null reference.
					Guard.ArgumentNotNull(attributes, "attributes");
					// Checking Keys rejects an empty dictionary, so a request is never sent with
					// no attributes to add.
					Guard.ArgumentCollectionNotNullOrEmpty(attributes.Keys, "attributes");
					foreach (var attribute in attributes)
					{
						// Trimming is used only to reject a key that is empty or all whitespace;
						// the dictionary is written below with its keys and values unchanged.
						Guard.ArgumentNotNullOrEmptyString(attribute.Key.Trim(), "attributes");
						// A null value is passed straight to the guard instead of being trimmed,
						// so null, empty and whitespace-only values are all rejected here before
						// any request is built.
						Guard.ArgumentNotNullOrEmptyString(attribute.Value != null ? attribute.Value.Trim() : null, "attributes");
					}

					// The request is built only after every key and value has passed its check.
					request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_AddRecordingAttributes);
					writer = new PELMEDEX.Ion.Serialization.BinaryWriter(request.Payload.Writer.BaseStream);
					writer.WriteMarkerStart();
					writer.Write(recordingId);
					// The dictionary is written after the recording ID inside the same marked
					// block; the server reads them in this order.
					WriteDictionary(writer, attributes);
					writer.WriteMarkerEnd();

					response = _Session.SendMessageAndThrowIfError(request);
							
					reader = new PELMEDEX.Ion.Serialization.BinaryReader(response.Payload.Reader.BaseStream);
					reader.ReadMarkerStart();
					status = reader.ReadInt32();
					reader.ReadMarkerEnd();

					// Any status other than OK is raised as an IceLibException with the server's
					// message.
					if (status != (int) RecordingManager.UpdateStatus.OK)
					{
						reader.ReadMarkerStart();
						errorMessage = reader.ReadString();
						reader.ReadMarkerEnd();

						throw new IceLibException(errorMessage);
					}
				}
				catch (Exception exc)
				{
					TraceTopics.QualityManagement.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		#endregion

		// Operation:  AddRecordingAttributesAsync
		#region AddRecordingAttributesAsync (Async)

		/// <summary>
		/// Adds a set of attributes to a recording.
		/// </summary>
		/// <param name="recordingId">The ID of the recording.</param>
		/// <param name="attributes">The recordings attributes to add.</param>
		/// <param name="completedCallback">Called when the method completes. Can be null.</param>
		/// <param name="userState">User state that is passed to the completion callback.</param>
		/// <exception cref="System.ArgumentNullException">recordingId is null.</exception>
		/// <exception cref="System.ArgumentNullException">attributes is null.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.SessionException">A sesssion level exception occurred.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		/// <exception cref="IceLibException">A system level exception occured when executing the operation.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		public void AddRecordingAttributesAsync(string recordingId, System.Collections.Generic.IDictionary<string, string> attributes, System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			RecordingsManager.AsyncRecordingsManagerState state;
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.QualityManagement.note("Adding recording attributes.  recordingId={}, InstanceId={}", recordingId, _InstanceId);
				try
				{
					// The attributes are stored on the state as given; they are checked only when
					// the task runs, so an invalid dictionary is reported through the callback.
					state = new RecordingsManager.AsyncRecordingsManagerState(recordingId, attributes, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(state, new PELMEDEX.IceLib.Internal.AsyncTaskTracker<RecordingsManager.AsyncRecordingsManagerState>.AsyncTaskDelegate(AddRecordingAttributesAsyncPerformTask), new PELMEDEX.IceLib.Internal.AsyncTaskTracker<RecordingsManager.AsyncRecordingsManagerState>.AsyncTaskDelegate(AddRecordingAttributesAsyncCompleted));
				}
				catch (Exception exc)
				{
					TraceTopics.QualityManagement.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Performs the AddRecordingAttributesAsync IceLib task.
		/// </summary>
		/// <param name="asyncState">asyncState</param>
		private void AddRecordingAttributesAsyncPerformTask(RecordingsManager.AsyncRecordingsManagerState asyncState)
		{
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (ScopeTrace qualityManagementScope = TraceTopics.QualityManagement.scope())
			{
				TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);
				try
				{
					// Validation and sending both happen here, so every failure reaches the
					// completion step through the state.
					AddRecordingAttributesImpl(asyncState.StringValue, asyncState.Attributes);
				}
				catch (Exception exc)
				{
					TraceTopics.QualityManagement.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Completes the AddRecordingAttributesAsync IceLib task.
		/// </summary>
		/// <param name="asyncState">asyncState</param>
		private void AddRecordingAttributesAsyncCompleted(RecordingsManager.AsyncRecordingsManagerState asyncState)
		{
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// The exception stored by the tracker is passed on, so a failed add is reported to
				// the callback rather than thrown.
				System.ComponentModel.AsyncCompletedEventArgs eventArgs = new System.ComponentModel.AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.QualityManagement, _InstanceId);
			}
		}

		#endregion
		// Operation:  ModifyRecordingAttributes
		#region ModifyRecordingAttributes (Sync)

		/// <summary>
		/// Modifies the attributes on a recording.
		/// </summary>
		/// <param name="recordingId">The ID of the recording.</param>
		/// <param name="attributes">The recordings attributes to modify.</param>
		/// <exception cref="System.ArgumentNullException">recordingId is null.</exception>
		/// <exception cref="IceLibException">A system level exception occured.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.SessionException">A sesssion level exception occurred.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		public void ModifyRecordingAttributes(string recordingId, System.Collections.Generic.IDictionary<string, string> attributes)
		{
			try
			{
				TraceTopics.QualityManagement.note("Modifying recording attributes.  recordingId={}, InstanceId={}", recordingId, _InstanceId);
				ModifyRecordingAttributesImpl(recordingId, attributes);
			}
			catch (Exception exc)
			{
				TraceTopics.QualityManagement.exception(exc, "InstanceId={}", _InstanceId);
				throw;
			}
		}

		/// <summary>
		/// ModifyRecordingAttributes IceLib implementation.
		/// </summary>
		/// <param name="recordingId">The ID of the recording.</param>
		/// <param name="attributes">The recordings attributes to modify.</param>
		/// <exception cref="System.ArgumentNullException">recordingId is null.</exception>
		/// <exception cref="IceLibException">A system level exception occured.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.SessionException">A sesssion level exception occurred.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		private void ModifyRecordingAttributesImpl(string recordingId, System.Collections.Generic.IDictionary<string, string> attributes)
		{
			using (ScopeTrace qualityManagementScope = TraceTopics.QualityManagement.scope())
			{
				try
				{
					PELMEDEX.ThinBridge.Message request;
					PELMEDEX.Ion.Serialization.BinaryWriter writer;
					PELMEDEX.ThinBridge.Message response;
					PELMEDEX.Ion.Serialization.BinaryReader reader;
					int status;
					string errorMessage;
					_Session.CheckSession();
					Guard.ArgumentNotNullOrEmptyString(recordingId, "recordingId");
					// The dictionary is checked for null before Keys is read.
					Guard.ArgumentNotNull(attributes, "attributes");
					// An empty dictionary is rejected here, so modify always sends at least one
					// attribute.
					Guard.ArgumentCollectionNotNullOrEmpty(attributes.Keys, "attributes");
					foreach (var attribute in attributes)
					{
						// Same rule as for adding: a key that is empty or all whitespace is
						// rejected, while the dictionary is sent with its original strings.
						Guard.ArgumentNotNullOrEmptyString(attribute.Key.Trim(), "attributes");
						// A null value is passed straight to the guard rather than trimmed, so
						// null, empty and whitespace-only values are all rejected before sending.
						Guard.ArgumentNotNullOrEmptyString(attribute.Value != null ? attribute.Value.Trim() : null, "attributes");
					}

					// Modify uses the same payload layout as add: the recording ID, then the
					// dictionary.
					request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ModifyRecordingAttributes);
					writer = new PELMEDEX.Ion.Serialization.BinaryWriter(request.Payload.Writer.BaseStream);
					writer.WriteMarkerStart();
					writer.Write(recordingId);
					WriteDictionary(writer, attributes);
					writer.WriteMarkerEnd();

					response = _Session.SendMessageAndThrowIfError(request);
							
					reader = new PELMEDEX.Ion.Serialization.BinaryReader(response.Payload.Reader.BaseStream);
					reader.ReadMarkerStart();
					status = reader.ReadInt32();
					reader.ReadMarkerEnd();

					// Any status other than OK is raised as an IceLibException with the server's
					// message.
					if (status != (int) RecordingManager.UpdateStatus.OK)
					{
						reader.ReadMarkerStart();
						errorMessage = reader.ReadString();
						reader.ReadMarkerEnd();

						throw new IceLibException(errorMessage);
					}
				}
				catch (Exception exc)
				{
					TraceTopics.QualityManagement.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		#endregion

		// Operation:  ModifyRecordingAttributesAsync
		#region ModifyRecordingAttributesAsync (Async)

		/// <summary>
		/// Modifies the attributes for a recording.
		/// </summary>
		/// <param name="recordingId">The ID of the recording.</param>
		/// <param name="attributes">The recordings attributes to modify.</param>
		/// <param name="completedCallback">Called when the method completes. Can be null.</param>
		/// <param name="userState">User state that is passed to the completion callback.</param>
		/// <exception cref="System.ArgumentNullException">recordingId is null.</exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.SessionException">A sesssion level exception occurred.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		/// <exception cref="IceLibException">A system level exception occured when executing the operation.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		public void ModifyRecordingAttributesAsync(string recordingId, System.Collections.Generic.IDictionary<string, string> attributes, System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			RecordingsManager.AsyncRecordingsManagerState state;
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.QualityManagement.note("Modifying recording attributes.  recordingId={}, InstanceId={}", recordingId, _InstanceId);
				try
				{
					// The attributes are stored as given and checked only when the task runs.
					state = new RecordingsManager.AsyncRecordingsManagerState(recordingId, attributes, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(state, new PELMEDEX.IceLib.Internal.AsyncTaskTracker<RecordingsManager.AsyncRecordingsManagerState>.AsyncTaskDelegate(ModifyRecordingAttributesAsyncPerformTask), new PELMEDEX.IceLib.Internal.AsyncTaskTracker<RecordingsManager.AsyncRecordingsManagerState>.AsyncTaskDelegate(ModifyRecordingAttributesAsyncCompleted));
				}
				catch (Exception exc)
				{
					TraceTopics.QualityManagement.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Performs the ModifyRecordingAttributesAsync IceLib task.
		/// </summary>
		/// <param name="asyncState">asyncState</param>
		private void ModifyRecordingAttributesAsyncPerformTask(RecordingsManager.AsyncRecordingsManagerState asyncState)
		{
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (ScopeTrace qualityManagementScope = TraceTopics.QualityManagement.scope())
			{
				TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);
				try
				{
					// Any failure here reaches the callback through the state's Exception
					// property.
					ModifyRecordingAttributesImpl(asyncState.StringValue, asyncState.Attributes);
				}
				catch (Exception exc)
				{
					TraceTopics.QualityManagement.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Completes the ModifyRecordingAttributesAsync IceLib task.
		/// </summary>
		/// <param name="asyncState">asyncState</param>
		private void ModifyRecordingAttributesAsyncCompleted(RecordingsManager.AsyncRecordingsManagerState asyncState)
		{
			using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
			using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// A failed modify is reported through these event arguments rather than thrown to
				// the caller.
				System.ComponentModel.AsyncCompletedEventArgs eventArgs = new System.ComponentModel.AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.QualityManagement, _InstanceId);
			}
		}

		#endregion
		// Operation:  RemoveRecordingAttributes
		#region RemoveRecordingAttributes (Sync)

		/// <summary>
		/// Removes attributes from a recording.
		/// </summary>
		/// <param name="recordingId">The ID of the recording.</param>
		/// <param name="attributeNames">The attribute names to be removed</param>
		/// <exception cref="System.ArgumentNullException">recordingId is null.</exception>
		/// <exception cref="System.ArgumentNullException">attributeNames is null.</exception>
		/// <exception cref="IceLibException">A system level exception occured.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.SessionException">A sesssion level exception occurred.
		/// See the Message and InnerException properties for more information.
		/// </exception>
		public void RemoveRecordingAttributes(string recordingId, System.Collections.Generic.IEnumerable<string> attributeNames)
		{
			try
			{
				// The recording ID is traced before it is validated, so a bad ID still shows in
				// the trace.
				TraceTopics.QualityManagement.note("Removing recording attributes.  recordingId={}, InstanceId={}", recordingId, _InstanceId);
				RemoveRecordingAttributesImpl(recordingId, attributeNames);
			}
			catch (Exception exc)
			{
				TraceTopics.QualityManagement.exception(exc, "InstanceId={}", _InstanceId);
				throw;
			}
		}

		#endregion
	}
}
