/*
 * Keeps, per session, a table of which custom-message headers each CustomNotification watcher
 * wants, and keeps the server's watch list in step with it. SetWatcher, UpdateWatcher,
 * RemoveWatcher and the response-watch helpers edit _ManagedWatchers under a lock on that
 * dictionary. ReconcileNotificationTypes then merges all lists into one duplicate-free set and,
 * only if that set changed, SendWatchMessage sends it (or a stop) to the server and attaches or
 * detaches the session handler. Incoming custom notifications reach HandleNotification, are
 * decoded into a CustomMessage and handed to every watcher whose list holds that header. The two
 * Send*Impl methods send outgoing custom messages and return the immediate reply.
 */
using System;
using System.Collections.Generic;

using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using InstanceId = PELMEDEX.IceLib.Internal.InstanceId;

// ReSharper disable once CheckNamespace

namespace PELMEDEX.IceLib.Connection.Extensions
{
    #region Local Class

    /// <summary>
    /// Event data carrying one received CustomMessage; the parameterless constructor is private, so
    /// instances only come from the internal constructor with a message.
    /// </summary>
    public class CustomNotificationReceivedEventArgs : EventArgs
    {
        private readonly CustomMessage _Message;

        private CustomNotificationReceivedEventArgs()
        {
        }

        internal CustomNotificationReceivedEventArgs(CustomMessage message)
        {
            _Message = message;
        }

        public CustomMessage Message
        {
            get { return _Message; }
        }
    }

    #endregion

    #region Internal Class
    // Internal class that hooks up with a Session in order to send
    // app-specific messages and read app-specific messages
    internal class CustomNotificationsCache
    {
        // IceLib_CustomNotification Weak reference cache
        private static readonly ManagedWeakReferenceCache<Session, CustomNotificationsCache> _CustomNotificationCaches =
            new ManagedWeakReferenceCache<Session, CustomNotificationsCache>(TraceTopics.Session);

        private readonly Session _Session;
        /// <summary>
        /// Used only to label trace output, so separate caches can be told apart in logs.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();
        /// <summary>
        /// Records whether HandleNotification is attached to the session; it is read and changed
        /// only under the _ManagedWatchers lock.
        /// </summary>
        private bool _RegisteredHandler;
        /// <summary>
        /// Per-watcher header lists; this dictionary is also the lock object for all mutable state
        /// in the class. A list here may be the caller's own list object, since SetWatcher and
        /// UpdateWatcher store the passed reference.
        /// </summary>
        private readonly Dictionary<CustomNotification, List<CustomMessageHeader>> _ManagedWatchers = new Dictionary<CustomNotification, List<CustomMessageHeader>>();
        /// <summary>
        /// The duplicate-free set last sent to the server, compared against on each reconcile; it
        /// starts empty, so the first non-empty merged set triggers a send.
        /// </summary>
        private List<CustomMessageHeader> _WatchedHeaders = new List<CustomMessageHeader>();

        private CustomNotificationsCache(Session session)
        {
            _Session = session;
        }

        /// <summary>
        /// Gets this session's cache from the static weak-reference cache, passing a factory that
        /// builds a new instance bound to the session when GetOrCreate needs one.
        /// </summary>
        internal static CustomNotificationsCache GetInstance(Session session)
        {
            CustomNotificationsCache instance =
                _CustomNotificationCaches.GetOrCreate(session, () => new CustomNotificationsCache(session));
            TraceTopics.Session.verbose("Got CustomNotification cache with InstanceId='{}'.",
                instance._InstanceId);

            return instance;
        }

        public Session Session
        {
            get { return _Session; }
        }

        /// <summary>
        /// The flag makes repeat calls no-ops, and the lock is re-entrant, so calling this while
        /// ReconcileNotificationTypes already holds it does not block.
        /// </summary>
        private void RegisterForNotifications()
        {
            lock (_ManagedWatchers)
            {
                if (_RegisteredHandler)
                {
                    return;
                }

                EventHandler<MessageReceivedEventArgs> handler = HandleNotification;
                _Session.RegisterMessageHandler(InternalThinSessionEventIds.eThinSessionEvt_CustomNotificationReceived, handler);
                _RegisteredHandler = true;
            }
        }

