/*
 * Keeps a name-keyed cache of directory objects that any number of registered watchers share, and
 * fills it only while at least one watcher is registered. The first StartWatching call starts the
 * underlying watch through the virtual StartWatchingImpl overloads. The StopWatching call that
 * removes the last watcher clears the cache and calls StopWatchingImpl. Derived classes feed
 * changes in through AddObjectToCache, RemoveObjectFromCache and UpdateObjectInCache, while
 * readers query by name or take snapshot lists. Two locks guard the state, and code here that
 * takes both always takes _Watchers before _WatchedObjects.
 */
namespace PELMEDEX.IceLib.Directories
{
  using System;
  using System.Collections.Generic;
  using PELMEDEX.IceLib.Internal;

  internal class DirectoriesWatchedObjectsCache<TObjectEntry, TObjectHelper> where TObjectEntry : class where TObjectHelper : class, IWatchedObjectHelper<TObjectEntry>, new()
  {
    #region Private Fields

      // Holder for the list of people watching this cache. This data structure is only
      // to hold the keys so we can operate using linq on an existing Dictionary
      private readonly Dictionary<object, ObjectNames> _Watchers = new Dictionary<object, ObjectNames>();
      // Holder for the watched objects. Access these objects only while holding the _WatchedObjects private member
      // as a lock.
      private readonly Dictionary<string, TObjectEntry> _WatchedObjects = new Dictionary<string, TObjectEntry>(StringComparer.CurrentCultureIgnoreCase);
      /// <summary>
      /// Created once per cache through the new() constraint and used only by UpdateObjectInCache
      /// to compare a cached entry with an incoming one.
      /// </summary>
      private readonly TObjectHelper _ObjectHelper = new TObjectHelper();

    #endregion

    #region Constructor

      // Not for external use
      internal DirectoriesWatchedObjectsCache()
      {
      }

    #endregion

    #region Public Methods, Properties & Events

      /// <summary>
      /// The count is read under the _Watchers lock, but it can be stale as soon as the lock is
      /// released.
      /// </summary>
      public int WatchCount
      {
        get
        {
          int count;
          lock (_Watchers)
          {
            count = _Watchers.Count;
          }
          return count;
        }
      }

      /// <summary>
      /// A null watcher makes Dictionary.ContainsKey throw ArgumentNullException.
      /// </summary>
      public bool IsWatching(object watcher)
      {
        bool isWatching;
        lock (_Watchers)
        {
          isWatching = _Watchers.ContainsKey(watcher);
        }
        return isWatching;
      }

    #endregion

    #region Protected Methods, Properties, & Events

      /// <summary>
      /// Returns the live dictionary, not a copy. The methods here lock on this same object, so
      /// derived code that reads or changes it needs that lock too to stay consistent with them.
      /// </summary>
      protected Dictionary<object, ObjectNames> Watchers
      {
        get { return _Watchers; }
      }

      /// <summary>
      /// The list is a copy of the keys taken under the lock, so it does not follow later
      /// registrations or removals.
      /// </summary>
      protected List<object> GetSafeObjectWatchersList()
      {
        List<object> objectWatchers = new List<object>();
        // Get the list of object watchers so that we can do the callbacks without holding the watcher lock
        lock (_Watchers)
        {
          foreach (KeyValuePair<object, ObjectNames> objectWatcher in _Watchers)
          {
            objectWatchers.Add(objectWatcher.Key);
          }
        }
        return objectWatchers;
      }

