using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using Version = System.Version;
using System.Runtime.CompilerServices;
using System.Threading;

namespace PELMEDEX.IceLib.Directories
{
	/// <summary>
	/// Manages a contact directory in the collaboration server.
	/// </summary>
	/// <PELMEDEXPublicAPI />
	/// <PELMEDEXThreadSafe />
	public class ContactDirectory
	{
		#region private

		internal InstanceId _InstanceId = new InstanceId();
		/// <summary>
		/// Defaults to true; only the constructor that takes enableCaching can turn it off.
		/// </summary>
		private bool _CachingEnabled = true;

		/// <summary>
		/// We only want to refresh a given directory once a five minutes. Public directories only.
		/// </summary>
		private const int _RefreshInterval = 5;

		/// <summary>
		/// Initialised to construction time, not to a minimum value. A public directory therefore
		/// cannot be refreshed during the first five minutes of this instance's life.
		/// </summary>
		private DateTime _LastRefreshTime = DateTime.Now;

		private ContactDirectoryCacheImpl _CacheImpl;
		private DirectoryMetadata _Metadata;
		private IPagedWatchImpl _PagedWatchImpl;
		private ViewMode _ViewMode;
		private event EventHandler<DirectoryEventArgs<ContactEntry>> m_ContactDirectoryChanged;
		private event EventHandler<ContactCountEventArgs> m_ContactCountChanged;

		#endregion

		/// <summary>
		/// Initializes a type of ContactDirectory.
		/// </summary>
		private ContactDirectory()
		{
		}

		/// <summary>
		/// Gets a debug string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// _Metadata is set by every constructor.
			return string.Format("CD:Cat={0},Id={1},Name={2},Mode={3}",
				_Metadata.Category, _Metadata.Id, _Metadata.DisplayName, _ViewMode.ToString());
		}

		/// <summary>
		/// Initializes a new instance of the ContactDirectory class.
		/// </summary>
		/// <param name="manager">
		/// DirectoriesManager instance.
		/// </param>
		/// <param name="metadata">
		/// DirectoryMetadata instance.
		/// </param>
		public ContactDirectory(DirectoriesManager manager, DirectoryMetadata metadata)
		{
			TraceTopics.Directories.status("ContactDirectory CTOR: enableCaching defaulted to TRUE. InstanceId={}", _InstanceId);

			try
			{
				// Arguments are checked before CommonConstruct, so a null argument never reaches
				// the shared cache map.
				Guard.ArgumentNotNull(manager, "manager");
				Guard.ArgumentNotNull(metadata, "metadata");

				CommonConstruct(manager, metadata, true);
			}
			catch (System.Exception e)
			{
				TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
				throw;
			}
		}

		/// <summary>
		/// Initializes a new instance of the ContactDirectory class.
		/// </summary>
		/// <param name="manager">
		/// DirectoriesManager instance.
		/// </param>
		/// <param name="metadata">
		/// DirectoryMetadata instance.
		/// </param>
		/// <param name="enableCaching">
		/// Enable or disable caching capability.
		/// </param>
		/// <remarks>
		/// Clients observes performance improvement when paged view mode is used. Enabling caching in that case introduces additional
		/// traffic on the network and increased memory utilization, which contradicts to the goals of paged watching.
		/// If it is desired to use paged watch and still use caching (if some feature requires it)
		/// this constructor allows disabling caching.
		/// Concurrently with cached view mode the effect of this constructor is negligible.
		/// </remarks>
		public ContactDirectory(DirectoriesManager manager, DirectoryMetadata metadata, bool enableCaching)
		{
			TraceTopics.Directories.status("ContactDirectory CTOR: enableCaching {}, InstanceId={}", enableCaching.ToString(), _InstanceId);

			try
			{
				Guard.ArgumentNotNull(manager, "manager");
				Guard.ArgumentNotNull(metadata, "metadata");

				CommonConstruct(manager, metadata, enableCaching);
			}
			catch (System.Exception e)
			{
				TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
				throw;
			}
		}


		/// <summary>
		/// Common constructor
		/// </summary>
		/// <param name="manager">
		/// DirectoriesManager instance.
		/// </param>
		/// <param name="metadata">
		/// DirectoryMetadata instance.
		/// </param>
		/// <param name="enableCaching">
		/// Enable or disable caching capability.
		/// </param>
		private void CommonConstruct(DirectoriesManager manager, DirectoryMetadata metadata, bool enableCaching)
		{
			// The tracker is bound to the manager's session; every async operation on this
			// instance is queued through it.
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncContactDirectoryState>(manager.Session);
			_CachingEnabled = enableCaching;
			_Metadata = metadata;


			// use existing contact directory cache if exists, otherwise create new 
			if (!manager.ContactDirectoryCaches.TryGetValue(metadata.Id, out _CacheImpl))
			{
				_CacheImpl = new ContactDirectoryCacheImpl(manager, metadata, _CachingEnabled);
				// Add throws if the key already exists. The lookup and the insert are two separate
				// steps with no lock here, so two constructors racing on the same id can collide.
				manager.ContactDirectoryCaches.Add(metadata.Id, _CacheImpl);
			}

			Version serverVersion = manager.Session.SessionManagerVersion;
			TraceTopics.Directories.status("ContactDirectory version {}", serverVersion.ToString());
			// Servers with a major version below 3 get the older paged-watch implementation, which
			// also takes the caching flag. Version 3 and later use the newer one, which does not.
			// For example, 2.4 selects ContactDirectoryPagedWatch24Impl and 3.0 selects
			// ContactDirectoryPagedWatchImpl.
			if (serverVersion.Major < 3)
			{
				_PagedWatchImpl = new ContactDirectoryPagedWatch24Impl(manager, metadata, this, _CachingEnabled);
			}
			else
			{
				_PagedWatchImpl = new ContactDirectoryPagedWatchImpl(manager, metadata, this);
			}
		}

		/// <summary>
		/// Initializes a new instance of the ContactDirectory class for internal use, where you want
		/// to provide the pagedWatchImpl and whether the cache is enabled.
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="metadata"></param>
		/// <param name="pagedWatchImpl"></param>
		/// <param name="enableCaching">
		/// Enable or disable caching capability.
		/// </param>
		internal ContactDirectory(DirectoriesManager manager, DirectoryMetadata metadata, ContactDirectoryPagedWatch24Impl pagedWatchImpl, bool enableCaching)
		{
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncContactDirectoryState>(manager.Session);
			_Metadata = metadata;

			if (!manager.ContactDirectoryCaches.TryGetValue(metadata.Id, out _CacheImpl))
			{
				_CacheImpl = new ContactDirectoryCacheImpl(manager, metadata, enableCaching);
				manager.ContactDirectoryCaches.Add(metadata.Id, _CacheImpl);
			}
			// The given paged implementation is used as is, whatever the server version.
			_PagedWatchImpl = pagedWatchImpl;
		}


		#region Entry Properties