        /// <summary>
        /// A fresh delegate from the same method and target is passed; such delegates compare equal
        /// in .NET.
        /// </summary>
        private void DeregisterForNotifications()
        {
            lock (_ManagedWatchers)
            {
                if (!_RegisteredHandler)
                {
                    return;
                }

                if (_Session != null)
                {
                    EventHandler<MessageReceivedEventArgs> handler = HandleNotification;
                    _Session.DeregisterMessageHandler(InternalThinSessionEventIds.eThinSessionEvt_CustomNotificationReceived, handler);
                }

                _RegisteredHandler = false;
            }
        }

        // Are the two lists entirely equal? Need to compare with .Contains 
        // because the same message could be found more than once
        // ReSharper disable once ParameterTypeCanBeEnumerable.Local
        private static bool AreListsEqual(ICollection<CustomMessageHeader> list1,
            ICollection<CustomMessageHeader> list2)
        {
            // Both lists are duplicate-free here (each comes from the uniqueness loop in
            // ReconcileNotificationTypes, or is the initial empty list), so equal counts plus
            // containment means the same set regardless of order: [A,B] against [B,A] is equal and
            // nothing is sent.
            if (list1.Count != list2.Count)
            {
                return false;
            }

            foreach (CustomMessageHeader header in list1)
            {
                if (!list2.Contains(header))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Maps the wire type code to the enum: 1 server notification, 2 application request, 4
        /// application response; anything else, such as 3, gives None and HandleNotification drops
        /// the message.
        /// </summary>
        private static CustomMessageType ToMessageType(int intType)
        {
            const int server = 1;
            const int request = 2;
            const int response = 4;
            int type = intType;

            switch (type)
            {
                case server:
                    return CustomMessageType.ServerNotification;
                case request:
                    return CustomMessageType.ApplicationRequest;
                case response:
                    return CustomMessageType.ApplicationResponse;
                default:
                    return CustomMessageType.None;
            }
        }

        /// <summary>
        /// Sends the current watch set, or a stop request when stop is true; the caller passes stop
        /// as true exactly when the merged header set is empty.
        /// </summary>
        private void SendWatchMessage(bool stop, bool isStopWatchingCall)
        {
            TraceTopics.Session.note("Invoked. InstanceId='{}'", _InstanceId);

            // Any non-stop watch makes sure the message handler is attached; registering is
            // idempotent.
            if (!stop)
            {
                // There's at least 1 watch. Register for notifications
                RegisterForNotifications();
            }

            // Deregistration happens only when no watcher entries remain; a watcher entry with an
            // empty list still counts, so the handler stays attached.
            if (stop && _ManagedWatchers.Count == 0)
            {
                // The watcher closed and there are no more watches. Deregister for notifications
                DeregisterForNotifications();
            }
            
            // Removal paths return without sending when the session is missing or not Up, so
            // closing watchers after a disconnect raises nothing here; adding paths call
            // CheckSession instead.
            if (isStopWatchingCall)
            {
                if (_Session == null || _Session.ConnectionState != ConnectionState.Up)
                {
                    TraceTopics.Session.status("Session.ConnectionState is not Up. Session is in the disconnected state");

                    return;
                }
            }
            else
            {
                _Session.CheckSession();
            }
            
            Message watchMessage = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_WatchCustomNotification);
            // Payload layout: stop flag, then for a non-stop request the header count and, per
            // header, type code, the literal class name "Custom", object id and event id. The lock
            // keeps _WatchedHeaders from being swapped while it is written.
            watchMessage.Payload.Writer.Write(stop);

            if (!stop)
            {
                lock (_ManagedWatchers)
                {
                    watchMessage.Payload.Writer.Write(_WatchedHeaders.Count);
                    foreach (CustomMessageHeader header in _WatchedHeaders)
                    {
                        watchMessage.Payload.Writer.Write(header.TypeInt())
                            .Write("Custom")
                            .Write(header.ObjectId)
                            .Write(header.EventId);
                    }
                }
            }

            _Session.SendMessageAndThrowIfError(watchMessage);
        }

        /// <summary>
        /// Merges every watcher's headers into one list without duplicates, in first-seen order;
        /// lists [A,B] and [B,C] give [A,B,C].
        /// </summary>
        private void ReconcileNotificationTypes(bool isStopWatchingCall)
        {
            lock (_ManagedWatchers)
            {
                TraceTopics.Session.note("Invoked. InstanceId='{}'", _InstanceId);

                var uniqueHeaders = new List<CustomMessageHeader>();
                foreach (List<CustomMessageHeader> types in _ManagedWatchers.Values)
                {
                    foreach (CustomMessageHeader header in types)
                    {
                        if (!uniqueHeaders.Contains(header))
                        {
                            uniqueHeaders.Add(header);
                        }
                    }
                }

                bool equal = AreListsEqual(_WatchedHeaders, uniqueHeaders);
                if (equal)
                {
                    // Don't send off the notification type information when it hasn't changed
                    return;
                }

                List<CustomMessageHeader> previousHeaders = _WatchedHeaders;
                _WatchedHeaders = uniqueHeaders;
                // _WatchedHeaders is replaced before sending and restored if the send throws, so
                // the next reconcile sees the difference and resends.
                try
                {
                    // An empty merged set becomes a stop request; isStopWatchingCall only decides
                    // how a disconnected session is handled. If SendWatchMessage returns early for
                    // a down session, nothing is thrown and the new set stays recorded.
                    SendWatchMessage((_WatchedHeaders.Count == 0), isStopWatchingCall);
                }
                catch
                {
                    _WatchedHeaders = previousHeaders;
                    throw;
                }
            }
        }

        /// <summary>
        /// Unknown watchers cause no server traffic; a known one is dropped and the merged set is
        /// reconciled as a stop-watching call.
        /// </summary>
        internal void RemoveWatcher(CustomNotification watcher)
        {
            lock (_ManagedWatchers)
            {
                if (_ManagedWatchers.ContainsKey(watcher))
                {
                    _ManagedWatchers.Remove(watcher);
                    ReconcileNotificationTypes(true);
                }
            }
        }

        /// <summary>
        /// Replaces the watcher's whole header list with the given list object, adding the entry if
        /// needed, then reconciles.
        /// </summary>
        internal void SetWatcher(CustomNotification watcher, List<CustomMessageHeader> notificationTypes)
        {
            lock (_ManagedWatchers)
            {
                TraceTopics.Session.note("Invoked. InstanceId='{}' {}", _InstanceId);
                
                if (_ManagedWatchers.ContainsKey(watcher))
                {
                    _ManagedWatchers[watcher] = notificationTypes;
                }
                else
                {
                    _ManagedWatchers.Add(watcher, notificationTypes);
                }

                ReconcileNotificationTypes(false);
            }
        }

        /// <summary>
        /// Each added header is first removed, so AddRange leaves it in once: stored [A,B] with
        /// added [B] ends as [A,B]. For a new watcher typesAdded itself is stored and typesRemoved
        /// is not used.
        /// </summary>
        internal void UpdateWatcher(CustomNotification watcher, List<CustomMessageHeader> typesAdded,
            List<CustomMessageHeader> typesRemoved)
        {
            lock (_ManagedWatchers)
            {
                if (_ManagedWatchers.ContainsKey(watcher))
                {
                    List<CustomMessageHeader> headerList = _ManagedWatchers[watcher];

                    foreach (CustomMessageHeader header in typesRemoved)
                    {
                        headerList.Remove(header);
                    }

                    foreach (CustomMessageHeader header in typesAdded)
                    {
                        headerList.Remove(header);
                    }

                    headerList.AddRange(typesAdded);
                }
                else
                {
                    _ManagedWatchers.Add(watcher, typesAdded);
                }

                ReconcileNotificationTypes(false);
            }
        }

        /// <summary>
        /// Only the custom-notification event id is acted on. The watcher-count check runs under
        /// the lock, but decoding and dispatch run outside it.
        /// </summary>
        private void HandleNotification(object sender, MessageReceivedEventArgs e)
        {
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("EventID={}", e.Message.EventID);
                switch (e.Message.EventID)
                {
                    case InternalThinSessionEventIds.eThinSessionEvt_CustomNotificationReceived:
                        lock (_ManagedWatchers)
                        {
                            if (_ManagedWatchers.Count == 0)
                            {
                                TraceTopics.Session.note("No watchers for custom message received...");
                                return;
                            }
                        }

                        // Payload is read in order: type code, class name (skipped), object id,
                        // event id; the remaining bytes are the message body.
                        CustomMessageType msgType = ToMessageType(e.Message.Payload.Reader.ReadInt32());
                        if (msgType == CustomMessageType.None)
                        {
                            TraceTopics.Session.warning("Got unexpected message. Ignoring this notification.");
                            return;
                        }

                        e.Message.Payload.Reader.ReadString(); // This is _className, but we don't need it on the client
                        string objectId = e.Message.Payload.Reader.ReadString();
                        string eventId = e.Message.Payload.Reader.ReadString();
                        var header = new CustomMessageHeader(msgType, objectId, eventId);
                        var customMessage = new CustomMessage(header);

                        // Read out the data that was sent as a byte array
                        long startPos = e.Message.Payload.Reader.BaseStream.Position;
                        // Body bytes are copied from the reader's current position to the end of
                        // the stream, indexed into the full array GetBytes returns; with 40 bytes
                        // of header fields in a 100-byte stream, data holds bytes 40 to 99.
                        long length = e.Message.Payload.Reader.BaseStream.Length - startPos;
                        var data = new byte[length];
                        byte[] rawData = e.Message.Payload.GetBytes();

                        for (long i = startPos; i < e.Message.Payload.Reader.BaseStream.Length; i++)
                        {
                            data[i - startPos] = rawData[i];
                        }

                        customMessage.SetData(data, data.Length);
                        // Response watches are removed only from the watchers that were actually
                        // notified, and only after they received the message.
                        List<CustomNotification> watchers = NotifyWatchers(customMessage);
                        if (msgType == CustomMessageType.ApplicationResponse)
                        {
                            // If the message is a response, nobody will need to watch for responses with that
                            // header value ever again
                            RemoveResponseWatch(watchers, customMessage.Header);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Collects matching watchers under the lock, then calls OnNotificationReceived outside it
        /// with a separate Clone for each, so callbacks do not run while the lock is held.
        /// </summary>
        private List<CustomNotification> NotifyWatchers(CustomMessage message)
        {
            var notified = new List<CustomNotification>();

            lock (_ManagedWatchers)
            {
                foreach (KeyValuePair<CustomNotification, List<CustomMessageHeader>> kvp in _ManagedWatchers)
                {
                    List<CustomMessageHeader> messageHeaders = kvp.Value;
                    if (messageHeaders.Contains(message.Header))
                    {
                        notified.Add(kvp.Key);
                    }
                }
            }

            if (notified.Count == 0)
            {
                TraceTopics.Session.warning(
                    "Received the message with header [{}], but we have no registered watchers. Full data: {} {}",
                    message.Header, Environment.NewLine, message);
            }

            foreach (CustomNotification watcher in notified)
            {
                watcher.OnNotificationReceived(message.Clone());
            }

            return notified;
        }

        /// <summary>
        /// Returns the stored list object itself for a known watcher, not a copy, or a new empty
        /// list for an unknown one.
        /// </summary>
        internal List<CustomMessageHeader> GetWatchedHeaders(CustomNotification watcher)
        {
            lock (_ManagedWatchers)
            {
                return _ManagedWatchers.ContainsKey(watcher) ? _ManagedWatchers[watcher] : new List<CustomMessageHeader>();
            }
        }

        /// <summary>
        /// The request header is converted to its ApplicationResponse form and added once to the
        /// watcher's list; the server watch set is reconciled only when something was added.
        /// </summary>
        private void AddResponseWatch(CustomNotification watcher, CustomMessageHeader header)
        {
            lock (_ManagedWatchers)
            {
                CustomMessageHeader converted = header.ToMessageType(CustomMessageType.ApplicationResponse);
                if (_ManagedWatchers.ContainsKey(watcher))
                {
                    if (!_ManagedWatchers[watcher].Contains(converted))
                    {
                        _ManagedWatchers[watcher].Add(converted);
                        ReconcileNotificationTypes(false);
                    }
                }
                else
                {
                    var headerList = new List<CustomMessageHeader>();
                    headerList.Add(converted);
                    _ManagedWatchers.Add(watcher, headerList);
                    ReconcileNotificationTypes(false);
                }
            }
        }

        /// <summary>
        /// Drops the response header from each given watcher and reconciles as a stop-watching
        /// call, so a down session raises nothing here.
        /// </summary>
        private void RemoveResponseWatch(IEnumerable<CustomNotification> watchers, CustomMessageHeader header)
        {
            lock (_ManagedWatchers)
            {
                foreach (CustomNotification watcher in watchers)
                {
                    if (_ManagedWatchers.ContainsKey(watcher) && _ManagedWatchers[watcher].Contains(header))
                    {
                        _ManagedWatchers[watcher].Remove(header);
                        ReconcileNotificationTypes(true);
                    }
                }
            }
        }

        /// <summary>
        /// The leading false is the server-waits flag. The response watch is added before the
        /// send, so a response that comes back at once already has its watcher; a failed send
        /// leaves the watch until a response with that header arrives. The returned message holds
        /// the immediate reply bytes, labelled as a server notification.
        /// </summary>
        internal CustomMessage SendApplicationMessageImpl(CustomNotification watcher, CustomRequest customRequest)
        {
            Message message = Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_SendCustomNotification);
            message.Payload.Writer.Write(false)
                .Write(customRequest.Header.TypeInt())
                .Write("Custom")
                .Write(customRequest.ObjectId)
                .Write(customRequest.EventId);
            
            // Body bytes are taken from the request payload with byte order marks stripped and
            // appended after the header fields.
            byte[] customData = StringHelper.RemoveByteOrderMarks(customRequest._Payload.GetBytes(0, customRequest._Payload.GetLength()));
            message.Payload.Writer.PutData(customData, customData.Length);

            if (customRequest.Header.CustomMessageType == CustomMessageType.ApplicationRequest)
            {
                AddResponseWatch(watcher, customRequest.Header);
            }

            Message resultMessage = Session.SendMessageAndThrowIfError(message);

            // The whole reply payload becomes the returned message body.
            byte[] data = resultMessage.Payload.GetBytes();

            var resultHeader = new CustomMessageHeader(CustomMessageType.ServerNotification,
                customRequest.ObjectId, customRequest.EventId);
            var customMessage = new CustomMessage(resultHeader);
            customMessage.SetData(data, data.Length);
            return customMessage;
        }

        /// <summary>
        /// Same flow as SendApplicationMessageImpl, but the caller chooses the server-waits flag
        /// and the body is the string array, with byte order marks removed, instead of raw payload
        /// bytes.
        /// </summary>
        internal CustomMessage SendCustomNotificationImpl(CustomNotification watcher, CustomRequest customRequest, string[] strings, bool serverWaits)
        {
            Message request = Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_SendCustomNotification);
            request.Payload.Writer.Write(serverWaits)
                .Write(customRequest.Header.TypeInt())
                .Write("Custom")
                .Write(customRequest.ObjectId)
                .Write(customRequest.EventId);
            request.Payload.Writer.Write(StringHelper.RemoveByteOrderMarks(strings));

            if (customRequest.Header.CustomMessageType == CustomMessageType.ApplicationRequest)
            {
                AddResponseWatch(watcher, customRequest.Header);
            }

            Message result = Session.SendMessageAndThrowIfError(request);
            
            byte[] data = result.Payload.GetBytes();
            var resultHeader = new CustomMessageHeader(CustomMessageType.ServerNotification,
                customRequest.ObjectId, customRequest.EventId);
            var customMessage = new CustomMessage(resultHeader);
            customMessage.SetData(data, data.Length);
            return customMessage;
        }
    }

    #endregion
}
