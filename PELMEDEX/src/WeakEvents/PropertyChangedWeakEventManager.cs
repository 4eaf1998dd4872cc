/*
 * Routes PropertyChanged events from INotifyPropertyChanged sources to weakly held listeners
 * through one shared manager instance. The static methods forward to that instance. The base class
 * subscribes to a source through StartListening when its first listener is added, and unsubscribes
 * through StopListening once none remain.
 */
#region Using Directives

using System.ComponentModel;

#endregion

namespace PELMEDEX.WeakEvents
{
	public class PropertyChangedWeakEventManager : WeakEventManager
	{
		public PropertyChangedWeakEventManager()
		{
			// no-op
		}

		public static PropertyChangedWeakEventManager CurrentManager
		{
			get { return GetManager<PropertyChangedWeakEventManager>(); }
		}

		public static bool IsListening(object source, IWeakEventListener listener)
		{
			return CurrentManager.ProtectedIsListening(source, listener);
		}

		public static void AddListener(INotifyPropertyChanged source, IWeakEventListener listener)
		{
			CurrentManager.ProtectedAddListener(source, listener);
		}

		public static void RemoveListener(INotifyPropertyChanged source, IWeakEventListener listener)
		{
			CurrentManager.ProtectedRemoveListener(source, listener);
		}

		#region Manager Overrides

		protected override void StartListening(object source)
		{
			var notifier = (INotifyPropertyChanged)source;
			// Base code passes the source as object, so the cast throws if it does not implement
			// INotifyPropertyChanged.
			notifier.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChangedWeakEventManager);
		}

		protected override void StopListening(object source)
		{
			var notifier = (INotifyPropertyChanged)source;
			notifier.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChangedWeakEventManager);
		}

		#endregion

		#region Event Handler

		private void OnPropertyChangedWeakEventManager(object sender, PropertyChangedEventArgs e)
		{
			// Delivers through the registered manager, whose table holds the sources and listeners
			// added through the static methods.
			CurrentManager.DeliverEvent(sender, e);
		}

		#endregion
	}
}
