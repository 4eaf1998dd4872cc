/*
 * Holds the single server subscription to the built-in legacy report list and shares it among
 * LegacyReportList handles. The first handle to start watching triggers the start request and
 * fills the list from the reply; the last one to stop clears the list and sends the stop request
 * if the session is up. Pushed updates replace the list, are diffed against the old one and
 * forwarded to each registered handle. _Watchers is locked around registration changes, and
 * _Reports around each read or replacement of the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    // Represents the cache of the built-in pre-defined legacy report list
    internal class LegacyReportListCache
    {
        private const long StartWatchLegacyReportListMessageType = 770;
        private const long StopWatchLegacyReportListMessageType = 771;

        private readonly ConfigurationManager _ConfigurationManager;
        /// <summary>
        /// Membership acts as a reference count: a handle appears at most once, and the count
        /// decides when the start and stop messages go out.
        /// </summary>
        private readonly List<LegacyReportList> _Watchers = new List<LegacyReportList>();
        /// <summary>
        /// Replaced whole by each reply or push rather than edited, and cleared when watching
        /// begins and ends; callers only receive copies through Reports.
        /// </summary>
        private List<LegacyReport> _Reports = new List<LegacyReport>();

        internal LegacyReportListCache(ConfigurationManager configurationManager)
        {
            _ConfigurationManager = configurationManager;
        }

        #region Watch
        public bool IsWatching(LegacyReportList watcher)
        {
            lock (_Watchers)
            {
                return _Watchers.Contains(watcher);
            }
        }

        public ReadOnlyCollection<LegacyReport> StartWatching(LegacyReportList watcher)
        {
            lock (_Watchers)
            {
                // If this watcher is not watching the object, then add it to the list of watchers
                if (_Watchers.Contains(watcher))
                {
                    throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                }
                // Only the first watcher subscribes on the server; later watchers get the list
                // already cached, with no further request.
                if (_Watchers.Count == 0)
                {
                    lock (_Reports)
                    {
                        _Reports.Clear();
                    }

                    _ConfigurationManager.Session.CheckSession();
                    var request = _ConfigurationManager.Session.CreateMessage(StartWatchLegacyReportListMessageType);
                    request.Payload.Writer
                        .Write(true) // Always show incomplete data
                        .Write(1); // There's only one type of legacy report available right now

                    // An error reply throws out of this method before the watcher is added, so a
                    // failed start leaves the handle unregistered and the list empty.
                    var response = _ConfigurationManager.Session.SendMessageAndThrowIfError(request);
                    lock (_Reports)
                    {
                        _Reports = ReadReportsFromResponse(response);
                    }
                }
                // Added only after a successful request; the returned value is a copy taken after
                // registration.
                _Watchers.Add(watcher);
                return Reports;
            }
        }

        public void StopWatchingImpl(LegacyReportList watcher)
        {
            lock (_Watchers)
            {
                if (!_Watchers.Contains(watcher))
                {
                    throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                }
                // A count of 1 with the watcher present means this is the last one, so the server
                // subscription ends here.
                if (_Watchers.Count == 1)
                {
                    lock (_Reports)
                    {
                        _Reports.Clear();
                    }
                    // With the connection down no stop message is attempted; the cached list is
                    // still cleared and the watcher still removed.
                    if (_ConfigurationManager.Session.ConnectionState != PELMEDEX.IceLib.Connection.ConnectionState.Up)
                    {
                        TraceTopics.Configuration.status("Session.ConnectionState is not Up. Session is in the disconnected state.");
                    }
                    else
                    {
                        var request = _ConfigurationManager.Session.CreateMessage(StopWatchLegacyReportListMessageType);
                        _ConfigurationManager.Session.SendMessageAndThrowIfError(request);
                    }
                }
                // Removal comes after the stop request, so if that request throws the watcher
                // stays registered.
                _Watchers.Remove(watcher);
            }
        }
        #endregion

        #region LegacyReports changed event related methods
        /// <summary>
        /// Handles a server push carrying the full current list in the same layout as the start
        /// reply; the list is diffed against the cached one into event args, then replaces it, and
        /// each watcher registered at that moment is notified.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Int32.Parse(System.String)")]
        internal void HandleLegacyReportListChanged(object sender, MessageReceivedEventArgs eventArgs)
        {
            var message = eventArgs.Message;
            using (TraceTopics.Configuration.scope())
            {
                try
                {
                    TraceTopics.Configuration.status("Invoked.");
                    var added = ReadReportsFromResponse(message);
                    try
                    {
                        LegacyReportListEventArgs eventArgsForWatchers;
                        lock (_Reports)
                        {
                            // An empty cache, as before any reply or after a stop, makes every
                            // pushed report count as added, and that constructor leaves All empty.
                            if(_Reports.Count == 0)
                            {
                                eventArgsForWatchers = new LegacyReportListEventArgs(added);
                            }
                            else
                            {
                                eventArgsForWatchers = new LegacyReportListEventArgs(_Reports, added);
                            }
                            // The parsed list itself becomes the cache; with the single-list
                            // constructor the same list object is also the event's Added list.
                            _Reports = added;
                        }
                        TraceTopics.Configuration.note("Calling event handler");
                        // Enumerates a copy of _Watchers taken under its lock, so a concurrent
                        // start or stop cannot make the foreach throw.
                        LegacyReportList[] watchers;
                        lock (_Watchers)
                        {
                            watchers = _Watchers.ToArray();
                        }
                        foreach (var watcher in watchers)
                        {
                            watcher.HandleLegacyReportsListChanged(sender, eventArgsForWatchers);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // An exception from a watcher's handler is traced here and again by the
                        // outer catch before it propagates to the message's source.
                        TraceTopics.Configuration.exception(ex);
                        throw;
                    }
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Configuration.exception(ex);
                    throw;
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        private List<LegacyReport> ReadReportsFromResponse(PELMEDEX.ThinBridge.Message response)
        {
            // The leading value is read only to advance the reader; it is not checked.
            response.Payload.Reader.ReadInt32(); // always Complete
            // Entry count; zero yields an empty list. Each entry is four strings, so a count of 2
            // consumes eight strings after the header.
            uint count = response.Payload.Reader.ReadUInt32();
            var added = new List<LegacyReport>();
            for (uint i = 0; i < count; i++)
            {
                // Arguments are evaluated left to right, so the first two strings form the
                // ConfigurationId, the third is the description and the fourth the category.
                var report = new LegacyReport(
                    new ConfigurationId(response.Payload.Reader.ReadString(), response.Payload.Reader.ReadString()),
                    response.Payload.Reader.ReadString(),
                    response.Payload.Reader.ReadString()
                );
                added.Add(report);
            }
            return added;
        }
        #endregion

        #region Properties
        public ReadOnlyCollection<LegacyReport> Reports
        {
            get
            {
                lock (_Reports)
                {
                    // The copy is taken under the lock, so the returned collection is unaffected
                    // by later clears or replacements of _Reports.
                    var reports = new List<LegacyReport>(_Reports);
                    return reports.AsReadOnly();
                }
            }
        }
        #endregion
    }
}
