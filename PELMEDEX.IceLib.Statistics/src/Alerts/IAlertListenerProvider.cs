using System;
using System.Collections.Generic;

using PELMEDEX.IceLib;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Statistics;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Define operation performed by the AlertListenerWatcherCache.
    /// </summary>
    internal interface IAlertListenerProvider
    {
        /// <summary>
        /// Sends the alert watch request to the STAT server.
        /// </summary>
        /// <param name="keysToWatch">The keys to watch.</param>
        /// <param name="keysToRemove">The keys to remove.</param>
        /// <param name="stopping">True if should stop the watcher, false otherwise</param>
        void SendAlertWatchRequest(System.Collections.Generic.List<AlertListenerWatcherCache.AlertItem> keysToWatch, System.Collections.Generic.List<AlertListenerWatcherCache.AlertItem> keysToRemove, bool stopping);

        /// <summary>
        /// Performs the alert watch update.
        /// </summary>
        /// <param name="alertDefinitionId">The alert definition id.</param>
        /// <param name="alertRuleId">The alert rule id.</param>
        /// <param name="statisticDefinitionId">The statistic definition id.</param>
        /// <param name="timestamp">The timestamp of the notification.</param>
        /// <param name="cleared">True if the alert has been cleared that is not the first report of the alert, false otherwise.</param>
        /// <param name="reader">The reader where parameter with insertion keys are encoded.</param>
        void Perform_AlertWatchUpdate(string alertDefinitionId, string alertRuleId, string statisticDefinitionId, DateTime timestamp, bool cleared, PELMEDEX.Ion.Serialization.BinaryReader reader);

        /// <summary>
        /// Performs the bulk alert watch update.
        /// </summary>
        /// <param name="reader">The reader.</param>
        void Perform_BulkAlertWatchUpdate(PELMEDEX.Ion.Serialization.BinaryReader reader);
    }
}
