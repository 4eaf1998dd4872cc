/*
 * Keeps a table for each manager subclass from event sources, matched by reference, to weak
 * references of their listeners, so listening does not keep listeners alive. A subclass hooks the
 * source's real event in StartListening when the first listener arrives, unhooks it in
 * StopListening when the last goes, and forwards raised events to DeliverEvent. One static lock
 * guards every manager's table, and a timer purges dead listener references every interval.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace PELMEDEX.WeakEvents
{
	public abstract class WeakEventManager
	{
		protected WeakEventManager()
		{
			// no-op
		}

		protected abstract void StartListening(object source);
		protected abstract void StopListening(object source);

		/// <summary>
		/// Created on the first ProtectedAddListener; while null, the lookup, remove and purge
		/// paths return early.
		/// </summary>
		private Dictionary<object, List<WeakReference>> _WatchedSources = null;

		#region Manager Management

		/// <summary>
		/// One instance per concrete manager type, created on demand by GetManager.
		/// </summary>
		private static Dictionary<Type, WeakEventManager> _Managers = 
			new Dictionary<Type, WeakEventManager>();
		private static object _SyncLock = new object();
		private static System.Threading.Timer _Timer = null;
		/// <summary>
		/// Also used by Purge to push the next timer tick a full interval away.
		/// </summary>
		private static int _Timeout = 300000; // 5 minutes (in milliseconds)

		static WeakEventManager()
		{
			var timerCallback = new System.Threading.TimerCallback(OnTimerElapsed);
			_Timer = new System.Threading.Timer(timerCallback, null, _Timeout, _Timeout);
		}

		/// <summary>
		/// Returns the registered instance for T, creating and registering it under the lock on
		/// first request so concurrent callers share one.
		/// </summary>
		protected static T GetManager<T>() where T : WeakEventManager, new()
		{
			lock (_SyncLock)
			{
				WeakEventManager manager = null;
				if (_Managers.TryGetValue(typeof(T), out manager))
				{
					return manager as T;
				}

				var newManager = new T();
				SetCurrentManager(typeof(T), newManager);

				return newManager;
			}
		}

		private static void SetCurrentManager(Type type, WeakEventManager manager)
		{
			Guard.ArgumentNotNull(type, "type");
			Guard.ArgumentNotNull(manager, "manager");

			lock (_SyncLock)
			{
				_Managers[type] = manager;
			}
		}

		#endregion

		#region Timer

		private static void OnTimerElapsed(object stateInfo)
		{
			Purge();
		}

		#endregion

		#region Watching Sources

		protected bool ProtectedIsListening(object source, IWeakEventListener listener)
		{
			if (_WatchedSources == null) return false;

			lock (_SyncLock)
			{
				List<WeakReference> handlers = null;

				if (_WatchedSources.TryGetValue(source, out handlers))
				{
					foreach (var handler in handlers)
					{
						if (handler.Target != null && Object.ReferenceEquals(handler.Target, listener))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		protected void ProtectedAddListener(object source, IWeakEventListener listener)
		{
			lock (_SyncLock)
			{
				if (_WatchedSources == null)
					_WatchedSources = new Dictionary<object, List<WeakReference>>(ObjectReferenceEqualityComparerer<object>.Default);

				var weakListener = new WeakReference(listener);
				List<WeakReference> existingListeners = null;

				if (_WatchedSources.TryGetValue(source, out existingListeners))
				{
					// Repeat adds of the same listener are ignored; Monitor locks are reentrant,
					// so the nested lock does not block.
					if (ProtectedIsListening(source, listener)) return;

					existingListeners.Add(weakListener);
				}
				else
				{
					var listeners = new List<WeakReference>();
					listeners.Add(weakListener);
					_WatchedSources.Add(source, listeners);
					// The source's event is hooked only once, when its first listener arrives.
					StartListening(source);
				}
			}
		}

		protected void ProtectedRemoveListener(object source, IWeakEventListener listener)
		{
			if (_WatchedSources == null) return;

			lock (_SyncLock)
			{
				List<WeakReference> handlers = null;

				if (_WatchedSources.TryGetValue(source, out handlers))
				{
					WeakReference listenerRef = null;

					foreach (var handler in handlers)
					{
						if (handler.Target != null && Object.ReferenceEquals(handler.Target, listener))
						{
							listenerRef = handler;
							break;
						}
					}

					if (listenerRef != null)
					{
						handlers.Remove(listenerRef);
					}

					// Last listener gone: unhook the source's event and forget the source.
					if (handlers.Count == 0)
					{
						StopListening(source);
						_WatchedSources.Remove(source);
					}
				}
			}
		}

		#endregion

		#region Purging

		/// <summary>
		/// Returns true if any manager dropped at least one dead listener reference.
		/// </summary>
		public static bool Purge()
		{
			bool yay = false;

			lock (_SyncLock)
			{
				// Reset ourselves, if we're here through the timer...
				_Timer.Change(_Timeout, _Timeout);

				foreach (var manager in _Managers.Values)
				{
					if (manager.ProtectedPurge())
					{
						yay = true;
					}
				}
			}

			return yay;
		}

		protected bool ProtectedPurge()
		{
			bool yay = false;

			lock (_SyncLock)
			{
				if (_WatchedSources == null) return false;

				// Keys are copied first because purging a source may remove it from the
				// dictionary.
				object[] sources = new object[_WatchedSources.Keys.Count];
				_WatchedSources.Keys.CopyTo(sources, 0);

				foreach (object source in sources)
				{
					if (this.ProtectedPurge(source))
					{
						yay = true;
					}
				}
			}

			return yay;
		}

		protected bool ProtectedPurge(object sender)
		{
			Guard.ArgumentNotNull(sender, "sender");

			bool yay = false;

			lock (_SyncLock)
			{
				if (_WatchedSources == null) return false;

				List<WeakReference> handlers = null;

				if (_WatchedSources.TryGetValue(sender, out handlers))
				{
					// Walks backwards so RemoveAt does not shift entries not yet visited.
					for (int i=(handlers.Count - 1); (i>=0); i--)
					{
						var handler = handlers[i];

						if (handler.Target == null || !handler.IsAlive)
						{
							yay = true;
							handlers.RemoveAt(i);

							// An empty list means i was 0, so the loop ends right after the source
							// is unhooked and removed.
							if (handlers.Count == 0)
							{
								StopListening(sender);
								_WatchedSources.Remove(sender);
							}
						}
					}
				}
			}

			return yay;
		}

		#endregion

		/// <summary>
		/// Subclasses call this from their event handlers. Listeners are copied under the lock and
		/// called outside it, so a listener may add or remove listeners without changing the array
		/// being walked; dead references found are removed afterwards.
		/// </summary>
		protected void DeliverEvent(object sender, EventArgs args)
		{
			WeakReference[] handlers = null;

			List<WeakReference> linkedListeners = null;

			lock (_SyncLock)
			{
				if (_WatchedSources == null) return;

				if (_WatchedSources.TryGetValue(sender, out linkedListeners))
				{
					if (linkedListeners.Count > 0)
					{
						handlers = new WeakReference[_WatchedSources[sender].Count];
						_WatchedSources[sender].CopyTo(handlers);
					}
					else
					{
						StopListening(sender);
						_WatchedSources.Remove(sender);
						return;
					}
				}
			}

			if (handlers == null) return;

			List<WeakReference> bogusListeners = null;

			foreach (var handler in handlers)
			{
				if (handler.Target != null && handler.IsAlive)
				{
					try
					{
						var listener = handler.Target as IWeakEventListener;
						// Each listener is told which manager type raised the event, so one
						// listener can tell apart events from several managers.
						listener.ReceiveWeakEvent(GetType(), sender, args);
					}
					catch (NullReferenceException)
					{
					}
				}
				else
				{
					if (bogusListeners == null)
					{
						bogusListeners = new List<WeakReference>();
					}
					bogusListeners.Add(handler);
				}
			}

			if (bogusListeners != null)
			{
				lock (_SyncLock)
				{
					foreach (var bogusListener in bogusListeners)
					{
						linkedListeners.Remove(bogusListener);
					}
					// Unhooks the source when no live listeners remain.
					if (linkedListeners.Count == 0)
					{
						StopListening(sender);
						_WatchedSources.Remove(sender);
					}
				}
			}
		}
	}
}