		/// <summary>
		/// Gets a contact entry.
		/// </summary>
		/// <param name="entryId"></param>
		/// <returns>Returns a ContactEntry object.</returns>
		public ContactEntry GetEntry(string entryId)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					try
					{
						TraceTopics.Directories.status("InstanceId={}. Getting entry {}", _InstanceId, entryId);

						if (!IsWatching())
						{
							throw new NotCachedException(Metadata.DisplayName);
						}

						// The list is copied before searching so the search runs on a fixed
						// snapshot, even if the watched list changes while Find is running.
						var copyOfOnceCachedContacts = new List<ContactEntry>(GetList());

						MatchByEntryId match = new MatchByEntryId(entryId);

						// Returns null when no entry matches. Entry ids are compared without
						// regard to case.
						return copyOfOnceCachedContacts.Find(match.Match);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets a snapshot of the watched list.
		/// </summary>
		/// <returns>Returns ReadOnlyCollection of ContactEntries</returns>
		public ReadOnlyCollection<ContactEntry> GetList()
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					try
					{
						if (!IsWatching())
						{
							throw new NotCachedException(Metadata.DisplayName);
						}
						// A snapshot comes from the shared cache in Cached mode and from the paged
						// implementation in Paged mode. Any other mode throws, just as not
						// watching does.
						switch (_ViewMode)
						{
							case ViewMode.Cached:
								return _CacheImpl.GetAllWatchedObjects(this).AsReadOnly();
							case ViewMode.Paged:
								return _PagedWatchImpl.GetPagedWatchedObjects();
							default:
								throw new NotCachedException(Metadata.DisplayName);
						}
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the total count of contacts when the list is first cached.
		/// This count is not updated when more contacts are added to the list by
		/// actions from the client or performed by someone else.
		/// </summary>
		public int TotalCount
		{
			get
			{
				using (TraceContext.SessionIdFromSession(this.DirectoriesManager.Session))
				{
					try
					{
						if (!IsWatching())
						{
							throw new NotCachedException(Metadata.DisplayName);
						}

						int result = 0;
						switch (_ViewMode)
						{
							case ViewMode.Cached:
								result = _CacheImpl.GetTotalCount(this);
								break;
							case ViewMode.Paged:
								result = _PagedWatchImpl.GetTotalCount();
								break;
							default:
								// This property returns 0 for an unexpected mode, whereas
								// FilteredCount and GetList throw. Callers may see 0 here without
								// any error.
								TraceTopics.Directories.warning("Unexpected mode {}, returning a zero count", _ViewMode);
								break;
						}
						return result;
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the total count of contacts based on the Filter property.
		/// This count is not updated when more contacts are added to the
		/// list by actions from the client or performed by someone else.
		/// </summary>
		public int FilteredCount
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
				{
					try
					{
						if (!IsWatching())
						{
							throw new NotCachedException(Metadata.DisplayName);
						}

						switch (_ViewMode)
						{
							// In Cached mode there is no filter, so this equals TotalCount.
							case ViewMode.Cached:
								return _CacheImpl.GetTotalCount(this);
							case ViewMode.Paged:
								return _PagedWatchImpl.GetFilteredCount();
							default:
								throw new NotCachedException(Metadata.DisplayName);
						}
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the list of cached contact entries.
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="icServer">Must name the collaboration server in the format of {host}:{port}.</param>
		/// <param name="directoryMetadataId">The id of the directory metadata whose cached file is read.</param>
		/// <returns></returns>
		public static ReadOnlyCollection<ContactEntry> GetCachedDirectory(string userId, string icServer, string directoryMetadataId)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					Guard.ArgumentNotNull(directoryMetadataId, "directoryMetadataId");
					Guard.ArgumentNotNull(icServer, "icServer");

					// Empty strings are rejected after the null checks, with separate messages for
					// server, user and metadata id. The order of checks decides which error a
					// caller sees first.
					if (icServer.Length == 0)
					{
						throw new ArgumentException(Localization.LoadStringWithThreadCulture("ICServerIsEmpty"), "icServer");
					}

					Guard.ArgumentNotNull(userId, "userId");

					if (userId.Length == 0)
					{
						throw new ArgumentException(Localization.LoadStringWithThreadCulture("UserIdIsEmpty"), "userId");
					}

					if (directoryMetadataId.Length == 0)
					{
						throw new ArgumentException(Localization.LoadStringWithThreadCulture("MetadataIdIsEmpty"), "directoryMetadataId");
					}

					TraceTopics.Directories.status("Getting cached file: host={}, user={}, directoryMetadataId={}", icServer, userId, directoryMetadataId);

					// This reads from the local file for the given user, server and directory. It
					// needs no session and no watch.
					ContactDirectoryFile file = new ContactDirectoryFile(new ContactDirectoryParameters(userId, icServer, directoryMetadataId, true));

					List<ContactEntry> contactDirectory = new List<ContactEntry>();

					List<ContactEntryImpl> list = file.ReadContactDirectory();

					// Each stored entry is wrapped in a new public ContactEntry. An empty file
					// gives an empty read-only list, not null.
					foreach (ContactEntryImpl contactEntryImpl in list)
					{
						contactDirectory.Add(new ContactEntry(contactEntryImpl));
					}

					return contactDirectory.AsReadOnly();
				}
				catch (System.Exception e)
				{
					TraceTopics.Directories.exception(e);
					throw;
				} // catch
			}
		}

		#endregion

		#region General Methods

		/// <summary>
		/// Gets whether the object is currently being watched. In order for a change in this value to
		/// be noticed, a ContactDirectoryChanged event must be handled.
		/// </summary>
		/// <returns></returns>
		public bool IsWatching()
		{
			bool watching = false;
			// Mode None, or any mode not listed, counts as not watching. In Cached mode the answer
			// comes from the shared cache for this instance.
			switch (_ViewMode)
			{
				case ViewMode.Cached:
					watching = _CacheImpl.IsWatching(this);
					break;
				case ViewMode.Paged:
					watching = _PagedWatchImpl.IsWatching();
					break;
				default:
					watching = false;
					break;
			}
			return watching;
		}

		/// <summary>
		/// Gets the metadata about this directory. This value is set at initialization and
		/// can be used throughout this instance's lifetime.
		/// </summary>
		public DirectoryMetadata Metadata
		{
			get
			{
				return _Metadata;
			}
		}

		/// <summary>
		/// Gets the DirectoriesManager instance that created this object.
		/// </summary>
		public DirectoriesManager DirectoriesManager
		{
			get
			{
				return _CacheImpl.DirectoriesManager;
			}
		}

		#endregion

		#region Permissions properties

		/// <summary>
		/// Checks to see if the directory owner is the user.
		/// </summary>
		/// <returns>Whether the user owns the directory</returns>
		internal bool IsDirectoryOwner()
		{
			bool isDirectoryOwner = false;

			// Owner ids are compared ordinally and without regard to case. A null owner id matches
			// only a null session user id.
			if (string.Equals(Metadata.OwnerId, DirectoriesManager.Session.UserId, StringComparison.OrdinalIgnoreCase))
			{
				isDirectoryOwner = true;
			}

			return isDirectoryOwner;
		}


		/// <summary>
		/// Checks to see if the user owns the entry.
		/// </summary>
		/// <param name="entry">A contact entry</param>
		/// <returns>Whether the user owns the entry</returns>
		internal bool IsOwner(ContactEntry entry)
		{
			bool IsEntryOwner = false;

			// A null entry is never owned.
			if (entry != null && string.Equals(entry.OwnerId, DirectoriesManager.Session.UserId, StringComparison.OrdinalIgnoreCase))
			{
				IsEntryOwner = true;
			}

			return IsEntryOwner;
		}

		/// <summary>
		/// Determines if the user is able to create an entry within the directory
		/// </summary>
		/// <returns>Whether the user can create entries</returns>
		public bool CanCreateEntry()
		{
			// The directory owner may create entries in a speed dial directory, or in any
			// directory when the server lacks per-record privileges at feature version 1. In every
			// other case the metadata must carry the Create right.
			if (IsDirectoryOwner()
				&& (Metadata.Category == DirectoryMetadataCategory.SpeedDial || !DirectoriesManager.Session.FeatureVersionSettings.SupportsFeatureVersion(InternalSupportedServerFeature.DirectoriesPerRecordPrivileges, 1)))
			{
				return true;
			}

			if ((Metadata.AccessRights & DirectoryMetadataAccessRights.Create) == DirectoryMetadataAccessRights.Create)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Determines if the user is able to refresh the directory
		/// </summary>
		/// <returns>Whether the user can refresh the directory</returns>
		public bool CanRefreshContacts()
		{
			if (Metadata.CanRefresh)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Determines if the user is able to delete the entry
		/// </summary>
		/// <param name="entry">A contact entry</param>
		/// <returns>Whether the user can delete the entry</returns>
		public bool CanDeleteEntry(ContactEntry entry)
		{
			using (TraceContext.SessionIdFromSession(this.DirectoriesManager.Session))
			{
				try
				{
					Guard.ArgumentNotNull(entry, "entry");

					// Directory-level gate first: either the Delete right, or ownership under the
					// same speed dial or no-per-record-privileges rule used for creation. Only
					// after passing it are per-entry checks made.
					if ((Metadata.AccessRights & DirectoryMetadataAccessRights.Delete) == DirectoryMetadataAccessRights.Delete ||
						(IsDirectoryOwner() && (Metadata.Category == DirectoryMetadataCategory.SpeedDial || !DirectoriesManager.Session.FeatureVersionSettings.SupportsFeatureVersion(InternalSupportedServerFeature.DirectoriesPerRecordPrivileges, 1))))
					{
						// Inside the gate, speed dial entries are always deletable.
						if (Metadata.Category == DirectoryMetadataCategory.SpeedDial)
						{
							return true;
						}

						if (IsOwner(entry))
						{
							return true;
						}

						if ((entry.AccessRights & ContactAccessRights.Delete) == ContactAccessRights.Delete)
						{
							return true;
						}

						if (Metadata.DirectoryAdmin)
						{
							return true;
						} // if

					} // if

					return false;
				}
				catch (System.Exception e)
				{
					TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Determines if the user is able to update the entry
		/// </summary>
		/// <param name="entry">A contact entry</param>
		/// <returns>Whether the user can update the entry</returns>
		public bool CanUpdateEntry(ContactEntry entry)
		{
			using (TraceContext.SessionIdFromSession(this.DirectoriesManager.Session))
			{
				try
				{
					Guard.ArgumentNotNull(entry, "entry");

					if ((Metadata.AccessRights & DirectoryMetadataAccessRights.Update) == DirectoryMetadataAccessRights.Update ||
						(IsDirectoryOwner() && (Metadata.Category == DirectoryMetadataCategory.SpeedDial || !DirectoriesManager.Session.FeatureVersionSettings.SupportsFeatureVersion(InternalSupportedServerFeature.DirectoriesPerRecordPrivileges, 1))))
					{
						// Inside the gate, speed dial entries are never updatable through this
						// method. Their designation goes through CanUpdatePrimaryNumberDesignation
						// and UpdateSpeedDialLink instead.
						if (Metadata.Category == DirectoryMetadataCategory.SpeedDial)
						{
							return false;
						}

						if (IsOwner(entry))
						{
							return true;
						}

						if ((entry.AccessRights & ContactAccessRights.Update) == ContactAccessRights.Update)
						{
							return true;
						}

						if (Metadata.DirectoryAdmin)
						{
							return true;
						} // if

					} // if

					return false;
				}
				catch (System.Exception e)
				{
					TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}


		/// <summary>
		/// Determines if the user is able to update the primary number designation of a contact entry within the directory.
		/// </summary>
		/// <param name="entry">A contact entry</param>
		/// <returns>Whether the user can change the primary number designation</returns>
		public bool CanUpdatePrimaryNumberDesignation(ContactEntry entry)
		{
			using (TraceContext.SessionIdFromSession(this.DirectoriesManager.Session))
			{
				try
				{
					Guard.ArgumentNotNull(entry, "entry");

					// For speed dial directories this is always true, even though CanUpdateEntry
					// returns false for them. Elsewhere it follows CanUpdateEntry exactly.
					bool canUpdatePrimaryNumberDesignation = (Metadata.Category == DirectoryMetadataCategory.SpeedDial) || CanUpdateEntry(entry);
					return canUpdatePrimaryNumberDesignation;
				}
				catch (System.Exception e)
				{
					TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		#endregion

		#region Views

		/// <summary>
		/// Initializes or clears the records fetched for a particular view.
		/// this function must not throw
		/// </summary>
		private void InitView(ContactDirectoryWatchSettings settings)
		{
			// The previous view is cleared first so a paged watch from an earlier StartWatching is
			// reset before the mode changes. A null settings object means cached watching; any
			// non-null settings means paged.
			ClearView();

			if (settings == null)
			{
				_ViewMode = ViewMode.Cached;
			}
			else
			{
				_ViewMode = ViewMode.Paged;
			}
		}


		/// <summary>
		/// Clears out the records of the current view. Also, clears out or "unregisters" its view mode.
		/// </summary>
		private void ClearView()
		{
			// Only Paged mode holds per-instance paged state that needs resetting. Cached state
			// lives in the shared cache and is released through StopWatching there instead.
			if (_ViewMode == ViewMode.Paged)
			{
				_PagedWatchImpl.ResetPagedWatch();
			}

			// clear it all out
			_ViewMode = ViewMode.None;
		}

		#endregion

		#region Events
		/// <summary>
		/// This event is raised when one or more contacts have changed.
		/// </summary>
		public event EventHandler<DirectoryEventArgs<ContactEntry>> ContactDirectoryChanged
		{
			// The synchronized accessors lock this instance, so adding and removing handlers from
			// different threads do not lose each other.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_ContactDirectoryChanged += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_ContactDirectoryChanged -= value; }
		}

		/// <summary>
		/// This event is raised when the number of contacts change.
		/// </summary>
		public event EventHandler<ContactCountEventArgs> ContactCountChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_ContactCountChanged += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_ContactCountChanged -= value; }
		}

		/// <summary>
		/// Called when objects have changed in the directory.
		/// </summary>
		/// <param name="changed">A list of changed contact entries.</param>
		/// <param name="added">A list of the newly added contact entries.</param>
		/// <param name="removed">A list of the removed contact entries.</param>
		internal void OnObjectsChanged(SortedList<ContactEntry, List<Enum>> changed, List<ContactEntry> added, List<ContactEntry> removed)
		{
			try
			{
				TraceTopics.Directories.status("DirectoriesId={}, InstanceId={}", DirectoriesManager.DirectoriesId, _InstanceId);

				SortedList<ContactEntry, List<Enum>> contactsChangedList = (changed != null) ? (changed) : (new SortedList<ContactEntry, List<Enum>>());
				List<ContactEntry> contactAddedList = (added != null) ? (added) : (new List<ContactEntry>());
				List<ContactEntry> contactRemovedList = (removed != null) ? (removed) : (new List<ContactEntry>());

				// The event is raised only when at least one list is non-empty. Null lists are
				// replaced by empty ones so handlers never receive null collections.
				if (contactsChangedList.Count > 0 || contactAddedList.Count > 0 || contactRemovedList.Count > 0)
				{
					DirectoryEventArgs<ContactEntry> eventArguments = new DirectoryEventArgs<ContactEntry>(contactsChangedList, contactAddedList, contactRemovedList);

					TraceTopics.Directories.note("calling SafeRaise - changed {}, added {}, removed {}",
						contactsChangedList.Count, contactAddedList.Count, contactRemovedList.Count);

					// SafeRaise receives the delegate as it stands at this moment. Handlers added
					// or removed during raising do not affect this call.
					EventHelper.SafeRaise(m_ContactDirectoryChanged, this, eventArguments, TraceTopics.Directories, _InstanceId);
				}
				else
				{
					TraceTopics.Directories.note("Nothing has changed");
				}
			}
			catch (System.Exception e)
			{
				TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
				throw;
			}
		}

		/// <summary>
		/// Called when the watch count changes.
		/// </summary>
		internal void OnContactCountChanged(int filteredCount, int unfilteredCount)
		{
			try
			{
				TraceTopics.Directories.note("calling SafeRaise - Count changed, filter count={}, unfiltered count={}", filteredCount, unfilteredCount);

				ContactCountEventArgs eventArguments = new ContactCountEventArgs(filteredCount, unfilteredCount);
				EventHelper.SafeRaise(m_ContactCountChanged, this, eventArguments, TraceTopics.Directories, _InstanceId);
			}
			catch (System.Exception e)
			{
				TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
				throw;
			}
		}
		#endregion

		#region Asynchronous Methods

		private AsyncTaskTracker<AsyncContactDirectoryState> _AsyncTaskTracker;
		internal AsyncTaskTracker<AsyncContactDirectoryState> AsyncTaskTracker
		{
			get
			{
				return _AsyncTaskTracker;
			}
		}

		internal class MatchByEntryId
		{
			readonly string _EntryId;

			public MatchByEntryId(string entryId)
			{
				_EntryId = entryId;
			}

			public bool Match(ContactEntry entry)
			{
				// Case-insensitive comparison. A null entry id on either side compares as less
				// than any non-null string, so it never matches a non-null id.
				if (string.Compare(entry.EntryId, _EntryId, true) != 0)
				{
					return false;
				}

				return true;
			}
		}


		internal class AsyncContactDirectoryState : AsyncTaskState
		{
			private readonly ContactDirectory _ContactDirectory;
			private readonly AsyncCompletedEventHandler _CompletedCallback;
			private readonly CreateContactEntryArgs _CreateContactEntryArgs;

			private readonly UpdateContactEntryArgs _UpdateContactEntryArgs;
			private readonly DeleteContactEntryArgs _DeleteContactEntryArgs;
			private readonly UpdateSpeedDialLinkArgs _UpdateSpeedDialLinkArgs;
			private readonly CreateSpeedDialLinkArgs _CreateSpeedDialLinkArgs;
			private readonly StartWatchingArgs _StartWatchingArgs;
			private readonly ChangeWatchedArgs _ChangeWatchedArgs;

			public ContactDirectory ContactDirectory
			{
				get { return _ContactDirectory; }
			}

			public AsyncCompletedEventHandler CompletedCallback
			{
				get { return _CompletedCallback; }
			}

			public CreateContactEntryArgs CreateContactEntryArgs
			{
				get { return _CreateContactEntryArgs; }
			}

			public UpdateContactEntryArgs UpdateContactEntryArgs
			{
				get { return _UpdateContactEntryArgs; }
			}

			public DeleteContactEntryArgs DeleteContactEntryArgs
			{
				get { return _DeleteContactEntryArgs; }
			}

			public UpdateSpeedDialLinkArgs UpdateSpeedDialLinkArgs
			{
				get { return _UpdateSpeedDialLinkArgs; }
			}

			public CreateSpeedDialLinkArgs CreateSpeedDialLinkArgs
			{
				get { return _CreateSpeedDialLinkArgs; }
			}

			public StartWatchingArgs StartWatchingArgs
			{
				get { return _StartWatchingArgs; }
			}

			public ChangeWatchedArgs ChangeWatchedArgs
			{
				get { return _ChangeWatchedArgs; }
			}

			public AsyncContactDirectoryState(ContactDirectory cd, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_ContactDirectory = cd;
				_CompletedCallback = completedCallback;
			}


			public AsyncContactDirectoryState(ContactDirectory cd, CreateContactEntryArgs createArgs, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_ContactDirectory = cd;
				_CreateContactEntryArgs = createArgs;
				_CompletedCallback = completedCallback;
			}


			public AsyncContactDirectoryState(ContactDirectory cd, UpdateContactEntryArgs updateArgs, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_ContactDirectory = cd;
				_UpdateContactEntryArgs = updateArgs;
				_CompletedCallback = completedCallback;
			}

			public AsyncContactDirectoryState(ContactDirectory cd, DeleteContactEntryArgs deleteArgs, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_ContactDirectory = cd;
				_DeleteContactEntryArgs = deleteArgs;
				_CompletedCallback = completedCallback;
			}

			public AsyncContactDirectoryState(ContactDirectory cd, UpdateSpeedDialLinkArgs updateLinkArgs, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_ContactDirectory = cd;
				_UpdateSpeedDialLinkArgs = updateLinkArgs;
				_CompletedCallback = completedCallback;
			}

			public AsyncContactDirectoryState(ContactDirectory cd, CreateSpeedDialLinkArgs createLinkArgs, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_ContactDirectory = cd;
				_CreateSpeedDialLinkArgs = createLinkArgs;
				_CompletedCallback = completedCallback;
			}

			public AsyncContactDirectoryState(ContactDirectory cd, StartWatchingArgs startWatchingArgs, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_ContactDirectory = cd;
				_StartWatchingArgs = startWatchingArgs;
				_CompletedCallback = completedCallback;
			}

			public AsyncContactDirectoryState(ContactDirectory cd, ChangeWatchedArgs ChangeWatchedArgs, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_ContactDirectory = cd;
				_ChangeWatchedArgs = ChangeWatchedArgs;
				_CompletedCallback = completedCallback;
			}
		}

		internal class CreateContactEntryArgs
		{
			private readonly EditableContactEntry _EditableEntry;

			internal CreateContactEntryArgs(EditableContactEntry entry)
			{
				_EditableEntry = entry;
			}

			internal EditableContactEntry EditableEntry
			{
				get { return _EditableEntry; }
			}
		}

		internal class UpdateContactEntryArgs
		{
			private readonly EditableContactEntry _EditableEntry;

			internal UpdateContactEntryArgs(EditableContactEntry entry)
			{
				_EditableEntry = entry;
			}

			internal EditableContactEntry EditableEntry
			{
				get { return _EditableEntry; }
			}
		}

		internal class DeleteContactEntryArgs
		{
			private readonly string _EntryId;

			internal DeleteContactEntryArgs(string entryId)
			{
				_EntryId = entryId;
			}

			internal string EntryId
			{
				get { return _EntryId; }
			}
		}


		internal class UpdateSpeedDialLinkArgs
		{
			private readonly ContactEntry _SpeedDialEntry;
			private readonly ContactPrimaryNumberDesignation _PrimaryNumberDesignation;

			public ContactEntry SpeedDialEntry
			{
				get { return _SpeedDialEntry; }
			}

			public ContactPrimaryNumberDesignation PrimaryNumberDesignation
			{
				get { return _PrimaryNumberDesignation; }
			}

			public UpdateSpeedDialLinkArgs(ContactEntry speedDialEntry, ContactPrimaryNumberDesignation designation)
			{
				_SpeedDialEntry = speedDialEntry;
				_PrimaryNumberDesignation = designation;
			}
		}

		internal class CreateSpeedDialLinkArgs
		{
			private readonly DirectoryMetadata _SpeedDialDirectoryMetadata;
			private readonly ContactEntry _LinkedContactEntry;
			private readonly ContactPrimaryNumberDesignation _PrimaryNumberDesignation;

			public DirectoryMetadata SpeedDialDirectoryMetadata
			{
				get { return _SpeedDialDirectoryMetadata; }
			}

			public ContactEntry LinkedContactEntry
			{
				get { return _LinkedContactEntry; }
			}

			public ContactPrimaryNumberDesignation PrimaryNumberDesignation
			{
				get { return _PrimaryNumberDesignation; }
			}

			public CreateSpeedDialLinkArgs(DirectoryMetadata speedDialDirectoryMetadata, ContactEntry linkedContactEntry, ContactPrimaryNumberDesignation designation)
			{
				_SpeedDialDirectoryMetadata = speedDialDirectoryMetadata;
				_LinkedContactEntry = linkedContactEntry;
				_PrimaryNumberDesignation = designation;
			}
		}

		internal class StartWatchingArgs
		{
			private int _RunningTotalCount;
			private int _Cancelled;
			private ContactDirectoryWatchSettings _WatchSettings;

			internal StartWatchingArgs()
			{
			}

			internal ContactDirectoryWatchSettings WatchSettings
			{
				get
				{
					return _WatchSettings;
				}
				set
				{
					_WatchSettings = value;
				}
			}

			internal int RunningTotalCount
			{
				get
				{
					return _RunningTotalCount;
				}
				set
				{
					_RunningTotalCount = value;
				}
			}

			public bool Cancelled
			{
				get
				{
					if (_Cancelled == 0)
					{
						return false;
					}

					return true;
				}
				set
				{
					// Stored as an int so Interlocked.Exchange can set it atomically: 1 means
					// cancelled and 0 means not cancelled.
					Interlocked.Exchange(ref _Cancelled, value ? 1 : 0);
				}
			}
		}

		internal class ChangeWatchedArgs
		{
			private ContactDirectoryWatchSettings _WatchSettings;

			internal ChangeWatchedArgs()
			{
			}

			internal ContactDirectoryWatchSettings WatchSettings
			{
				get
				{
					return _WatchSettings;
				}
				set
				{
					_WatchSettings = value;
				}
			}
		}

		/// <summary>
		/// Adds or updates a contact directory entry asynchronously.
		/// </summary>
		/// <param name="editableEntry"></param>
		private void CreateContactEntryImpl(EditableContactEntry editableEntry)
		{
			AddOrUpdateContactEntry(editableEntry);
		}

		/// <summary>
		/// Adds a contact directory entry.
		/// </summary>
		/// <param name="editableEntry"></param>
		/// <remarks>The EntryId property of parameter editableEntry must be an empty string to create a new ContactDirectoryEntry.</remarks>
		public void CreateContactEntry(EditableContactEntry editableEntry)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);
					try
					{
						Guard.ArgumentNotNull(editableEntry, "editableEntry");

						// Creation requires an empty EntryId; the server assigns the id. A
						// non-empty id belongs in UpdateContactEntry.
						if (editableEntry.EntryId.Length != 0)
						{
							throw new ArgumentException(Localization.LoadString(_CacheImpl.DirectoriesManager.Session, "EntryIdNotEmpty"), "editableEntry");
						}

						CreateContactEntryImpl(editableEntry);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Adds a contact directory entry asynchronously.
		/// </summary>
		/// <param name="editableEntry"></param>
		/// <param name="completedCallback"></param>
		/// <param name="userState"></param>
		public void CreateContactEntryAsync(EditableContactEntry editableEntry, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task id is created before the tracing scopes so the scopes can carry it. A call
			// that then fails validation still uses up an id.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);
					try
					{
						Guard.ArgumentNotNull(editableEntry, "editableEntry");

						// Validation happens on the caller's thread, so bad arguments throw here
						// and are not reported through the completion callback.
						if (editableEntry.EntryId.Length != 0)
						{
							throw new ArgumentException(Localization.LoadString(_CacheImpl.DirectoriesManager.Session, "EntryIdNotEmpty"), "editableEntry");
						}

						CreateContactEntryArgs createArgs = new CreateContactEntryArgs(editableEntry);
						AsyncContactDirectoryState asyncState = new AsyncContactDirectoryState(this, createArgs, taskId, completedCallback, userState);

						// The work and its completion are handed to the tracker. Any failure in
						// the work is reported through the completion callback's exception.
						_AsyncTaskTracker.PerformTask(asyncState, CreateContactEntryAsyncPerformTask, CreateContactEntryAsyncCompleted);

					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}


		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void CreateContactEntryAsyncPerformTask(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Directories.scope())
					{
						TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

						try
						{
							CreateContactEntryImpl(asyncState.CreateContactEntryArgs.EditableEntry);
						}
						catch (System.Exception e)
						{
							TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void CreateContactEntryAsyncCompleted(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					// The completion callback gets the task's exception, its cancel flag and the
					// caller's user state unchanged.
					AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Directories, _InstanceId, _CacheImpl.DirectoriesManager.DirectoriesId);
				}
			}
		}


		/// <summary>
		/// Modifies or updates a contact directory entry asynchronously.
		/// </summary>
		/// <param name="editableEntry"></param>
		private void UpdateContactEntryImpl(EditableContactEntry editableEntry)
		{
			AddOrUpdateContactEntry(editableEntry);
		}


		/// <summary>
		/// Modifies a contact directory entry.
		/// </summary>
		/// <param name="editableEntry"></param>
		/// <remarks>Modifies the contact directory entry.  The EntryId must not be empty.</remarks>
		public void UpdateContactEntry(EditableContactEntry editableEntry)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{

					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					try
					{
						Guard.ArgumentNotNull(editableEntry, "editableEntry");

						// An update needs an existing entry id. An empty one is rejected before
						// anything is sent.
						if (editableEntry.EntryId.Length == 0)
						{
							throw new ArgumentException(Localization.LoadString(_CacheImpl.DirectoriesManager.Session, "EntryIdIsEmpty"), "editableEntry");
						}

						UpdateContactEntryImpl(editableEntry);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Modifies or updates a contact directory entry asynchronously.
		/// </summary>
		/// <param name="editableEntry"></param>
		/// <param name="completedCallback"></param>
		/// <param name="userState"></param>
		public void UpdateContactEntryAsync(EditableContactEntry editableEntry, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					try
					{
						Guard.ArgumentNotNull(editableEntry, "editableEntry");

						if (editableEntry.EntryId.Length == 0)
						{
							throw new ArgumentException(Localization.LoadString(_CacheImpl.DirectoriesManager.Session, "EntryIdIsEmpty"), "editableEntry");
						}

						UpdateContactEntryArgs updateArgs = new UpdateContactEntryArgs(editableEntry);
						AsyncContactDirectoryState asyncState = new AsyncContactDirectoryState(this, updateArgs, taskId, completedCallback, userState);

						_AsyncTaskTracker.PerformTask(asyncState, UpdateContactEntryAsyncPerformTask, UpdateContactEntryAsyncCompleted);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				} // ContextAttributeTracer
			} // ContextAttributeTracer
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void UpdateContactEntryAsyncPerformTask(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Directories.scope())
					{
						TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

						try
						{
							UpdateContactEntryImpl(asyncState.UpdateContactEntryArgs.EditableEntry);
						}
						catch (System.Exception e)
						{
							TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void UpdateContactEntryAsyncCompleted(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Directories, _InstanceId, _CacheImpl.DirectoriesManager.DirectoriesId);
				}
			}
		}


		/// <summary>
		/// Deletes a contact directory entry.
		/// </summary>
		/// <param name="entryId"></param>
		private void DeleteContactEntryImpl(string entryId)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					TraceTopics.Directories.status("Directory Id={}, Entry Id={}, InstanceId={}", _Metadata.Id, entryId, _InstanceId);

					// The server takes an array of ids; a single delete sends an array of one.
					string[] ids = { entryId };

					Message message = DirectoriesManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_DirectoryDeleteContact);
					message.Payload.Writer
						.Write(_Metadata.Id)
						.Write(ids);

					DirectoriesManager.Session.SendMessageAndThrowIfError(message);

					// Speed dial contacts don't receive updates, so handle it client-side
					if (_Metadata.Category == DirectoryMetadataCategory.SpeedDial)
					{
						DoRefreshContacts();
					}
					TraceTopics.Directories.status("Success contact entry deleted!");
				}

				catch (System.Exception e)
				{
					TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Deletes a contact directory entry.
		/// </summary>
		/// <param name="entryId"></param>
		/// <remarks>The EntryId property of the contact directory entry to be deleted must not be null.</remarks>
		public void DeleteContactEntry(string entryId)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{

					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					try
					{
						Guard.ArgumentNotNull(entryId, "entryId");

						DeleteContactEntryImpl(entryId);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Deletes a contact directory entry asynchronously.
		/// </summary>
		public void DeleteContactEntryAsync(string entryId, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					try
					{
						Guard.ArgumentNotNull(entryId, "entryId");

						DeleteContactEntryArgs deleteArgs = new DeleteContactEntryArgs(entryId);
						AsyncContactDirectoryState asyncState = new AsyncContactDirectoryState(this, deleteArgs, taskId, completedCallback, userState);

						_AsyncTaskTracker.PerformTask(asyncState, DeleteContactEntryAsyncPerformTask, DeleteContactEntryAsyncCompleted);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				} // ContextAttributeTracer
			} // ContextAttributeTracer
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void DeleteContactEntryAsyncPerformTask(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Directories.scope())
					{
						TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);
						try
						{
							DeleteContactEntryImpl(asyncState.DeleteContactEntryArgs.EntryId);
						}
						catch (System.Exception e)
						{
							TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void DeleteContactEntryAsyncCompleted(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Directories, _InstanceId, _CacheImpl.DirectoriesManager.DirectoriesId);
				}
			}
		}



		/// <summary>
		/// Change the primary designation of a speed dial contact.
		/// </summary>
		private void UpdateSpeedDialLinkImpl(ContactEntry speedDialEntry, ContactPrimaryNumberDesignation primaryNumberDesignation)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					DoUpdateSpeedDialLink(speedDialEntry, primaryNumberDesignation);
				}
				catch (System.Exception e)
				{
					TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Change the primary designation of a speed dial contact.
		/// </summary>
		/// <param name="speedDialEntry"></param>
		/// <param name="primaryNumberDesignation"></param>
		public void UpdateSpeedDialLink(ContactEntry speedDialEntry, ContactPrimaryNumberDesignation primaryNumberDesignation)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					try
					{
						Guard.ArgumentNotNull(speedDialEntry, "speedDialEntry");

						UpdateSpeedDialLinkImpl(speedDialEntry, primaryNumberDesignation);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			} 
		}

		/// <summary>
		/// Change the primary designation of a speed dial contact asynchronously.
		/// </summary>
		/// <param name="speedDialEntry"></param>
		/// <param name="primaryNumberDesignation"></param>
		/// <param name="completedCallback"></param>
		/// <param name="userState"></param>
		public void UpdateSpeedDialLinkAsync(ContactEntry speedDialEntry, ContactPrimaryNumberDesignation primaryNumberDesignation, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					try
					{
						Guard.ArgumentNotNull(speedDialEntry, "speedDialEntry");

						UpdateSpeedDialLinkArgs updateLinkArgs = new UpdateSpeedDialLinkArgs(speedDialEntry, primaryNumberDesignation);
						AsyncContactDirectoryState asyncState = new AsyncContactDirectoryState(this, updateLinkArgs, taskId, completedCallback, userState);

						_AsyncTaskTracker.PerformTask(asyncState, UpdateSpeedDialLinkAsyncPerformTask, UpdateSpeedDialLinkAsyncCompleted);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				} // ContextAttributeTracer
			} // ContextAttributeTracer
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void UpdateSpeedDialLinkAsyncPerformTask(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Directories.scope())
					{
						TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

						try
						{
							UpdateSpeedDialLinkImpl(asyncState.UpdateSpeedDialLinkArgs.SpeedDialEntry, asyncState.UpdateSpeedDialLinkArgs.PrimaryNumberDesignation);
						}
						catch (System.Exception e)
						{
							TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void UpdateSpeedDialLinkAsyncCompleted(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Directories, _InstanceId, _CacheImpl.DirectoriesManager.DirectoriesId);
				}
			}
		}


		/// <summary>
		/// Place a contact directory entry in a speed dial directory.
		/// </summary>
		/// <param name="speedDialDirectoryMetadata"></param>
		/// <param name="linkedContactEntry"></param>
		/// <param name="newLinkPrimaryNumberDesignation"></param>
		private void CreateSpeedDialLinkImpl(DirectoryMetadata speedDialDirectoryMetadata, ContactEntry linkedContactEntry, ContactPrimaryNumberDesignation newLinkPrimaryNumberDesignation)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					DoCreateSpeedDialLink(speedDialDirectoryMetadata, linkedContactEntry, newLinkPrimaryNumberDesignation);
				}
				catch (System.Exception e)
				{
					TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Place a contact directory entry in a speed dial directory.
		/// </summary>
		/// <param name="speedDialDirectoryMetadata"></param>
		/// <param name="linkedContactEntry"></param>
		/// <param name="newLinkPrimaryNumberDesignation"></param>
		public void CreateSpeedDialLink(DirectoryMetadata speedDialDirectoryMetadata, ContactEntry linkedContactEntry, ContactPrimaryNumberDesignation newLinkPrimaryNumberDesignation)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					try
					{
						Guard.ArgumentNotNull(speedDialDirectoryMetadata, "speedDialDirectoryMetadata");
						Guard.ArgumentNotNull(linkedContactEntry, "linkedContactEntry");

						CreateSpeedDialLinkImpl(speedDialDirectoryMetadata, linkedContactEntry, newLinkPrimaryNumberDesignation);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			} 
		}

		/// <summary>
		/// Place a contact directory entry in a speed dial directory asynchronously.
		/// </summary>
		public void CreateSpeedDialLinkAsync(DirectoryMetadata speedDialDirectoryMetadata, ContactEntry linkedContactEntry, ContactPrimaryNumberDesignation newLinkPrimaryNumberDesignation, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);
					try
					{
						Guard.ArgumentNotNull(speedDialDirectoryMetadata, "speedDialDirectoryMetadata");
						Guard.ArgumentNotNull(linkedContactEntry, "linkedContactEntry");

						CreateSpeedDialLinkArgs createLinkArgs = new CreateSpeedDialLinkArgs(speedDialDirectoryMetadata, linkedContactEntry, newLinkPrimaryNumberDesignation);
						AsyncContactDirectoryState asyncState = new AsyncContactDirectoryState(this, createLinkArgs, taskId, completedCallback, userState);

						_AsyncTaskTracker.PerformTask(asyncState, CreateSpeedDialLinkAsyncPerformTask, CreateSpeedDialLinkAsyncCompleted);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				} // ContextAttributeTracer
			} // ContextAttributeTracer
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void CreateSpeedDialLinkAsyncPerformTask(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Directories.scope())
					{
						TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

						try
						{
							CreateSpeedDialLinkImpl(
								asyncState.CreateSpeedDialLinkArgs.SpeedDialDirectoryMetadata,
								asyncState.CreateSpeedDialLinkArgs.LinkedContactEntry,
								asyncState.CreateSpeedDialLinkArgs.PrimaryNumberDesignation);
						}
						catch (System.Exception e)
						{
							TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void CreateSpeedDialLinkAsyncCompleted(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Directories, _InstanceId, _CacheImpl.DirectoriesManager.DirectoriesId);
				}
			}
		}

		/// <summary>
		/// Refreshes the contacts of this contact directory.
		/// </summary>
		private void RefreshContactsImpl()
		{
			// Paged refresh ends up in the same server request as cached refresh, so both are
			// subject to the five-minute limit for public directories.
			if (_ViewMode == ViewMode.Cached)
			{
				DoRefreshContacts();
			}
			else if (_ViewMode == ViewMode.Paged)
			{
				DoRefreshPagedContacts();
			}
			else
			{
				// Nothing to refresh
				TraceTopics.Directories.warning("ContactDirectory - not a Cached or Paged view - nothing to refresh!");
			}
		}


		/// <summary>
		/// Refreshes the contacts of this contact directory.
		/// </summary>
		public void RefreshContacts()
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);


					// This check sits outside the try, so a not-watched error is thrown without
					// being traced as an exception.
					if (!IsWatching())
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					}

					try
					{
						RefreshContactsImpl();
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Refreshes the contacts of this contact directory asynchronously.
		/// </summary>
		public void RefreshContactsAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					// Refreshing needs an active watch, and this is checked before queuing. The
					// mode is read again when the task runs.
					if (!IsWatching())
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					}

					try
					{
						AsyncContactDirectoryState asyncState = new AsyncContactDirectoryState(this, taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(asyncState, RefreshContactsAsyncPerformTask, RefreshContactsAsyncCompleted);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				} // ContextAttributeTracer
			} // ContextAttributeTracer
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void RefreshContactsAsyncPerformTask(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Directories.scope())
					{
						TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

						try
						{
							RefreshContactsImpl();
						}
						catch (System.Exception e)
						{
							TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void RefreshContactsAsyncCompleted(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Directories, _InstanceId, _CacheImpl.DirectoriesManager.DirectoriesId);
				}
			}
		}
		#endregion

		#region Private
		private void AddOrUpdateContactEntry(EditableContactEntry editableEntry)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					ContactEntryImpl entry = editableEntry.ContactEntryImpl;
					entry.PrepareForSave();

					Message request = DirectoriesManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_DirectoryUpdateContact);
					// Payload layout: directory id, entry count (always 1 here), entry id, field
					// count, then one pair per field made of a numeric key and a string value. An
					// empty entry id comes from CreateContactEntry and a non-empty one from
					// UpdateContactEntry; this method sends both the same way.
					request.Payload.Writer.Write(_Metadata.Id);
					request.Payload.Writer.Write(1); // put one contact entry in the list
					request.Payload.Writer.Write(editableEntry.EntryId);

					ContactFields contactFields = entry.Fields;

					// The count is written before the pairs and must equal the number of pairs
					// that follow, so the field collection must not change while this loop runs.
					request.Payload.Writer.Write(contactFields.Count); // put contact fields count
					foreach (KeyValuePair<ContactProperty, string> contactField in contactFields)
					{
						long int64Key = ContactDirectoryCacheImpl.DirectoryContactPropertyToInt(contactField.Key);

						request.Payload.Writer.Write(int64Key);
						request.Payload.Writer.Write(contactField.Value);
					}

					DirectoriesManager.Session.SendMessageAndThrowIfError(request);
					TraceTopics.Directories.note("Updated ContactEntry. Directory InstanceId={}, EntryId={}, ContactFields={}", _InstanceId, editableEntry.EntryId, contactFields);
				}
				catch (System.Exception e)
				{
					TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void SetLastRefreshTime()
		{
			_LastRefreshTime = DateTime.Now;
		}

		private bool EnoughTimeElapsedSinceLastRefresh()
		{
			// With _RefreshInterval = 5 this is a span of five minutes. A refresh at 10:00 allows
			// the next one only after 10:05, because the comparison is strict.
			TimeSpan refreshInterval = new TimeSpan(0, _RefreshInterval, 0);

			if ((_LastRefreshTime + refreshInterval) < DateTime.Now)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Syncs this contact directory to the contacts on the server.
		/// </summary>
		private void DoRefreshContacts()
		{
			using (TraceTopics.Directories.scope("ContactDirectory - refreshing contacts"))
			{
				try
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					// If this is a public directory we only want to refresh it once every 5 minutes
					if (_Metadata.IsPrivate || EnoughTimeElapsedSinceLastRefresh())
					{
						Message request = DirectoriesManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_DirectoryRefreshContacts);
						request.Payload.Writer
							.Write(_Metadata.Id);

						DirectoriesManager.Session.SendMessageAndThrowIfError(request);

						TraceTopics.Directories.status("Contacts Refresh request is complete! We should get events when the refresh is complete.");
						// The timestamp is set only after the send succeeds. A failed send throws
						// before this line, so the next call may try again at once.
						SetLastRefreshTime();
					}
					else
					{
						TraceTopics.Directories.status("Contacts Refresh request is not placed! This is a public directory and we refreshed this directory less than five minutes ago.");
					}
				}
				catch (System.Exception e)
				{
					TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Syncs this contact directory to the contacts on the server.
		/// </summary>
		private void DoRefreshPagedContacts()
		{
			DoRefreshContacts();
		}

		/// <summary>
		/// Place a contact directory entry in a speed dial directory.
		/// </summary>
		/// <param name="speedDialDirectoryMetadata">Speed dial directory metadata.</param>
		/// <param name="linkedContactEntry">Linked Contact Entry.</param>
		/// <param name="newLinkPrimaryNumberDesignation">Designation Type.</param>
		private void DoCreateSpeedDialLink(DirectoryMetadata speedDialDirectoryMetadata, ContactEntry linkedContactEntry, ContactPrimaryNumberDesignation newLinkPrimaryNumberDesignation)
		{
			using (TraceTopics.Directories.scope())
			{
				try
				{
					TraceTopics.Directories.status("(Speed Dial) Directory Id: {}, InstanceId={}, (Linked) Directory Id: {}", speedDialDirectoryMetadata.Id, _InstanceId, _Metadata.Id);

					string primaryDesignation = ContactEntryImpl.ConvertPrimaryNumberDesignationToString(newLinkPrimaryNumberDesignation);

					Message request = DirectoriesManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_DirectoryUpdateContactLink);
					// Creating a link sends the speed dial directory id, one entry with an empty
					// entry id, then the source directory id and entry id of the linked contact,
					// then the designation.
					request.Payload.Writer
						.Write(speedDialDirectoryMetadata.Id)
						.Write(1)
						.Write("")
						.Write(_Metadata.Id)
						.Write(linkedContactEntry.EntryId)
						.Write(primaryDesignation);

					DirectoriesManager.Session.SendMessageAndThrowIfError(request);
					TraceTopics.Directories.status("Success contact entry link created!");
				}
				catch (System.Exception e)
				{
					TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Modify a speed dial entry's primary number designation.
		/// </summary>
		/// <param name="speedDialEntry">Entry to be updated</param>
		/// <param name="primaryNumberDesignation">Designation Type.</param>
		private void DoUpdateSpeedDialLink(ContactEntry speedDialEntry, ContactPrimaryNumberDesignation primaryNumberDesignation)
		{

			using (TraceTopics.Directories.scope())
			{

				try
				{
					TraceTopics.Directories.status("Directory Id: {}, InstanceId={}, entry Id: {}", _Metadata.Id, _InstanceId, speedDialEntry.EntryId);


					string primaryDesignation = ContactEntryImpl.ConvertPrimaryNumberDesignationToString(primaryNumberDesignation);

					Message request = DirectoriesManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_DirectoryUpdateContactLink);
					// Updating a link uses the same message as creating one. It sends this
					// directory id and the existing speed dial entry id, with empty source
					// directory and entry ids, so only the designation changes.
					request.Payload.Writer
						.Write(_Metadata.Id)
						.Write(1)
						.Write(speedDialEntry.EntryId)
						.Write("")
						.Write("")
						.Write(primaryDesignation);

					DirectoriesManager.Session.SendMessageAndThrowIfError(request);
					TraceTopics.Directories.status("Success contact entry deleted!");
				}
				catch (System.Exception e)
				{
					TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}


		/// <summary>
		/// Starts watching a contact directory.
		/// </summary>
		private void StartWatchingImpl(AsyncContactDirectoryState asyncState)
		{
			// Always make sure the view is initialized before processing this new update.
			// ContactDirectoryCacheImpl will assign the CD to the new view, if it's changed.
			InitView(null);
			// The shared cache for this directory id takes over from here. It registers this
			// instance as a watcher and switches it to Cached mode by its own rules. The async
			// state is passed on so the cache can report progress and see cancellation; on the
			// synchronous path it is null.
			_CacheImpl.StartWatching(this, asyncState);
		}

		/// <summary>
		/// Starts watching a contact directory in Paged mode.
		/// </summary>
		private void StartPagedWatchingImpl(ContactDirectoryWatchSettings watchSettings, AsyncContactDirectoryState asyncState)
		{
			// Always make sure the view is initialized before processing this new one.
			InitView(watchSettings);
			_PagedWatchImpl.StartPagedWatching(watchSettings);
		}

		/// <summary>
		/// Starts watching a contact directory.
		/// </summary>
		public void StartWatching()
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					// Starting again while already watching is rejected before any view is reset,
					// so a running watch is not torn down by a second start call.
					if (IsWatching())
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					}
					try
					{
						StartWatchingImpl(null);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Starts watching a contact directory.
		/// </summary>
		public void StartWatching(ContactDirectoryWatchSettings watchSettings)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					// Null is rejected here because null settings mean cached mode. A paged start
					// must always carry settings.
					Guard.ArgumentNotNull(watchSettings, "watchSettings");

					if (IsWatching())
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					}
					try
					{
						StartPagedWatchingImpl(watchSettings, null);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Asynchronously starts watching a contact directory.
		/// </summary>
		public long StartWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					if (IsWatching())
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					}
					try
					{
						StartWatchingArgs startWatchingArgs = new StartWatchingArgs();
						AsyncContactDirectoryState asyncState = new AsyncContactDirectoryState(this, startWatchingArgs, taskId, completedCallback, userState);

						_AsyncTaskTracker.PerformTask(
							asyncState,
							StartWatchingAsyncPerformTask,
							StartWatchingAsyncCompleted,
							StartWatchingAsyncProgressChanged);

						// The returned task id is the handle StartWatchingAsyncCancel needs.
						return taskId;
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				} // ContextAttributeTracer
			} // ContextAttributeTracer
		}

		/// <summary>
		/// Asynchronously starts watching a contact directory.
		/// </summary>
		public long StartWatchingAsync(ContactDirectoryWatchSettings watchSettings, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					// This runs before the task is queued, so a null argument throws on the
					// caller's thread, not inside the async task.
					Guard.ArgumentNotNull(watchSettings, "watchSettings");
					if (IsWatching())
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					}
					try
					{
						StartWatchingArgs startWatchingArgs = new StartWatchingArgs();
						startWatchingArgs.WatchSettings = watchSettings;
						AsyncContactDirectoryState asyncState = new AsyncContactDirectoryState(this, startWatchingArgs, taskId, completedCallback, userState);

						_AsyncTaskTracker.PerformTask(
							asyncState,
							StartWatchingAsyncPerformTask,
							StartWatchingAsyncCompleted,
							StartWatchingAsyncProgressChanged);

						return taskId;
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				} // ContextAttributeTracer
			} // ContextAttributeTracer
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void StartWatchingAsyncPerformTask(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Directories.scope())
					{
						TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

						try
						{
							// Null settings mean the caller used the overload without settings,
							// which gives cached watching. Non-null settings give paged watching,
							// matching the synchronous overloads.
							if (asyncState.StartWatchingArgs.WatchSettings == null)
							{
								StartWatchingImpl(asyncState);
							}
							else
							{
								StartPagedWatchingImpl(asyncState.StartWatchingArgs.WatchSettings, asyncState);
							}
						}
						catch (System.Exception e)
						{
							TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
							throw;
						}
					} // ContextAttributeTracer
				} // ContextAttributeTracer
			} // ContextAttributeTracer
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void StartWatchingAsyncCompleted(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

					// The cancel flag is copied into the start arguments so a watch still loading
					// can see it. It uses Interlocked.Exchange, so the write is visible to other
					// threads.
					if (asyncState.Cancelled)
					{
						asyncState.StartWatchingArgs.Cancelled = asyncState.Cancelled;
					}

					EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Directories, _InstanceId, _CacheImpl.DirectoriesManager.DirectoriesId);
				}
			}
		}


