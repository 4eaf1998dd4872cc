using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;
using PELMEDEX.Xml.Serialization;

namespace PELMEDEX.Collections
{
	/// <summary>
	/// Summary description for MostRecentlyUsed.
	/// </summary>
	[Serializable]
	public class MostRecentlyUsed<TKey, TValue> : SerializableDictionary<TKey, TValue>
	{
		#region private member variables
		/// <summary>
		/// Upper bound on the number of keys; OnInsert evicts the tail entry once the count exceeds
		/// it.
		/// </summary>
		private int _MaxEntries;

		/// <summary>
		/// Fired only after the list is full and elements are about to be
		/// removed to make room for new ones.
		/// </summary>
		private event EventHandler<PurgedFromCacheEventArgs> purgeFromCacheEvent;

		/// <summary>
		/// Maps each key to its list node; together with _LinkToKey, which maps the node back to the
		/// key, this gives lookups in both directions.
		/// </summary>
		private readonly HybridDictionary _KeyToLink = new HybridDictionary();
		private readonly HybridDictionary _LinkToKey = new HybridDictionary();
		/// <summary>
		/// Front is the most recently used value and the tail is the next to be evicted. Each key
		/// has its own node, so keys with equal values keep their own places.
		/// </summary>
		private readonly LinkedList<TValue> _MruEntries = new LinkedList<TValue>();
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor for MostRecentlyUsed with the specified maximum number of entries
		/// </summary>
		public MostRecentlyUsed(int maxEntries)
		{
			// Only the constructor checks this bound; the MaxEntries setter accepts any value.
			Guard.ArgumentIsPositive(maxEntries, "maxEntries");
			_MaxEntries = maxEntries;
		}

		public MostRecentlyUsed()
			: this(100)
		{
		}

		#endregion

		#region Methods

		public int MaxEntries
		{
			get
			{
				return _MaxEntries;
			}
			set
			{
				_MaxEntries = value;
			}
		}

		/// <summary>
		/// Gets or sets the value with the specified key.
		/// </summary>
		/// <returns>The value of the key/value pair at the specified index.</returns>
		/// <param name="key">The key of the entry to locate.</param>
		public new TValue this[TKey key]
		{
			get
			{
				LinkedListNode<TValue> node = _KeyToLink[key] as LinkedListNode<TValue>;
				LinkedListNode<TValue> first = _MruEntries.First;
				// if the object exists, and the object isn't at the front of the list
				if (node != null && first != null && (first != node))
				{
					_MruEntries.Remove(node);
					// Moving the node to the front marks this key as just used, so it is the
					// last one to be evicted.
					_MruEntries.AddBefore(first, node);
				}

				return base[key];
			}
			set
			{
				// if the key does not exist, create a new one
				if (!ContainsKey(key))
				{
					// if it doesn't exist, just call add.
					Add(key, value);
					return;
				}

				// When the key exists, the value is replaced and the entry moves to the front,
				// unless it is already first.
				LinkedListNode<TValue> first = _MruEntries.First;
				LinkedListNode<TValue> node = _KeyToLink[key] as LinkedListNode<TValue>;
				// if the object exists; it moves only if it isn't at the front of the list
				if (node != null)
				{
					node.Value = value;
					if (first != node)
					{
						_MruEntries.Remove(node);
						_MruEntries.AddBefore(first, node);
					}
				}

				// Call the base method for storage
				base[key] = value;
			}
		}

		/// <summary>
		/// This rebuilds the usage order from the stored entries, for example after
		/// deserialization, which fills only the base dictionary.
		/// </summary>
		public virtual void Initialize()
		{
			foreach (var kvp in this)
				AddInternal(kvp.Key, kvp.Value);
		}

