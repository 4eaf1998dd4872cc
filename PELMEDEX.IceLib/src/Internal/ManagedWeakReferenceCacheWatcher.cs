using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PELMEDEX.IceLib.Internal
{
	/// <summary>
	/// Holds weak references to every registered cache and drives their cleanup from one shared
	/// one-shot timer.
	/// </summary>
	internal class ManagedWeakReferenceCacheWatcher
	{
		private const Int32 _FullCleanUpMinuteInterval = 5;

		private const Int32 _CleanUpTimerInterval = 60000;

		/// <summary>
		/// Weak references to all the currently registered caches.
		/// </summary>
		private static readonly List<WeakReference> _ManagedWeakReferenceCaches = new List<WeakReference>();

		/// <summary>
		/// Full cleanups should only occur a certain time interval
		/// after the last full cleanup.
		/// </summary>
		private static readonly TimeSpan _FullCleanInterval = new TimeSpan(0, 0, _FullCleanUpMinuteInterval, 0);

		/// <summary>
		/// Initialize _LastFullCleanTime to the current time.
		/// </summary>
		private static readonly DateTime _LastFullCleanTime = DateTime.Now;

		/// <summary>
		/// Periodic timer to automatically clean a cache after a certain
		/// period of time.
		/// </summary>
		private static Timer _CleanUpTimer = null;

		/// <summary>
		/// The timer has no period (-1) and is rescheduled only after cleanup returns, so runs
		/// never overlap. A cache whose cleanup throws is traced and skipped inside CleanUpCaches,
		/// so Change is still reached.
		/// </summary>
		private void CleanUpTimerCallback(Object state)
		{
			CleanUpCaches();
			_CleanUpTimer.Change(_CleanUpTimerInterval, -1);
		}

		private static void CleanUpCaches()
		{
			// We need to gather a list of dead references. If the cache
			// itself has died, we need to mark the current object for
			// removal from _ManagedWeakReferenceCaches.
			var deadManagedWeakReferenceCaches = new List<WeakReference>();

			// If we've reached the appropriate time interval for a full cleanup
			// we need to clean up any dead cache references. Otherwise
			// perform a light cleanup - where we clean the caches of dead
			// references only.
			DateTime now = DateTime.Now;
			TimeSpan timeSinceLastFullCleanUp = now - _LastFullCleanTime;
			// Entries for collected caches are removed from the list only on a full cleanup.
			// Otherwise they are skipped and kept.
			Boolean isFullCleanUp = timeSinceLastFullCleanUp > _FullCleanInterval;

			// Live caches are gathered under the list lock but cleaned after it is released. A
			// cache's own lock is therefore never taken while the list lock is held.
			var aliveManagedWeakReferenceCaches = new List<ManagedWeakReferenceCache>();

			// First clear out the dead cache references
			lock (_ManagedWeakReferenceCaches)
			{
				foreach (WeakReference weakReferenceCache in _ManagedWeakReferenceCaches)
				{
					if (!weakReferenceCache.IsAlive)
					{
						if (isFullCleanUp)
						{
							deadManagedWeakReferenceCaches.Add(weakReferenceCache);
						}
						continue;
					}

					// The strong local keeps the cache alive from this check through its cleanup
					// below.
					ManagedWeakReferenceCache managedWeakReferenceCache = weakReferenceCache.Target as ManagedWeakReferenceCache;
					if (managedWeakReferenceCache == null)
					{
						if (isFullCleanUp)
						{
							deadManagedWeakReferenceCaches.Add(weakReferenceCache);
						}
						continue;
					}

					aliveManagedWeakReferenceCaches.Add(managedWeakReferenceCache);
				}

				// Finally, remove the obsolete caches
				foreach (WeakReference deadManagedWeakReferenceCache in deadManagedWeakReferenceCaches)
				{
					_ManagedWeakReferenceCaches.Remove(deadManagedWeakReferenceCache);
				}
			}

			foreach (var aliveManagedWeakReferenceCache in aliveManagedWeakReferenceCaches)
			{
				try
				{
					// Go ahead and perform the cleanup
					aliveManagedWeakReferenceCache.CleanUpCache();
				}
				catch (Exception ex)
				{
					TraceTopics.Session.exception(ex);
				}
			}
		}

		public void Register(ManagedWeakReferenceCache managedWeakReferenceCache)
		{
			lock (_ManagedWeakReferenceCaches)
			{
				_ManagedWeakReferenceCaches.Add(new WeakReference(managedWeakReferenceCache));
			}

			// The first registration starts the timer, which fires once after 60000 ms.
			if (_CleanUpTimer == null)
			{
				_CleanUpTimer = new Timer(CleanUpTimerCallback, null, _CleanUpTimerInterval, -1);
			}
		}
	}
}
