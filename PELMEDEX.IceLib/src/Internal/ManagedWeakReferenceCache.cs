/*
 * Caches objects through weak references so the cache does not keep them alive, either as a plain
 * list of items or as a keyed container chosen at construction. Both forms derive from a base
 * class that owns a ReaderWriterLock and registers each new instance with one static watcher,
 * whose timer later calls CleanUpCache; that takes the writer lock and runs the subclass's
 * CleanUpCacheImpl. Writes and cleanup go through PerformWriteAction and plain reads through
 * PerformReadAction. Cleanup drops dead entries only once FullCleanInterval has passed since
 * LastFullCleanTime, and lookups hand back strong references the caller must hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Internal
{
	/// <summary>
	/// Caches a weak reference.
	/// Supports cleaning up the cache after a specified time interval.
	/// </summary>
	/// <typeparam name="TCachedItem">The type of the item to be cached. This is weak referenced. The caller holds the strong reference.</typeparam>
	internal class ManagedWeakReferenceCache<TCachedItem>
		: ManagedWeakReferenceCache where TCachedItem : class
	{
		/// <summary>
		/// Holds one weak reference per Add; entries stay after their targets are collected until
		/// Remove, RemoveAll, Clear or a full cleanup drops them, and adding the same item twice
		/// gives two entries.
		/// </summary>
		private List<WeakReference> _WeakReferenceCache = new List<WeakReference>();

		public ManagedWeakReferenceCache(TopicTracer topicTracer)
			: base(topicTracer)
		{
		}

		public ManagedWeakReferenceCache(TopicTracer topicTracer, TimeSpan cleanUpInterval)
			: base(topicTracer, cleanUpInterval)
		{
		}

		public void Add(TCachedItem item)
		{
			PerformWriteAction(() =>
				{
					_WeakReferenceCache.Add(new WeakReference(item));
				});
		}

		public Boolean Remove(TCachedItem item)
		{
			Boolean success = false;
			PerformWriteAction(() => 
			{ 
				// Matches by reference identity, since TCachedItem is constrained to class;
				// collected targets give null and never match, so every entry for a live item is
				// removed, duplicates included, and the result is true if at least one went.
				Predicate<WeakReference> predicate = x => x.Target as TCachedItem != null && x.Target as TCachedItem == item;
				List<WeakReference> foundReferences = _WeakReferenceCache.FindAll(predicate);
				if (foundReferences.Count > 0)
				{
					foreach (WeakReference weakReference in foundReferences)
					{
						_WeakReferenceCache.Remove(weakReference);
					}
					success = true;
				}
			});

			return success;
		}

		public Boolean RemoveAll(Predicate<TCachedItem> predicate)
		{
			Boolean success = false;
			PerformWriteAction(() =>
			{
				// The caller's predicate receives null for entries whose target was collected or
				// is not a TCachedItem, so it must handle null; returning true for null lets
				// RemoveAll also purge dead entries.
				Predicate<WeakReference> findAllPredicate = x =>
				{
					TCachedItem target = x.Target as TCachedItem;
					return predicate(target);
				};
				List<WeakReference> foundReferences = _WeakReferenceCache.FindAll(findAllPredicate);
				if (foundReferences.Count > 0)
				{
					foreach (WeakReference weakReference in foundReferences)
					{
						_WeakReferenceCache.Remove(weakReference);
					}
					success = true;
				}
			});

			return success;
		}

		public void Clear()
		{
			PerformWriteAction(() => { _WeakReferenceCache.Clear(); });
		}

		/// <summary>
		/// Runs under the writer lock taken by CleanUpCache. Once FullCleanInterval has passed and
		/// at least one entry is dead, the list is replaced by fresh weak references to the live
		/// items in their old order, e.g. ten entries with three dead become seven, and
		/// LastFullCleanTime is reset; otherwise nothing changes and the next timer run checks
		/// again.
		/// </summary>
		internal override void CleanUpCacheImpl()
		{
			DateTime now = DateTime.Now;
			TimeSpan timeSinceLastFullCleanUp = now - LastFullCleanTime;
			if (timeSinceLastFullCleanUp > FullCleanInterval)
			{
				Int32 deadReferencesCount = InternalCountDeadRefs;
				if (deadReferencesCount > 0 && timeSinceLastFullCleanUp > FullCleanInterval)
				{
					// Reading each Target into a strong list keeps every live item reachable while
					// the new references are built, so none can be collected halfway.
					List<TCachedItem> aliveItems = _WeakReferenceCache.Select(x => x.Target).OfType<TCachedItem>().ToList();

					List<WeakReference> newWeakReferences = new List<WeakReference>(aliveItems.Count);
					foreach (TCachedItem item in aliveItems)
					{
						newWeakReferences.Add(new WeakReference(item));
					}

					_WeakReferenceCache = newWeakReferences;
					now = DateTime.Now;
					LastFullCleanTime = now;
				}
			}
		}

		/// <summary>
		/// Takes the writer lock rather than a reader lock because it may replace the list: when
		/// FullCleanInterval has elapsed and some entries yielded no item, it prunes them the same
		/// way CleanUpCacheImpl does. The returned list holds strong references, keeping those
		/// items alive for as long as the caller keeps it.
		/// </summary>
		public List<TCachedItem> GetValidItems()
		{
			List<TCachedItem> validItems = null;
			PerformWriteAction(() =>
				{
					List<TCachedItem> foundItems = _WeakReferenceCache.Select(x => x.Target).OfType<TCachedItem>().ToList();
					Int32 foundItemsCount = foundItems.Count;
					Int32 nonNullItemsInCache = _WeakReferenceCache.Count - foundItemsCount;
					TimeSpan timeSinceLastFullCleanUp = DateTime.Now - LastFullCleanTime;

					if (timeSinceLastFullCleanUp > FullCleanInterval && nonNullItemsInCache > 0)
					{
						var newWeakReferences = new List<WeakReference>(foundItems.Count);
						foreach (TCachedItem item in foundItems)
						{
							newWeakReferences.Add(new WeakReference(item));
						}

						_WeakReferenceCache = newWeakReferences;
						LastFullCleanTime = DateTime.Now;
					}

					validItems = foundItems;
				});

			return validItems;
		}

		/// <summary>
		/// The action runs for each live item while the writer lock is held, so other threads wait
		/// until it returns; it must not add or remove entries of this cache, because the list is
		/// being enumerated.
		/// </summary>
		public void PerformAction(Action<TCachedItem> action)
		{
			PerformWriteAction(() =>
			{
				TCachedItem item;
				foreach (WeakReference weakReference in _WeakReferenceCache)
				{
					item = weakReference.Target as TCachedItem;
					if (item != null)
					{
						action(item);
					}
				}
			});
		}

		/// <summary>
		/// Counts all entries, dead ones included, until a cleanup or removal drops them;
		/// CountDeadRefs gives the dead part.
		/// </summary>
		public Int32 Count
		{
			get
			{
				Int32 count = Int32.MinValue;
				PerformReadAction(() => { count = _WeakReferenceCache.Count; });
				return count;
			}
		}

		/// <summary>
		/// Takes no lock, so callers must already hold one: CleanUpCacheImpl runs under the writer
		/// lock and CountDeadRefs under a reader lock.
		/// </summary>
		private Int32 InternalCountDeadRefs
		{
			get 
			{
				return _WeakReferenceCache.Count(x => !x.IsAlive);
			}
		}

		public Int32 CountDeadRefs
		{
			get
			{
				Int32 count = Int32.MinValue;
				PerformReadAction(() => { count = InternalCountDeadRefs; });
				return count;
			}
		}
	}

	/// <summary>
	/// Shared base for both cache forms: it owns the lock, the cleanup interval and the time of the
	/// last full cleanup, and registers each instance with the static watcher so periodic cleanup
	/// reaches it.
	/// </summary>
	internal class ManagedWeakReferenceCache 
	{
		/// <summary>
		/// Default cleanup interval in minutes, used by the constructor that takes no interval.
		/// </summary>
		protected const Int32 FullCleanUpMinuteInterval = 5;

		private static readonly ManagedWeakReferenceCacheWatcher _ManagedWeakReferenceCacheWatcher = new ManagedWeakReferenceCacheWatcher();

		protected readonly TimeSpan FullCleanInterval;

		/// <summary>
		/// Starts at construction time, so no full cleanup happens during the first interval of a
		/// cache's life.
		/// </summary>
		protected DateTime LastFullCleanTime = DateTime.Now;

		protected readonly ReaderWriterLock Lock = new ReaderWriterLock();

		protected readonly TopicTracer TopicTracer;

		public ManagedWeakReferenceCache(TopicTracer topicTracer) : this(topicTracer, TimeSpan.FromMinutes(FullCleanUpMinuteInterval))
		{
		}

		public ManagedWeakReferenceCache(TopicTracer topicTracer, TimeSpan cleanUpInterval)
		{
			Guard.ArgumentNotNull(topicTracer, "topicTracer");
			this.TopicTracer = topicTracer;

			this.FullCleanInterval = cleanUpInterval;
			// The watcher keeps only a weak reference, so registering does not keep this cache
			// alive.
			_ManagedWeakReferenceCacheWatcher.Register(this);
		}

		internal void CleanUpCache()
		{
			PerformWriteAction(CleanUpCacheImpl);
		}

		/// <summary>
		/// Empty by default; each subclass overrides it to prune its own container, and
		/// CleanUpCache calls it under the writer lock.
		/// </summary>
		internal virtual void CleanUpCacheImpl()
		{
		}

		/// <summary>
		/// Waits without timeout (-1) for the writer lock, traces and rethrows any exception from
		/// the action, and releases in finally only if this thread holds the lock, so a failed
		/// acquire does not release a lock it never got.
		/// </summary>
		protected void PerformWriteAction(Action action)
		{
			try
			{
				Lock.AcquireWriterLock(-1);
				action();
			}
			catch (Exception ex)
			{
				this.TopicTracer.exception(ex);
				throw;
			}
			finally
			{
				if (Lock.IsWriterLockHeld)
				{
					Lock.ReleaseWriterLock();
				}
			}
		}

		protected void PerformReadAction(Action action)
		{
			// Records whether this call took the reader lock; when the thread already holds the
			// writer lock the action runs under it, and the finally leaves that lock alone.
			Boolean acquiredLockEarlier = false;
			try
			{
				if (!Lock.IsWriterLockHeld)
				{
					Lock.AcquireReaderLock(-1);
					acquiredLockEarlier = true;
				}
				action();
			}
			finally
			{
				if (acquiredLockEarlier && Lock.IsReaderLockHeld)
				{
					Lock.ReleaseReaderLock();
				}
			}
		}
	}

	/// <summary>
	/// Keyed form: maps each key to a weak reference in a Dictionary, SortedDictionary or
	/// SortedList chosen by ManagedWeakReferenceCacheContainer.
	/// </summary>
	internal class ManagedWeakReferenceCache<TCachedItemKey, TCachedItem>
		: ManagedWeakReferenceCache where TCachedItem : class
	{
		private IDictionary<TCachedItemKey, WeakReference> _WeakReferenceCache;

		private readonly ManagedWeakReferenceCacheContainer _ContainerType;

		/// <summary>
		/// Typed as Object because it may be an IEqualityComparer or an IComparer;
		/// ManagedWeakReferenceCacheHelper checks which one fits the container type.
		/// </summary>
		private readonly Object _Comparer;

		public ManagedWeakReferenceCache(TopicTracer topicTracer)
			: this(ManagedWeakReferenceCacheContainer.Dictionary, topicTracer)
		{
			this.TopicTracer.note("New default ManagedWeakReferenceCache. InstanceId={}.", _InstanceId);
		}

		public ManagedWeakReferenceCache(TopicTracer topicTracer, TimeSpan cleanUpInterval)
			: this(ManagedWeakReferenceCacheContainer.Dictionary, topicTracer, cleanUpInterval)
		{
			this.TopicTracer.note("New default ManagedWeakReferenceCache. InstanceId={}.", _InstanceId);
		}

		/// <summary>
		/// Field initializers run before any constructor body, so the id is already set when the
		/// constructors log it.
		/// </summary>
		private readonly InstanceId _InstanceId = new InstanceId();

		public ManagedWeakReferenceCache(ManagedWeakReferenceCacheContainer containerType, TopicTracer topicTracer)
			: base(topicTracer)
		{
			// _ContainerType and _Comparer must be assigned before ManagedWeakReferenceCacheHelper
			// runs, since it reads both.
			_ContainerType = containerType;
			_Comparer = null;

			_WeakReferenceCache = ManagedWeakReferenceCacheHelper();

			this.TopicTracer.note("New ManagedWeakReferenceCache with container type {}. InstanceId={}.", _ContainerType, _InstanceId);
		}

		public ManagedWeakReferenceCache(ManagedWeakReferenceCacheContainer containerType, TopicTracer topicTracer, TimeSpan cleanUpInterval)
			: base(topicTracer, cleanUpInterval)
		{
			_ContainerType = containerType;
			_Comparer = null;

			_WeakReferenceCache = ManagedWeakReferenceCacheHelper();

			this.TopicTracer.note("New ManagedWeakReferenceCache with container type {}. InstanceId={}.", _ContainerType, _InstanceId);
		}

		public ManagedWeakReferenceCache(ManagedWeakReferenceCacheContainer containerType, IEqualityComparer<TCachedItemKey> equalityComparer, TopicTracer topicTracer)
			: base(topicTracer)
		{
			_ContainerType = containerType;
			_Comparer = equalityComparer;

			_WeakReferenceCache = ManagedWeakReferenceCacheHelper();
			this.TopicTracer.note("New ManagedWeakReferenceCache with container type {} and comparer {}. InstanceId={}.", _ContainerType, _Comparer?.ToString(), _InstanceId);
		}

		public ManagedWeakReferenceCache(ManagedWeakReferenceCacheContainer containerType, IComparer<TCachedItemKey> comparer, TopicTracer topicTracer)
			: base(topicTracer)
		{
			_ContainerType = containerType;
			_Comparer = comparer;

			_WeakReferenceCache = ManagedWeakReferenceCacheHelper();

			this.TopicTracer.note("New ManagedWeakReferenceCache with container type {} and comparer {}. InstanceId={}.", _ContainerType, _Comparer?.ToString(), _InstanceId);
		}

		/// <summary>
		/// Builds a new, empty container from _ContainerType and _Comparer; cleanup calls it too,
		/// so a rebuilt container keeps the same kind and comparer. A Dictionary accepts only an
		/// IEqualityComparer and the sorted kinds only an IComparer; the wrong kind throws
		/// ArgumentException and an unknown container value throws InvalidEnumArgumentException,
		/// both during construction.
		/// </summary>
		private IDictionary<TCachedItemKey, WeakReference> ManagedWeakReferenceCacheHelper()
		{
			IDictionary<TCachedItemKey, WeakReference> weakReferenceCache;
			switch (_ContainerType)
			{
				case ManagedWeakReferenceCacheContainer.Dictionary:
					{
						var correctComparer = _Comparer as IEqualityComparer<TCachedItemKey>;
						if (correctComparer != null)
						{
							weakReferenceCache = new Dictionary<TCachedItemKey, WeakReference>(correctComparer);
						}
						else if (_Comparer == null)
						{
							weakReferenceCache = new Dictionary<TCachedItemKey, WeakReference>();
						}
						else
						{
							throw new ArgumentException("A comparer was specified, but not the correct type of comparer.", "comparer");
						}

					} break;
				case ManagedWeakReferenceCacheContainer.SortedDictionary:
					{
						var correctComparer = _Comparer as IComparer<TCachedItemKey>;
						if (correctComparer != null)
						{
							weakReferenceCache = new SortedDictionary<TCachedItemKey, WeakReference>(correctComparer);
						}
						else if (_Comparer == null)
						{
							weakReferenceCache = new SortedDictionary<TCachedItemKey, WeakReference>();
						}
						else
						{
							throw new ArgumentException("A comparer was specified, but not the correct type of comparer.", "comparer");
						}

					} break;
				case ManagedWeakReferenceCacheContainer.SortedList:
					{
						var correctComparer = _Comparer as IComparer<TCachedItemKey>;
						if (correctComparer != null)
						{
							weakReferenceCache = new SortedList<TCachedItemKey, WeakReference>(correctComparer);
						}
						else if (_Comparer == null)
						{
							weakReferenceCache = new SortedList<TCachedItemKey, WeakReference>();
						}
						else
						{
							throw new ArgumentException("A comparer was specified, but not the correct type of comparer.", "comparer");
						}

					} break;

				default:
					throw new System.ComponentModel.InvalidEnumArgumentException("containerType", (Int32)_ContainerType, typeof (ManagedWeakReferenceCacheContainer));
			}

			return weakReferenceCache;
		}

		/// <summary>
		/// Convenience overloads: skipAddingNullValue defaults to false and the out parameters are
		/// discarded.
		/// </summary>
		public TCachedItem GetOrCreate(TCachedItemKey key, Func<TCachedItem> createCachedItem)
		{
			ManagedWeakReferenceCacheGetOrCreateOutParameters outParameters;
			return GetOrCreate(key, createCachedItem, false, out outParameters);
		}

		public TCachedItem GetOrCreate(TCachedItemKey key, Func<TCachedItem> createCachedItem, Boolean skipAddingNullValue)
		{
			ManagedWeakReferenceCacheGetOrCreateOutParameters outParameters;
			return GetOrCreate(key, createCachedItem, skipAddingNullValue, out outParameters);
		}

		public TCachedItem GetOrCreate(TCachedItemKey key, Func<TCachedItem> createCachedItem, out ManagedWeakReferenceCacheGetOrCreateOutParameters outParameters)
		{
			return GetOrCreate(key, createCachedItem, false, out outParameters);
		}

		/// <summary>
		/// Gets or creates the specified cached item. Since there is no ManagedWeakReferenceFailure value for creating a
		/// new item, and the return value is used to indicate success, the failure value has been move to the optional
		/// <paramref name="outParameters"/> parameter.
		/// </summary>
		/// <param name="key">The item key.</param>
		/// <param name="createCachedItem">A function that will be called to create the cached item if it does not already exist.</param>
		/// <param name="skipAddingNullValue">If true, the cache will not be changed if a null value is returned by <paramref name="createCachedItem"/>.</param>
		/// <param name="outParameters">The optional out parameters.</param>
		/// <returns>The cached item.</returns>
		public TCachedItem GetOrCreate(TCachedItemKey key, Func<TCachedItem> createCachedItem, Boolean skipAddingNullValue, out ManagedWeakReferenceCacheGetOrCreateOutParameters outParameters)
		{
			Guard.ArgumentNotNull(createCachedItem, "createCachedItem");

			Boolean acquiredLockEarlier = false;
			try
			{
				// Reuses the writer lock when this thread already holds it; otherwise takes a
				// reader lock so concurrent lookups can proceed together.
				if (!Lock.IsWriterLockHeld)
				{
					Lock.AcquireReaderLock(-1);
					acquiredLockEarlier = true;
				}

				TCachedItem strongReference;
				ManagedWeakReferenceFailure failure;
				Boolean createdObject = false;
				// Fast path: a live entry is returned under the reader lock alone, with
				// CreatedObject false and Failure None.
				if (!TryGetInLock(key, out strongReference, out failure))
				{
					LockCookie lockCookie = new LockCookie(); // Have to initialize so we don't get a compile time warning.
					try
					{
						// Upgrading can let another writer run before this thread gets the lock,
						// so the entry may have been created meanwhile; the second TryGetInLock
						// catches that and returns the other thread's item instead of calling
						// createCachedItem again.
						lockCookie = Lock.UpgradeToWriterLock(-1);

						// Check the cache again after acquiring the writer lock.
						if (!TryGetInLock(key, out strongReference, out failure))
						{
							// If not TryGet again, do the Set thing.
							strongReference = createCachedItem();
							// With skipAddingNullValue false a null result is stored as a weak
							// reference to null, which later lookups report as
							// WeakReferenceWasGarbageCollected, so the next GetOrCreate for that
							// key calls the factory again. The indexer overwrites a dead entry for
							// the same key, unlike Add.
							if (strongReference != null || !skipAddingNullValue)
							{
								_WeakReferenceCache[key] = new WeakReference(strongReference);
								createdObject = true;
								this.TopicTracer.verbose(strongReference != null ? "Created object of type: {}" : "Attempted to created object of type: {}, but instead got null.", typeof (TCachedItem).ToString());
							}
							else
							{
								this.TopicTracer.verbose("Skipped adding the keyvalue pair to the weak reference cache. A null value was created and the caller asked that nulls not be added.");
							}
						}
					}
					catch (Exception ex)
					{
						this.TopicTracer.exception(ex);
						throw;
					}
					finally
					{
						// Downgrading restores the reader lock held before the upgrade, so the
						// outer finally can release it as usual.
						if (Lock.IsWriterLockHeld)
						{
							Lock.DowngradeFromWriterLock(ref lockCookie);
						}
					}
				}

				// Failure keeps the result of the last lookup: a new key gives CreatedObject true
				// with KeyNotFound, a collected entry gives true with
				// WeakReferenceWasGarbageCollected, and an item found on either lookup gives false
				// with None.
				outParameters = new ManagedWeakReferenceCacheGetOrCreateOutParameters(createdObject, failure);

				return strongReference;
			}
			catch (Exception ex)
			{
				this.TopicTracer.exception(ex);
				throw;
			}
			finally
			{
				if (acquiredLockEarlier && Lock.IsReaderLockHeld)
				{
					Lock.ReleaseReaderLock();
				}
			}
		}

		/// <summary>
		/// Same schedule as the list form, but surviving entries keep their original WeakReference
		/// objects and are copied into a fresh container from ManagedWeakReferenceCacheHelper; for
		/// example five keys with two dead leave three, and LastFullCleanTime is reset only when
		/// something was removed.
		/// </summary>
		internal override void CleanUpCacheImpl()
		{
			DateTime now = DateTime.Now;
			TimeSpan timeSinceLastFullCleanUp = now - LastFullCleanTime;
			if (timeSinceLastFullCleanUp > FullCleanInterval)
			{
				Int32 deadReferencesCount = _WeakReferenceCache.Count(x => !x.Value.IsAlive);
				Int32 nonNullItemsInCache = _WeakReferenceCache.Count - deadReferencesCount;
				if (deadReferencesCount > 0 && timeSinceLastFullCleanUp > FullCleanInterval)
				{
					this.TopicTracer.note("Performing a full cleanup of {} dead refs at specified time interval of {}. There were {} good refs.", deadReferencesCount, FullCleanInterval.ToString(), nonNullItemsInCache);

					IDictionary<TCachedItemKey, WeakReference> smartReferences = ManagedWeakReferenceCacheHelper();
					foreach (KeyValuePair<TCachedItemKey, WeakReference> keyValuePair in _WeakReferenceCache)
					{
						if (keyValuePair.Value.IsAlive)
						{
							smartReferences.Add(keyValuePair.Key, keyValuePair.Value);
						}
					}

					_WeakReferenceCache = smartReferences;
					now = DateTime.Now;
					LastFullCleanTime = now;
				}
			}
		}

		public Boolean TryGet(TCachedItemKey key, out TCachedItem strongReference)
		{
			ManagedWeakReferenceFailure failure;
			return TryGet(key, out strongReference, out failure);
		}

		public Boolean TryGet(TCachedItemKey key, out TCachedItem strongReference, out ManagedWeakReferenceFailure failure)
		{
			Boolean acquiredLockEarlier = false;
			try
			{
				if (!Lock.IsWriterLockHeld)
				{
					Lock.AcquireReaderLock(-1);
					acquiredLockEarlier = true;
				}

				return TryGetInLock(key, out strongReference, out failure);
			}
			catch (Exception ex)
			{
				this.TopicTracer.exception(ex);
				throw;
			}
			finally
			{
				if (acquiredLockEarlier && Lock.IsReaderLockHeld)
				{
					Lock.ReleaseReaderLock();
				}
			}
		}

		/// <summary>
		/// Needs a lock held by the caller. Target is read into a local before IsAlive is checked,
		/// so a non-null result stays alive while the caller holds it.
		/// </summary>
		private Boolean TryGetInLock(TCachedItemKey key, out TCachedItem strongReference, out ManagedWeakReferenceFailure failure)
		{
			try
			{
				Boolean foundItem = false;

				WeakReference weakReferenceToCachedItem;
				if (_WeakReferenceCache.TryGetValue(key, out weakReferenceToCachedItem))
				{
					strongReference = weakReferenceToCachedItem.Target as TCachedItem;
					Boolean weakTargetIsAlive = weakReferenceToCachedItem.IsAlive;
					GC.KeepAlive(weakReferenceToCachedItem);

					if (strongReference != null)
					{
						foundItem = true;
						failure = ManagedWeakReferenceFailure.None;
					}
					else
					{
						// A null cast result with a live target means the stored object is not a
						// TCachedItem; a dead target, or one stored as null, is reported as
						// collected.
						failure = weakTargetIsAlive ? ManagedWeakReferenceFailure.WeakReferenceWasNotOfTheExpectedType : ManagedWeakReferenceFailure.WeakReferenceWasGarbageCollected;
					}
				}
				else
				{
					strongReference = default(TCachedItem);
					failure = ManagedWeakReferenceFailure.KeyNotFound;
				}

				return foundItem;

			}
			catch (Exception ex)
			{
				this.TopicTracer.exception(ex);
				throw;
			}
		}

		/// <summary>
		/// Uses IDictionary.Add, which throws ArgumentException when the key is already present
		/// even if its target was collected; PerformWriteAction traces and rethrows it.
		/// </summary>
		public void Add(TCachedItemKey key, TCachedItem item)
		{
			PerformWriteAction(() =>
			{
				_WeakReferenceCache.Add(key, new WeakReference(item));
			});
		}

		/// <summary>
		/// Returns false when the key was absent; a key whose target was collected still counts as
		/// present and is removed.
		/// </summary>
		public Boolean Remove(TCachedItemKey key)
		{
			Boolean success = false;

			PerformWriteAction(() => { success = _WeakReferenceCache.Remove(key); });

			return success;
		}

		public void Clear()
		{
			PerformWriteAction(() => { _WeakReferenceCache.Clear(); });
		}

		/// <summary>
		/// Reads under a reader lock and never prunes, unlike the list form; the result holds
		/// strong references to the live targets only.
		/// </summary>
		public List<TCachedItem> GetValidItems()
		{
			List<TCachedItem> validItems = null;
			PerformReadAction(() =>
			{
				validItems = _WeakReferenceCache.Select(x => x.Value.Target).OfType<TCachedItem>().ToList();
			});
			return validItems;
		}

		/// <summary>
		/// True also for keys whose targets were collected, since only the key is checked; TryGet
		/// tells whether the item is still alive.
		/// </summary>
		public Boolean ContainsKey(TCachedItemKey key)
		{
			Boolean contains = false;
			PerformReadAction(() =>
			{
				contains = _WeakReferenceCache.ContainsKey(key);
			});
			return contains;
		}

		/// <summary>
		/// Includes dead entries until a full cleanup or Remove drops them.
		/// </summary>
		public Int32 Count
		{
			get
			{
				Int32 count = Int32.MinValue;
				 PerformReadAction(() => { count = _WeakReferenceCache.Count; });
				 return count;
			}
		}

		public Int32 CountDeadRefs
		{
			get
			{
				Int32 count = Int32.MinValue;
				PerformReadAction(() => { count = _WeakReferenceCache.Count(x => !x.Value.IsAlive); });
				return count;
			}
		}
	}

	/// <summary>
	/// Carries the two extra results of GetOrCreate; both are set once in the constructor and
	/// read-only afterwards.
	/// </summary>
	internal class ManagedWeakReferenceCacheGetOrCreateOutParameters
	{
		public ManagedWeakReferenceCacheGetOrCreateOutParameters(Boolean createdObject, ManagedWeakReferenceFailure failure)
		{
			CreatedObject = createdObject;
			Failure = failure;
		}

		public Boolean CreatedObject
		{
			get;
			private set;
		}

		public ManagedWeakReferenceFailure Failure
		{
			get;
			private set;
		}
	}
}
