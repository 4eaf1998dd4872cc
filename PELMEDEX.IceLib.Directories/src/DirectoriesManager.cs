using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Directories
{
	/// <summary>
	/// DirectoriesManager
	/// </summary>
	public class DirectoriesManager
	{
		//
		// Private members
		//

		private const uint AddContactNotificationEventId = 111;
		private const uint RemoveContactForDirectoryNotificationEventId = 112;
		private const uint ModifyContactNotificationEventId = 113;
		private const uint MetadataAddedNotificationEventId = 114;
		private const uint MetadataChangedNotificationEventId = 115;
		private const uint MetadataRemovedNotificationEventId = 116;
		private const uint FilterCreatedNotificationEventId = 117;
		private const uint BatchModeNotificationStartedEventId = 118;
		private const uint BatchModeNotificationStoppedEventId = 119;
		private const uint GenericTerminateWatchId = 120;
		private const uint MetadataPendingLoadCompleteNotificationEventId = 121;

		/// <summary>
		/// Request ids are in a separate space from the notification event ids, so 112 and 114 here
		/// do not refer to events 112 and 114.
		/// </summary>
		private const long FDStartDirectoryNotificationsId = 112;
		private const long MetadataNotifyWatchRequestId = 114;

		/// <summary>
		/// Manages a set of monotonically increasing numbers for instances of DirectoriesManager.
		/// </summary>
		private static long _LastInstanceId = 1;

		private static readonly ManagedWeakReferenceCache<Session, DirectoriesManager> _DirectoriesManagerCache
		 = new ManagedWeakReferenceCache<Session, DirectoriesManager>(TraceTopics.Directories);

		/// <summary>
		/// Use for locking access to the the _MetadataNotificationWatcherCache
		/// </summary>
		private static readonly Dictionary<Session, List<MetadataNotificationWatcher>> _MetadataNotificationWatcherCache = new Dictionary<Session, List<MetadataNotificationWatcher>>();

		/// <summary>
		/// Contains the event IDs needed from the Session.
		/// </summary>
		private static readonly int[] _SessionEventIds =
		{
			111, // AddContact
			113, // ModifyContact
			112, // RemoveContactFromDirectory
			114, // MetadataAdded
			121, // MetadataPendingLoadComplete
			115, // MetadataChanged
			116, // MetadataRemoved
			117, // FilterCreatedNotification
			118, // BatchModeStarted
			119, // BatchModeStopped
			120  // TerminateWatch
		};

		/// <summary>
		/// Monotonically increasing number that identifies a DirectoriesManager.
		/// </summary>
		private readonly long _InstanceId;

		/// <summary>
		/// The session this manager belongs to.
		/// </summary>
		private readonly Session _Session;

		/// <summary>
		/// Cache of generic managed objects
		/// </summary>
		private readonly DirectoryConfigurationCacheImpl _DirectoryConfigurationCacheImpl;

		/// <summary>
		/// Cache of contact directories with their corresponding contacts
		/// </summary>
		private readonly Dictionary<string, ContactDirectoryCacheImpl> _ContactDirectoryCaches = new Dictionary<string, ContactDirectoryCacheImpl>(StringComparer.CurrentCultureIgnoreCase);

		/// <summary>
		/// List of weak references to paged watches.
		/// </summary>
		private readonly ManagedWeakReferenceCache<ContactDirectoryPagedWatchImpl> _PagedWatches = new ManagedWeakReferenceCache<ContactDirectoryPagedWatchImpl>(TraceTopics.Directories);

		DirectoriesManager()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="session"></param>
		private DirectoriesManager(Session session)
		{
			using (TraceContext.SessionIdFromSession(session))
			using (TraceTopics.Directories.scope())
			{
				try
				{
					// This increment is not interlocked; it relies on the cache creating managers
					// one at a time.
					_InstanceId = _LastInstanceId++;

					// All of these objects contain a weak reference to the session and need
					// to have the session set.
					_Session = session;

					TraceTopics.Directories.status("DirectoriesId={}", DirectoriesId);

					// Add the Generic Object Cache
					_DirectoryConfigurationCacheImpl = new DirectoryConfigurationCacheImpl(this);

					// Register to listen for notifications.
					RegisterEventHandlers();
				}
				catch (Exception e)
				{
					TraceTopics.Directories.exception(e);
					throw;
				}
			}
		}

		//
		// Public properties
		//

		/// <summary>
		/// Session
		/// </summary>
		public Session Session { get { return _Session; } }

		/// <summary>
		/// Gets the unique id for this instance of the DirectoriesManager class.
		/// </summary>
		public long DirectoriesId { get { return _InstanceId; } }

		/// <summary>
		/// A cache containing the managed objects that belong to the FDGenericObjectTypeId.
		/// </summary>
		internal DirectoryConfigurationCacheImpl DirectoryConfigurationCacheImpl
		{
			get { return _DirectoryConfigurationCacheImpl; }
		}

		/// <summary>
		/// Contains cache of contact directories
		/// </summary>
		internal Dictionary<string, ContactDirectoryCacheImpl> ContactDirectoryCaches
		{
			get { return _ContactDirectoryCaches; }
		}

		/// <summary>
		/// Get the singleton instance
		/// </summary>
		/// <param name="session"></param>
		public static DirectoriesManager GetInstance(Session session)
		{
			// Gives one manager per session; the cache holds its entries through weak references.
			return _DirectoriesManagerCache.GetOrCreate(session, () => new DirectoriesManager(session));
		}

		/// <summary>
		/// Determines if the the specified paged watch exists in the current PagedWatches collection.
		/// Because the cache contains weak references, the test for existance is done by by reference verse
		/// using a reference to the actual item in the collection.
		/// </summary>
		/// <param name="pagedWatch">The paged watch to find in the collection.</param>
		/// <returns>True if the paged watch is found and false otherwise.</returns>
		internal bool PagedWatchExists(ContactDirectoryPagedWatchImpl pagedWatch)
		{
			if (pagedWatch == null)
			{
				return false;
			}

			lock (_PagedWatches)
			{
				// Must only include items that are still valid. 
				List<ContactDirectoryPagedWatchImpl> items = _PagedWatches.GetValidItems();

				foreach (ContactDirectoryPagedWatchImpl pw in items)
				{
					if (object.ReferenceEquals(pagedWatch, pw))
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Adds the paged watch to the paged watch cache.
		/// </summary>
		/// <param name="pagedWatch">The paged watch to add.</param>
		internal void AddPagedWatch(ContactDirectoryPagedWatchImpl pagedWatch)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
                    // Count is read here outside the lock, so the logged value may already be out
                    // of date.
                    TraceTopics.Directories.status("Adding paged watch. Current count={}, pw={}", _PagedWatches.Count, pagedWatch.ToString());

					lock (_PagedWatches)
					{
						// The lock is re-entrant, so PagedWatchExists can take it again on the
						// same thread.
						if (PagedWatchExists(pagedWatch))
						{
                            TraceTopics.Directories.status("Skipping -- Adding paged watch. It already exists!");
							return;
						}

						_PagedWatches.Add(pagedWatch);
					}
				}
				catch (Exception e)
				{
					TraceTopics.Directories.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Attempts to find a match by cookie id. Some cookie ids may not be
		/// unique due to the change in "Filter" management.
		/// </summary>
		/// <param name="cookieId">The cookie id to search for a match on.</param>
		/// <returns>The list of found paged watches.</returns>
		internal List<ContactDirectoryPagedWatchImpl> FindPagedWatchesByCookieId(uint cookieId)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					lock (_PagedWatches)
					{
						List<ContactDirectoryPagedWatchImpl> foundItems = new List<ContactDirectoryPagedWatchImpl>();

						_PagedWatches.PerformAction(delegate(ContactDirectoryPagedWatchImpl pw)
						{
							// More than one watch can share a cookie id, so every match is
							// collected.
							if (pw.CookieId == cookieId)
							{
								foundItems.Add(pw);
							}
						});

						return foundItems;
					}
				}
				catch (Exception e)
				{
					TraceTopics.Directories.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Handles the notification and forwards it to all paged
		/// watches to determine if the notification should be processed.
		/// </summary>
		/// <param name="data">The notification data to send to all paged watch objects.</param>
		internal void HandleNotificationData(NotificationData data)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					lock (_PagedWatches)
					{
						// The notification goes to every live watch, and each watch decides for
						// itself whether it applies.
						_PagedWatches.PerformAction(
							(ContactDirectoryPagedWatchImpl pw) => { pw.HandleNotification(data); });
					}
				}
				catch (Exception e)
				{
					TraceTopics.Directories.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Wires up the event handlers for notification messages received.
		/// </summary>
		private void RegisterEventHandlers()
		{
			using (TraceContext.SessionIdFromSession(_Session))
			using (TraceTopics.Directories.scope())
			{
				try
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}", DirectoriesId);

					EventHandler<MessageReceivedEventArgs> handler = HandleChangeNotification;

					// Add the message handlers for message notifications from the server.
					foreach (var eventId in _SessionEventIds)
					{
						TraceTopics.Directories.status("Adding handler - {}", eventId.ToString());
						// Every event id in _SessionEventIds must also have a case in
						// HandleChangeNotification, or it is only logged as unknown.
						_Session.RegisterMessageHandler(eventId, handler);
					}
				}
				catch (Exception e)
				{
					TraceTopics.Directories.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Handles a change notification from the session by adding, changing, or removing our contacts accordingly.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Arguments event arguments containing the message, if available.</param>
		private void HandleChangeNotification(object sender, MessageReceivedEventArgs e)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, EventID={}", DirectoriesId, e.Message.EventID.ToString());

					switch (e.Message.EventID)
					{
						case AddContactNotificationEventId:
							ContactDirectoryCacheImpl.HandleDirectoryContactAdded(this, e.Message);
							break;
						case ModifyContactNotificationEventId:
							ContactDirectoryCacheImpl.HandleDirectoryContactChanged(this, e.Message);
							break;
						case RemoveContactForDirectoryNotificationEventId:
							ContactDirectoryCacheImpl.HandleDirectoryContactRemoved(this, e.Message);
							break;
						case MetadataAddedNotificationEventId:
							DirectoryConfigurationCacheImpl.HandleDirectoryMetadataAdded(this, e.Message);
							break;
						case MetadataPendingLoadCompleteNotificationEventId:
							DirectoryConfigurationCacheImpl.HandleDirectoryMetadataPendingLoadComplete(this, e.Message);
							break;
						case MetadataChangedNotificationEventId:
							DirectoryConfigurationCacheImpl.HandleDirectoryMetadataChanged(this, e.Message);
							break;
						case MetadataRemovedNotificationEventId:
							DirectoryConfigurationCacheImpl.HandleDirectoryMetadataRemoved(this, e.Message);
							break;
						case FilterCreatedNotificationEventId:
							ContactDirectoryPagedWatchImpl.HandleDirectoryFilterCreatedNotification(this, e.Message);
							break;
						case BatchModeNotificationStartedEventId:
						case BatchModeNotificationStoppedEventId:
						case GenericTerminateWatchId:
							// Batch start, batch stop and terminate-watch messages carry no
							// per-directory routing here, so they go to all paged watches.
							HandleNotificationData(new NotificationData(e.Message));
							break;

						default:
							{
								TraceTopics.Directories.warning("Unknown message received EventID={}", e.Message.EventID.ToString());
								break;
							}
					}
				}
				catch (Exception exc)
				{
					TraceTopics.Directories.exception(exc);
					throw;
				}
			}
		}

		/// <summary>
		/// TryStartMetadataNotificationWatch
		/// </summary>
		/// <param name="watcher"></param>
		internal void TryStartMetadataNotificationWatch(object watcher)
		{
			if (watcher == null)
			{
				return;
			}

			// The cache is static and keyed by session, so this lock is shared by all managers.
			lock (_MetadataNotificationWatcherCache)
			{
				List<MetadataNotificationWatcher> watchers;

				if (!_MetadataNotificationWatcherCache.TryGetValue(_Session, out watchers))
				{
					// No watchers
					watchers = new List<MetadataNotificationWatcher>();
					_MetadataNotificationWatcherCache[_Session] = watchers;
				}


				if (watchers != null)
				{
					TraceTopics.Directories.note("Adding watcher {} of type {}", watcher.ToString(), watcher.GetType().ToString());
					_MetadataNotificationWatcherCache[_Session].Add(new MetadataNotificationWatcher(watcher));

					int len = watchers.Count;
					// Only the first watcher for a session sends the start request; later ones
					// share the same server-side watch.
					if (len == 1)
					{
						// Started watching; need to send the request to get the events.
						RequestMetadataNotificationWatch(true);
					}
					else
					{
						TraceTopics.Directories.note("Skipping starting metadata notifications watch request. There are {} active watcher(s), so assuming the watch is active. InstanceId={}", len, _InstanceId);
					}
				}
			}
		}

		/// <summary>
		/// TryStopMetadataNotificationWatch
		/// </summary>
		/// <param name="watcher"></param>
		internal void TryStopMetadataNotificationWatch(object watcher)
		{
			if (watcher == null)
			{
				return;
			}

			lock (_MetadataNotificationWatcherCache)
			{
				List<MetadataNotificationWatcher> watchers;
				if (_MetadataNotificationWatcherCache.TryGetValue(_Session, out watchers))
				{
					// Watchers are compared by reference to the object that was passed in when
					// they were added.
					MetadataNotificationWatcher foundWatcher = watchers.FirstOrDefault<MetadataNotificationWatcher>(w => w.Watcher == watcher);
					if (foundWatcher != null)
					{
						_MetadataNotificationWatcherCache[_Session].Remove(foundWatcher);

						int len = watchers.Count;
						// The stop request goes out only when the last watcher leaves, and the
						// session entry is removed after that.
						if (len == 0)
						{
							// Cancel the watch.
							RequestMetadataNotificationWatch(false);
							_MetadataNotificationWatcherCache.Remove(_Session);
						}
						else
						{
							TraceTopics.Directories.note("Skipping stop metadata notifications watch request. There are {} active watcher(s), so assuming the watch is active. InstanceId={}", len, _InstanceId);
						}
					}
				}
			}
		}

		/// <summary>
		/// Sends the metadata notification watch request to the OmniServer.
		/// </summary>
		private void RequestMetadataNotificationWatch(bool enableWatch)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					TraceTopics.Directories.status("enableWatch={}", enableWatch);

					// When the connection is down the request is skipped without any error, so the
					// watcher count and the server state can differ.
					if (_Session.ConnectionState == ConnectionState.Up)
					{
						// Start watching for notifications; immediately in read state.
						Message message = _Session.CreateMessage(MetadataNotifyWatchRequestId);
						message.Payload.Writer.Write(enableWatch);
						_Session.SendMessageAndThrowIfError(message);
						TraceTopics.Directories.status("Success - Metadata watch request was good");
					}
					else
					{
						TraceTopics.Directories.status("Connection was not up, so Metadata watch request was not sent.");
					}
				}
				catch (Exception e)
                {
                    TraceTopics.Directories.exception(e, "No watch available for Metadata!");
                    throw;
				}
			}
		}

		#region ContactDirectoryCache watch methods

		/// <summary>
		/// Sends message the OmniServer to stop the contact directory watch
		/// </summary>
		internal void StopContactDirectoryWatch(ContactDirectoryCacheImpl contactDirectoryCacheImpl)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					if (_Session.ConnectionState != ConnectionState.Up)
					{
						TraceTopics.Statistics.status("Session.ConnectionState is not Up. Session is in the disconnected state");
						return;
					}

					TraceTopics.Directories.status("Attempting to stop notifications for the Contact Directory...");
					Message message = _Session.CreateMessage(FDStartDirectoryNotificationsId);
					// The payload order is a flag of false to stop, then the notify type, then the
					// directory id; the server reads it in that order.
					message.Payload.Writer.Write(false).Write((Int32)NotifyType.Contact).Write(contactDirectoryCacheImpl.Metadata.Id);

					_Session.SendMessageAndThrowIfError(message);
				}
				catch (Exception e)
				{
					TraceTopics.Directories.exception(e);
					throw;
				}
			}
		}
		#endregion
	}
}
