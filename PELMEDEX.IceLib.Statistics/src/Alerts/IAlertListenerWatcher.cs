namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Define a common interface implemented by IAlertWatcher and IAlertListenerWatcher which externalize
    /// all raise event operations.
    /// </summary>
    /// <remarks>
    /// This interface will be used by the concrete AlertListenerWatcherCache in order to externalize all
    /// raise event operations not happening when the lock is acquirec by the cache.
    /// </remarks>
    internal interface IAlertListenerWatcher
    {
        /// <summary>
        /// Raises the alert notification.
        /// </summary>
        /// <param name="alertNotificatonEventArgs">Arguments.</param>
        void RaiseAlertNotification(AlertNotificationEventArgs alertNotificatonEventArgs);

        /// <summary>
        /// Raises the alert changed.
        /// </summary>
        /// <param name="alertChangedEventArgs">Arguments.</param>
        void RaiseAlertChanged(AlertListenerChangedEventArgs alertChangedEventArgs);
    }
}