		/// <summary>
		/// Raised when progress is made on the StartWatching operation.
		/// </summary>
		public event EventHandler<ContactDirectoryProgressChangedEventArgs> StartWatchingProgressChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_StartWatchingProgressChanged += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_StartWatchingProgressChanged -= value; }
		}

		private event EventHandler<ContactDirectoryProgressChangedEventArgs> m_StartWatchingProgressChanged;

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void StartWatchingAsyncProgressChanged(AsyncContactDirectoryState asyncState)
		{
			// This early return avoids tracing and building event args when nobody listens. The
			// handler is then read again into a local, because it may be removed between the two
			// checks.
			if (m_StartWatchingProgressChanged == null)
			{
				return;
			}

			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					TraceTopics.Directories.note("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);
					EventHandler<ContactDirectoryProgressChangedEventArgs> EventTarget = m_StartWatchingProgressChanged;
					if (EventTarget != null)
					{
						try
						{
							StartWatchingArgs startWatchArgs = asyncState.StartWatchingArgs;
							// Progress is always reported as 0 percent. The useful value is
							// RunningTotalCount, copied from the start arguments.
							ContactDirectoryProgressChangedEventArgs ev = new ContactDirectoryProgressChangedEventArgs(0, asyncState.UserState);
							ev.RunningTotalCount = startWatchArgs.RunningTotalCount;
							TraceTopics.Directories.verbose("Calling event handler");
							EventTarget(this, ev);
						}
						catch (System.Exception e)
						{
							TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Cancels an operation on this contact directory.
		/// </summary>
		public void StartWatchingAsyncCancel(long taskId)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					try
					{
						// Cancellation goes through the tracker by task id. It is not tied to a
						// start call, so any id from this tracker is accepted.
						_AsyncTaskTracker.CancelTask(taskId);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Changes the watch settings in paged mode
		/// </summary>
		/// <param name="watchSettings">new watch settings.</param>
		private void ChangePageWatchedImpl(ContactDirectoryWatchSettings watchSettings)
		{
			// Settings are applied only while in Paged mode. If the mode changed after the async
			// call was queued, the task does nothing and still completes without an error.
			if (watchSettings != null && _ViewMode == ViewMode.Paged)
			{
				// update all watching objects to obey the new filter
				_PagedWatchImpl.ChangePagedWatching(watchSettings);
			}
		}

		/// <summary>
		/// Changes the watch settings in paged mode
		/// </summary>
		/// <param name="watchSettings">new watch settings.</param>
		public void ChangeWatched(ContactDirectoryWatchSettings watchSettings)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					try
					{
						Guard.ArgumentNotNull(watchSettings, "watchSettings");

						if (!IsWatching())
						{
							throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
						}
						// ChangeWatched works only in Paged mode. A cached watch throws instead of
						// ignoring the new settings.
						if (IsWatching() && _ViewMode != ViewMode.Paged)
						{
							// ChangeWatching not supported in cached watching
							throw new InvalidOperationException(Localization.LoadString(_CacheImpl.DirectoriesManager.Session, "INVALID_OPERATION_FOR_OBJECT"));
						}

						ChangePageWatchedImpl(watchSettings);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Changes the watch settings in paged mode asynchronously.
		/// </summary>
		public void ChangeWatchedAsync(ContactDirectoryWatchSettings watchSettings, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					try
					{
						Guard.ArgumentNotNull(watchSettings, "watchSettings");

						if (!IsWatching())
						{
							throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
						}
						if (IsWatching() && _ViewMode != ViewMode.Paged)
						{
							// ChangeWatching not supported in cached watching
							throw new InvalidOperationException(Localization.LoadString(_CacheImpl.DirectoriesManager.Session, "INVALID_OPERATION_FOR_OBJECT"));
						}

						ChangeWatchedArgs ChangeWatchedArgs = new ChangeWatchedArgs();
						ChangeWatchedArgs.WatchSettings = watchSettings;
						AsyncContactDirectoryState asyncState = new AsyncContactDirectoryState(this, ChangeWatchedArgs, taskId, completedCallback, userState);

						_AsyncTaskTracker.PerformTask(
							asyncState,
							ChangeWatchedAsyncPerformTask,
							ChangeWatchedAsyncCompleted);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				} // ContextAttributeTracer
			} // ContextAttributeTracer
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void ChangeWatchedAsyncPerformTask(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Directories.scope())
					{
						TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

						try
						{
							ChangePageWatchedImpl(asyncState.ChangeWatchedArgs.WatchSettings);
						}
						catch (System.Exception e)
						{
							TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void ChangeWatchedAsyncCompleted(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

					EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Directories, _InstanceId, _CacheImpl.DirectoriesManager.DirectoriesId);
				}
			}
		}

		#endregion

		#region Stop Watching

		private void StopWatchingImpl()
		{
			switch (_ViewMode)
			{
				case ViewMode.Cached:
					// In Cached mode only the cache is told to drop this watcher. The paged
					// implementation holds nothing for this instance in that mode.
					_CacheImpl.StopWatching(this);
					break;
				case ViewMode.Paged:
					_PagedWatchImpl.StopPagedWatching();

					// clear the watcher cache if there are no more watchers.
					_CacheImpl.ClearWatcherCache(this);
					break;
				default:
					TraceTopics.Directories.warning("Nothing to stop. Unknown view mode: {}", _ViewMode);
					break;
			}

			// ClearView runs after the mode-specific stop because it reads _ViewMode to decide
			// whether to reset the paged watch. After it runs the mode is None.
			ClearView();
		}

		/// <summary>
		/// Stops watching a contact directory.
		/// </summary>
		public void StopWatching()
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceTopics.Directories.scope())
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					// Stopping a directory that is not being watched throws; it is not treated as
					// doing nothing.
					if (!IsWatching())
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					}
					try
					{
						StopWatchingImpl();
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Stops watching a contact directory asynchronously.
		/// </summary>
		public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

					// The watch state is checked at call time only. If the watch stops before the
					// task runs, StopWatchingImpl finds mode None and only logs a warning.
					if (!IsWatching())
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					}
					try
					{
						AsyncContactDirectoryState asyncState = new AsyncContactDirectoryState(this, taskId, completedCallback, userState);

						_AsyncTaskTracker.PerformTask(
							asyncState,
							StopWatchingAsyncPerformTask,
							StopWatchingAsyncCompleted);
					}
					catch (System.Exception e)
					{
						TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				} // ContextAttributeTracer
			} // ContextAttributeTracer
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void StopWatchingAsyncPerformTask(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Directories.scope())
					{
						TraceTopics.Directories.status("Invoked. DirectoriesId={}, InstanceId={}", _CacheImpl.DirectoriesManager.DirectoriesId, _InstanceId);

						try
						{
							StopWatchingImpl();
						}
						catch (System.Exception e)
						{
							TraceTopics.Directories.exception(e, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Private support class to facilitate asynchronous completion.
		/// </summary>
		/// <param name="asyncState">Internal AsyncTaskState instance.</param>
		private void StopWatchingAsyncCompleted(AsyncContactDirectoryState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_CacheImpl.DirectoriesManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Directories, _InstanceId, _CacheImpl.DirectoriesManager.DirectoriesId);
				}
			}
		}

		#endregion

		/// <summary>
		/// Gets the pending status of this contact directory:
		/// None if it has no pending status or is not cached.
		/// </summary>
		public PendingStatus PendingStatus
		{
			get
			{
				// Only Cached mode has a pending status. Paged and None always report None.
				switch (_ViewMode)
				{
					case ViewMode.Cached:
						return _CacheImpl.PendingStatus;
					default:
						return PendingStatus.None;
				} // switch
			}
		}

		/// <summary>
		/// The kind of view the directory is currently watched with.
		/// </summary>
		private enum ViewMode
		{
			/// <summary>
			/// Zero is the default, so a new instance starts as not watching.
			/// </summary>
			None = 0,
			Cached = 1,
			Paged = 2,
		}
	}
}
