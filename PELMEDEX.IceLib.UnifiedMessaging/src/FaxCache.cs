/*
 * Keeps FaxMessage objects keyed by message Id, and every dictionary access locks on a private
 * empty-string field. Messages with a null or empty Id are ignored by Add and Update, rejected by
 * Remove, and never found by Contains or Get. Get throws a localized ArgumentException on a miss.
 * GetAll and RemoveMessagesExcept return arrays built under the lock. The Empty event is raised
 * only through OnEmpty.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>
	/// Summary for class FaxCache
	/// </summary>
	internal class FaxCache
	{
		private readonly UnifiedMessagingManager _UnifiedMessagingManager;
		private Dictionary<string, FaxMessage> _faxes;

		internal event EventHandler? Empty; 
		private readonly string _SyncRootReplacement = string.Empty;

		internal FaxCache(UnifiedMessagingManager unifiedMessagingManager)
		{
			_UnifiedMessagingManager = unifiedMessagingManager;
			_faxes = new Dictionary<string, FaxMessage>();
		}

		internal void OnEmpty(EventArgs e)
		{
			EventHelper.SafeRaise(Empty, this, e, TraceTopics.UnifiedMessaging);
		}

		internal void Clear()
		{
			lock (_SyncRootReplacement)
			{
				_faxes.Clear();
			}
		}

		internal bool Contains(FaxMessage message)
		{
			if (message == null)
			{
				return false;
			}
			
			return Contains(message.Id);
		}

		internal bool Contains(string messageId)
		{
			if (messageId == null || messageId.Length == 0)
			{
				return false;
			}

			var isContained = false;

			lock (_SyncRootReplacement)
			{
				isContained = _faxes.ContainsKey(messageId);
			}
	
			return isContained;
		}

		internal FaxMessage Get(string messageId)
		{	
			// A null or empty id is not looked up; the lookup takes the lock.
			if (!string.IsNullOrEmpty(messageId))
			{
				lock (_SyncRootReplacement)
				{
					if (_faxes.TryGetValue(messageId, out var fax))
					{
						return fax;
					}
				}
			}

			// Reached both for a null or empty id and for an id that is absent, so callers get the
			// same error in both cases.
			throw new ArgumentException(
				Localization.LoadString(_UnifiedMessagingManager.Session, "FAX_NOT_FOUND_ERROR"),
				"messageId");
		}

		internal FaxMessage[] GetAll()
		{
			FaxMessage[]? faxes = null;

			lock (_SyncRootReplacement)
			{
				// Copying under the lock gives callers an array they can enumerate while other
				// threads change the cache.
				faxes = new FaxMessage[_faxes.Values.Count];
				_faxes.Values.CopyTo(faxes, 0);
			}

			if (faxes == null)
			{
				return new FaxMessage[0];
			}

			return faxes;
		}

		internal void Add(FaxMessage message)
		{
			if (message == null || message.Id == null || message.Id.Length == 0)
			{
				return;
			}

			lock (_SyncRootReplacement)
			{
				// An existing entry with the same Id is replaced, so the latest message object is
				// kept.
				if (_faxes.ContainsKey(message.Id))
				{
					_faxes[message.Id] = message;
				}
				else
				{
					_faxes.Add(message.Id, message);
				}
			}
		}

		/// <summary>
		/// Same as Add but reports whether the message was new or replaced an existing one.
		/// </summary>
		internal void Update(FaxMessage message, 
			out bool changed, out bool added)
		{
			// Both flags start false, so a message with no usable Id reports neither a change nor
			// an addition.
			changed = false;
			added = false;

			if (message == null || message.Id == null || message.Id.Length == 0)
			{
				return;
			}

			lock (_SyncRootReplacement)
			{
				if (_faxes.ContainsKey(message.Id))
				{
					_faxes[message.Id] = message;
					changed = true;
				}
				else
				{
					_faxes.Add(message.Id, message);
					added = true;
				}
			}
		}

		internal void Remove(FaxMessage message)
		{
			if (message == null || message.Id == null || message.Id.Length == 0)
			{
				throw new ArgumentException(
					Localization.LoadString(_UnifiedMessagingManager.Session, "INVALID_FAX_ERROR"),
					"message");
			}

			lock (_SyncRootReplacement)
			{
				_faxes.Remove(message.Id);
			}
		}

		internal FaxMessage[] RemoveMessagesExcept(FaxMessage[] keepMessages)
		{
			var removedMessages = new List<FaxMessage>();

			lock (_SyncRootReplacement)
			{
				// The keys are copied first because removing entries while enumerating the
				// dictionary's own key collection would throw.
				var keys = new string[_faxes.Keys.Count];
				_faxes.Keys.CopyTo(keys, 0);

				foreach (string key in keys)
				{
					bool found = false;
					// Each cached key is compared with every kept message. With 100 cached and 10
					// kept messages, this costs up to 1,000 comparisons.
					foreach(var message in keepMessages)
					{
						if (string.Compare(message.Id, key) == 0)
						{
							found = true;
							break;
						} 
					}

					if (!found)
					{
						if (_faxes.ContainsKey(key))
						{
							removedMessages.Add(_faxes[key]);
						}
						_faxes.Remove(key);
					}
				}
			} // lock

			// An empty array means every cached message was in keepMessages.
			return removedMessages.ToArray();
		}
	}
}