		/// <summary>
		/// Fired only after the list is full and elements are about to be
		/// removed to make room for new ones.
		/// </summary>
		public event EventHandler<PurgedFromCacheEventArgs> OnPurgeFromCache
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				purgeFromCacheEvent +=  value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				purgeFromCacheEvent -= value;
			}
		}

		/// <summary>
		/// The order is AddInternal, then the base add, then eviction. A duplicate key throws in
		/// base.Add after the node has already been pushed to the front.
		/// </summary>
		public void Add(TKey key, TValue value)
		{
			LinkedListNode<TValue> link = AddInternal(key, value);

			base.Add(key, value);

			// This runs after the base add, so Keys.Count already includes the new key when it is
			// compared against the limit.
			OnInsert(key, link.Value);
		}

		/// <summary>
		/// Unlike ContainsKey, a hit also refreshes the entry's position as most recently used.
		/// </summary>
		public bool Contains(TKey key)
		{
			// if the item exists in the cache updated it's position in the list, otherwise just return false...
			bool containsKey = ContainsKey(key);

			// if link for object is null, the key isn't in the cache.
			if (containsKey)
			{
				//  Take care of refreshing the position if it already is in the cache...
				LinkedListNode<TValue> found = _KeyToLink[key] as LinkedListNode<TValue>;
				LinkedListNode<TValue> first = _MruEntries.First;
				if (found != null && first != null && (found != first))
				{
					_MruEntries.Remove(found);
					_MruEntries.AddBefore(first, found);
				}
			}
			return containsKey;
		}

		public void Remove(TKey key)
		{
			// A key that is absent has no node, and then nothing is removed.
			var linkValue = _KeyToLink[key] as LinkedListNode<TValue>;

			if (linkValue != null)
			{
				_MruEntries.Remove(linkValue);
				_KeyToLink.Remove(key);
				_LinkToKey.Remove(linkValue);
				base.Remove(key);
			}
		}

		public override string ToString()
		{
			return StringUtilities.Join(",", (IEnumerable)_MruEntries);
		}
		#endregion

		#region Private Methods

		private LinkedListNode<TValue> AddInternal(TKey key, TValue value)
		{
			_MruEntries.AddFirst(new LinkedListNode<TValue>(value));
			LinkedListNode<TValue> link = _MruEntries.First;

			// Reverse lookup links. key->node and node->key
			_KeyToLink[key] = link;
			_LinkToKey[link] = key;
			return link;
		}

		/// <param name="key">The key of the element to insert.</param>
		/// <param name="value">The value of the element to insert.</param>
		private void OnInsert(TKey key, TValue value)
		{
			// Only a single entry is evicted per insert. With a limit of 2 and 3 keys, the tail
			// goes and 2 remain.
			if (Keys.Count > _MaxEntries)
			{
				// in the process of inserting an item sometimes
				// we have to remove the last used one if the list is full.
				LinkedListNode<TValue> node = _MruEntries.Last;
				if (node != null)
				{
					var oldValue = _LinkToKey[node];

					if (purgeFromCacheEvent != null && purgeFromCacheEvent.GetInvocationList().Length > 0)
						purgeFromCacheEvent(this, new PurgedFromCacheEventArgs(oldValue, node.Value));

					// The evicted key comes from the tail node through the reverse map.
					Remove((TKey) oldValue);
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// Holds one MRU list and loads or saves it as XML under a lock.
	/// </summary>
	public class MruManager<TKey, TValue>
	{
		#region "Member Variables"

		private readonly XmlSerializer _serializer;

		/// <summary>
		/// Stays 0 when the constructor is given 0. Load then keeps the MaxEntries of the list it
		/// loaded.
		/// </summary>
		private readonly int _maxEntries;

		private readonly object _syncLock = new object();

		private MostRecentlyUsed<TKey, TValue> _mostRecentlyUsedList;

		private string _Id;

		#endregion

		#region "Constructor"

		/// <summary>
		/// The default list allows 100 entries, and the serializer is built once per manager.
		/// </summary>
		private MruManager()
		{
			_mostRecentlyUsedList = new MostRecentlyUsed<TKey, TValue>();
			// Creat XmlSerializer
			_serializer = new XmlSerializer(typeof(MostRecentlyUsed<TKey, TValue>));
		}

		public MruManager(string id, int maxEntries)
			: this()
		{
			Guard.ArgumentNotNull(id, "id");
			_Id = id;
			// Passing 0 keeps the list's existing limit.
			if (maxEntries != 0)
			{
				_mostRecentlyUsedList.MaxEntries = maxEntries;
				_maxEntries = maxEntries;
			}
		}

		public MruManager(string id, int maxEntries,
			MostRecentlyUsed<TKey, TValue> mostRecentlyUsed, XmlSerializer serializer)
		{
			Guard.ArgumentNotNull(id, "id");
			Guard.ArgumentNotNull(mostRecentlyUsed, "mostRecentlyUsed");
			Guard.ArgumentNotNull(serializer, "serializer");
			_Id = id;
			_serializer = serializer;
			_mostRecentlyUsedList = mostRecentlyUsed;
			if (maxEntries != 0)
			{
				_mostRecentlyUsedList.MaxEntries = maxEntries;
				_maxEntries = maxEntries;
			}
		}

		#endregion

		#region "Properties"

		public string Id
		{
			get
			{
				return _Id;
			}
			set
			{
				_Id = value;
			}
		}
		#endregion

		public MostRecentlyUsed<TKey, TValue> MostRecentlyUsedList
		{
			get
			{
				return _mostRecentlyUsedList;
			}
		}
		#region "Methods"
		/// <summary>
		/// Load our List from an Xml File
		/// </summary>
		/// <param name="stream">'stream' to load the MRU list from.</param>
		public void Load(Stream stream)
		{
			lock (_syncLock)
			{
				Guard.ArgumentNotNull(stream, "stream");
				// The stream is disposed even when it is empty and nothing is loaded.
				using (stream)
				{
					if (stream.Length == 0)
						return;

					// Check if our serializer is null
					if (_serializer == null)
						return;

					// Cast the loaded object as a MruManagerList
					_mostRecentlyUsedList = _serializer.Deserialize(stream) as MostRecentlyUsed<TKey, TValue>;

					// Check if our list is now null
					if (_mostRecentlyUsedList == null)
						return;

					// Deserialization fills only the dictionary; rebuild the usage order and maps
					_mostRecentlyUsedList.Initialize();

					// Reset MaxEntries to what it should be; 0 keeps the loaded list's limit, as in the constructor
					if (_maxEntries != 0)
						_mostRecentlyUsedList.MaxEntries = _maxEntries;
				}
			}
		}
		/// <summary>
		/// Save our List to an Xml File
		/// </summary>
		/// <param name="stream">'stream' to save the list to.</param>
		public void Save(Stream stream)
		{
			lock (_syncLock)
			{
				Guard.ArgumentNotNull(stream, "stream");
				if (MostRecentlyUsedList != null)
				{
					// The caller's stream is closed here.
					using (stream)
					{
						// Check if our serializer is null
						if (_serializer != null)
							// Serialize the list
							_serializer.Serialize(stream, MostRecentlyUsedList);
					}
				}
				else // Don't save non-existent list!
					throw new Exception("Cannot save list without an identifier.");
			}
		}
		#endregion
	}
}
