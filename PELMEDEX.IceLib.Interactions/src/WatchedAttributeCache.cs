using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// Base class to manage watching objects for attribute changes.
	/// It handles the thread safety and calculating when the watch count
	/// goes from zero to non-zero and vice-versa.
	/// </summary>
	internal abstract class WatchedAttributeCache
	{
		/// <summary>
		/// Identifies this cache in trace output, so log lines from different caches can be told
		/// apart.
		/// </summary>
		internal InstanceId _InstanceId = new InstanceId();

		private readonly InteractionsManager _InteractionsManager;

		/// <summary>
		/// Maps each managed watcher to its own set of keys. The union of these sets decides what
		/// is registered on the server through the Impl methods.
		/// </summary>
		private readonly Dictionary<object, HashSet<AttributeKey>> _ManagedWatchers =
			new Dictionary<object, HashSet<AttributeKey>>();

		/// <summary>
		/// Unmanaged watchers only keep keys alive in the local cache. Adding or removing them
		/// never calls StartWatchingImpl, ChangeWatchedAttributesImpl or StopWatchingImpl.
		/// </summary>
		private readonly Dictionary<object, HashSet<AttributeKey>> _UnmanagedWatchers =
			new Dictionary<object, HashSet<AttributeKey>>();

		/// <summary>
		/// Cache of all watched attributes and their latest values.
		/// 
		/// This is the collection of all attributes that have been
		/// passed to StartWatching or ChangeWatchedAttributes and the
		/// watcher has not yet triggered.
		/// </summary>
		private readonly Dictionary<AttributeKey, string> _WatchedAttributes = new Dictionary<AttributeKey, string>();

		/// <summary>
		/// The type that can be associated to a "managed watcher".
		/// 
		/// This type is used to determine whether a watcher was
		/// registered using StartWatching, ChangeWatchedAttributes,
		/// or StopWatching.
		/// </summary>
		private readonly Type _ManagedWatcherType;

		/// <summary>
		/// The type that can be associated to an "unmanaged watcher".
		/// 
		/// This type is used to determine whether a watcher was
		/// registered using StartWatchingUnmanaged,
		/// ChangeWatchedAttributesUnmanaged, or
		/// StopWatchingUnmanaged.
		/// </summary>
		private readonly Type _UnmanagedWatcherType;

		/// <summary>
		/// Every collection above is guarded by this one lock. Monitor locks are re-entrant, so
		/// helpers that lock again while a caller already holds the lock do not deadlock.
		/// </summary>
		private readonly object _SyncRoot = new object();

		/// <summary>
		/// Shared by both public constructors. When the two-argument form is used,
		/// _UnmanagedWatcherType stays null.
		/// </summary>
		private WatchedAttributeCache(InteractionsManager interactionsManager)
		{
			Guard.ArgumentNotNull(interactionsManager, "interactionsManager");
			this._InteractionsManager = interactionsManager;
		}

		protected WatchedAttributeCache(InteractionsManager interactionsManager, Type managedWatcherType)
			: this(interactionsManager)
		{
			Guard.ArgumentNotNull(managedWatcherType, "managedWatcherType");

			this._ManagedWatcherType = managedWatcherType;
		}

		protected WatchedAttributeCache(InteractionsManager interactionsManager, Type managedWatcherType,
			Type unmanagedWatcherType)
			: this(interactionsManager)
		{
			Guard.ArgumentNotNull(managedWatcherType, "managedWatcherType");
			Guard.ArgumentNotNull(unmanagedWatcherType, "unmanagedWatcherType");

			this._ManagedWatcherType = managedWatcherType;
			this._UnmanagedWatcherType = unmanagedWatcherType;
		}

		public InteractionsManager InteractionsManager
		{
			get { return _InteractionsManager; }
		}

		/// <summary>
		/// The answer can be out of date as soon as the lock is released; callers must not rely on
		/// it staying true.
		/// </summary>
		public bool IsAttributeWatched(AttributeKey key)
		{
			lock (this._SyncRoot)
			{
				return _WatchedAttributes.ContainsKey(key);
			}
		}

		public bool IsWatchingUnmanaged(object watcher)
		{
			lock (_SyncRoot)
			{
				return _UnmanagedWatchers.ContainsKey(watcher);
			}
		}

		public int ManagedWatchCount
		{
			get
			{
				lock (this._SyncRoot)
				{
					return this._ManagedWatchers.Count;
				}
			}
		}

		/// <summary>
		/// Returns a snapshot copy, so callers can iterate it while other threads change the cache.
		/// </summary>
		protected AttributeKey[] GetWatchedAttributes()
		{
			lock (this._SyncRoot)
			{
				var watchedAttributeKeys = new AttributeKey[_WatchedAttributes.Count];
				_WatchedAttributes.Keys.CopyTo(watchedAttributeKeys, 0);
				return watchedAttributeKeys;
			}
		}

		public bool IsWatchingAny()
		{
			lock (this._SyncRoot)
			{
				bool isWatching = _ManagedWatchers.Count > 0 || _UnmanagedWatchers.Count > 0;
				return isWatching;
			}
		}

		/// <summary>
		/// True if the watcher watches any attributes of this cache, managed or unmanaged.
		/// </summary>
		public bool IsWatching(object watcher)
		{
			lock (this._SyncRoot)
			{
				return _ManagedWatchers.ContainsKey(watcher) || _UnmanagedWatchers.ContainsKey(watcher);
			}
		}

		/// <summary>
		/// Only managed watchers are checked; an unmanaged watcher always gives false here.
		/// </summary>
		public bool IsWatching(object watcher, AttributeKey attributeKey)
		{
			lock (this._SyncRoot)
			{
				HashSet<AttributeKey> watchedAttributeNames;
				if (!this._ManagedWatchers.TryGetValue(watcher, out watchedAttributeNames))
					return false;

				// If we are dealing with an ObjectType watcher, there is no Object Name that 
				// must match
				if (attributeKey == null)
					return true;

				return watchedAttributeNames.Contains(attributeKey);
			}
		}

		/// <summary>
		/// The three entry points differ only in two flags: restrictType enforces
		/// _ManagedWatcherType, and useEvents routes the first server start through
		/// StartWatchingWithEventImpl.
		/// </summary>
		public void StartWatching(object watcher, AttributeKey[] attributeNames)
		{
			StartWatchingManaged(watcher, attributeNames, true, false);
		}

		public void StartWatchingCustom(object watcher, AttributeKey[] attributeNames)
		{
			StartWatchingManaged(watcher, attributeNames, false, false);
		}

		public void StartWatchingWithEvent(object watcher, AttributeKey[] attributeNames)
		{
			StartWatchingManaged(watcher, attributeNames, true, true);
		}

		/// <summary>
		/// Common code to start watching AttributeKeys for a given class of InteractionObject or Trigger
		/// that makes use of the "Watch" pattern.
		/// </summary>
		private void StartWatchingManaged(object watcher, AttributeKey[] attributeKeys, bool restrictType, bool useEvents)
		{
			TraceTopics.Interactions.status("[{}], InstanceId={}",
				StreamHelpers.TraceArray("attributeNames=", attributeKeys, null),
				this._InstanceId);

			Guard.ArgumentNotNull(watcher, "watcher");
			if (restrictType && !_ManagedWatcherType.IsInstanceOfType(watcher))
			{
				throw new ArgumentException(Localization.LoadString(
					_InteractionsManager.Session,
					"INCORRECT_WATCHER_TYPE_ERROR"), "watcher");
			}

			Guard.ArgumentNotNull(attributeKeys, "attributeNames");
			// Duplicate keys in the input collapse here because the keys become a HashSet.
			int sharedWatchCount;
			HashSet<AttributeKey> oldManagedAttributeNames = null;

			var watchedAttributeKeys = new HashSet<AttributeKey>(attributeKeys);
			var newAttributeKeysToAdd = new List<AttributeKey>();

			// Set only when the watcher was already registered, so the rollback below does not
			// unregister the earlier, valid registration.
			bool alreadyWatched = false;
			// The server call is built inside the lock but run after it is released, so the lock
			// is not held during that call.
			Action inLockChangeWatchingAction = null;
			try
			{
				lock (_SyncRoot)
				{
					if (_ManagedWatchers.ContainsKey(watcher))
					{
						alreadyWatched = true;
						// The throw lands in the catch below. alreadyWatched keeps that catch from
						// removing the existing entry.
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					}

					_InteractionsManager.Session.CheckSession();

					// Check to see if we have to add the new watcher's attributes
					// to the _WatchedAttributeKeys collection
					bool hasNewAttributes = HasNewManagedAttribute(watchedAttributeKeys);
					// Read before the watcher is added. Zero therefore means this call makes the
					// first managed watcher, for example 0 becomes 1.
					sharedWatchCount = ManagedWatchCount;

					// Store watcher in dictionary
					// If watcher type is restricted, then this dictionary
					// is guaranteed to hold only one type of "Watcher" 
					_ManagedWatchers[watcher] = watchedAttributeKeys;

					// Make changes if necessary
					if (hasNewAttributes)
					{
						foreach (AttributeKey item in watchedAttributeKeys)
						{
							// Only keys with no cached value are recorded; the rollback removes
							// exactly these and leaves keys that other watchers rely on.
							if (!_WatchedAttributes.ContainsKey(item))
							{
								// Collection for future reference
								newAttributeKeysToAdd.Add(item);
							}
						}

						// Initialize any new managed attributes by fetching their
						// current values and watch all of the attributes
						InitializeNewAttributes(watchedAttributeKeys);
						// This runs after the new watcher was stored, so the set includes the new
						// keys. This is the full list sent to the server.
						if (sharedWatchCount > 0)
						{
							// Record the currently managed attributes
							oldManagedAttributeNames = GetManagedAttributes();
						}
					}

					// The first watcher starts the server watch with its own keys only. Later
					// watchers cause a change call only when new keys were found.
					if (sharedWatchCount == 0)
					{
						// Start the watch on the server via Impl code in derived class
						inLockChangeWatchingAction = useEvents
							? StartWatchingWithEventImpl(watchedAttributeKeys.ToArray())
							: StartWatchingImpl(watchedAttributeKeys.ToArray());
					}
					else if (oldManagedAttributeNames != null && oldManagedAttributeNames.Count > 0)
					{
						// The only changes will be adds if this is an addition watcher
						inLockChangeWatchingAction = ChangeWatchedAttributesImpl(
							oldManagedAttributeNames.ToArray(), false);
					}
				}

				if (inLockChangeWatchingAction != null)
					inLockChangeWatchingAction();
			}
			catch (Exception ex)
			{
				lock (_SyncRoot)
				{
					// Remove added watchers from the dictionary
					if (!alreadyWatched)
						_ManagedWatchers.Remove(watcher);

					// Revert adding any new attributes to the watch list
					foreach (AttributeKey item in newAttributeKeysToAdd)
					{
						_WatchedAttributes.Remove(item);
					}
				}
				TraceTopics.Interactions.exception(ex);
				throw;
			}

			// Notify the watcher of the new attributes
			if ((newAttributeKeysToAdd.Count) > 0)
			{
				try
				{
					NotifyAttributesUpdatedImpl(watcher, watchedAttributeKeys);
				}
				catch (Exception ex)
				{
					TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// With replaceExisting, the watcher's set becomes attributeKeysToAdd, or empty when that
		/// is null, and attributeKeysToRemove is ignored. Otherwise the add keys are merged in and
		/// then the remove keys are taken out. A key present in both lists ends up removed.
		/// </summary>
		public void ChangeWatchedAttributes(object watcher, AttributeKey[] attributeKeysToAdd,
			AttributeKey[] attributeKeysToRemove, bool replaceExisting)
		{
			TraceTopics.Interactions.status("[{}] [{}] replace={}, InstanceId={}",
				StreamHelpers.TraceArray("add=", attributeKeysToAdd, null),
				StreamHelpers.TraceArray("remove=", attributeKeysToRemove, null),
				replaceExisting,
				this._InstanceId);

			Guard.ArgumentNotNull(watcher, "watcher");
			if (!_ManagedWatcherType.IsInstanceOfType(watcher))
			{
				throw new ArgumentException(Localization.LoadString(
					_InteractionsManager.Session,
					"INCORRECT_WATCHER_TYPE_ERROR"), "watcher");
			}

			// If more than one key to watch or remove was specified, remove duplication.
			attributeKeysToAdd = new ObjectNames<AttributeKey>(attributeKeysToAdd).ObjectSpec;
			attributeKeysToRemove = new ObjectNames<AttributeKey>(attributeKeysToRemove).ObjectSpec;

			bool hasNewManagedAttributes = false;

			// This collection holds the AttributeKeys that need to be added
			// to the _WatchedAttributeKeys collection on the client
			HashSet<AttributeKey> newAttributeKeysToAdd = null;

			// The managed attributes remaining after unused ones are removed.
			HashSet<AttributeKey> managedAttributeKeys;
			Action changeWatchingAction = null;
			lock (_SyncRoot)
			{
				// The watcher must already be registered through a start call; this method never
				// registers a watcher.
				if (!_ManagedWatchers.ContainsKey(watcher))
					throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

				_InteractionsManager.Session.CheckSession();

				HashSet<AttributeKey> watchedAttributeKeys;
				if (replaceExisting)
				{
					if (attributeKeysToAdd == null)
					{
						watchedAttributeKeys = new HashSet<AttributeKey>();
					}
					else
					{
						watchedAttributeKeys = new HashSet<AttributeKey>(attributeKeysToAdd);
						newAttributeKeysToAdd = new HashSet<AttributeKey>(attributeKeysToAdd);
					}
				}
				else
				{
					// Create new merged AttributeKeys dictionary
					watchedAttributeKeys = new HashSet<AttributeKey>(_ManagedWatchers[watcher]);
					if (attributeKeysToAdd != null)
					{
						newAttributeKeysToAdd = new HashSet<AttributeKey>(attributeKeysToAdd);
						watchedAttributeKeys.UnionWith(attributeKeysToAdd);
					}

					// Remove none if there are none
					if (attributeKeysToRemove != null)
						watchedAttributeKeys.ExceptWith(attributeKeysToRemove);
				}

				// hasNewManagedAttributes is measured before the watcher's set is replaced. That
				// makes it compare against the other watchers plus this watcher's old keys.
				if (newAttributeKeysToAdd != null && newAttributeKeysToAdd.Count > 0)
				{
					hasNewManagedAttributes = HasNewManagedAttribute(newAttributeKeysToAdd);
					// Initialize any new managed attributes and watch all of the attributes
					InitializeNewAttributes(newAttributeKeysToAdd);
				}

				// Set watche collection value
				_ManagedWatchers[watcher] = watchedAttributeKeys;

				// Remove any unneeded ObjectKeys from the _WatchedAttributeKeys and
				// collect the remaining managed ObjectKeys
				hasNewManagedAttributes |= RemoveUnusedAttributes(out managedAttributeKeys);

				if (hasNewManagedAttributes)
				{
					// If we had new manages attributes or if any attributes were removed,
					// call the impl code.  See if nothing was added, so only removals remain.
					bool removeOnly = attributeKeysToAdd == null || !(attributeKeysToAdd.Length > 0);
					// As in StartWatchingManaged, this Impl call is made under the lock; only the
					// action it returns runs after the lock is released.
					changeWatchingAction = ChangeWatchedAttributesImpl(managedAttributeKeys.ToArray(), removeOnly);
				}
			}

			if (changeWatchingAction != null)
				changeWatchingAction();

			// Tell the client about the new ObjectKeys if they are present
			if (newAttributeKeysToAdd != null && newAttributeKeysToAdd.Count > 0)
			{
				try
				{
					NotifyAttributesUpdatedImpl(watcher, newAttributeKeysToAdd);
				}
				catch (Exception ex)
				{
					TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		public void StopWatchingCustom(object watcher)
		{
			StopWatchingManaged(watcher, false);
		}

		public void StopWatching(object watcher)
		{
			StopWatchingManaged(watcher, true);
		}

		/// <summary>
		/// Unregisters a managed watcher. When it was the last one, the server watch is stopped.
		/// Otherwise the server list is narrowed if keys were evicted. Unknown watchers throw
		/// rather than being ignored.
		/// </summary>
		private void StopWatchingManaged(object watcher, bool restrictType)
		{
			Guard.ArgumentNotNull(watcher, "watcher");
			if (restrictType && !_ManagedWatcherType.IsInstanceOfType(watcher))
			{
				throw new ArgumentException(Localization.LoadString(
					_InteractionsManager.Session,
					"INCORRECT_WATCHER_TYPE_ERROR"), "watcher");
			}

			HashSet<AttributeKey> managedAttributeNames;
			Action inLockWatchingAction = null;
			int count;
            bool unusedAttributes;
            
			lock (_SyncRoot)
			{
				// Remove the object if found - return if not
				if (_ManagedWatchers.ContainsKey(watcher))
					_ManagedWatchers.Remove(watcher);
				else
					throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

				// Read after the removal, so zero means the last managed watcher just left.
				count = ManagedWatchCount;

                // Runs before the count check so the cache is pruned in both branches. Keys still
                // used by unmanaged watchers survive even after the server watch stops.
                unusedAttributes = RemoveUnusedAttributes(out managedAttributeNames);
				if (count == 0)
				{
					// No watchers left to register
					StopWatchingImpl();
				}
                else if (unusedAttributes)
                {
                    inLockWatchingAction = ChangeWatchedAttributesImpl(managedAttributeNames.ToArray(), true);
				}
			}

			if (inLockWatchingAction != null)
				inLockWatchingAction();
		}

		/// <summary>
		/// Starts the watch on the server for the given attributes.
		/// </summary>
		/// <param name="attributeKeys">The attribute keys to watch.</param>
		/// <returns>An action to run outside of the lock, or <c>null</c>.</returns>
		protected abstract Action StartWatchingImpl(AttributeKey[] attributeKeys);

		/// <summary>
		/// Changes the attributes watched on the server.
		/// </summary>
		/// <param name="attributeKeys">The attribute keys to watch.</param>
		/// <param name="removeOnly"><c>true</c> if attributes were only removed.</param>
		/// <returns>An action to run outside of the lock, or <c>null</c>.</returns>
		protected abstract Action ChangeWatchedAttributesImpl(AttributeKey[] attributeKeys, bool removeOnly);

		/// <summary>
		/// Stops the watch on the server.
		/// </summary>
		protected abstract void StopWatchingImpl();

		protected virtual Action StartWatchingWithEventImpl(AttributeKey[] attributeKeys)
		{
			return StartWatchingImpl(attributeKeys);
		}

		/// <summary>
		/// This method will refresh all of the attributes values in the cache of topics if they
		/// are not being watched already.
		/// </summary>
		/// <param name="watcher">The watcher being attached.</param>
		/// <param name="attributeKeys">The attribute keys being watched.</param>
		protected virtual void NotifyAttributesUpdatedImpl(object watcher, IEnumerable<AttributeKey> attributeKeys)
		{
		}

		/// <summary>
		/// This method will fetch the updated attribute values associated with
		/// the given observable object.
		/// </summary>
		/// <param name="requestedAttributeNames">A sorted list of values used to filter the server request.</param>
		protected virtual void FetchAttributeValuesImpl(AttributeKey[] requestedAttributeNames,
			out AttributeKey[] retrievedAttributeNames, out string[] retrievedAttributeValues)
		{
			retrievedAttributeNames = requestedAttributeNames;
			retrievedAttributeValues = new string[requestedAttributeNames.Length];
			for (int i = 0; i < retrievedAttributeValues.Length; i++)
			{
				retrievedAttributeValues[i] = string.Empty;
			}
		}

		/// <summary>
		/// Hook that runs for every cache write, while the lock is held. isSettingDefaults is true
		/// only from SetAttributeCacheToDefault.
		/// </summary>
		protected virtual void UpdateAttributeCacheImpl(AttributeKey attributeName, string attributeValue, bool isSettingDefaults)
		{ }

		/// <summary>
		/// Use this method to "attach" the Cache to specific observable items.
		/// The parameters supplied will be used to limit the list of attributes
		/// that are sent to the cache.
		/// </summary>
		/// <param name="watcher">The watcher for the attributes.</param>
		/// <param name="attributeKeys">The list of items that will be watched in the cache.</param>
		public void StartWatchingUnmanaged(object watcher, AttributeKey[] attributeKeys)
		{
		    TraceTopics.Interactions.note("Starting watch on InteractionCache {} for {}", //NON-NLS
				_InstanceId, watcher);
			Guard.ArgumentNotNull(watcher, "watcher");
			// Throws NullReferenceException rather than ArgumentException when the cache was built
			// with the two-argument constructor, because _UnmanagedWatcherType is then null.
			if (!this._UnmanagedWatcherType.IsInstanceOfType(watcher))
			{
				throw new ArgumentException(Localization.LoadString(
					_InteractionsManager.Session,
					"INCORRECT_WATCHER_TYPE_ERROR"), "watcher");
			}

			Guard.ArgumentNotNull(attributeKeys, "attributeNames");

			// If more than one key to watch or remove was specified, remove duplication.
			attributeKeys = new ObjectNames<AttributeKey>(attributeKeys).ObjectSpec;

			HashSet<AttributeKey> watchedAttributeKeys;
			lock (this._SyncRoot)
			{
				// Validate specific watcher isn't watching yet
				if (_UnmanagedWatchers.ContainsKey(watcher))
					throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());

				// Store set in dictionary
				watchedAttributeKeys = new HashSet<AttributeKey>(attributeKeys);
				_UnmanagedWatchers[watcher] = watchedAttributeKeys;
			}

			// Start watching new attributes (and get updated attribute values
			// for all new items)
			InitializeNewAttributes(watchedAttributeKeys);
		}

		/// <summary>
		/// Changes the attributes watched by the given unmanaged watcher.
		/// </summary>
		/// <param name="watcher">The watcher for the attributes.</param>
		/// <param name="attributeKeys">The new list of items that will be watched in the cache.</param>
		public void ChangeWatchedAttributesUnmanaged(object watcher, AttributeKey[] attributeKeys)
		{
			Guard.ArgumentNotNull(watcher, "watcher");
			if (!_UnmanagedWatcherType.IsInstanceOfType(watcher))
			{
				throw new ArgumentException(Localization.LoadString(
					_InteractionsManager.Session,
					"INCORRECT_WATCHER_TYPE_ERROR"), "watcher");
			}

			Guard.ArgumentNotNull(attributeKeys, "attributeNames");

			// If more than one key to watch or remove was specified, remove duplication.
			attributeKeys = new ObjectNames<AttributeKey>(attributeKeys).ObjectSpec;

			HashSet<AttributeKey> newWatchedAttributeKeys, dummyOut;
			lock (this._SyncRoot)
			{
				if (_UnmanagedWatchers.ContainsKey(watcher))
				{
					// Store new set in dictionary
					newWatchedAttributeKeys = new HashSet<AttributeKey>(attributeKeys);
					_UnmanagedWatchers[watcher] = newWatchedAttributeKeys;
				}
				else
				{
					throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
				}

				// Start watching new attributes (and get updated attribute values
				// for all new items)
				InitializeNewAttributes(newWatchedAttributeKeys);
                // The returned managed set is not needed, because unmanaged changes never reach
                // the server.
                RemoveUnusedAttributes(out dummyOut);
			}
		}

		/// <summary>
		/// Use this method to "remove" the Cache watchers for specific observable items.
		/// </summary>
		/// <param name="watcher">The watcher for the attributes.</param>
		public void StopWatchingUnmanaged(object watcher)
		{
			Guard.ArgumentNotNull(watcher, "watcher");
			if (!_UnmanagedWatcherType.IsInstanceOfType(watcher))
			{
				throw new ArgumentException(Localization.LoadString(
					_InteractionsManager.Session,
					"INCORRECT_WATCHER_TYPE_ERROR"), "watcher");
			}

			HashSet<AttributeKey> managedAttributes;
			lock (this._SyncRoot)
			{
				// Remove the object if found - return if not
				if (_UnmanagedWatchers.ContainsKey(watcher))
					_UnmanagedWatchers.Remove(watcher);
				else
					throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

				// Remove attributes no longer watched by anyone
				// from _WatchedAttributes
                RemoveUnusedAttributes(out managedAttributes);
			}
		}

		/// <summary>
		/// Checks to see if we need to add any attributes to the _WatchedAttributeKeys collection
		/// for future calls to requery the server
		/// </summary>
		private bool HasNewManagedAttribute(IEnumerable<AttributeKey> attributeKeys)
		{
			// Look for new attributes in the ObjectKeysDictionary
			HashSet<AttributeKey> attributes = GetManagedAttributes();
			bool found = !attributes.IsSupersetOf(attributeKeys);
			return found;
		}

		/// <summary>
		/// Handles the fetching the data corresponding to the newly added attributes
		/// and their values.
		/// </summary>
		private void InitializeNewAttributes(ICollection<AttributeKey> attributeKeys)
		{
			//
			// New _WatchedAttributeKeys discovered, add them and watch them and
			// get the current values
			//
			List<AttributeKey> newWatchedAttributeKeys;
			lock (this._SyncRoot)
			{
				// Seed the new _WatchedAttributeKeys collection 
				newWatchedAttributeKeys = null;

				// Find all new _WatchedAttributeKeys
				foreach (AttributeKey newWatchedAttributeKey in attributeKeys)
				{
					if (!_WatchedAttributes.ContainsKey(newWatchedAttributeKey))
					{
						if (newWatchedAttributeKeys == null)
						{
							// Created lazily, so a call with no new keys allocates nothing and
							// makes no fetch.
							newWatchedAttributeKeys = new List<AttributeKey>(attributeKeys.Count);
						}
						// Collection for future reference
						newWatchedAttributeKeys.Add(newWatchedAttributeKey);
					}
				}

				// If any new _WatchedAttributeKeys found, then add them to 
				// "watched" set and notify.
				if (newWatchedAttributeKeys != null)
				{
					// Get the attributes for new _WatchedAttributeKeys
					var requestedAttributeKeys = newWatchedAttributeKeys.ToArray();

					AttributeKey[] retrievedAttributeKeys;
					string[] retrievedAttributeValues;
					// The retrieved arrays may differ from the request, and only what comes back
					// is cached. A requested key that is not returned stays uncached and later
					// reads throw NotCachedException.
					FetchAttributeValuesImpl(requestedAttributeKeys, out retrievedAttributeKeys, out retrievedAttributeValues);

					// Update local storage
					UpdateAttributeCache(retrievedAttributeKeys, retrievedAttributeValues);
				}
			}
		}

		/// <summary>
		/// Looks for _WatchedAttributeKeys that are no longer being watched and removes them
		/// from the dictionary
		/// </summary>
		private bool RemoveUnusedAttributes(out HashSet<AttributeKey> managedAttributes)
		{
			bool changes = false;

			// Retrieve the union of all currently managed keys
			managedAttributes = GetManagedAttributes();

			// Get all attributes that are being watched by ManagedWatchers or
			// UnmanagedWatchers as well as the managed attributes, to determine
			// what to keep watching.
			HashSet<AttributeKey> attributesToKeepWatching = GetUnmanagedAttributes();
			// The keep set is built from both watcher kinds, so unmanaged keys are never evicted
			// while managed ones remain watched.
			attributesToKeepWatching.UnionWith(managedAttributes);

			//
			// Look for cached ObjectKeys that are not being watched
			//
			lock (this._SyncRoot)
			{
				//
				// Find all expired _WatchedAttributeKeys
				//
				List<AttributeKey> attributeKeysRemoveList = null;

				foreach (AttributeKey attributeKey in _WatchedAttributes.Keys)
				{
					if (attributesToKeepWatching.Contains(attributeKey) ||
						ReferenceEquals(attributeKey, AttributeKey.ObjectType))
					{
						continue;
					}

					// Collection if any expired _WatchedAttributeKeys found
					if (attributeKeysRemoveList == null)
					{
						attributeKeysRemoveList = new List<AttributeKey>();
					}
					// the current attribute wasn't watched by any watcher
					attributeKeysRemoveList.Add(attributeKey);
				}

				//
				// If ObjectKeys need to be removed, remove them and
				// tell the cached data
				//
				if (attributeKeysRemoveList != null)
				{
					// Remove from _WatchedAttributeKeys dictionary                        
					foreach (AttributeKey unusedAttributeKeys in attributeKeysRemoveList)
					{
						_WatchedAttributes.Remove(unusedAttributeKeys);
					}
					changes = true;
				}
			}
			return changes;
		}

		/// <summary>
		/// This method is called to get the HashSet comprised
		/// of all the managed watcher's attributes.
		/// </summary>
		/// <returns>The watched attribute keys.</returns>
		private HashSet<AttributeKey> GetManagedAttributes()
		{
			var sharedWatchedAttributeKeys = new HashSet<AttributeKey>();
			lock (this._SyncRoot)
			{
				// Add all attributes being watched for all registered sets
				foreach (HashSet<AttributeKey> watchedAttributeKeys in _ManagedWatchers.Values)
				{
					sharedWatchedAttributeKeys.UnionWith(watchedAttributeKeys);
				}
			}
			return sharedWatchedAttributeKeys;
		}

		/// <summary>
		/// This method is called to get the HashSet comprised
		/// of all the unmanaged watcher's attributes.
		/// </summary>
		/// <returns>The watched attribute keys.</returns>
		private HashSet<AttributeKey> GetUnmanagedAttributes()
		{
			var unmanagedWatchedAttributeKeys = new HashSet<AttributeKey>();
			lock (this._SyncRoot)
			{
				foreach (HashSet<AttributeKey> watchedAttributeKeys in _UnmanagedWatchers.Values)
				{
					unmanagedWatchedAttributeKeys.UnionWith(watchedAttributeKeys);
				}
			}

			return unmanagedWatchedAttributeKeys;
		}

		/// <summary>
		/// Iterates each watcher in "_ManagedWatchers" and creates a dictionary
		/// of only watchers whose attributes were included in our given list, with the
		/// value being only the attributes that were included.
		/// </summary>
		public Dictionary<object, HashSet<AttributeKey>> GetInterestedWatchers(HashSet<AttributeKey> attributeKeysSet)
		{
			var interestedWatchers = new Dictionary<object, HashSet<AttributeKey>>();

			lock (this._SyncRoot)
			{
				foreach (var pair in _ManagedWatchers)
				{
					// Ensure this the watcher's type is one that we can send attributes to,
					// as some Watchers are "manually" set and passed between modules, such
					// as when the SubscribeCalls calls SetTriggerWatchAttributes.
					if (!_ManagedWatcherType.IsInstanceOfType(pair.Key))
						continue;

					var watcherAttributes = pair.Value;

					var interestedAttributeKeysForWatcher = new HashSet<AttributeKey>(watcherAttributes);
					interestedAttributeKeysForWatcher.IntersectWith(attributeKeysSet);

					if (interestedAttributeKeysForWatcher.Count != 0)
						interestedWatchers[pair.Key] = interestedAttributeKeysForWatcher;
				}
			}

			return interestedWatchers;
		}

		/// <summary>
		/// This method is called to enumerate through all watchers, identifying
		/// those that are interested in the attributes specified, and then
		/// calls the given delegate for each interested watcher.
		/// </summary>
		/// <param name="attributeKeys">A hash set of the attributes to dispatch to watchers.</param>
		/// <param name="applyInterestedWatcher">A delegate that will be called on each interested watcher.</param>
		protected void FindInterestedWatchers<TWatcher>(HashSet<AttributeKey> attributeKeys,
			ApplyInterestedWatcherDelegate<TWatcher> applyInterestedWatcher)
			where TWatcher : class
		{
			lock (this._SyncRoot)
			{
				foreach (var pair in _ManagedWatchers)
				{
					var watcher = pair.Key as TWatcher;
					var watcherAttributes = pair.Value;

					var interestedAttributeKeysForWatcher = new HashSet<AttributeKey>(watcherAttributes);
					interestedAttributeKeysForWatcher.IntersectWith(attributeKeys);

					if (interestedAttributeKeysForWatcher.Count != 0)
						applyInterestedWatcher(watcher, interestedAttributeKeysForWatcher.Select(attr => attr.Name).ToList());
				}
			}
		}

		/// <summary>
		/// This method will retrieve the value of the given attribute from the internal cache.
		/// </summary>
		/// <param name="key">The attribute key.</param>
		/// <returns>The string value of the attribute.</returns>
		/// <exception cref="NotCachedException" />
		public string GetAttributeAsString(AttributeKey key)
		{
			return GetAttributeAsString(key, false);
		}

		/// <summary>
		/// This method will retrieve the value of the given attribute from the internal cache, optionally without trace reporting.
		/// </summary>
		/// <param name="key">The AttributeKey to look for.</param>
		/// <param name="suppressTrace"><c>true</c> if you don't want to log test messages</param>
		public string GetAttributeAsString(AttributeKey key, bool suppressTrace)
		{
			string result;
			lock (this._SyncRoot)
			{
				if (!_WatchedAttributes.TryGetValue(key, out result))
				{
					if (!suppressTrace)
					{
						TraceTopics.Interactions.error("Attribute not cached: {}, InstanceId={}",
							key.Name, _InstanceId);
					}
					throw new NotCachedException(key.Name);
				}
			}
			return result;
		}

		/// <summary>
		/// This method will retrieve the value of the given attribute from the internal cache
		/// and then split it on the given character.
		/// </summary>
		/// <param name="key">The attribute key.</param>
		/// <param name="splitChar">The character to split the attribute value with.</param>
		/// <returns>The value as an array of strings.</returns>
		/// <exception cref="NotCachedException" />
		public string[] GetAttributeAsStrings(AttributeKey key, char splitChar)
		{
			return GetAttributeAsStrings(key, splitChar, false);
		}

		public string[] GetAttributeAsStrings(AttributeKey key, char splitChar, bool suppressTrace)
		{
			string result;
			string[] multiResult;
			lock (this._SyncRoot)
			{
				if (!_WatchedAttributes.TryGetValue(key, out result))
				{
					if (!suppressTrace)
					{
						TraceTopics.Interactions.error("Attribute not cached: {}, InstanceId={}",
							key.Name, _InstanceId);
					}
					throw new NotCachedException(key.Name);
				}
				// Example: "a,b" split on ',' gives two items, and an empty cached value gives one
				// empty string, not an empty array.
				multiResult = result.Split(splitChar);
			}
			return multiResult;
		}

		/// <summary>
		/// This method will retrieve the value of the given attribute from the internal cache.
		/// The value will be converted into a boolean.
		/// </summary>
		/// <param name="key">The attribute key.</param>
		/// <returns>The boolean value corresponding to the given string.</returns>
		/// <exception cref="NotCachedException" />
		public bool GetAttributeAsBool(AttributeKey key)
		{
			return GetAttributeAsBool(key, false);
		}

		/// <summary>
		/// This method will retrieve the value of the given attribute from the internal cache.
		/// The value will be converted into a boolean.
		/// </summary>
		/// <param name="key">The attribute key.</param>
		/// <param name="suppressTrace"><c>true</c> if you don't want to log test messages</param>
		/// <returns>The boolean value corresponding to the given string.</returns>
		/// <exception cref="NotCachedException" />
		public bool GetAttributeAsBool(AttributeKey key, bool suppressTrace)
		{
			string ansikeyValue;
			bool result;
			lock (this._SyncRoot)
			{
				// No need to validate attribute key since it cannot be
				// created outside of code

				// Verify value is cached
				if (!_WatchedAttributes.TryGetValue(key, out ansikeyValue))
				{
					if (!suppressTrace)
					{
						TraceTopics.Interactions.error("Attribute not cached: {}, InstanceId={}",
							key.Name, _InstanceId);
					}
					throw new NotCachedException(key.Name);
				}
				// Only the exact text "1" gives true; "true", "01", " 1" and empty all give false.
				result = (string.CompareOrdinal("1", ansikeyValue) == 0);
			}
			return result;
		}

		/// <summary>
		/// This method will retrieve the value of the given attribute from the internal cache.
		/// The value will be converted into an int32.
		/// </summary>
		/// <param name="key">The attribute key.</param>
		/// <returns>The int32 value corresponding to the given string.</returns>
		/// <exception cref="NotCachedException" />
		public int GetAttributeAsInt32(AttributeKey key)
		{
			return GetAttributeAsInt32(key, false);
		}

		/// <summary>
		/// This method will retrieve the value of the given attribute from the internal cache.
		/// The value will be converted into an int32.
		/// </summary>
		/// <param name="key">The attribute key.</param>
		/// <param name="suppressTrace"><c>true</c> if you don't want to log test messages</param>
		/// <returns>The int32 value corresponding to the given string.</returns>
		/// <exception cref="NotCachedException" />
		public int GetAttributeAsInt32(AttributeKey key, bool suppressTrace)
		{
			string ansikeyValue;
			int result;
			lock (this._SyncRoot)
			{
				// Verify value is cached
				if (!_WatchedAttributes.TryGetValue(key, out ansikeyValue))
				{
					if (!suppressTrace)
					{
						TraceTopics.Interactions.error("Attribute not cached: {}, InstanceId={}",
							key.Name, _InstanceId);
					}
					throw new NotCachedException(key.Name);
				}

				// Empty or null gives 0. Other text that is not a number throws FormatException,
				// and values outside Int32, for example "2147483648", throw OverflowException.
				result = string.IsNullOrEmpty(ansikeyValue) ? 0 : Convert.ToInt32(ansikeyValue, CultureInfo.InvariantCulture);
			}
			return result;
		}

		/// <summary>
		/// Keys and values are matched by index. A values array shorter than the keys array throws
		/// IndexOutOfRangeException partway through, and earlier pairs stay written.
		/// </summary>
		internal void UpdateAttributeCache(AttributeKey[] attributeKeys, string[] attributeValues)
		{
			lock (this._SyncRoot)
			{
				for (var i = 0; i < attributeKeys.Length; i++)
				{
					var attributeKey = attributeKeys[i];
					var attributeValue = attributeValues[i];
					// Update main cache
					_WatchedAttributes[attributeKey] = attributeValue;
					UpdateAttributeCacheImpl(attributeKey, attributeValue, false);
				}
			}
		}

		/// <summary>
		/// Writes an empty string for each key, which GetAttributeAsInt32 reads as 0 and
		/// GetAttributeAsBool reads as false.
		/// </summary>
		internal void SetAttributeCacheToDefault(AttributeKey[] attributeKeys)
		{
			lock (this._SyncRoot)
			{
				for (var i = 0; i < attributeKeys.Length; i++)
				{
					var attributeKey = attributeKeys[i];
					var attributeValue = string.Empty;

					_WatchedAttributes[attributeKey] = attributeValue;
					UpdateAttributeCacheImpl(attributeKey, attributeValue, true);
				}
			}
		}

		internal void UpdateAttributeCache(AttributeKey attributeKey, string attributeValue)
		{
			lock (this._SyncRoot)
			{
				// Update main cache
				_WatchedAttributes[attributeKey] = attributeValue;
				UpdateAttributeCacheImpl(attributeKey, attributeValue, false);
			}
		}

		internal void UpdateAttributeCache(IDictionary<AttributeKey, string> attributes)
		{
			lock (this._SyncRoot)
			{
				foreach (var pair in attributes)
				{
					var attributeKey = pair.Key;
					var attributeValue = pair.Value;
					// Update main cache
					_WatchedAttributes[attributeKey] = attributeValue;
					UpdateAttributeCacheImpl(attributeKey, attributeValue, false);
				}
			}
		}

		/// <summary>
		/// True when an incoming value differs from a cached one, or when an incoming key is not
		/// cached. Cached keys absent from the input do not count as a change.
		/// </summary>
		internal bool AnyAttributeChanges(IDictionary<AttributeKey, string> attributes)
		{
			lock (this._SyncRoot)
			{
				string attributeValue;
				foreach (var pair in _WatchedAttributes)
				{
					if (attributes.TryGetValue(pair.Key, out attributeValue) && attributeValue != pair.Value)
						return true;
				}
				foreach (var pair in attributes)
				{
					// data in attributes not known to us yet.
					if (!_WatchedAttributes.ContainsKey(pair.Key))
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Writes even when the key is not watched, tracing the value through the sensitive-data
		/// formatter. An entry written this way is dropped by the next RemoveUnusedAttributes
		/// unless some watcher lists the key. Unlike UpdateAttributeCache, it does not call
		/// UpdateAttributeCacheImpl.
		/// </summary>
		public void SetAttribute(string name, string attributeValue)
		{
			// Stores the value the attribute name.

			lock (_SyncRoot)
			{
				var key = AttributeKey.GetKey(name);

				// Verify attribute is being watched already.
				if (!IsAttributeWatched(key))
				{
					TraceTopics.Interactions.status("Updating the uncached attribute.\nname={}, value={}, InstanceId={}",
						name, _InteractionsManager.SensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(name, attributeValue),
						_InstanceId);
				}

				// Always update the OM
				_WatchedAttributes[key] = attributeValue;
			}
		}

		/// <summary>
		/// Returns the managed watchers that are of the given type.
		/// </summary>
		/// <typeparam name="TInteraction">The type of watcher to return.</typeparam>
		/// <returns>A copy of the matching watchers.</returns>
		protected TInteraction[] GetManagedWatchersCopy<TInteraction>()
			where TInteraction : class
		{
			// Returns an array copy, so callers can iterate it while watchers are added or
			// removed.
			lock (this._SyncRoot)
			{
				return this._ManagedWatchers.Keys.Where(el => el is TInteraction).Select(obj => obj as TInteraction).ToArray();
			}
		}

		/// <summary>
		/// This method returns a copy of the attributes watched by the watcher given.
		/// </summary>
		/// <param name="watcher">The watcher object for which the watched attributes should be returned.</param>
		/// <returns>A copy of the list of attributes watched by the watcher.</returns>
		protected AttributeKey[] GetManagedWatchersAttributesCopy(object watcher)
		{
			// An unknown watcher gives an empty array rather than an exception.
			lock (_SyncRoot)
			{
				HashSet<AttributeKey> copy;
				if (this._ManagedWatchers.TryGetValue(watcher, out copy))
					return copy.ToArray();
				else
					return new AttributeKey[0];
			}
		}

		/// <summary>
		/// Lets other code run several steps under this cache's lock. A null action is ignored and
		/// takes no lock.
		/// </summary>
		internal void ExecuteCodeInLock(Action exec)
		{
			if (exec != null)
			{
				lock (_SyncRoot)
				{
					exec();
				}
			}
		}

		protected delegate void ApplyInterestedWatcherDelegate<TWatcher>(TWatcher watcher, IList<string> filteredAttributeNames);
	}
}
