/*
 * Sends alert watch requests to the server and routes the alert updates that come back into the
 * watcher cache. SendAlertWatchRequest writes the keys to add and remove into one request on the
 * session owned by the watcher's statistics manager. It then reads the response and throws if the
 * response carries an error. Incoming update messages enter through the static
 * HandleStatisticAlertWatchUpdate. That handler picks the bulk or single-update format by the
 * session manager version and forwards to the cache's provider. The send, perform and handle
 * methods log any exception to the statistics trace topic and rethrow it.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Ion.Serialization;
using PELMEDEX.ThinBridge;
using Version = System.Version;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    internal class AlertListenerProvider : IAlertListenerProvider
    {
        #region Private fields

        /// <summary>
        /// The cache that supplies this provider's session and receives every decoded update.
        /// </summary>
        private readonly AlertListenerWatcherCache _Watcher;

        #endregion

        #region Constructors

        internal AlertListenerProvider(AlertListenerWatcherCache watch)
        {
            _Watcher = watch;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Looked up through the watcher's statistics manager on each access, not stored, so it
        /// gives whatever session that manager holds at call time.
        /// </summary>
        internal Session Session
        {
            get
            {
                return _Watcher.StatisticsManager.Session;
            }
        }
        #endregion

        #region Methods

        public void SendAlertWatchRequest(List<AlertListenerWatcherCache.AlertItem> keysToWatch, List<AlertListenerWatcherCache.AlertItem> keysToRemove, bool stopping)
        {
            using (var trace = TraceTopics.Statistics.scope("AlertListenerProvider.SendAlertWatchRequest: stopping={}", stopping))
            {
                try
                {
                    // If we're stopping and disconnected, we don't want to throw here.  Let's just abort.
                    if (stopping && Session.ConnectionState != ConnectionState.Up)
                    {
                        TraceTopics.Statistics.status("Stopping Watch: Skipping stop watch since session is disconnected.");
                        return;
                    }

                    // A null list is treated as empty, so that section still gets a count of zero
                    // written.
                    if (keysToWatch == null)
                    {
                        keysToWatch = new List<AlertListenerWatcherCache.AlertItem>();
                    }

                    if (keysToRemove == null)
                    {
                        keysToRemove = new List<AlertListenerWatcherCache.AlertItem>();
                    }

                    // Reached only after the stopping shortcut, so a stop while connected still
                    // validates the session before sending.
                    Session.CheckSession();

                    var message = Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_StatisticAlertWatchReq);
                    var writer = message.Payload.Writer;
                    // Payload layout is the watch count, then an id and target pair per watch,
                    // then the remove count and its pairs, then a trailing 1. For example, one
                    // watch and no removes writes 1, id, target, 0, 1.
                    writer.Write(keysToWatch.Count);

                    foreach (var watch in keysToWatch)
                    {
                        writer.Write(watch.Key.AlertSet.Id);
                        // A null target is sent as an empty string, so each entry always has both
                        // fields for the reader.
                        writer.Write(watch.Key.TargetId ?? String.Empty);
                        TraceTopics.Statistics.note("Add: AlertSet.Id={}, TargetId{}; Name={}", watch.Key.AlertSet.Id, watch.Key.TargetId, watch.Key.AlertSet.DisplayString);
                    }

                    writer.Write(keysToRemove.Count);

                    foreach (var watch in keysToRemove)
                    {
                        writer.Write(watch.Key.AlertSet.Id);
                        writer.Write(watch.Key.TargetId ?? String.Empty);
                        TraceTopics.Statistics.note("Remove: AlertSet.Id={}, TargetId{}; Name={}", watch.Key.AlertSet.Id, watch.Key.TargetId, watch.Key.AlertSet.DisplayString);
                    }

                    // Constant final field, written after both lists on every request.
                    writer.Write(1);

                    // Waits for the reply; any error block in the response payload is raised as an
                    // exception, formatted with the session's culture.
                    var response = Session.SendMessage(message);
                    StreamErrorInformation.ReadAndThrowIfError(Session.CultureInfo, response.Payload.Reader);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        public void Perform_AlertWatchUpdate(string alertDefinitionId, string alertRuleId, string statisticDefinitionId, DateTime timestamp, bool cleared, BinaryReader reader)
        {
            using (var trace = TraceTopics.Statistics.scope("AlertListenerProvider.Perform_AlertWatchUpdate"))
            {
                try
                {
                    // Decoding of the rest of the entry is left to the cache, which gets the
                    // reader positioned just after the header fields.
                    _Watcher.UpdateWatch(alertDefinitionId, alertRuleId, statisticDefinitionId, timestamp, cleared, reader);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        public void Perform_BulkAlertWatchUpdate(BinaryReader reader)
        {
            using (var trace = TraceTopics.Statistics.scope("AlertListenerProvider.Perform_AlertWatchUpdate"))
            {
                try
                {
                    _Watcher.BulkUpdateWatch(reader);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        #endregion

        #region Internal methods

        internal static void HandleStatisticAlertWatchUpdate(StatisticsManager manager, Message message)
        {
            using (var trace = TraceTopics.Statistics.scope("AlertListenerProvider.HandleStatisticAlertWatchUpdate"))
            {
                try
                {
                    // Wraps the payload's underlying stream, so reads here and inside the cache
                    // advance the same position.
                    var reader = new BinaryReader(message.Payload.Reader.BaseStream);

                    // If we are greater than version 4.0.17.304, this is the bulk update; otherwise the single update.
                    if (manager.Session.SessionManagerVersion > new Version(4, 0, 17, 304))
                    {
                        // Dispatches through the cache's Provider instead of calling the cache
                        // directly; the whole bulk format is then parsed by the cache.
                        manager.AlertListenerWatcherCache.Provider.Perform_BulkAlertWatchUpdate(reader);
                    }
                    else
                    {
                        reader.ReadMarkerStart();

                        var alertDefinitionId = reader.ReadString();
                        var alertRuleId = reader.ReadString();
                        var statisticDefinitionId = reader.ReadString();
                        var serverTimeString = reader.ReadString();
                        // An empty timestamp becomes default(DateTime) instead of going through
                        // the conversion.
                        var serverTime = String.IsNullOrEmpty(serverTimeString) ? default(DateTime) : Conversions.ConvertToDateTime(serverTimeString);
                        var cleared = reader.ReadBool();

                        TraceTopics.Statistics.note("Got alert update: DefinitionId={}, RuleId={}; Cleared={}, Timestamp={}", alertDefinitionId, alertRuleId, cleared, serverTime);

                        // Runs before ReadMarkerEnd, so the cache must read exactly the rest of
                        // the entry for the end marker to line up.
                        manager.AlertListenerWatcherCache.Provider.Perform_AlertWatchUpdate(alertDefinitionId, alertRuleId, statisticDefinitionId, serverTime, cleared, reader);
                        reader.ReadMarkerEnd();
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        #endregion
    }
}
