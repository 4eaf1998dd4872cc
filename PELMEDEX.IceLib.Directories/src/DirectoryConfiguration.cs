using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.InteropServices;

using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Directories
{
	/// <summary>
	/// Provides access to the directories on the Interaction Center Server. Some of the
	/// directories that the configuration manages include page sets, special call
	/// options, distribution sets, recording tags and rules, and so on.
	/// </summary>
	public class DirectoryConfiguration
	{
		// *** WARNING ***
		// Be aware that because of how DirectoryConfiguration relates to other 
		// Config objects, using the [ComVisible(false)] attribute is required
		// on event class definitions. This is to resolve a behavior that is
		// enabled by PELMEDEX.Alliance, which sets all classes to [ComVisible(true)]
		// by default.

		// Members for holding settings objects
		private readonly DirectoryConfigurationCacheImpl _DirectoryConfigurationCacheImpl;

		// The asynchronous task tracker for this configuration
		internal AsyncTaskTracker<AsyncDirectoryConfigurationState> _AsyncTaskTracker;

		// The instance id used in tracing.
		private readonly InstanceId _InstanceId = new InstanceId();

		/// <summary>
		/// This private constructor keeps the class from being created without a manager, which
		/// every member dereferences.
		/// </summary>
		private DirectoryConfiguration()
		{
		}

		/// <summary>
		/// Gets an object containing a collection of <see cref="PendingDirectoryEntry" />
		/// pending directory configuration objects.
		/// </summary>
		/// <seealso cref="PendingDirectoryEntries" />
		/// <seealso cref="PendingDirectoryEntry" />
		[ComVisible(false)]
		public PendingDirectoryEntries Pending
		{
			// This returns the cache's pending collection itself, so any instance on the same
			// manager sees the same entries.
			get { return _DirectoryConfigurationCacheImpl.PendingDirectoryEntries; }
		}

		/// <summary>
		/// Initializes an instance of the <see cref="DirectoryConfiguration" /> class.
		/// </summary>
		/// <param name="manager">
		/// The <see cref="DirectoriesManager" /> through which this configuration object is accessed.
		/// </param>
		/// <seealso cref="DirectoriesManager" />
		public DirectoryConfiguration(DirectoriesManager manager)
		{
			// The manager is checked first because both the task tracker and the cache come from
			// it.
			Guard.ArgumentNotNull(manager, "manager");

			// Get the task tracker from the session
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncDirectoryConfigurationState>(manager.Session);

			// Set the cache locally
			_DirectoryConfigurationCacheImpl = manager.DirectoryConfigurationCacheImpl;
		}

		/// <summary>
		/// Gets a directory entry from the cache.
		/// </summary>
		/// <param name="directoryId">
		/// The ID of the directory entry to return.
		/// </param>
		/// <returns>
		/// The directory entry object.
		/// </returns>
		/// <seealso cref="GetList" />
		/// <seealso cref="DirectoryMetadata" />
		public DirectoryMetadata GetEntry(string directoryId)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (var scope = TraceTopics.Directories.scope())
				{
					try
					{
						TraceTopics.Directories.status("Getting directory metadata entry {}", directoryId);

						// Make sure the object is being watched
						if (!IsWatching())
							throw new NotCachedException(directoryId);

						// Return the object
						return (_DirectoryConfigurationCacheImpl.GetWatchedObject(this, directoryId));
					}
					catch (Exception ex)
					{
						// The exception is logged with this instance's ID and then rethrown
						// unchanged, so the caller still sees the original error.
						TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets a collection of directories from the cache.
		/// </summary>
		/// <returns>
		/// A <see cref="ReadOnlyCollection{T}">ReadOnlyCollection</see> of type
		/// <see cref="DirectoryMetadata" />.
		/// </returns>
		/// <seealso cref="GetEntry" />
		/// <seealso cref="DirectoryMetadata" />
		public ReadOnlyCollection<DirectoryMetadata> GetList()
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					try
					{
						// Make sure we are watching
						if (!IsWatching())
							throw new NotCachedException(CommonResourceStrings.ObjectNotWatched());

						// Produce a copy of all watched objects
						return (_DirectoryConfigurationCacheImpl.GetAllWatchedObjects(this).AsReadOnly());
					}
					catch (Exception ex)
					{
						TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the schema that was downloaded with the specified schema ID.
		/// </summary>
		/// <param name="schemaId">
		/// The ID of the schema to return.
		/// </param>
		/// <returns>
		/// The <see cref="DirectorySchema" /> object, which contains the metadata
		/// that is required to understand the data model for a particular directory.
		/// </returns>
		/// <seealso cref="DirectorySchema" />
		internal DirectorySchema GetSchema(string schemaId)
		{
			var schema = _DirectoryConfigurationCacheImpl.GetSchema(schemaId);
			// A schema that has not been downloaded is reported as NotCachedException, never as a
			// null return.
			if (schema == null)
				throw new NotCachedException(schemaId);

			return (schema);
		}

		/// <summary>
		/// Gets the <see cref="DirectoriesManager" /> under which this configuration object has been created.
		/// </summary>
		internal DirectoriesManager DirectoriesManager
		{
			get { return _DirectoryConfigurationCacheImpl.DirectoriesManager; }
		}

		/// <summary>
		/// Indicates whether the currently logged in user has permission to delete the specified
		/// directory based on the <see cref="DirectoryMetadata.AccessRights"/> property or <see cref="DirectoryMetadata.OwnerId"/> property.
		/// </summary>
		/// <param name="metadata">
		/// Specifies the directory to check for.
		/// </param>
		/// <seealso cref="CanUpdateDirectory"/>
		/// <seealso cref="CanRenameDirectory"/>
		/// <seealso cref="DirectoryMetadata.OwnerId"/>
		/// <seealso cref="DirectoryMetadata.AccessRights"/>
		/// <returns>
		/// True if the currently logged in user has permission to delete the
		/// specified directory.
		/// </returns>
		public bool CanDeleteDirectory(DirectoryMetadata metadata)
		{
			// The session ID is attached to the trace context so that any logged exception is
			// tagged with this session.
			using (TraceContext.SessionIdFromSession(DirectoriesManager.Session))
			{
				try
				{
					Guard.ArgumentNotNull(metadata, "metadata");

					// If we are the owner, then return true
					if (metadata.IsOwner(DirectoriesManager.Session.UserId))
						return (true);

					// We are not the owner, so check the access rights
					return ((metadata.AccessRights & DirectoryMetadataAccessRights.Delete) > 0);
				}
				catch (Exception ex)
				{
					TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Indicates whether the currently logged in user has permission to update the specified
		/// directory based on the <see cref="DirectoryMetadata.AccessRights"/> property or <see cref="DirectoryMetadata.OwnerId"/> property.
		/// </summary>
		/// <param name="metadata">
		/// Specifies the directory to check for.
		/// </param>
		/// <seealso cref="CanDeleteDirectory"/>
		/// <seealso cref="CanRenameDirectory"/>
		/// <seealso cref="DirectoryMetadata.OwnerId"/>
		/// <seealso cref="DirectoryMetadata.AccessRights"/>
		/// <returns>
		/// True if the currently logged in user has permission to update the
		/// specified directory.
		/// </returns>
		public bool CanUpdateDirectory(DirectoryMetadata metadata)
		{
			using (TraceContext.SessionIdFromSession(DirectoriesManager.Session))
			{
				try
				{
					Guard.ArgumentNotNull(metadata, "metadata");

					// If we are the owner, then return true.
					if (metadata.IsOwner(DirectoriesManager.Session.UserId))
						return (true);

					// We are not the owner, so check the access rights
					return ((metadata.AccessRights & DirectoryMetadataAccessRights.Update) > 0);
				}
				catch (Exception ex)
				{
					TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Indicates whether the currently logged in user has permission to rename the specified
		/// directory based on the <see cref="DirectoryMetadata.AccessRights"/> property or <see cref="DirectoryMetadata.OwnerId"/> property.
		/// </summary>
		/// <param name="metadata">
		/// Specifies the directory to check for.
		/// </param>
		/// <seealso cref="CanDeleteDirectory"/>
		/// <seealso cref="CanUpdateDirectory"/>
		/// <seealso cref="DirectoryMetadata.OwnerId"/>
		/// <seealso cref="DirectoryMetadata.AccessRights"/>
		/// <returns>
		/// True if the currently logged in user has permission to rename the
		/// specified directory.
		/// </returns>
		public bool CanRenameDirectory(DirectoryMetadata metadata)
		{
			using (TraceContext.SessionIdFromSession(DirectoriesManager.Session))
			{
				try
				{
					Guard.ArgumentNotNull(metadata, "metadata");

					// If we are the owner, then return true
					if (metadata.IsOwner(DirectoriesManager.Session.UserId))
						return (true);

					// We are not the owner, so check the access rights
					return ((metadata.AccessRights & DirectoryMetadataAccessRights.Rename) > 0);
				}
				catch (Exception ex)
				{
					TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Occurs when there is a change to the directory.
		/// </summary>
		public event EventHandler<DirectoryEventArgs<DirectoryMetadata>> DirectoryConfigurationChanged;

		/// <summary>
		/// Called internally to handle the message usually from the cache implementation instance,
		/// when a change occurs and to notify the subscribers. This also covers when this object
		/// is watching, and various lower level object are added or removed.
		/// </summary>
		/// <param name="changed">Objects that are in both collections are considered changed.</param>
		/// <param name="added">Objects that are in the second collection but not in the common object collection are considered new.</param>
		/// <param name="removed">Objects that are in the first, but not the common object collection are considered deleted.</param>
		internal void OnObjectsChanged(SortedList<DirectoryMetadata, List<Enum>> changed, List<DirectoryMetadata> added, List<DirectoryMetadata> removed)
		{
			// This overload supplies null for the pending entries.
			OnObjectsChanged(changed, added, removed, null);
		}

		/// <summary>
		/// Called internally to handle the message usually from the cache implementation instance,
		/// when a change occurs and to notify the subscribers. This also covers when this object
		/// is watching, and various lower level object are added or removed.
		/// </summary>
		/// <param name="changed">Objects that are in both collections are considered changed.</param>
		/// <param name="added">Objects that are in the second collection but not in the common object collection are considered new.</param>
		/// <param name="removed">Objects that are in the first, but not the common object collection are considered deleted.</param>
		/// <param name="pendingEntries">The pending directory entries to pass along with the event.</param>
		internal void OnObjectsChanged(SortedList<DirectoryMetadata, List<Enum>> changed, List<DirectoryMetadata> added, List<DirectoryMetadata> removed, PendingDirectoryEntries pendingEntries)
		{
			// Raise the event
			DirectoryEventArgs<DirectoryMetadata> args = new DirectoryEventArgs<DirectoryMetadata>(changed, added, removed, pendingEntries);
			// The pending entries travel with the event args, so handlers see them together with
			// the change lists. The overload without pending entries passes null.
			EventHelper.SafeRaise(DirectoryConfigurationChanged, this, args, TraceTopics.Directories, DirectoriesManager.DirectoriesId);
		}

		/// <summary>
		/// Creates a tracker directory and returns the ID of it.
		/// </summary>
		/// <param name="trackerDirectoryName">The name of the tracker directory.</param>
		/// <param name="filterSettings">The filter settings to set in the tracker.</param>
		/// <returns>The ID of the tracker directory.</returns>
		private string CreateTrackerDirectoryImpl(string trackerDirectoryName, TrackerFilterSettings filterSettings)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					TraceTopics.Directories.status("Tracker directory name: {}", trackerDirectoryName);

					// Add the filter settings
					var filterPairs = filterSettings.GetFilterSettings();
					var attributePairs = filterSettings.GetFilterAttributes();

					// Create the request
					var msg = DirectoriesManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_TrackerDirectoryCreate);
					msg.Payload.Writer.Write(trackerDirectoryName);

					// Write the filter settings
					TraceTopics.Directories.verbose("Number of settings: {}", filterPairs.Count);
					// The count is written before its pairs so the receiver knows how many
					// key/value pairs follow. For example, two settings go out as 2, key1, value1,
					// key2, value2. The settings block must come before the attributes block.
					msg.Payload.Writer.Write(filterPairs.Count);
					foreach (var pair in filterPairs)
					{
						TraceTopics.Directories.verbose("Adding setting {} to request: {}", pair.Key, pair.Value);
						msg.Payload.Writer.Write(pair.Key);
						msg.Payload.Writer.Write(pair.Value);
					}

					// Write the filter attributes
					TraceTopics.Directories.verbose("Number of attributes: {}", attributePairs.Count);
					// The attributes block uses the same layout as the settings block: a count,
					// then that many key/value pairs. Reordering the two blocks or dropping a
					// count would misalign every field after it.
					msg.Payload.Writer.Write(attributePairs.Count);
					foreach (var pair in attributePairs)
					{
						TraceTopics.Directories.verbose("Adding attribute {} to request: {}", pair.Key, pair.Value);
						msg.Payload.Writer.Write(pair.Key);
						msg.Payload.Writer.Write(pair.Value);
					}

					// Send the message
					var response = DirectoriesManager.Session.SendMessageAndThrowIfError(msg);

					// Grab the sub message
					NotifierReader subMessageReader = response.Payload.Reader;

					// Read the new directory ID
					var newDirectoryID = subMessageReader.ReadString();
					TraceTopics.Directories.status("Success! Got new tracker directory Id {}", newDirectoryID);

					return (newDirectoryID);
				}
				catch (Exception ex)
				{
					TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Creates a tracker directory and returns the ID of it.
		/// </summary>
		/// <param name="trackerDirectoryName">
		/// The name of the tracker directory.
		/// </param>
		/// <param name="filterSettings">
		/// The filter settings to set in the tracker.
		/// </param>
		/// <returns>
		/// The ID of the tracker directory.
		/// </returns>
		/// <seealso cref="TrackerFilterSettings" />
		public string CreateTrackerDirectory(string trackerDirectoryName, TrackerFilterSettings filterSettings)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
					try
					{
						Guard.ArgumentNotNull(trackerDirectoryName, "trackerDirectoryName");
						// The name is checked for null first and then for zero length, so each
						// case gets its own exception: ArgumentNullException for null and
						// ArgumentException for an empty string.
						if (trackerDirectoryName.Length == 0)
							throw new ArgumentException(Localization.LoadString(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session
								, "DirectoryNameIsEmpty")
								, "trackerDirectoryName");

						Guard.ArgumentNotNull(filterSettings, "filterSettings");

						return (CreateTrackerDirectoryImpl(trackerDirectoryName, filterSettings));
					}
					catch (Exception ex)
					{
						TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Creates a tracker directory and returns the ID of it.
		/// </summary>
		/// <param name="trackerDirectoryName">
		/// The name of the tracker directory.
		/// </param>
		/// <param name="filterSettings">
		/// The filter settings to set in the tracker.
		/// </param>
		/// <param name="completedCallback">
		/// The event to raise when the process is done if using the asynchronous style.
		/// </param>
		/// <param name="userState">
		/// The object state given to this asynchronous operation.
		/// </param>
		/// <seealso cref="TrackerFilterSettings" />
		public void CreateTrackerDirectoryAsync(string trackerDirectoryName, TrackerFilterSettings filterSettings, EventHandler<CreateDirectoryCompletedEventArgs> completedCallback, object userState)
		{
			// The task ID is created before the trace scope is opened, so that the ID tags every
			// trace line for this request, including argument-check failures.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
					try
					{
						Guard.ArgumentNotNull(trackerDirectoryName, "trackerDirectoryName");
						if (trackerDirectoryName.Length == 0)
							throw new ArgumentException(Localization.LoadString(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session, "DirectoryNameIsEmpty"), "trackerDirectoryName");
						
						Guard.ArgumentNotNull(filterSettings, "filterSettings");

						// Create the private args object
						var args = new CreateTrackerDirectoryArgs(trackerDirectoryName, filterSettings);

						// Fire off the work
						var state = new AsyncDirectoryConfigurationState(args, taskId, completedCallback, userState);
						// The perform step runs the request, and the completed step raises the
						// caller's callback. Argument errors thrown above this line reach the
						// caller directly and never reach the callback.
						_AsyncTaskTracker.PerformTask(state, CreateTrackerDirectoryAsyncPerformTask, CreateTrackerDirectoryAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Performs the task to create a tracker directory.
		/// </summary>
		/// <param name="asyncState">The state of the task.</param>
		private void CreateTrackerDirectoryAsyncPerformTask(AsyncDirectoryConfigurationState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Directories.scope())
					{
						TraceTopics.Directories.status("Invoked. DirectoriesId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
						try
						{
							// The new ID is stored on the state object so the completed step can
							// pass it on. If the request throws, the ID stays null.
							asyncState.CreateDirectoryId = CreateTrackerDirectoryImpl(asyncState.CreateTrackerDirectoryArgs.TrackerDirectoryName, asyncState.CreateTrackerDirectoryArgs.FilterSettings);
						}
						catch (Exception ex)
						{
							TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Called when the task to create a tracker directory completes.
		/// </summary>
		/// <param name="asyncState">The state of the task.</param>
		private void CreateTrackerDirectoryAsyncCompleted(AsyncDirectoryConfigurationState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					// Fire the event
					var eventArgs = new CreateDirectoryCompletedEventArgs(asyncState.CreateDirectoryId, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					// A create task must be built with the constructor that stores
					// CreateDirectoryCompletedCallback. CompletedCallback is null for it, so
					// raising that would notify nobody.
					EventHelper.SafeRaise(asyncState.CreateDirectoryCompletedCallback, this, eventArgs, TraceTopics.Directories, _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
				}
			}
		}

		/// <summary>
		/// Modifies the given tracker directory ID with new data.
		/// </summary>
		/// <param name="trackerDirectoryId">The tracker directory ID to modify.</param>
		/// <param name="trackerDirectoryName">The name of the tracker directory.</param>
		/// <param name="filterSettings">The filter settings to replace on the existing tracker directory.</param>
		private void ModifyTrackerDirectoryImpl(string trackerDirectoryId, string trackerDirectoryName, TrackerFilterSettings filterSettings)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					TraceTopics.Directories.status("Tracker directory id: {}", trackerDirectoryId);

					// Add the filter settings
					var filterPairs = filterSettings.GetFilterSettings();
					var attributePairs = filterSettings.GetFilterAttributes();

					// Create the request
					var msg = DirectoriesManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_TrackerDirectoryModify);
					// The ID must be written before the name, since the request is read by
					// position.
					msg.Payload.Writer.Write(trackerDirectoryId);
					msg.Payload.Writer.Write(trackerDirectoryName);

					// Write the filter settings
					TraceTopics.Directories.verbose("Number of settings: {}", filterPairs.Count);
					// The field order here is ID, name, settings block, attributes block. It
					// matches the create request except that the directory ID goes first.
					msg.Payload.Writer.Write(filterPairs.Count);
					foreach (var pair in filterPairs)
					{
						TraceTopics.Directories.verbose("Adding setting {} to request: {}", pair.Key, pair.Value);
						msg.Payload.Writer.Write(pair.Key);
						msg.Payload.Writer.Write(pair.Value);
					}

					// Write the filter attributes
					TraceTopics.Directories.verbose("Number of attributes: {}", attributePairs.Count);
					msg.Payload.Writer.Write(attributePairs.Count);
					foreach (var pair in attributePairs)
					{
						TraceTopics.Directories.verbose("Adding attribute {} to request: {}", pair.Key, pair.Value);
						msg.Payload.Writer.Write(pair.Key);
						msg.Payload.Writer.Write(pair.Value);
					}

					// Send the message
					var response = DirectoriesManager.Session.SendMessageAndThrowIfError(msg);

					// Grab the sub message
// ReSharper disable NotAccessedVariable
					NotifierReader subMessageReader = response.Payload.Reader;
// ReSharper restore NotAccessedVariable
				}
				catch (Exception ex)
				{
					TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Modifies an existing tracker directory with new data.
		/// </summary>
		/// <param name="trackerDirectoryId">
		/// The ID of the tracker directory to modify.
		/// </param>
		/// <param name="trackerDirectoryName">
		/// The name of the tracker directory.
		/// </param>
		/// <param name="filterSettings">
		/// The filter settings that will be replaced on the existing
		/// tracker directory.
		/// </param>
		public void ModifyTrackerDirectory(string trackerDirectoryId, string trackerDirectoryName, TrackerFilterSettings filterSettings)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
					try
					{
						Guard.ArgumentNotNull(trackerDirectoryId, "trackerDirectoryId");
						// An empty ID is rejected before any request is sent.
						if (trackerDirectoryId.Length == 0)
							throw new ArgumentException(Localization.LoadString(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session, "DirectoryIdIsEmpty"), "trackerDirectoryId");

						Guard.ArgumentNotNull(filterSettings, "filterSettings");

						ModifyTrackerDirectoryImpl(trackerDirectoryId, trackerDirectoryName, filterSettings);
					}
					catch (Exception ex)
					{
						TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Modifies an existing tracker directory with new data.
		/// </summary>
		/// <param name="trackerDirectoryId">
		/// The ID of the tracker directory to modify.
		/// </param>
		/// <param name="trackerDirectoryName">
		/// The name of the tracker directory.
		/// </param>
		/// <param name="filterSettings">
		/// The filter settings that will be replaced on the existing tracker directory.
		/// </param>
		/// <param name="completedCallback">
		/// The event to raise when the process is done if using the asynchronous style.
		/// </param>
		/// <param name="userState">
		/// The object state given to this asynchronous operation.
		/// </param>
		public void ModifyTrackerDirectoryAsync(string trackerDirectoryId, string trackerDirectoryName, TrackerFilterSettings filterSettings, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
					try
					{
						Guard.ArgumentNotNull(trackerDirectoryId, "trackerDirectoryId");
						if (trackerDirectoryId.Length == 0)
							throw new ArgumentException(Localization.LoadString(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session, "DirectoryIdIsEmpty"), "trackerDirectoryId");

						// The async modify also rejects a null or empty name before queueing.
						Guard.ArgumentNotNull(trackerDirectoryName, "trackerDirectoryName");
						if (trackerDirectoryName.Length == 0)
							throw new ArgumentException(Localization.LoadString(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session, "DirectoryNameIsEmpty"), "trackerDirectoryName");

						Guard.ArgumentNotNull(filterSettings, "filterSettings");

						// Create the private args object
						var args = new ModifyTrackerDirectoryArgs(trackerDirectoryId, trackerDirectoryName, filterSettings);

						// Fire off the work
						var state = new AsyncDirectoryConfigurationState(args, taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(state, ModifyTrackerDirectoryAsyncPerformTask, ModifyTrackerDirectoryAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Performs the task to modify a tracker directory.
		/// </summary>
		/// <param name="asyncState">The state of the task.</param>
		private void ModifyTrackerDirectoryAsyncPerformTask(AsyncDirectoryConfigurationState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Directories.scope())
					{
						TraceTopics.Directories.status("Invoked. DirectoriesId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
						try
						{
							ModifyTrackerDirectoryImpl(asyncState.ModifyTrackerDirectoryArgs.TrackerDirectoryId, asyncState.ModifyTrackerDirectoryArgs.TrackerDirectoryName, asyncState.ModifyTrackerDirectoryArgs.FilterSettings);
						}
						catch (Exception ex)
						{
							TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Called when the task to modify a tracker directory completes.
		/// </summary>
		/// <param name="asyncState">The state of the task.</param>
		private void ModifyTrackerDirectoryAsyncCompleted(AsyncDirectoryConfigurationState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					// Fire the event
					var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					// Modify, rename, delete and watch tasks store CompletedCallback, so that is
					// the callback raised here.
					EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Directories, _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
				}
			}
		}

		/// <summary>
		/// Creates a speed dial, which is associated with the user that logs on, and returns the ID of the directory.
		/// </summary>
		/// <param name="speedDialName">
		/// The name of the speed dial.
		/// </param>
		/// <param name="accessMask">
		/// The access rights of the speed dial directory.
		/// </param>
		/// <returns>
		/// The ID of the new speed dial directory entry.
		/// </returns>
		private string CreateSpeedDialImpl(string speedDialName, DirectoryMetadataAccessRights accessMask)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					TraceTopics.Directories.status("Speed dial name: {}, accessMask: {}", speedDialName, accessMask);

					// Create the request
					var msg = DirectoriesManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_DirectoryCreateSpeedDial);
					// The access mask travels as one number in the server's bits, where PrimaryNumber
					// is 16384 (the directory list's reader maps it back). An empty mask is sent as 0.
					msg.Payload.Writer.Write(speedDialName)
						.Write((int)(accessMask & ~DirectoryMetadataAccessRights.PrimaryNumber) | ((accessMask & DirectoryMetadataAccessRights.PrimaryNumber) != 0 ? 16384 : 0));

					// Send the message
					var response = DirectoriesManager.Session.SendMessageAndThrowIfError(msg);

					// Grab the sub message
					NotifierReader subMessageReader = response.Payload.Reader;

					// Read the new directory ID
					var newDirectoryID = subMessageReader.ReadString();
					TraceTopics.Directories.status("Success! Got new speed dial directory Id {}", newDirectoryID);

					return (newDirectoryID);
				}
				catch (Exception ex)
				{
					TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Creates a speed dial, which is associated with the user that logs on,
		/// and returns the ID of the directory.
		/// </summary>
		/// <param name="speedDialName">
		/// The name of the speed dial.
		/// </param>
		/// <param name="accessMask">
		/// The access rights of the speed dial directory.
		/// </param>
		/// <returns>
		/// The ID of the new speed dial directory entry.
		/// </returns>
		/// <seealso cref="RenameDirectory" />
		/// <seealso cref="DeleteDirectory" />
		/// <seealso cref="DirectoryMetadataAccessRights" />
		public string CreateSpeedDialDirectory(string speedDialName, DirectoryMetadataAccessRights accessMask)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
					try
					{
						// Only null is rejected here. An empty speed-dial name is passed on to the
						// server.
						Guard.ArgumentNotNull(speedDialName, "speedDialName");

						return (CreateSpeedDialImpl(speedDialName, accessMask));
					}
					catch (Exception ex)
					{
						TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Creates a speed dial, which is associated with the user that logs on,
		/// and returns the ID of the directory.
		/// </summary>
		/// <param name="speedDialName">
		/// The name of the speed dial.
		/// </param>
		/// <param name="accessMask">
		/// The access rights of the speed dial directory.
		/// </param>
		/// <param name="completedCallback">
		/// The event to raise when the process is done if using the asynchronous style.
		/// </param>
		/// <param name="userState">
		/// The object state given to the this asynchronous operation.
		/// </param>
		/// <seealso cref="RenameDirectoryAsync" />
		/// <seealso cref="DeleteDirectoryAsync" />
		/// <seealso cref="DirectoryMetadataAccessRights" />
		public void CreateSpeedDialDirectoryAsync(string speedDialName, DirectoryMetadataAccessRights accessMask, EventHandler<CreateDirectoryCompletedEventArgs> completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
					try
					{
						Guard.ArgumentNotNull(speedDialName, "speedDialName");

						// Create the private args object
						var args = new CreateSpeedDialArgs(speedDialName, accessMask);

						// Fire off the work
						var state = new AsyncDirectoryConfigurationState(args, taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(state, CreateSpeedDialDirectoryAsyncPerformTask, CreateSpeedDialDirectoryAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Performs the task to create a speed dial directory.
		/// </summary>
		/// <param name="asyncState">The state of the task.</param>
		private void CreateSpeedDialDirectoryAsyncPerformTask(AsyncDirectoryConfigurationState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Directories.scope())
					{
						TraceTopics.Directories.status("Invoked. DirectoriesId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
						try
						{
							asyncState.CreateDirectoryId = CreateSpeedDialImpl(asyncState.CreateSpeedDialArgs.SpeedDialName, asyncState.CreateSpeedDialArgs.AccessMask);
						}
						catch (Exception ex)
						{
							TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Called when the task to create a speed dial directory completes.
		/// </summary>
		/// <param name="asyncState">The state of the task.</param>
		private void CreateSpeedDialDirectoryAsyncCompleted(AsyncDirectoryConfigurationState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					// Fire the event
					var eventArgs = new CreateDirectoryCompletedEventArgs(asyncState.CreateDirectoryId, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState.CreateDirectoryCompletedCallback, this, eventArgs, TraceTopics.Directories, _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
				}
			}
		}

		/// <summary>
		/// Renames the speed dial.
		/// </summary>
		/// <param name="metadata">
		/// Specifies the directory metadata of the specific speed dial.
		/// </param>
		/// <param name="newSpeedDialDisplayName">
		/// The name of the new speed dial.
		/// </param>
		private void RenameSpeedDialImpl(DirectoryMetadata metadata, string newSpeedDialDisplayName)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					TraceTopics.Directories.status("Speed dial id: {}, old name {}, new name: {}", metadata.Id, metadata.DisplayName, newSpeedDialDisplayName);

					// Create the request
					var msg = DirectoriesManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_DirectoryRenameSpeedDial);
					msg.Payload.Writer.Write(metadata.Id)
						.Write(newSpeedDialDisplayName);

					// Send the message
					var response = DirectoriesManager.Session.SendMessageAndThrowIfError(msg);

					// Grab the sub message
// ReSharper disable NotAccessedVariable
					NotifierReader subMessageReader = response.Payload.Reader;
// ReSharper restore NotAccessedVariable
					TraceTopics.Directories.status("Success renamed speed dial!");
				}
				catch (Exception ex)
				{
					TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Renames a speed dial.
		/// </summary>
		/// <param name="metadata">
		/// Specifies the directory metadata for the speed dial directory to rename.
		/// </param>
		/// <param name="newSpeedDialDisplayName">
		/// The name of the new speed dial.
		/// </param>
		/// <seealso cref="CreateSpeedDialDirectory(String,PELMEDEX.IceLib.Directories.DirectoryMetadataAccessRights)" />
		/// <seealso cref="DeleteDirectory" />
		public void RenameDirectory(DirectoryMetadata metadata, string newSpeedDialDisplayName)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
					try
					{
						Guard.ArgumentNotNull(metadata, "metadata");
						// Only null is rejected for the new name. An empty string is still sent in
						// the rename request.
						Guard.ArgumentNotNull(newSpeedDialDisplayName, "newSpeedDialDisplayName");

						RenameSpeedDialImpl(metadata, newSpeedDialDisplayName);
					}
					catch (Exception ex)
					{
						TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Renames a speed dial.
		/// </summary>
		/// <param name="metadata">
		/// Specifies the directory metadata for the speed dial directory to rename.
		/// </param>
		/// <param name="newSpeedDialDisplayName">
		/// The name of the new speed dial.
		/// </param>
		/// <param name="completedCallback">
		/// The event to raise when the process is done if using the asynchronous style.
		/// </param>
		/// <param name="userState">
		/// The object state given to this asynchronous operation.
		/// </param>
		/// <seealso cref="CreateSpeedDialDirectoryAsync" />
		/// <seealso cref="DeleteDirectoryAsync" />
		public void RenameDirectoryAsync(DirectoryMetadata metadata, string newSpeedDialDisplayName, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
					try
					{
						Guard.ArgumentNotNull(metadata, "metadata");
						Guard.ArgumentNotNull(newSpeedDialDisplayName, "newSpeedDialDisplayName");

						// Create the private args object
						var args = new RenameSpeedDialArgs(metadata, newSpeedDialDisplayName);

						// Fire off the work
						var state = new AsyncDirectoryConfigurationState(args, taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(state, RenameDirectoryAsyncPerformTask, RenameDirectoryAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Performs the task to rename a speed dial directory.
		/// </summary>
		/// <param name="asyncState">The state of the task.</param>
		private void RenameDirectoryAsyncPerformTask(AsyncDirectoryConfigurationState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Directories.scope())
					{
						TraceTopics.Directories.status("Invoked. DirectoriesId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
						try
						{
							// The rename uses the metadata object captured when the call was
							// queued. Its ID is read when the task runs.
							RenameSpeedDialImpl(asyncState.RenameSpeedDialArgs.Metadata, asyncState.RenameSpeedDialArgs.NewSpeedDialDisplayName);
						}
						catch (Exception ex)
						{
							TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Called when the task to rename a speed dial directory completes.
		/// </summary>
		/// <param name="asyncState">The state of the task.</param>
		private void RenameDirectoryAsyncCompleted(AsyncDirectoryConfigurationState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					// Fire the event
					var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Directories, _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
				}
			}
		}

		/// <summary>
		/// Deletes the specified speed dial.
		/// </summary>
		/// <param name="metadata">
		/// Specifies the directory metadata of the specific speed dial.
		/// </param>
		private void DeleteSpeedDialImpl(DirectoryMetadata metadata)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					TraceTopics.Directories.status("Directory Id: {}, Speed dial name: {}", metadata.Id, metadata.DisplayName);

					// Create the request
					var msg = DirectoriesManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_DirectoryDeleteSpeedDial);
					msg.Payload.Writer.Write(metadata.Id);

					// Send the message
					DirectoriesManager.Session.SendMessageAndThrowIfError(msg);

					TraceTopics.Directories.status("Success deleted speed dial!");
				}
				catch (Exception ex)
				{
					TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Deletes the specified tracker directory.
		/// </summary>
		/// <param name="metadata">
		/// Specifies the directory metadata of the specific tracker.
		/// </param>
		private void DeleteTrackerDirectoryImpl(DirectoryMetadata metadata)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					TraceTopics.Directories.status("Directory Id: {}, Tracker Directory name: {}", metadata.Id, metadata.DisplayName);

					// Create the request
					var msg = DirectoriesManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_TrackerDirectoryDelete);
					msg.Payload.Writer.Write(metadata.Id);

					// Send the message
					DirectoriesManager.Session.SendMessageAndThrowIfError(msg);

					TraceTopics.Directories.status("Success deleted tracker directory!");
				}
				catch (Exception ex)
				{
					TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Deletes the directory based on the directory category.
		/// </summary>
		/// <param name="metadata">
		/// Specifies the directory metadata to delete.
		/// </param>
		private void DeleteDirectoryImpl(DirectoryMetadata metadata)
		{
			// This method has no trace scope of its own. The category-specific methods it calls
			// each open one.
			try
			{
				// Dispatch the deletion by category
				switch (metadata.Category)
				{
					case DirectoryMetadataCategory.SpeedDial:
						DeleteSpeedDialImpl(metadata);
						break;
					case DirectoryMetadataCategory.Tracker:
						DeleteTrackerDirectoryImpl(metadata);
						break;
					default:
						// The public entry points only pass speed-dial and tracker categories. Any
						// other category is logged as an error here and returns without sending a
						// request or throwing.
						TraceTopics.Directories.error("Unexpected directory category: {}", metadata.Category);
						break;
				}
			}
			catch (Exception ex)
			{
				TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
				throw;
			}
		}

		/// <summary>
		/// Deletes the specified directory entry.
		/// </summary>
		/// <param name="metadata">
		/// Specifies the directory metadata to delete.
		/// </param>
		/// <seealso cref="CreateSpeedDialDirectory(String,PELMEDEX.IceLib.Directories.DirectoryMetadataAccessRights)" />
		/// <seealso cref="RenameDirectory" />
		public void DeleteDirectory(DirectoryMetadata metadata)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
					try
					{
						Guard.ArgumentNotNull(metadata, "metadata");

						// Only speed-dial and tracker directories can be deleted, so any other
						// category is rejected here, before any request is built or sent.
						if (metadata.Category != DirectoryMetadataCategory.SpeedDial && metadata.Category != DirectoryMetadataCategory.Tracker)
							throw new NotSupportedException(Localization.LoadString(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session, "DirectoryCannotBeDeleted"));

						DeleteDirectoryImpl(metadata);
					}
					catch (Exception ex)
					{
						TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Deletes the specified directory entry.
		/// </summary>
		/// <param name="metadata">
		/// Specifies the directory metadata to delete.
		/// </param>
		/// <param name="completedCallback">
		/// The event to raise when the process is done if using the asynchronous style.
		/// </param>
		/// <param name="userState">
		/// The object state given to the this asynchronous operation.
		/// </param>
		/// <seealso cref="CreateSpeedDialDirectoryAsync" />
		/// <seealso cref="RenameDirectoryAsync" />
		public void DeleteDirectoryAsync(DirectoryMetadata metadata, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
					try
					{
						Guard.ArgumentNotNull(metadata, "metadata");

						// This check runs on the caller's thread before the task is queued, so an
						// unsupported category throws straight to the caller instead of arriving
						// through the completed callback.
						if (metadata.Category != DirectoryMetadataCategory.SpeedDial &&
							metadata.Category != DirectoryMetadataCategory.Tracker)
							throw new NotSupportedException(Localization.LoadString(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session, "DirectoryCannotBeDeleted"));

						// Create the private args object
						var args = new DeleteDirectoryArgs(metadata);

						// Fire off the work
						var state = new AsyncDirectoryConfigurationState(args, taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(state, DeleteDirectoryAsyncPerformTask, DeleteDirectoryAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Performs the task to delete a directory.
		/// </summary>
		/// <param name="asyncState">The state of the task.</param>
		private void DeleteDirectoryAsyncPerformTask(AsyncDirectoryConfigurationState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Directories.scope())
					{
						TraceTopics.Directories.status("Invoked. DirectoriesId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
						try
						{
							// Deletion goes through the same category dispatch as the synchronous
							// path. The category was already checked before queueing.
							DeleteDirectoryImpl(asyncState.DeleteDirectoryArgs.Metadata);
						}
						catch (Exception ex)
						{
							TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Called when the task to delete a directory completes.
		/// </summary>
		/// <param name="asyncState">The state of the task.</param>
		private void DeleteDirectoryAsyncCompleted(AsyncDirectoryConfigurationState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					// Fire the event
					var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Directories, _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
				}
			}
		}

		/// <summary>
		/// Indicates if the DirectoryConfiguration object is watching for
		/// events from the directories system.
		/// </summary>
		/// <returns>
		/// True if DirectoryConfiguration is watching for events, false otherwize.
		/// </returns>
		/// <seealso cref="StartWatching()" />
		/// <seealso cref="StopWatching" />
		public bool IsWatching()
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				try
				{
					// This reports whether this particular instance is in the cache's watch list,
					// not whether any instance is watching.
					return (_DirectoryConfigurationCacheImpl.IsWatching(this));
				}
				catch (Exception ex)
				{
					TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Instructs the DirectoryConfiguration object to start watching
		/// for events from the directories system.
		/// </summary>
		/// <seealso cref="IsWatching" />
		/// <seealso cref="StopWatching" />
		private void StartWatchingImpl()
		{
			// Check session state
			DirectoriesManager.Session.CheckSession();

			// Add to the cache's watch list, and update if we are
			// the first to watch.
			_DirectoryConfigurationCacheImpl.StartWatching(this);
		}

		/// <summary>
		/// Instructs the DirectoryConfiguration object to start watching for events from the directories system.
		/// </summary>
		/// <seealso cref="IsWatching" />
		/// <seealso cref="StopWatching" />
		public void StartWatching()
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);
					// Starting twice is refused here, outside the try block, so this
					// InvalidOperationException is not logged by the catch below.
					if (IsWatching())
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					try
					{
						StartWatchingImpl();
					}
					catch (Exception ex)
					{
						TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Instructs the DirectoryConfiguration object to start watching
		/// for events from the directories system.
		/// </summary>
		/// <param name="completedCallback">
		/// The event to raise when the process is done if using the asynchronous style.
		/// </param>
		/// <param name="userState">
		/// The object state given to the this asynchronous operation.
		/// </param>
		/// <seealso cref="IsWatching" />
		/// <seealso cref="StopWatching" />
		public void StartWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);
					// The already-watching check runs synchronously before the task is queued. Two
					// async starts issued back to back can both pass it, because neither has
					// registered yet.
					if (IsWatching())
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					try
					{
						// Fire off the work
						var state = new AsyncDirectoryConfigurationState(taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(state, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Performs the task to start watching the directories.
		/// </summary>
		/// <param name="asyncState">The state of the task.</param>
		private void StartWatchingAsyncPerformTask(AsyncDirectoryConfigurationState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Directories.scope())
					{
						TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);
						try
						{
							StartWatchingImpl();
						}
						catch (Exception ex)
						{
							TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Called when the task to start watching the directories completes.
		/// </summary>
		/// <param name="asyncState">The state of the task.</param>
		private void StartWatchingAsyncCompleted(AsyncDirectoryConfigurationState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					// Fire the event
					var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Directories, _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
				}
			}
		}

		/// <summary>
		/// Stops the watching.
		/// </summary>
		private void StopWatchingImpl()
		{
			// Remove from the cache's watch list, and update if we were
			// the last to watch.
			_DirectoryConfigurationCacheImpl.StopWatching(this);
		}

		/// <summary>
		/// Instructs the DirectoryConfiguration object to stop watching for events from the directories system.
		/// </summary>
		/// <seealso cref="IsWatching" />
		/// <seealso cref="StartWatching()" />
		public void StopWatching()
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);
					// Stopping an instance that is not watching throws. Start and stop calls must
					// therefore alternate.
					if (!IsWatching())
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					try
					{
						StopWatchingImpl();
					}
					catch (Exception ex)
					{
						TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Instructs the DirectoryConfiguration object to stop watching for events from the directories system.
		/// </summary>
		/// <param name="completedCallback">
		/// The event to raise when the process is done if using the asynchronous style.
		/// </param>
		/// <param name="userState">
		/// The object state given to the this asynchronous operation.
		/// </param>
		/// <seealso cref="IsWatching" />
		/// <seealso cref="StartWatching()" />
		public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);
					// The not-watching check runs synchronously before the task is queued, in the
					// same way as StartWatchingAsync.
					if (!IsWatching())
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					try
					{
						// Fire off the work
						var state = new AsyncDirectoryConfigurationState(taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(state, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Performs the task to stop watching the directories.
		/// </summary>
		/// <param name="asyncState">The state of the task.</param>
		private void StopWatchingAsyncPerformTask(AsyncDirectoryConfigurationState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Directories.scope())
					{
						TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);
						try
						{
							StopWatchingImpl();
						}
						catch (Exception ex)
						{
							TraceTopics.Directories.exception(ex, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Called when the task to stop watching the directories completes.
		/// </summary>
		/// <param name="asyncState">The state of the task.</param>
		private void StopWatchingAsyncCompleted(AsyncDirectoryConfigurationState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_DirectoryConfigurationCacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					// Fire the event
					var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Directories, _DirectoryConfigurationCacheImpl.DirectoriesManager.DirectoriesId);
				}
			}
		}

		/// <summary>
		/// Private class for holding the state of an asynchronous operation.
		/// </summary>
		[ComVisible(false)]
		internal class AsyncDirectoryConfigurationState : AsyncTaskState
		{
			// Members for holding settings objects
			private readonly AsyncCompletedEventHandler _CompletedCallback;
			/// <summary>
			/// Only one of the two callback fields is set, depending on the constructor. Create
			/// tasks use this one and every other task uses _CompletedCallback.
			/// </summary>
			private readonly EventHandler<CreateDirectoryCompletedEventArgs> _CreateDirectoryCompletedCallback;

			// Members for holding private args objects
			private readonly CreateSpeedDialArgs _CreateSpeedDialArgs;
			/// <summary>
			/// Exactly one args field is set per state object, matching the operation. The others
			/// stay null, so a perform step must read the args that its own start method stored.
			/// </summary>
			private readonly RenameSpeedDialArgs _RenameSpeedDialArgs;
			private readonly DeleteDirectoryArgs _DeleteDirectoryArgs;
			private readonly CreateTrackerDirectoryArgs _CreateTrackerDirectoryArgs;
			private readonly ModifyTrackerDirectoryArgs _ModifyTrackerDirectoryArgs;

			// Members for holding async results
			private string _CreateDirectoryID;

			/// <summary>
			/// Gets the callback to fire when this completes.
			/// </summary>
			public AsyncCompletedEventHandler CompletedCallback
			{
				get { return (_CompletedCallback); }
			}

			/// <summary>
			/// Gets the CreateTrackerDirectory arguments that need to be carried around.
			/// </summary>
			public CreateTrackerDirectoryArgs CreateTrackerDirectoryArgs
			{
				get { return (_CreateTrackerDirectoryArgs); }
			}

			/// <summary>
			/// Gets or sets the CreateDirectory result.
			/// </summary>
			public string CreateDirectoryId
			{
				get { return _CreateDirectoryID; }
				// This is written by the create perform step and read by the create completed
				// step.
				set { _CreateDirectoryID = value; }
			}

			/// <summary>
			/// Gets the CreateSpeedDial arguments that need to be carried around.
			/// </summary>
			public CreateSpeedDialArgs CreateSpeedDialArgs
			{
				get { return (_CreateSpeedDialArgs); }
			}

			/// <summary>
			/// Gets the RenameDirectory arguments that need to be carried around.
			/// </summary>
			public RenameSpeedDialArgs RenameSpeedDialArgs
			{
				get { return (_RenameSpeedDialArgs); }
			}

			/// <summary>
			/// Gets the ModifyTrackerDirectory arguments.
			/// </summary>
			public ModifyTrackerDirectoryArgs ModifyTrackerDirectoryArgs
			{
				get { return (_ModifyTrackerDirectoryArgs); }
			}

			/// <summary>
			/// Gets the DeleteDirectory arguments that need to be carried around.
			/// </summary>
			public DeleteDirectoryArgs DeleteDirectoryArgs
			{
				get { return (_DeleteDirectoryArgs); }
			}

			/// <summary>
			/// Gets the callback to fire when the Create action completes.
			/// </summary>
			public EventHandler<CreateDirectoryCompletedEventArgs> CreateDirectoryCompletedCallback
			{
				get { return _CreateDirectoryCompletedCallback; }
			}

			/// <summary>
			/// Constructor for low level uses that still want the exception, cancelled, and task id information.
			/// </summary>
			/// <param name="taskId">The unique task id.</param>
			/// <param name="completedCallback">The high level completed callback to fire when the async task is fully complete.</param>
			/// <param name="userState">The user state to pass along.</param>
			public AsyncDirectoryConfigurationState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				// The watch operations use this constructor. It carries no args, so every args
				// property stays null.
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Constructor for high level used when there is some custom information from the caller.
			/// </summary>
			/// <param name="createArgs">The arguments given to the call to create a tracker directory.</param>
			/// <param name="taskId">The unique task id.</param>
			/// <param name="completedCallback">The high level completed callback to fire when the async task is fully complete.</param>
			/// <param name="userState">The user state to pass along.</param>
			public AsyncDirectoryConfigurationState(CreateTrackerDirectoryArgs createArgs, long taskId, EventHandler<CreateDirectoryCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				// Both create constructors set _CreateDirectoryCompletedCallback and leave
				// CompletedCallback null.
				_CreateTrackerDirectoryArgs = createArgs;
				_CreateDirectoryCompletedCallback = completedCallback;
			}

			/// <summary>
			/// Constructor for high level used when there is some custom information from the caller.
			/// </summary>
			/// <param name="createArgs">The arguments given to the call to create a speed dial directory.</param>
			/// <param name="taskId">The unique task id.</param>
			/// <param name="completedCallback">The high level completed callback to fire when the async task is fully complete.</param>
			/// <param name="userState">The user state to pass along.</param>
			public AsyncDirectoryConfigurationState(CreateSpeedDialArgs createArgs, long taskId, EventHandler<CreateDirectoryCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				_CreateSpeedDialArgs = createArgs;
				_CreateDirectoryCompletedCallback = completedCallback;
			}

			/// <summary>
			/// Constructor for high level uses when there is some custom information from the caller.
			/// </summary>
			/// <param name="renameArgs">The arguments given to the call to rename a directory.</param>
			/// <param name="taskId">The unique task id.</param>
			/// <param name="completedCallback">The high level completed callback to fire when the async task is fully complete.</param>
			/// <param name="userState">The user state to pass along.</param>
			public AsyncDirectoryConfigurationState(RenameSpeedDialArgs renameArgs, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				// Rename, modify and delete store the plain completion callback, because they
				// return no result beyond success or failure.
				_RenameSpeedDialArgs = renameArgs;
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Constructor for high level used when there is some custom information from the caller.
			/// </summary>
			/// <param name="modifyArgs">The arguments given to the modify tracker directory call.</param>
			/// <param name="taskId">The unique task id.</param>
			/// <param name="completedCallback">The high level completed callback to fire when the async task is fully complete.</param>
			/// <param name="userState">The user state to pass along.</param>
			public AsyncDirectoryConfigurationState(ModifyTrackerDirectoryArgs modifyArgs, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_ModifyTrackerDirectoryArgs = modifyArgs;
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Constructor for high level used when there is some custom information from the caller.
			/// </summary>
			/// <param name="deleteArgs">The arguments given to the call to delete a directory.</param>
			/// <param name="taskId">The unique task id.</param>
			/// <param name="completedCallback">The high level completed callback to fire when the async task is fully complete.</param>
			/// <param name="userState">The user state to pass along.</param>
			public AsyncDirectoryConfigurationState(DeleteDirectoryArgs deleteArgs, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_DeleteDirectoryArgs = deleteArgs;
				_CompletedCallback = completedCallback;
			}
		}

		/// <summary>
		/// Private class for holding tracker create arguments.
		/// </summary>
		[ComVisible(false)]
		internal class CreateTrackerDirectoryArgs
		{
			// The underlying arguments
			private readonly string _DirectoryName;
			/// <summary>
			/// The settings object is held by reference. Changes made to it before the task runs
			/// are what get sent.
			/// </summary>
			private readonly TrackerFilterSettings _FilterSettings;

			/// <summary>
			/// Constructor for Create argument holding.
			/// </summary>
			/// <param name="directoryName">The specified new directory name being passed into CreateDirectory.</param>
			/// <param name="filterSettings">The specified filter settings being passed into CreateDirectory.</param>
			internal CreateTrackerDirectoryArgs(string directoryName, TrackerFilterSettings filterSettings)
			{
				_DirectoryName = directoryName;
				_FilterSettings = filterSettings;
			}

			/// <summary>
			/// Gets the specified tracker directory name that was passed into CreateDirectory.
			/// </summary>
			internal string TrackerDirectoryName
			{
				get { return (_DirectoryName); }
			}

			/// <summary>
			/// Gets the specified filter settings that was passed into CreateDirectory.
			/// </summary>
			internal TrackerFilterSettings FilterSettings
			{
				get { return (_FilterSettings); }
			}
		}

		/// <summary>
		/// Private class for holding speed dial Create arguments.
		/// </summary>
		[ComVisible(false)]
		internal class CreateSpeedDialArgs
		{
			// The underlying arguments
			private readonly string _SpeedDialName;
			/// <summary>
			/// The mask is stored as given and is only cast to int when the request is written.
			/// </summary>
			private readonly DirectoryMetadataAccessRights _AccessMask;

			/// <summary>
			/// Constructor for Create argument holding.
			/// </summary>
			/// <param name="speedDialName">The specified new speed dial name being passed into CreateSpeedDialDirectoryAsync.</param>
			/// <param name="accessMask">The specified access mask being passed into CreateSpeedDialDirectoryAsync.</param>
			internal CreateSpeedDialArgs(string speedDialName, DirectoryMetadataAccessRights accessMask)
			{
				_SpeedDialName = speedDialName;
				_AccessMask = accessMask;
			}

			/// <summary>
			/// Gets the specified new speed dial name that was passed into CreateSpeedDialDirectoryAsync.
			/// </summary>
			internal string SpeedDialName
			{
				get { return (_SpeedDialName); }
			}

			/// <summary>
			/// Gets the specified access rights of the speed dial directory that was passed into CreateSpeedDialDirectoryAsync.
			/// </summary>
			internal DirectoryMetadataAccessRights AccessMask
			{
				get { return (_AccessMask); }
			}
		}

		/// <summary>
		/// Private class for holding speed dial Rename arguments.
		/// </summary>
		[ComVisible(false)]
		internal class RenameSpeedDialArgs
		{
			// The underlying arguments
			private readonly DirectoryMetadata _Metadata;
			private readonly string _NewSpeedDialDisplayName;

			/// <summary>
			/// Constructor for Rename argument holding.
			/// </summary>
			/// <param name="metadata">The specified directory being passed into RenameDirectoryAsync.</param>
			/// <param name="newSpeedDialDisplayName">The specified new display name being passed into RenameDirectoryAsync.</param>
			internal RenameSpeedDialArgs(DirectoryMetadata metadata, string newSpeedDialDisplayName)
			{
				// The metadata object is held by reference until the task runs.
				_Metadata = metadata;
				_NewSpeedDialDisplayName = newSpeedDialDisplayName;
			}

			/// <summary>
			/// Gets the specified directory that was passed into RenameDirectoryAsync.
			/// </summary>
			internal DirectoryMetadata Metadata
			{
				get { return (_Metadata); }
			}

			/// <summary>
			/// Gets the specified new speed dial name that was passed into RenameDirectoryAsync.
			/// </summary>
			internal string NewSpeedDialDisplayName
			{
				get { return (_NewSpeedDialDisplayName); }
			}
		}

		/// <summary>
		/// Private class for holding tracker modify arguments.
		/// </summary>
		[ComVisible(false)]
		internal class ModifyTrackerDirectoryArgs
		{
			// The underlying arguments
			private readonly string _DirectoryId;
			private readonly string _DirectoryName;
			/// <summary>
			/// The filter settings are held by reference in the same way as in
			/// CreateTrackerDirectoryArgs.
			/// </summary>
			private readonly TrackerFilterSettings _FilterSettings;

			/// <summary>
			/// Constructor for modify argument holding.
			/// </summary>
			/// <param name="directoryId">The specified tracker directory ID being passed into ModifyTrackerDirectory.</param>
			/// <param name="directoryName">The specified tracker directory name being passed into ModifyTrackerDirectory.</param>
			/// <param name="filterSettings">The specified filter settings being passed into ModifyTrackerDirectory.</param>
			internal ModifyTrackerDirectoryArgs(string directoryId, string directoryName, TrackerFilterSettings filterSettings)
			{
				_DirectoryId = directoryId;
				_DirectoryName = directoryName;
				_FilterSettings = filterSettings;
			}

			/// <summary>
			/// Gets the specified tracker directory ID that was passed into ModifyTrackerDirectory.
			/// </summary>
			internal string TrackerDirectoryId
			{
				get { return (_DirectoryId); }
			}

			/// <summary>
			/// Gets the specified tracker directory name that was passed into ModifyTrackerDirectory.
			/// </summary>
			internal string TrackerDirectoryName
			{
				get { return (_DirectoryName); }
			}

			/// <summary>
			/// Gets the specified filter settings that was passed into ModifyTrackerDirectory.
			/// </summary>
			internal TrackerFilterSettings FilterSettings
			{
				get { return (_FilterSettings); }
			}
		}

		/// <summary>
		/// Private class for holding delete arguments.
		/// </summary>
		[ComVisible(false)]
		internal class DeleteDirectoryArgs
		{
			// The underlying arguments
			private readonly DirectoryMetadata _Metadata;

			/// <summary>
			/// Constructor for delete argument holding.
			/// </summary>
			/// <param name="metadata">The specified directory being passed into DeleteDirectoryAsync.</param>
			internal DeleteDirectoryArgs(DirectoryMetadata metadata)
			{
				// The metadata is held by reference. Its category and ID are read when the task
				// runs.
				_Metadata = metadata;
			}

			/// <summary>
			/// Gets the specified directory to delete that was passed into DeleteDirectoryAsync.
			/// </summary>
			internal DirectoryMetadata Metadata
			{
				get { return (_Metadata); }
			}
		}
	}
}
