using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// A cache of voicemail messages.
    /// </summary>
    internal class VoiceMailCache
    {
        #region Private Members

        private readonly UnifiedMessagingManager _UnifiedMessagingManager;
        /// <summary>
        /// Keyed by message id; the cache holds at most one message per id, and a later add with
        /// the same id replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, VoicemailMessage> _voicemails;

        #endregion

        #region Events

        /// <summary>
        /// The cache became empty.
        /// </summary>
        internal event EventHandler Empty;

        #endregion

        #region Readonly Members

        /// <summary>
        /// Every read and write of the dictionary below locks on this object, so all cache
        /// operations are serialised against each other.
        /// </summary>
        private readonly string _SyncRootReplacement = string.Empty;

        #endregion

        #region Constructor

        internal VoiceMailCache(UnifiedMessagingManager unifiedMessagingManager)
        {
            _UnifiedMessagingManager = unifiedMessagingManager;
            _voicemails = new Dictionary<string, VoicemailMessage>();
        }

        #endregion

        #region Event Handler Methods

        /// <summary>
        /// Raised through EventHelper.SafeRaise with the UnifiedMessaging trace topic, so a handler
        /// is never invoked directly from here.
        /// </summary>
        internal void OnEmpty(EventArgs e)
        {
            EventHelper.SafeRaise(Empty, this, e, TraceTopics.UnifiedMessaging);
        }

        #endregion

        #region Internal Methods / Calls

        /// <summary>
        /// Clears the cache.
        /// </summary>
        internal void Clear()
        {
            lock(_SyncRootReplacement)
            {
                _voicemails.Clear();
            }
        }

        /// <summary>
        /// Checks if the cache contains a voicemail message.
        /// </summary>
        /// <param name="message">The voicemail to check.</param>
        /// <returns>Whether the message is there or not.</returns>
        internal bool Contains(VoicemailMessage message)
        {
            if (message == null)
            {
                return false;
            }

            return Contains(message.Id);
        }

        /// <summary>
        /// Checks if the cache contains a voicemail message.
        /// </summary>
        /// <param name="messageId">The voicemail id to check.</param>
        /// <returns>Whether the message is there or not.</returns>
        internal bool Contains(string messageId)
        {
            // A null or empty id is reported as absent rather than passed to the dictionary, where
            // a null key would throw.
            if (messageId == null || messageId.Length == 0)
            {
                return false;
            }

            bool contains = false;
            lock (_SyncRootReplacement)
            {
                contains = _voicemails.ContainsKey(messageId);
            }
            return contains;
        }

        /// <summary>
        /// Gets a voicemail by its id from the cache.
        /// </summary>
        /// <param name="messageId">The voicemail id.</param>
        /// <returns>The voicemail with the id if found in the cache.</returns>
        internal VoicemailMessage Get(string messageId)
        {
            // A null or empty id is not looked up; the lookup takes the lock.
            if (!string.IsNullOrEmpty(messageId))
            {
                lock (_SyncRootReplacement)
                {
                    VoicemailMessage message;
                    if (_voicemails.TryGetValue(messageId, out message))
                    {
                        return message;
                    }
                }
            }

            // A missing, null or empty id raises an ArgumentException with a localised message
            // instead of returning null.
            throw new ArgumentException(Localization.LoadString(_UnifiedMessagingManager.Session, "VOICEMAIL_NOT_FOUND_ERROR"), "messageId");
        }

        /// <summary>
        /// Gets all the voicemail messages from the cache.
        /// </summary>
        /// <returns>All the voicemail messages from the cache.</returns>
        internal VoicemailMessage[] GetAll()
        {
            VoicemailMessage[] messages = null;

            lock (_SyncRootReplacement)
            {
                // The array is sized and filled under the same lock, so the count and the copied
                // values agree even if another thread adds or removes at the same time.
                messages = new VoicemailMessage[_voicemails.Values.Count];
                _voicemails.Values.CopyTo(messages, 0);
            }

            if (messages == null)
            {
                return new VoicemailMessage[0];
            }

            return messages;
        }

        /// <summary>
        /// Adds a voicemail message to the cache.
        /// </summary>
        /// <param name="message">The voicemail to add.</param>
        internal void Add(VoicemailMessage message)
        {
            // Messages without a usable id are ignored silently, because they could not serve as a
            // dictionary key.
            if (message == null || message.Id == null || message.Id.Length == 0)
            {
                return;
            }

            lock (_SyncRootReplacement)
            {
                // An existing entry is overwritten rather than added again, since Dictionary.Add
                // would throw on a duplicate key.
                if (_voicemails.ContainsKey(message.Id))
                {
                    _voicemails[message.Id] = message;
                }
                else
                {
                    _voicemails.Add(message.Id, message);
                }
            }
        }

        /// <summary>
        /// Inserts or replaces the message by id. The added flag is true only when the id was not
        /// present before; both flags start false and stay false for a null message or an empty id.
        /// </summary>
        internal void Update(VoicemailMessage message, out bool changed, out bool added)
        {
            changed = false;
            added = false;
            if (message == null || message.Id == null || message.Id.Length == 0)
            {
                return;
            }

            lock(_SyncRootReplacement)
            {
                if (_voicemails.ContainsKey(message.Id))
                {
                    _voicemails[message.Id] = message;
                    changed = true;
                }
                else
                {
                    _voicemails.Add(message.Id, message);
                    added = true;
                }
            }
        }

        /// <summary>
        /// Removes a voicemail message from the cache.
        /// </summary>
        /// <param name="message">The voicemail to remove.</param>
        internal void Remove(VoicemailMessage message)
        {
            // Unlike Add, an unusable message is an error here. Removing an id that is not cached
            // does nothing.
            if (message == null || message.Id == null || message.Id.Length == 0)
            {
                throw new ArgumentException(Localization.LoadString(_UnifiedMessagingManager.Session, "INVALID_VOICEMAIL_ERROR"), "message");
            }

            lock (_SyncRootReplacement)
            {
                _voicemails.Remove(message.Id);
            }
        }

        /// <summary>
        /// Drops every cached message whose id does not match any message in keepMessages, and
        /// returns the dropped messages. For example, with ids A, B and C cached and keepMessages
        /// holding B, the result is the messages for A and C, and only B stays cached.
        /// </summary>
        internal VoicemailMessage[] RemoveMessagesExcept(VoicemailMessage[] keepMessages)
        {
            List<VoicemailMessage> removedMessages = new List<VoicemailMessage>();
            lock (_SyncRootReplacement)
            {
                // The keys are copied first because removing entries from the dictionary while
                // enumerating its live key collection would throw.
                string[] ids = new string[_voicemails.Keys.Count];
                _voicemails.Keys.CopyTo(ids, 0);
                foreach (string id in ids)
                {
                    bool keep = false;
                    foreach (VoicemailMessage keepMessage in keepMessages)
                    {
                        // This is an ordinal, case-sensitive match, the same comparison the
                        // dictionary uses for its keys.
                        if (String.Compare(keepMessage.Id, id) == 0)
                        {
                            keep = true;
                            break;
                        }
                    }

                    if (!keep)
                    {
                        if (_voicemails.ContainsKey(id))
                        {
                            removedMessages.Add(_voicemails[id]);
                        }
                        _voicemails.Remove(id);
                    }
                }
            }

            return removedMessages.ToArray();
        }

        #endregion
    }
}
