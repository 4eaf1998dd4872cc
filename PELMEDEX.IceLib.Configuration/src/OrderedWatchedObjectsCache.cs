/*
 * Keeps one shared, case-insensitive cache of object helpers keyed by id, plus an ordered list per
 * registered watcher or cacher of the objects that party has been given. Parties register through
 * StartWatching or StartCaching. UpdateObjectInCache then merges incoming helpers into the shared
 * cache and the caller's list. The Stop and ChangeWatch methods let TrimCache drop ids no
 * remaining list holds. UpdateWatch merges every watcher's ids and properties into one setting and
 * starts, updates or stops the server watch, and NotifyWatchers turns a batch of adds, changes and
 * removals into per-watcher callbacks raised outside _SyncRoot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.Collections;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// A party may be a watcher or a cacher but never both at once, since the Start methods and
	/// ChangeWatch reject a party already in the other dictionary. Subclasses supply the provider
	/// used to talk to the server; when ConfigurationProvider is non-null it takes precedence over
	/// ParameterizedConfigurationProvider.
	/// </summary>
	internal abstract class OrderedWatchedObjectsCache<TObjectEntry, TObjectHelper, TPropertyEnum>
		where TObjectEntry : ConfigurationObject
		where TObjectHelper : class, IOrderedWatchedObjectHelper<TObjectEntry, TPropertyEnum>
		where TPropertyEnum : struct
	{
		#region Private Members

		/// <summary>
		/// Cachers get their own object list, but UpdateWatch does not send their ids to the server
		/// and NotifyWatchers does not call them back.
		/// </summary>
		private readonly Dictionary<IConfigurationWatcher<TObjectEntry, TPropertyEnum>, CacheDetails> _Cachers =
			new Dictionary<IConfigurationWatcher<TObjectEntry, TPropertyEnum>, CacheDetails>();

		/// <summary>
		/// UpdateWatch enumerates these entries to build the server watch settings, and
		/// NotifyWatchers enumerates them to build the callback batches.
		/// </summary>
		private readonly Dictionary<IConfigurationWatcher<TObjectEntry, TPropertyEnum>, WatchDetails> _Watchers =
			new Dictionary<IConfigurationWatcher<TObjectEntry, TPropertyEnum>, WatchDetails>();

		/// <summary>
		/// Holds one helper per id across all parties, and looks ids up ignoring case, so "Queue1"
		/// and "queue1" share a single entry.
		/// </summary>
		private readonly ManagedWeakReferenceCache<string, TObjectHelper> _CachedObjects =
			new ManagedWeakReferenceCache<string, TObjectHelper>(
				default(ManagedWeakReferenceCacheContainer),
				(IEqualityComparer<string>)StringComparer.OrdinalIgnoreCase,
				TraceTopics.Configuration);

		/// <summary>
		/// Guards both dictionaries, the shared cache and _WatchActive. Monitor locks are
		/// re-entrant, so TrimCache and TryGetCachedObjectHelper can lock again while a caller
		/// already holds the lock.
		/// </summary>
		private readonly object _SyncRoot = new object();
		/// <summary>
		/// Set once UpdateWatch has sent a start and cleared when a stop is sent; it decides
		/// whether the next UpdateWatch starts or updates the server watch.
		/// </summary>
		private bool _WatchActive;

		#endregion

		#region Nested Types

		/// <summary>
		/// Holds a cacher's objects in the order they were first added, with a set of ids used to
		/// skip repeats. Nothing removes entries, so the list only grows until StopCaching discards
		/// it.
		/// </summary>
		private class CacheDetails
		{
			private readonly List<TObjectHelper> _OrderedListOfMatchingObjects;
			/// <summary>
			/// Uses the default case-sensitive string comparer, unlike the shared cache.
			/// </summary>
			private readonly HashSet<string> _MatchingObjects;

			public CacheDetails()
			{
				_OrderedListOfMatchingObjects = new List<TObjectHelper>();
				_MatchingObjects = new HashSet<string>();
			}

			public IEnumerable<TObjectHelper> OrderedListOfMatchingObjects
			{
				get { return _OrderedListOfMatchingObjects; }
			}

			/// <summary>
			/// The first helper stored for an id is kept; a later call with the same id and another
			/// helper is ignored.
			/// </summary>
			public void AddMatchingObject(string id, TObjectHelper objectHelper)
			{
				if (_MatchingObjects.Contains(id))
				{
					return;
				}

				_MatchingObjects.Add(id);
				_OrderedListOfMatchingObjects.Add(objectHelper);
			}
		}

		/// <summary>
		/// Same ordered, duplicate-free list as CacheDetails, plus the watched properties, the
		/// Matches filter and removal by id.
		/// </summary>
		private class WatchDetails
		{
			/// <summary>
			/// Read by UpdateWatch to build attribute ids and by NotifyWatchers to filter change
			/// reports; it is enumerated on each use, so a lazy sequence is re-run every time.
			/// </summary>
			public IEnumerable<TPropertyEnum> WatchedProperties;
			/// <summary>Whether an object that another session adds belongs in the list (null: every one does).</summary>
			public Func<TObjectEntry, bool> Matches;
			private readonly List<TObjectHelper> _OrderedListOfMatchingObjects;
			private readonly HashSet<string> _MatchingObjects;

			public WatchDetails()
			{
				_OrderedListOfMatchingObjects = new List<TObjectHelper>();
				_MatchingObjects = new HashSet<string>();
			}

			public IEnumerable<TObjectHelper> OrderedListOfMatchingObjects
			{
				get { return _OrderedListOfMatchingObjects; }
			}

			public void AddMatchingObject(string id, TObjectHelper objectHelper)
			{
				if (_MatchingObjects.Contains(id))
				{
					return;
				}

				_MatchingObjects.Add(id);
				_OrderedListOfMatchingObjects.Add(objectHelper);
			}

			/// <summary>
			/// Drops the id from the set, then scans the list for the first helper whose id matches
			/// ignoring case. The scan is linear in the list length.
			/// </summary>
			public void RemoveMatchingObject(string id)
			{
				if (!_MatchingObjects.Contains(id))
				{
					return;
				}

				_MatchingObjects.Remove(id);
				TObjectHelper objectHelperToRemove = null;
				foreach (TObjectHelper objectHelper in _OrderedListOfMatchingObjects)
				{
					if (string.Compare(id, objectHelper.GetWrapperObject().CacheData.Id.Id, StringComparison.OrdinalIgnoreCase) == 0)
					{
						objectHelperToRemove = objectHelper;
						break;
					}
				}

				if (objectHelperToRemove != null)
				{
					_OrderedListOfMatchingObjects.Remove(objectHelperToRemove);
				}
			}
		}

		#endregion

		#region Internal Types

		/// <summary>
		/// UpdateObjectInCache returns NoChange, Added or Changed; it never returns Removed.
		/// </summary>
		internal enum UpdateDisposition
		{
			NoChange,
			Added,
			Removed,
			Changed
		}

		#endregion

		public abstract IConfigurationProvider ConfigurationProvider { get; }
		public abstract ParameterizedConfigurationProviderBase ParameterizedConfigurationProvider { get; }
		#region Public Methods 

		/// <summary>
		/// Because watching and caching are exclusive, at most one of IsWatching and IsCaching is
		/// true for a given party.
		/// </summary>
		public bool IsWatching(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher)
		{
			bool isWatching;
			lock (_SyncRoot)
			{
				isWatching = _Watchers.ContainsKey(watcher);
			}

			return isWatching;
		}

		public bool IsCaching(IConfigurationWatcher<TObjectEntry, TPropertyEnum> cacher)
		{
			bool isCaching;
			lock (_SyncRoot)
			{
				isCaching = _Cachers.ContainsKey(cacher);
			}

			return isCaching;
		}

		/// <summary>
		/// Returns the wrapper object of the cached helper; on a miss, objectEntry is set to the
		/// default value.
		/// </summary>
		public bool TryGetCachedObject(string objectName, out TObjectEntry objectEntry)
		{
			TObjectHelper objectHelper;
			if (TryGetCachedObjectHelper(objectName, out objectHelper))
			{
				objectEntry = objectHelper.GetWrapperObject();
				return true;
			}

			objectEntry = default(TObjectEntry);
			return false;
		}

		/// <summary>
		/// Failures are traced, then rethrown with `throw;` so the original stack trace is kept.
		/// </summary>
		public bool TryGetCachedObjectHelper(string objectName, out TObjectHelper objectHelper)
		{
			TraceTopics.Configuration.verbose("objectName='{}'", objectName);
			try
			{
				bool result;
				lock (_SyncRoot)
				{
					result = _CachedObjects.TryGet(objectName, out objectHelper);
				}

				return result;
			}
			catch (Exception e)
			{
				TraceTopics.Configuration.exception(e);
				throw;
			}
		}

		/// <summary>
		/// Concatenates every watcher's list in dictionary order and skips cachers, so an object
		/// held by two watchers appears twice.
		/// </summary>
		public Collection<TObjectEntry> GetAllWatchedObjects()
		{
			var resultList = new List<TObjectEntry>();
			lock (_SyncRoot)
			{
				foreach (var watchDetails in _Watchers)
				{
					resultList.AddRange(watchDetails.Value.OrderedListOfMatchingObjects.Select(matchingObject => matchingObject.GetWrapperObject()));
				}
			}

			return new Collection<TObjectEntry>(resultList);
		}

		/// <summary>
		/// Returns a snapshot copy, so later changes to the watcher's list do not show in the
		/// result; an unregistered watcher throws InvalidOperationException.
		/// </summary>
		public Collection<TObjectEntry> GetAllWatchedObjects(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher)
		{
			try
			{
				Collection<TObjectEntry> resultList = new Collection<TObjectEntry>();
				lock (_SyncRoot)
				{
					WatchDetails watchDetails;
					if (!_Watchers.TryGetValue(watcher, out watchDetails))
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					}

					foreach (TObjectHelper matchingObject in watchDetails.OrderedListOfMatchingObjects)
					{
						resultList.Add(matchingObject.GetWrapperObject());
					}
				}

				return resultList;
			}
			catch (Exception e)
			{
				TraceTopics.Configuration.exception(e);
				throw;
			}
		}

		/// <summary>
		/// Same snapshot behaviour as GetAllWatchedObjects, but for a party registered through
		/// StartCaching.
		/// </summary>
		public Collection<TObjectEntry> GetAllCachedObjects(IConfigurationWatcher<TObjectEntry, TPropertyEnum> cacher)
		{
			try
			{
				Collection<TObjectEntry> resultList = new Collection<TObjectEntry>();
				lock (_SyncRoot)
				{
					CacheDetails cachedDetails;
					if (!_Cachers.TryGetValue(cacher, out cachedDetails))
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotCached());
					}

					foreach (TObjectHelper matchingObject in cachedDetails.OrderedListOfMatchingObjects)
					{
						resultList.Add(matchingObject.GetWrapperObject());
					}
				}

				return resultList;
			}
			catch (Exception e)
			{
				TraceTopics.Configuration.exception(e);
				throw;
			}
		}

		/// <summary>
		/// Registers the party with an empty list and sends nothing to the server; objects reach
		/// the list through UpdateObjectInCache.
		/// </summary>
		public void StartCaching(IConfigurationWatcher<TObjectEntry, TPropertyEnum> cacher)
		{
			Guard.ArgumentNotNull(cacher, "cacher");
			try
			{
				lock (_SyncRoot)
				{
					if (_Watchers.ContainsKey(cacher))
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					}
					if (_Cachers.ContainsKey(cacher))
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());
					}
					_Cachers[cacher] = new CacheDetails();
				}
			}
			catch(Exception e)
			{
				TraceTopics.Configuration.exception(e);
				throw;
			}
		}

		/// <summary>
		/// Unregisters the party before trimming, so TrimCache only counts the parties that remain;
		/// if this was the last party, the whole shared cache is cleared.
		/// </summary>
		public void StopCaching(IConfigurationWatcher<TObjectEntry, TPropertyEnum> cacher)
		{
			Guard.ArgumentNotNull(cacher, "cacher");

			try
			{
				lock (_SyncRoot)
				{
					CacheDetails cacheDetails;
					if (!_Cachers.TryGetValue(cacher, out cacheDetails))
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotCached());
					}

					_Cachers.Remove(cacher);
					TrimCache(cacheDetails.OrderedListOfMatchingObjects);
				}
			}
			catch (Exception e)
			{
				TraceTopics.Configuration.exception(e);
				throw;
			}
		}

		/// <summary>
		/// Registers the watcher with its properties and an optional filter for objects added
		/// later. Nothing is sent to the server here; UpdateWatch has to run for the new settings
		/// to go out.
		/// </summary>
		public void StartWatching(
			IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher,
			IEnumerable<TPropertyEnum> watchedProperties,
			Func<TObjectEntry, bool> matches = null)
		{
			Guard.ArgumentNotNull(watcher, "watcher");
			bool leaveWatcherRegistered = false;
			try
			{
				lock (_SyncRoot)
				{
					if (_Cachers.ContainsKey(watcher))
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());
					}
					if (_Watchers.ContainsKey(watcher))
					{
						// A duplicate registration must survive this failure; the flag stops the
						// catch block from removing the existing entry.
						leaveWatcherRegistered = true;
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					}
					_Watchers[watcher] = new WatchDetails {WatchedProperties = watchedProperties, Matches = matches};
				}
			}
			catch (Exception e)
			{
				// For any other failure the watcher is removed, so a failed call leaves no partial
				// registration behind.
				if (!leaveWatcherRegistered)
				{
					lock (_Watchers)
					{
						_Watchers.Remove(watcher);
					}
				}
				TraceTopics.Configuration.exception(e);
				throw;
			}
		}

		/// <summary>
		/// Swaps in fresh details with an empty list and the new properties, keeping the old
		/// Matches filter. The watcher's list then refills through UpdateObjectInCache and
		/// NotifyWatchers.
		/// </summary>
		public void ChangeWatch(
			IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher,
			IEnumerable<TPropertyEnum> watchedProperties)
		{
			Guard.ArgumentNotNull(watcher, "watcher");
			try
			{
				lock(_SyncRoot)
				{
					if (_Cachers.ContainsKey(watcher))
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyCached());
					}
					if (!_Watchers.ContainsKey(watcher))
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					}

					WatchDetails watchDetails = _Watchers[watcher];

					_Watchers[watcher] = new WatchDetails { WatchedProperties = watchedProperties, Matches = watchDetails.Matches };
					// The new empty details are already registered, so objects that only this
					// watcher held count as unreferenced here and are evicted from the shared
					// cache.
					TrimCache(watchDetails.OrderedListOfMatchingObjects);
				}
			}
			catch(Exception e)
			{
				TraceTopics.Configuration.exception(e);
				throw;
			}
		}

		/// <summary>
		/// Only unregisters and trims the cache; the server watch is stopped separately by
		/// SendStopWatchingMessage or UpdateWatch.
		/// </summary>
		public void StopWatching(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher)
		{
			Guard.ArgumentNotNull(watcher, "watcher");

			try
			{
				lock (_SyncRoot)
				{
					WatchDetails watchDetails;
					if (!_Watchers.TryGetValue(watcher, out watchDetails))
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					}

					_Watchers.Remove(watcher);
					TrimCache(watchDetails.OrderedListOfMatchingObjects);
				}
			}
			catch (Exception e)
			{
				TraceTopics.Configuration.exception(e);
				throw;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// With no parties left, the whole cache is cleared. Otherwise each id is kept if any
		/// watcher's list, or failing that any cacher's list, still holds it, matched ignoring
		/// case. Example: A held X and Y, B holds Y; after A stops, X is evicted and Y stays. Each
		/// check scans every list, so the cost grows with the total number of entries.
		/// </summary>
		private void TrimCache(IEnumerable<TObjectHelper> unWatchedObjects)
		{
			bool noWatchers;
			lock (_SyncRoot)
			{
				noWatchers = _Cachers.Count == 0 && _Watchers.Count == 0;
				if(noWatchers)
				{
					_CachedObjects.Clear();
					return;
				}

				var remainingWatchers = _Watchers.Values;
				var remainingCachers = _Cachers.Values;
				foreach (TObjectHelper unWatchedObject in unWatchedObjects)
				{
					var watchedObjectId = unWatchedObject.GetWrapperObject().CacheData.Id.Id;
					bool stillWatched = remainingWatchers.Any(remainingWatchedObjects =>
						remainingWatchedObjects.OrderedListOfMatchingObjects.Any(remainingWatchedObject =>
							string.Equals(watchedObjectId, remainingWatchedObject.GetWrapperObject().CacheData.Id.Id, StringComparison.OrdinalIgnoreCase)));

					if (!stillWatched)
					{
						stillWatched = remainingCachers.Any(remainingCachedObjects =>
							remainingCachedObjects.OrderedListOfMatchingObjects.Any(remainingWatchedObject =>
								string.Equals(watchedObjectId, remainingWatchedObject.GetWrapperObject().CacheData.Id.Id, StringComparison.OrdinalIgnoreCase)));

						if (!stillWatched)
						{
							_CachedObjects.Remove(watchedObjectId);
						}
					}
				}
			}
		}

		/// <summary>
		/// Send to the server a message indicating that CTIC should stop watching for events of the specified type.
		/// </summary>
		protected internal void SendStopWatchingMessage(InternalAdminObjectType adminObjectType)
		{
			// Sends a stop only when a watch is active and no watchers remain; cachers do not
			// count. The flag is cleared even when neither provider is set.
			if (!_WatchActive || _Watchers.Values.Count > 0)
			{
				return;
			}

			if (this.ConfigurationProvider != null)
			{
				this.ConfigurationProvider.StopWatching(adminObjectType);
			}
			else if (this.ParameterizedConfigurationProvider != null)
			{
				this.ParameterizedConfigurationProvider.StopWatching(
						new StopWatchingConfigurationParameters(this.ParameterizedConfigurationProvider.ConfigurationManager, adminObjectType));
			}
			_WatchActive = false;
		}

		/// <summary>
		/// Sends a watch message to the server indicating that CTIC should start/stop/reset watching based
		/// on the status of this collection's watchers and cachers.
		/// </summary>
		protected internal void UpdateWatch<TCacheData>(
			object watcher,
			InternalAdminObjectType adminObjectType,
			List<TCacheData> cacheDataObjects,
			List<string> added)
			where TCacheData : CacheData<TObjectEntry, TPropertyEnum>, new()
		{
			lock (_SyncRoot)
			{
				// Builds a single setting from all watchers: the union of ids in first-seen order,
				// then the union of property ids and sub-object property ids. Example: A holds ids
				// [x, y] with property P, B holds [y, z] with P and Q; the result is ids [x, y, z]
				// and attributes [id(P), id(Q)] plus any sub-properties.
				List<ConfigurationWatchSettings> watches = new List<ConfigurationWatchSettings>();
				ConfigurationWatchSettings watchSetting = new ConfigurationWatchSettings();
				watches.Add(watchSetting);
				watchSetting.WatchedObjectIds = new List<string>();
				watchSetting.WatchedObjectAttributes = new List<string>();

				foreach (WatchDetails watchDetails in _Watchers.Values)
				{
					var matchingObjects = watchDetails.OrderedListOfMatchingObjects;
					// List.Contains compares case-sensitively, so ids that differ only in case are
					// both sent.
					foreach (
						TObjectHelper dataObject in
							matchingObjects.Where(dataObject => !watchSetting.WatchedObjectIds.Contains(dataObject.GetWrapperObject().CacheData.Id.Id)))
					{
						watchSetting.WatchedObjectIds.Add(dataObject.GetWrapperObject().CacheData.Id.Id);
					}

					foreach (TPropertyEnum property in watchDetails.WatchedProperties)
					{
						var propertyId = ConfigurationMetadataRegistry.GetPropertyId(property);
						var subObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(property);

						if (!watchSetting.WatchedObjectAttributes.Contains(propertyId))
						{
							watchSetting.WatchedObjectAttributes.Add(propertyId);
						}

						// When the registry returns no sub-object map, only the property's own id
						// is added.
						if (subObjectMap != null)
						{
							foreach (var subProp in subObjectMap.SubObjectProperties)
							{
								if (!watchSetting.WatchedObjectAttributes.Contains(subProp))
								{
									watchSetting.WatchedObjectAttributes.Add(subProp);
								}
							}
						}
					}
				}

				// Inactive: send a start with the settings, even if no watchers exist. Active with
				// no watchers: send a stop. Otherwise send an update with an empty second list.
				// The flag is set or cleared whichever provider, if any, is present.
				if (!_WatchActive)
				{
					if (this.ConfigurationProvider != null)
					{
						this.ConfigurationProvider.StartWatching(adminObjectType, watches);
					}
					else if (this.ParameterizedConfigurationProvider != null)
					{
						this.ParameterizedConfigurationProvider.StartWatching(
								new StartWatchingConfigurationParameters(this.ParameterizedConfigurationProvider.ConfigurationManager, adminObjectType, watches));
					}
					_WatchActive = true;
				}
				else if(_Watchers.Values.Count == 0)
				{
					if (this.ConfigurationProvider != null)
					{
						this.ConfigurationProvider.StopWatching(adminObjectType);
					}
					else if (this.ParameterizedConfigurationProvider != null)
					{
						this.ParameterizedConfigurationProvider.StopWatching(
								new StopWatchingConfigurationParameters(this.ParameterizedConfigurationProvider.ConfigurationManager, adminObjectType));
					}
					_WatchActive = false;
				}
				else
				{
					if (this.ConfigurationProvider != null)
					{
						this.ConfigurationProvider.UpdateWatch(adminObjectType, watches, new List<string>());
					}
					else if (this.ParameterizedConfigurationProvider != null)
					{
						this.ParameterizedConfigurationProvider.UpdateWatch(
							new UpdateWatchConfigurationParameters(this.ParameterizedConfigurationProvider.ConfigurationManager, 
							adminObjectType, 
							watches,
							new List<string>()));
					}
				}
			}
		}

		/// <summary>
		/// Existing id: the cached helper refreshes its children and merges newEntry, and
		/// changedProperties is replaced by the merge result; Changed is returned only when it is
		/// non-empty, otherwise NoChange. New id: newEntry is stored, Added is returned and
		/// changedProperties is left untouched. The helper is then appended to the caller's list,
		/// checking watchers before cachers; a null or unregistered watcher updates the cache only.
		/// </summary>
		internal UpdateDisposition UpdateObjectInCache(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, TObjectHelper newEntry, ref Collection<TPropertyEnum> changedProperties)
		{
			try
			{
				UpdateDisposition result = UpdateDisposition.NoChange;
				string newEntryId = newEntry.GetWrapperObject().CacheData.Id.Id;
				lock (_SyncRoot)
				{
					TObjectHelper helper;
					// Takes _SyncRoot again inside the held lock, which is allowed because Monitor
					// locks are re-entrant.
					TryGetCachedObjectHelper(newEntryId, out helper);

					if (helper != null)
					{
						helper.UpdateChildObjectsInCache(watcher, newEntry);
						changedProperties = helper.HelperMergeDiff(newEntry);

						if (changedProperties != null && changedProperties.Count > 0)
						{
							result = UpdateDisposition.Changed;
						}
					}
					else
					{
						// The factory supplies newEntry only when the cache has no entry for the
						// id.
						_CachedObjects.GetOrCreate(newEntryId, () => newEntry);
						result = UpdateDisposition.Added;
					}

					if (watcher != null)
					{
						// Prefers the helper already in the cache, so the party's list points to
						// the same instance that the shared cache holds.
						TObjectHelper objectHelper = (helper ?? newEntry);

						WatchDetails watchDetails;
						if (_Watchers.TryGetValue(watcher, out watchDetails))
						{
							watchDetails.AddMatchingObject(objectHelper.GetWrapperObject().CacheData.Id.Id, objectHelper);
							return result;
						}

						CacheDetails cachedDetails;
						if (_Cachers.TryGetValue(watcher, out cachedDetails))
						{
							cachedDetails.AddMatchingObject(objectHelper.GetWrapperObject().CacheData.Id.Id, objectHelper);
							return result;
						}
					}
				}

				return result;
			}
			catch (Exception ex)
			{
				TraceTopics.Configuration.exception(ex);
				throw;
			}
		}

		/// <summary>
		/// Overridable hook; the base does nothing. UpdateObjectInCache calls the helper's method
		/// of the same name, not this one.
		/// </summary>
		internal virtual void UpdateChildObjectsInCache(
			IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, TObjectHelper newEntry)
		{
			//no-op
		}

		protected void RemoveObjectFromCache(TObjectHelper removedEntry)
		{
			RemoveObjectFromCache(removedEntry.GetWrapperObject().CacheData.Id);
		}

		/// <summary>
		/// Removes the id from the shared cache and from every watcher's list; cachers' lists are
		/// left as they are.
		/// </summary>
		internal void RemoveObjectFromCache(ConfigurationId id)
		{
			lock (_SyncRoot)
			{
				_CachedObjects.Remove(id.Id);

				foreach (var watchDetails in _Watchers)
				{
					watchDetails.Value.RemoveMatchingObject(id.Id);
				}
			}
		}

		/// <summary>
		/// Under the lock, each watcher gets three batches: added objects that pass Matches and are
		/// in the cache, appended to its list; updates to ids in its list, cut down to its watched
		/// properties; and removals of ids in its list. Id joins use case-sensitive string
		/// equality. The removal callback then runs, and the watcher callbacks are raised after the
		/// lock is released.
		/// </summary>
		protected void NotifyWatchers(
			IEnumerable<TObjectEntry> added,
			IDictionary<TObjectEntry, IEnumerable<TPropertyEnum>> updated,
			IEnumerable<TObjectEntry> removed,
			Action removeObjectsFromCache)
		{
			Guard.ArgumentNotNull(added, "added");
			Guard.ArgumentNotNull(updated, "updated");
			Guard.ArgumentNotNull(removed, "removed");
			var localUpdatedObjects = new Dictionary<TObjectEntry, ReadOnlyCollection<TPropertyEnum>>();
			var notifyAdds = new Dictionary<IConfigurationWatcher<TObjectEntry, TPropertyEnum>, ReadOnlyCollection<TObjectEntry>>();
			var notifyUpdates = new Dictionary<IConfigurationWatcher<TObjectEntry, TPropertyEnum>, IDictionary<TObjectEntry, ReadOnlyCollection<TPropertyEnum>>>();
			var notifyRemoves = new Dictionary<IConfigurationWatcher<TObjectEntry, TPropertyEnum>, ReadOnlyCollection<TObjectEntry>>();
			lock (_SyncRoot)
			{
				foreach (var watchDetails in _Watchers)
				{
					// Objects new to the cache join the lists of the watchers whose query they
					// match; the server sends them to each session that watches their type.
					var joined = new List<TObjectEntry>();
					foreach (TObjectEntry addedObject in added)
					{
						TObjectHelper addedHelper;
						// With Matches null, every added object that the shared cache holds joins
						// this watcher.
						if ((watchDetails.Value.Matches == null || watchDetails.Value.Matches(addedObject)) && _CachedObjects.TryGet(addedObject.CacheData.Id.Id, out addedHelper))
						{
							watchDetails.Value.AddMatchingObject(addedObject.CacheData.Id.Id, addedHelper);
							joined.Add(addedObject);
						}
					}

					localUpdatedObjects.Clear();
					var updatedObjects = from watchedObject in watchDetails.Value.OrderedListOfMatchingObjects
													 join updateObject in updated on watchedObject.GetWrapperObject().CacheData.Id.Id equals updateObject.Key.CacheData.Id.Id
													 select updateObject;
					foreach (var updateObject in updatedObjects)
					{
						// Example: the watcher watches [Status, Name] and an update lists [Name,
						// Phone]; it is reported with [Name]. With no overlap, the object is not
						// reported to this watcher.
						var propertiesChanged = from update in updateObject.Value
																		join watched in watchDetails.Value.WatchedProperties on update equals watched
																		select update;
						if (propertiesChanged.Any())
						{
							localUpdatedObjects.Add(updateObject.Key, propertiesChanged.ToList().AsReadOnly());
						}
					}

					var removedObjects = from watchedObject in watchDetails.Value.OrderedListOfMatchingObjects
															 join removedObject in removed on watchedObject.GetWrapperObject().CacheData.Id.Id equals removedObject.CacheData.Id.Id
															 select removedObject;

					var key = watchDetails.Key;
					if (joined.Count > 0)
					{
						notifyAdds[key] = joined.AsReadOnly();
					}
					if (localUpdatedObjects.Count > 0)
					{
						// Copied because localUpdatedObjects is cleared and reused for the next
						// watcher.
						notifyUpdates[key] = new Dictionary<TObjectEntry, ReadOnlyCollection<TPropertyEnum>>(localUpdatedObjects);
					}
					// The deferred query reads the live list; it is turned into a list here,
					// before removeObjectsFromCache runs, so later removals from the list cannot
					// empty it.
					if (removedObjects.Any())
					{
						notifyRemoves[key] = removedObjects.ToList().AsReadOnly();
					}
				}

				// Runs once, after every watcher has taken its removals, and also when no
				// watchers are registered.
				removeObjectsFromCache();
			}

			// Callbacks are raised after the lock is released, so a watcher that calls back into
			// this cache from its handler cannot deadlock on _SyncRoot. Additions go out first,
			// then changes, then removals.
			foreach (var add in notifyAdds)
			{
				// Each watcher gets at most one call per kind, and a watcher with nothing to
				// report gets no call.
				add.Key.OnConfigurationObjectsAdded(add.Value);
			}
			foreach (var update in notifyUpdates)
			{
				update.Key.OnConfigurationObjectsChanged(update.Value);
			}
			foreach (var remove in notifyRemoves)
			{
				remove.Key.OnConfigurationObjectsRemoved(remove.Value);
			}
		}

		#endregion
	}
}
