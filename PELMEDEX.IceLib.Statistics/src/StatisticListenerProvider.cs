/*
 * Sends statistic watch requests over the session and feeds the returned values into the watcher
 * cache. SendStatWatchRequest writes the ids of the keys to add and to remove into one request
 * message and sends it. It then reads each returned key id and value through
 * Perform_StatisticWatchUpdate and gives a null value to each requested key the response left out.
 * The gathered per-watcher values go to the cache for notification in one batch. Update messages
 * that arrive on their own enter through the static HandleStatisticWatchUpdate, which hands their
 * payload to the cache's bulk update.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Ion.Serialization;
using PELMEDEX.ThinBridge;
using Version = System.Version;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Listener provider implementation for statistics.
    /// </summary>
    internal class StatisticListenerProvider : IStatisticListenerProvider
    {
        #region Tracing Support

        /// <summary>
        /// Builds a multi-line trace text with a count header and one " - " line per key, using
        /// each key's ToString. For two keys that is "Statistic Key: Count = 2" followed by two
        /// lines. A null list returns a single fixed string instead of throwing.
        /// </summary>
        internal static string TraceKeys(List<StatisticKey> keys)
        {
            if (keys == null)
            {
                return "Statistics Key: null";
            }

            var buf = new StringBuilder();
            buf.AppendFormat("Statistic Key: Count = {0}", keys.Count);
            foreach (var key in keys)
            {
                buf.AppendFormat("\n - {0}", key);
            }

            return buf.ToString();
        }

        /// <summary>
        /// Same format as the overload above, but prints the Key of each cache item rather than the
        /// item itself.
        /// </summary>
        internal static string TraceKeys(List<StatisticListenerWatcherCache.ValueItem> keys)
        {
            if (keys == null)
            {
                return "Statistics Key: null";
            }

            var buf = new StringBuilder();
            buf.AppendFormat("Statistic Key: Count = {0}", keys.Count);
            foreach (var key in keys)
            {
                buf.AppendFormat("\n - {0}", key.Key);
            }

            return buf.ToString();
        }
        #endregion

        /// <summary>
        /// Cache that resolves key ids, records values and notifies watchers; Session and Manager
        /// are also reached through it.
        /// </summary>
        private readonly StatisticListenerWatcherCache _Watcher;

        /// <summary>
        /// Internal constructor that sets the watcher to use.
        /// </summary>
        /// <param name="watcher"></param>
        internal StatisticListenerProvider(StatisticListenerWatcherCache watcher)
        {
            // The watcher is stored without a check, so a null here surfaces only when Session,
            // Manager or an update method first dereferences it.
            _Watcher = watcher;
        }

        /// <summary>
        /// Gets the session associated with this provider.
        /// </summary>
        internal Session Session
        {
            // Resolved through the cache's manager on every read rather than stored, so it always
            // reflects the manager's current session.
            get { return _Watcher.StatisticsManager.Session; }
        }

        /// <summary>
        /// Gets the statistic manager object for this provider.
        /// </summary>
        public StatisticsManager Manager
        {
            get { return _Watcher.StatisticsManager; }
        }

        /// <summary>
        /// Sends the Stat Watch Request.
        /// </summary>
        /// <param name="keysToWatch">The keys to watch.</param>
        /// <param name="keysToRemove">The keys to remove.</param>
        /// <param name="stopping">If set to <code>true</code> then it is stopping the watch, otherwise it is simply updating.</param>
        public void SendStatWatchRequest(List<StatisticListenerWatcherCache.ValueItem> keysToWatch, List<StatisticListenerWatcherCache.ValueItem> keysToRemove, bool stopping)
        {
            using (TraceTopics.Statistics.scope("StatisticListenerProvider.SendStatWatchRequest: stopping={}", stopping))
            {
                try
                {
                    // Null lists become empty so the counts and loops below work; a null
                    // keysToWatch also means no key receives a null-value update.
                    keysToWatch = keysToWatch ?? new List<StatisticListenerWatcherCache.ValueItem>();
                    keysToRemove = keysToRemove ?? new List<StatisticListenerWatcherCache.ValueItem>();

                    // A stop on a session that is not Up returns before CheckSession or any
                    // message is built, so no removal request is sent; a plain update does not
                    // take this path.
                    if (stopping && Session.ConnectionState != ConnectionState.Up)
                    {
                        TraceTopics.Statistics.status("Stopping Watch: Skipping stop watch since session is disconnected.");
                        return;
                    }

                    // Both lists being empty only changes the trace text; the request is still
                    // built and sent below.
                    if (keysToWatch.Count == 0 && keysToRemove.Count == 0)
                    {
                        TraceTopics.Statistics.status("No keys to add or remove. There is nothing to do.");
                    }
                    else
                    {
                        TraceTopics.Statistics.status("keysToWatch=[{}], keysToRemove=[{}]", TraceKeys(keysToWatch), TraceKeys(keysToRemove));
                    }

                    Session.CheckSession();

                    // Payload layout is the watch count, each watch id, the remove count, each
                    // remove id, then the integer 1 and false. For watch [a, b] and remove [c] it
                    // writes 2, a, b, 1, c, 1, false.
                    var msg = Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_StatisticWatchReq);
                    var writer = msg.Payload.Writer;
                    writer.Write(keysToWatch.Count);
                    foreach (var s in keysToWatch)
                    {
                        writer.Write(s.Id);
                    }
                    writer.Write(keysToRemove.Count);
                    foreach (var s in keysToRemove)
                    {
                        writer.Write(s.Id);
                    }
                    writer.Write(1);
                    writer.Write(false);

                    if (Session.SessionManagerVersion > new Version(4, 0, 17, 304))
                    {
                        var response = Session.SendMessageAndThrowIfError(msg);
                        // Wraps the raw response stream in the Ion BinaryReader so markers, counts
                        // and strings can be read in sequence.
                        var ion = new BinaryReader(response.Payload.Reader.BaseStream);
                        ion.ReadMarkerStart();
                        var count = ion.ReadUInt32();
                        TraceTopics.Statistics.status("SendStatWatchRequest: Got response: Count={}", count);

                        var validKeys = new HashSet<string>();
                        var notificationData = new Dictionary<IStatisticListenerWatcher, Dictionary<StatisticKey, StatisticValue>>();
                        // Each entry is a string id followed by its value, and
                        // Perform_StatisticWatchUpdate must consume that value even for unknown
                        // ids so the next id is read from the right place.
                        for (var x = 0u; x < count; x++)
                        {
                            var keyId = ion.ReadString();
                            validKeys.Add(keyId);
                            Perform_StatisticWatchUpdate(keyId, ion, notificationData);
                        }
                        ion.ReadMarkerEnd();

                        // Check for any keys we were watching for that didn't return a value
                        foreach (var key in keysToWatch)
                        {
                            if (!validKeys.Contains(key.Id))
                            {
                                Perform_StatisticWatchUpdateWithNullValue(key.Id, notificationData);
                            }
                        }

                        // Notification runs only after the whole response has been read, so
                        // watchers get one batch rather than a call per key.
                        Perform_BulkStatisticWatchUpdate(notificationData);
                    }
                    else
                    {
                        var response = Session.SendMessage(msg);
                        var ion = new BinaryReader(response.Payload.Reader.BaseStream);
                        ion.ReadMarkerStart();
                        // On older managers the error record is read and thrown from inside the
                        // marked stream, before the count.
                        StreamErrorInformation.ReadBinaryAndThrowIfError(Session.CultureInfo, ion);
                        var count = ion.ReadUInt32();
                        TraceTopics.Statistics.status("SendStatWatchRequest: Got response: Count={}", count);

                        var validKeys = new HashSet<string>();
                        var notificationData = new Dictionary<IStatisticListenerWatcher, Dictionary<StatisticKey, StatisticValue>>();
                        for (var x = 0u; x < count; x++)
                        {
                            var keyId = ion.ReadString();
                            validKeys.Add(keyId);
                            Perform_StatisticWatchUpdate(keyId, ion, notificationData);
                        }
                        ion.ReadMarkerEnd();

                        // Same null fill as the newer-version branch, so both paths notify
                        // watchers for every requested key.
                        foreach (var key in keysToWatch)
                        {
                            if (!validKeys.Contains(key.Id))
                            {
                                Perform_StatisticWatchUpdateWithNullValue(key.Id, notificationData);
                            }
                        }

                        Perform_BulkStatisticWatchUpdate(notificationData);
                    }
                }
                catch (Exception ex)
                {
                    // The failure is traced, then rethrown with `throw;` so callers see the
                    // original stack.
                    TraceTopics.Statistics.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Performs the statistic watch update.
        /// </summary>
        /// <param name="keyId">The key id that is being updated.</param>
        /// <param name="reader">The reader to use.</param>
        /// <param name="notificationData"></param>
        public void Perform_StatisticWatchUpdate(String keyId, BinaryReader reader, Dictionary<IStatisticListenerWatcher, Dictionary<StatisticKey, StatisticValue>> notificationData)
        {
            using (TraceTopics.Statistics.scope("StatisticListenerProvider.Perform_StatisticWatchUpdate {}", keyId))
            {
                StatisticKey key;
                try
                {
                    // A known id lets the cache read the value and add it to notificationData
                    // under each watcher. An unknown id still has its value read and discarded,
                    // which keeps the shared reader aligned for the following entry.
                    if (_Watcher.TryGetKeyById(keyId, out key))
                    {
                        _Watcher.UpdateWatch(key, reader, notificationData);
                    }
                    else
                    {
                        StatisticValue.ReadUnknownStatisticValue(reader);
                        TraceTopics.Statistics.status("Key {} was not found.", keyId);
                    }
                }
                catch (Exception ex)
                {
                    // Logs the failing key id before the exception, then rethrows so
                    // SendStatWatchRequest's own handler also sees it.
                    TraceTopics.Statistics.error("Exception occurred updating key: {}", keyId);
                    TraceTopics.Statistics.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Performs a statistic watch update with a null value.
        /// </summary>
        /// <param name="keyId"></param>
        /// <param name="notificationData"></param>
        public void Perform_StatisticWatchUpdateWithNullValue(String keyId, Dictionary<IStatisticListenerWatcher, Dictionary<StatisticKey, StatisticValue>> notificationData)
        {
            using (TraceTopics.Statistics.scope("StatisticListenerProvider.Perform_StatisticWatchUpdateWithNullValue keyId {} ", keyId))
            {
                StatisticKey key;
                try
                {
                    // Nothing is read from a stream here, so an unknown id is only traced; a known
                    // one has a null value recorded into notificationData.
                    if (_Watcher.TryGetKeyById(keyId, out key))
                    {
                        _Watcher.UpdateWatchWithNullValue(key, notificationData);
                    }
                    else
                    {
                        TraceTopics.Statistics.status("Key {} was not found.", keyId);
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Statistics.error("Exception occurred updating the key {}", keyId);
                    TraceTopics.Statistics.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Performs the bulk statistic watch update.
        /// </summary>
        /// <param name="reader">The reader</param>
        public void Perform_BulkStatisticWatchUpdate(BinaryReader reader)
        {
            // The bulk payload is framed by start and end markers, and the cache reads everything
            // between them; this overload takes the message stream rather than a prepared
            // dictionary.
            reader.ReadMarkerStart();
            _Watcher.BulkUpdateWatch(reader);
            reader.ReadMarkerEnd();
        }

        /// <summary>
        /// Performs the bulk statistic watch update.
        /// </summary>
        /// <param name="notificationData"></param>
        public void Perform_BulkStatisticWatchUpdate(Dictionary<IStatisticListenerWatcher, Dictionary<StatisticKey, StatisticValue>> notificationData)
        {
            // Overload chosen by argument type: a dictionary already filled by the single-key
            // updates goes straight to the cache for notification.
            _Watcher.NotifyWatchers(notificationData);
        }

        #region Handling Packets
        #region StatisticWatchUpdate Handling
        /// <summary>
        /// Handles the StatisticWatchUpdate packet.
        /// </summary>
        /// <param name="manager">The statistics manager</param>
        /// <param name="message">The incoming message</param>
        internal static void HandleStatisticWatchUpdate(StatisticsManager manager, Message message)
        {
            using (TraceTopics.Statistics.scope("StatisticListenerProvider.HandleStatisticWatchUpdate"))
            {
                try
                {
                    // Static because it is a packet handler, so it finds the provider through the
                    // manager's cache rather than an instance. The reader wraps the incoming
                    // payload stream.
                    var reader = new BinaryReader(message.Payload.Reader.BaseStream);
                    manager.StatisticListenerWatcherCache.Provider.Perform_BulkStatisticWatchUpdate(reader);
                }
                catch (Exception ex)
                {
                    TraceTopics.Statistics.exception(ex);
                    throw;
                }
            }
        }
        #endregion
        #endregion
    }
}