      /// <summary>
      /// Because of the dictionary's comparer, the lookup ignores case under the current culture,
      /// so "Sales" and "SALES" find the same entry.
      /// </summary>
      internal bool WatchedObjectExists(string objectName)
      {
        using (ScopeTrace tracing = TraceTopics.Directories.scope())
        {
          try
          {
            lock (_WatchedObjects)
            {
              return _WatchedObjects.ContainsKey(objectName);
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
      /// Throws InvalidOperationException if the watcher is not registered. A name that is not
      /// cached only logs a warning and returns null. The two locks are taken one after the other,
      /// so the watcher can be unregistered between the check and the lookup.
      /// </summary>
      internal TObjectEntry GetWatchedObject(object watcher, string objectName)
      {
        using (ScopeTrace tracing = TraceTopics.Directories.scope())
        {
          try
          {
            TraceTopics.Directories.status("objectName={}", objectName);
            lock (_Watchers)
            {
              if (!_Watchers.ContainsKey(watcher))
              {
                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
              }
            }
            TObjectEntry result = null;
            lock (_WatchedObjects)
            {
              if (!(_WatchedObjects.TryGetValue(objectName, out result)))
              {
                TraceTopics.Directories.warning("Watched object not found.");
              }
            }
            return result;
          }
          catch (Exception e)
          {
            TraceTopics.Directories.exception(e);
            throw;
          }
        }
      }

      /// <summary>
      /// A null watcher skips the registration check. The result is a new list of the values copied
      /// under the lock, and it is empty when nothing is cached.
      /// </summary>
      internal List<TObjectEntry> GetAllWatchedObjects(object watcher)
      {
        using (ScopeTrace tracing = TraceTopics.Directories.scope())
        {
          try
          {
            List<TObjectEntry> retValue = new List<TObjectEntry>();
            if (watcher != null)
            {
              lock (_Watchers)
              {
                if (!_Watchers.ContainsKey(watcher))
                {
                  throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                }
              }
            }
            lock (_WatchedObjects)
            {
              foreach (KeyValuePair<string, TObjectEntry> de in _WatchedObjects)
              {
                retValue.Add(de.Value);
              }
            }
            return retValue;
          }
          catch (Exception e)
          {
            TraceTopics.Directories.exception(e);
            throw;
          }
        }
      }
      
      /// <summary>
      /// The watcher is registered and, only if it is the first, the watch is started while the
      /// _Watchers lock is still held. A concurrent StartWatching or StopWatching therefore waits
      /// until the start has finished.
      /// </summary>
      public void StartWatching(object watcher, AsyncTaskState taskState)
      {
        using (ScopeTrace tracing = TraceTopics.Directories.scope())
        {
          Guard.ArgumentNotNull(watcher, "watcher");

          // Set only in the duplicate case, so the catch block does not remove the registration
          // made by an earlier successful call for the same watcher.
          bool problemAdding = false;
          try
          {
            ObjectNames objectNames = new ObjectNames();

            // Add this watcher to our watchers
            lock (_Watchers)
            {
              if (_Watchers.ContainsKey(watcher))
              {
                problemAdding = true;
                throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
              }

              bool otherWatchersPresent = _Watchers.Count > 0;
              // The watcher is registered before the start call, so an exception from
              // StartWatchingImpl reaches the catch block with the watcher present, and that block
              // then removes it.
              _Watchers[watcher] = objectNames;
              if (!otherWatchersPresent)
              {
                if (taskState == null)
                {
                  // Start watching from the first watch
                  StartWatchingImpl();
                }
                else
                {
                  bool cancelled = false;
                  // When this overload reports cancellation, the watcher is removed and the cache
                  // emptied, and StartWatching returns without an exception. Unless a derived
                  // class overrides it, this overload always reports cancellation.
                  StartWatchingImpl(taskState, out cancelled);
                  if (cancelled)
                  {
                    _Watchers.Remove(watcher);
                    lock (_WatchedObjects)
                    {
                      _WatchedObjects.Clear();
                    }
                  }
                }

              }
              else
              {
                TraceTopics.Directories.note("Another watcher is currently watching this cache, continuing without starting a watch.");
              }
            }
          }
          catch (Exception e)
          {
            // Any failure after the duplicate check, including one from StartWatchingImpl,
            // unregisters the watcher before the exception is rethrown.
            if (!problemAdding)
            {
              // There was a problem after adding this watcher, so, let's remove it.
              lock (_Watchers)
              {
                _Watchers.Remove(watcher);
              }
            }
            TraceTopics.Directories.exception(e);
            throw;
          }
        }
      }

      public void StartWatching(object watcher)
      {
        StartWatching(watcher, null);
      }

      /// <summary>
      /// Throws InvalidOperationException for a watcher that is not registered. While other
      /// watchers remain, the cache and the underlying watch are left as they are.
      /// </summary>
      public void StopWatching(object watcher)
      {
        using (ScopeTrace tracing = TraceTopics.Directories.scope())
        {
          Guard.ArgumentNotNull(watcher, "watcher");

          try
          {
            // Remove our watcher from our watchers
            bool needToStopWatching = false;
            lock (_Watchers)
            {
              if (_Watchers.ContainsKey(watcher))
              {
                _Watchers.Remove(watcher);
              }
              else
              {
                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
              }
              if (_Watchers.Count == 0)
              {
                needToStopWatching = true;
              }

              // Clear the list of watched contacts while still holding the _Watchers lock, so a
              // watcher that starts meanwhile waits and then starts the watch anew
              lock (_WatchedObjects)
              {
                if (needToStopWatching)
                {
                  _WatchedObjects.Clear();
                }
              }

              // Finally call StopWatching if we need to... again under the _Watchers lock, as
              // StartWatching calls StartWatchingImpl
              if (needToStopWatching)
              {
                StopWatchingImpl();
              }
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
      /// Adds the entry or overwrites the existing one; names that differ only in case share one
      /// entry. Monitor locks are reentrant, so UpdateObjectInCache can call this while it already
      /// holds _WatchedObjects.
      /// </summary>
      protected void AddObjectToCache(string objectName, TObjectEntry objectEntry)
      {
        using (ScopeTrace tracing = TraceTopics.Directories.scope(I3Trace.TraceLevel_VerboseNote, ""))
        {
          try
          {
            lock (_WatchedObjects)
            {
              _WatchedObjects[objectName] = objectEntry;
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
      /// Returns the removed entry, or null when the name was not cached, since TObjectEntry is
      /// constrained to reference types.
      /// </summary>
      protected TObjectEntry RemoveObjectFromCache(string objectName)
      {
        using (ScopeTrace tracing = TraceTopics.Directories.scope())
        {
          try
          {
            TraceTopics.Directories.status("Removing {}...", objectName);
            lock (_WatchedObjects)
            {
              TObjectEntry removedEntry;
              if (_WatchedObjects.TryGetValue(objectName, out removedEntry))
              {
                _WatchedObjects.Remove(objectName);
              }
              return removedEntry;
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
      /// For a cached name, HelperMergeDiff receives the current and new entries. A non-null
      /// result, even an empty list, gives Changed, with changedObject set to the instance already
      /// in the cache. A null result gives NoChange. An uncached name is added and reported as
      /// Added, with the new entry as changedObject. This method never returns Removed.
      /// </summary>
      protected UpdateDisposition UpdateObjectInCache(string objectName,
                                                      TObjectEntry newEntry,
                                                      out TObjectEntry changedObject,
                                                      out List<System.Enum> changedProperties)
      {
        using (ScopeTrace tracing = TraceTopics.Directories.scope())
        {
          try
          {
            changedObject = null;
            changedProperties = null;
            lock (_WatchedObjects)
            {
              UpdateDisposition disposition = UpdateDisposition.NoChange;
              TObjectEntry currentEntry;
              if (_WatchedObjects.TryGetValue(objectName, out currentEntry))
              {
                TObjectHelper oh = _ObjectHelper;
                changedProperties = oh.HelperMergeDiff(currentEntry, newEntry);
                if (changedProperties != null)
                {
                  changedObject = currentEntry;
                  disposition = UpdateDisposition.Changed;
                }
              }
              else
              {
                AddObjectToCache(objectName, newEntry);
                changedObject = newEntry;
                disposition = UpdateDisposition.Added;
              }
              return disposition;
            }
          }
          catch (Exception e)
          {
            TraceTopics.Directories.exception(e);
            throw;
          }
        }
      }

      protected virtual void StartWatchingImpl() { }

      protected virtual void StartWatchingImpl(AsyncTaskState asyncState, out bool cancelled) {
        cancelled = true;
      }
      protected virtual void StopWatchingImpl() { }

      protected enum UpdateDisposition
      {
        NoChange,
        Added,
        Removed,
        Changed
      }

      /// <summary>
      /// One new, empty instance is stored as each watcher's dictionary value; the cache reads only
      /// the keys.
      /// </summary>
      internal class ObjectNames
      {
        internal ObjectNames()
        {
        }
      }

    #endregion
  }
}
