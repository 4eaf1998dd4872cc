/*
 * Keeps one local copy of the recording policy dictionary for a session, together with the list of
 * RecorderPolicy objects watching it. When the first watcher registers, the cache sends a
 * RecorderPolicyRequest and fills the copy from the reply. When the last watcher leaves, it clears
 * the copy and, if the connection is up, sends RecorderPolicyCancel. HandleRecorderPolicyChanged
 * replaces the copy from an incoming message and raises the change event on each watcher. Each
 * collection is guarded by locking on itself; where both locks are held, _Watchers is taken first
 * and must stay the outer lock. Policies travel as an Int32 count followed by that many key and
 * value strings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

#pragma warning disable 1591

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class RecorderPolicyCache
    {
        /// <summary>
        /// Registration list. Its count decides when the server request and cancel messages are
        /// sent: the request when the count goes from zero to one, the cancel when it goes from one
        /// to zero.
        /// </summary>
        private readonly List<RecorderPolicy> _Watchers = new List<RecorderPolicy>();
        /// <summary>
        /// Replaced only in place (cleared and refilled, never reassigned) so that locking on it
        /// stays meaningful.
        /// </summary>
        private IDictionary<string, string> _RecorderPolicies = new Dictionary<string, string>();
        private readonly Session _Session;
        public Session Session
        {
            get { return _Session; }
        }

        public ReadOnlyDictionary<string, string> GetRecorderPolicies()
        {
            ReadOnlyDictionary<string, string> recorderPolicies;
            // A new read-only wrapper over a copy is created under the lock, so later updates
            // to the local dictionary do not show through it.
            lock (_RecorderPolicies)
            {
                recorderPolicies = new ReadOnlyDictionary<string, string>(new Dictionary<string, string>(_RecorderPolicies));
            }
            return recorderPolicies;
        }

        public RecorderPolicyCache(Session session)
        {
            _Session = session;
        }

        public void StartWatching(RecorderPolicy recorderPolicy)
        {
            TraceTopics.QualityManagement.status("Invoked.");
            try
            {
                // The request to the server is sent while this lock is held, so concurrent
                // StartWatching, StopWatching and IsWatching calls wait until the reply has been
                // read.
                lock (_Watchers)
                {
                    if (_Watchers.Contains(recorderPolicy))
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }
                    //Add this recorderPolicy object to the watch list and
                    //do the necessary stuff to start watching the server if it hasn't been started already.
                    _Watchers.Add(recorderPolicy);
                    // Only the first watcher contacts the server; later watchers share the copy
                    // already filled. For example, with two watchers registered, the second Add
                    // leaves the count at 2 and sends nothing.
                    if (_Watchers.Count == 1)
                    {
                        Dictionary<string, string> recorderPolicies;
                        try
                        {
                            _Session.CheckSession();
                            PELMEDEX.ThinBridge.Message requestMessage = _Session.CreateMessage((ushort) QualityManagementMessageId.RecorderPolicyRequest);
                            PELMEDEX.ThinBridge.Message responseMessage = _Session.SendMessageAndThrowIfError(requestMessage);
                            // If the request or the read throws, the wrapper is taken back out
                            // of the list so a later watcher sends the request again.
                            recorderPolicies = ReadRecorderPoliciesFromMessage(responseMessage);
                        }
                        catch
                        {
                            _Watchers.Remove(recorderPolicy);
                            throw;
                        }
                        // Nested inside the _Watchers lock, which follows the outer-then-inner
                        // lock order used throughout this class.
                        lock (_RecorderPolicies)
                        {
                            _RecorderPolicies.Clear();
                            foreach (var entry in recorderPolicies)
                            {
                                _RecorderPolicies.Add(entry);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceTopics.QualityManagement.exception(e);
                throw;
            }
        }

        public bool IsWatching(RecorderPolicy recorderPolicy)
        {
            lock (_Watchers)
            {
                return _Watchers.Contains(recorderPolicy);
            }
        }

        public void StopWatching(RecorderPolicy recorderPolicy)
        {
            try
            {
                TraceTopics.QualityManagement.status("Invoked.");
                lock (_Watchers)
                {
                    if (!_Watchers.Contains(recorderPolicy))
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }
                    //Remove this recorderPolicy object from the watch list and
                    //do the necessary stuff to stop watching the server if no more
                    //recorderPolicy objects are currently watching for changes.
                    _Watchers.Remove(recorderPolicy);
                    // Only the last watcher to leave clears the copy, so later reads return an
                    // empty dictionary until someone watches again.
                    if (_Watchers.Count == 0)
                    {
                        lock (_RecorderPolicies)
                        {
                            _RecorderPolicies.Clear();
                        }
                        // When the connection is down, the cancel is skipped; the watcher has
                        // already been removed and the copy cleared, so the local state is
                        // consistent either way.
                        if (_Session.ConnectionState != ConnectionState.Up)
                        {
                            TraceTopics.QualityManagement.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                            return;
                        }
                        PELMEDEX.ThinBridge.Message requestMessage = _Session.CreateMessage((ushort)QualityManagementMessageId.RecorderPolicyCancel);
                        _Session.SendMessageAndThrowIfError(requestMessage);
                    }
                }
            }
            catch (Exception e)
            {
                TraceTopics.QualityManagement.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Writes the Int32 count and then each key and value in turn, the same layout that
        /// ReadRecorderPoliciesFromMessage reads. The caller must pass a non-null dictionary.
        /// </summary>
        public void SetRecorderPolicies(IDictionary<string, string> recorderPolicies)
        {
            TraceTopics.QualityManagement.status("Invoked.");
            try
            {
                PELMEDEX.ThinBridge.Message requestMessage = _Session.CreateMessage((ushort) QualityManagementMessageId.RecorderPolicySet);
                requestMessage.Payload.Writer.Write(recorderPolicies.Count);
                foreach (var entry in recorderPolicies)
                {
                    requestMessage.Payload.Writer.Write(entry.Key);
                    requestMessage.Payload.Writer.Write(entry.Value);
                }
                _Session.SendMessageAndThrowIfError(requestMessage);
            }
            catch (Exception e)
            {
                TraceTopics.QualityManagement.exception(e);
                throw;
            }
        }

        public void HandleRecorderPolicyChanged(PELMEDEX.ThinBridge.Message message)
        {
            using (ScopeTrace scope = TraceTopics.QualityManagement.scope("HandleRecorderPolicyChanged"))
            {
                try
                {
                    // The message is parsed before any lock is taken, so a malformed payload
                    // throws and leaves the existing copy unchanged.
                    Dictionary<string, string> recorderPolicies = ReadRecorderPoliciesFromMessage(message);
                    lock (_RecorderPolicies)
                    {
                        // The copy is refilled even when no object is watching.
                        _RecorderPolicies.Clear();
                        foreach (var entry in recorderPolicies)
                        {
                            _RecorderPolicies.Add(entry);
                        }
                    }
                    // Walks a copy of the watcher list taken under its lock.
                    RecorderPolicy[] watchers;
                    lock (_Watchers)
                    {
                        watchers = _Watchers.ToArray();
                    }
                    foreach (RecorderPolicy recorderPolicy in watchers)
                    {
                        // Every watcher's event args wrap the same freshly read dictionary, not
                        // the cache's own copy, so a handler that changes it affects the other
                        // handlers but not what GetRecorderPolicies returns.
                        recorderPolicy.OnRecorderPolicyChanged(new RecorderPolicyEventArgs(recorderPolicies));
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads the count, then count key/value pairs. A count of zero yields an empty dictionary,
        /// and a negative count makes the Dictionary constructor throw ArgumentOutOfRangeException.
        /// </summary>
        private Dictionary<string, string> ReadRecorderPoliciesFromMessage(PELMEDEX.ThinBridge.Message message)
        {
            var count = message.Payload.Reader.ReadInt32();
            Dictionary<string, string> recorderPolicies = new Dictionary<string, string>(count);
            for (int i = 0; i < count; i++)
            {
                var key = message.Payload.Reader.ReadString();
                var value = message.Payload.Reader.ReadString();
                // The indexer is used rather than Add, so a repeated key keeps its last value. For
                // example, count 2 with ("a","x") then ("a","y") yields {a: y}.
                recorderPolicies[key] = value;
            }
            return recorderPolicies;
        }
    }
}
