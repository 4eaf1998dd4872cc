using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace PELMEDEX.IceLib.Configuration {

	/// <summary>
	/// Wraps standard dictionary to provide smart edit and delta capabilities
	/// </summary>
	/// <typeparam name="TKey"></typeparam>
	/// <typeparam name="TValue"></typeparam>
	internal class PropertyValueDictionary<TKey, TValue> : IDictionary<TKey, TValue>,
		IEditable, IEditableViaProxy, IDeepCloneable, IValueDefinedProvider, IConfigurationPropertyListener {

		#region Private Members

		/// <summary>Instance of the IValueDefinedListener</summary>
		private IValueDefinedListener _ValueDefinedListener;

		/// <summary>Dictionary that contains the backing store of this class</summary>
		private readonly IDictionary<TKey, TValue> _ContainedDictionary;

		/// <summary>Instance of the IConfigurationPropertyProvider</summary>
		private IConfigurationPropertyProvider _ConfigurationPropertyProvider;

		/// <summary>Class that tells whether an instance is editable or not</summary>
		private readonly EditableViaProxy _EditableViaProxy = new EditableViaProxy();

		#endregion

		/// <summary>
		/// Wrapping constructor
		/// </summary>
		/// <param name="dictionaryToWrap">Dictionary that you wish to wrap into a PropertyValueDictionary</param>
		public PropertyValueDictionary(IDictionary<TKey, TValue> dictionaryToWrap) {
			// The given dictionary is used as the backing store without copying. Edits made here
			// change it, and outside changes to it show here.
			_ContainedDictionary = dictionaryToWrap;
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="copy"></param>
		public PropertyValueDictionary(PropertyValueDictionary<TKey, TValue> copy) {
			// Create a backing store
			_ContainedDictionary = new Dictionary<TKey, TValue>();

			// Iterate through the copy dictionary and make a copy taking note
			// of the deep clone interfaces
			foreach(KeyValuePair<TKey, TValue> kvp in copy) {
				// Keys and values are each cloned on their own, and only when they implement
				// IDeepCloneable. Otherwise the same reference or value is shared with the source.
				IDeepCloneable key = kvp.Key as IDeepCloneable;
				IDeepCloneable value = kvp.Value as IDeepCloneable;

				// Get proper values to add to our dictionary
				TKey localKey = (key != null) ? (TKey)key.Clone() : kvp.Key;
				// Entries go through the public Add. No provider or listener is registered yet
				// during construction, so its checks pass and nobody is signalled.
				TValue localValue = (value != null) ? (TValue)value.Clone() : kvp.Value;
				
				// Add it
				Add(localKey, localValue);
			}
		}
		
		#region Equality and Hashing

		/// <summary>
		/// Deep equal check
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj) {
			// Quick ref equal check
			if(Object.ReferenceEquals(this, obj))
				return true;

			// Other not a dictionary?
			PropertyValueDictionary<TKey, TValue> other = obj as PropertyValueDictionary<TKey, TValue>;
			// This dictionary keeps no added or removed tracking. Equality looks only at the
			// current contents.
			if(other == null)
				return false;

			// Quick counts equal check
			int count = Count;
			// Equal counts plus every key found in the other dictionary mean both have the same
			// key set, whatever the enumeration order.
			if(count != other.Count)
				return false;

			// Look up each of our keys in the other dictionary and compare values
			foreach(KeyValuePair<TKey, TValue> kvp in this) {
				TValue thisVal = kvp.Value;
				TValue otherVal;

				// Not equal if the other lacks this key
				if(!other.TryGetValue(kvp.Key, out otherVal))
					return false;

				// Deep check values - one could be null
				if(thisVal == null) {
					if(otherVal != null)
						return false;
				} else {
					// Values are compared with Equals on this side's value. Two null values count
					// as equal.
					if(!thisVal.Equals(otherVal))
						return false;
				}
			}

			// Passed all checks, deemed equal
			return true;
		}

		/// <summary>
		/// Returns the entry count as the hash code
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode() {
			// The hash is the entry count, which is consistent with Equals because equal
			// dictionaries have equal counts.
			int hashCode = Count;

			return hashCode;
		}

		#endregion

		#region IEditable/IEditableViaProxy

		/// <summary>
		/// Returns whether this is editable or not
		/// </summary>
		public bool IsEditable {
			get { return _EditableViaProxy.IsEditable; }
		}

		IEditable IEditableViaProxy.EditableProxy {
			get { return _EditableViaProxy.EditableProxy; }
			set {
				// Both keys and values of existing entries receive the proxy.
				_EditableViaProxy.EditableProxy = value;

				// Go through each item and assign the editable proxy
				foreach(KeyValuePair<TKey, TValue> val in this) {
					EditableViaProxy.CopyEditableProxyToObject(_EditableViaProxy, val.Key);
					EditableViaProxy.CopyEditableProxyToObject(_EditableViaProxy, val.Value);
				}
			}
		}

		#endregion

		#region IDeepCloneable Inherited Members

		/// <summary>
		/// Returns the newly cloned object based on this object
		/// </summary>
		/// <returns></returns>
		public object Clone() {
			return new PropertyValueDictionary<TKey, TValue>(this);
		}

		#endregion

		/// <summary>
		/// Returns a string the represents the collection
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			StringBuilder builder = new StringBuilder("[");

			bool first = false;
			foreach(KeyValuePair<TKey, TValue> val in this) {
				builder.Append(first ? ",'" : "'");
				// This uses KeyValuePair's own formatting, so an entry appears as '[key, value]'
				// inside the brackets.
				builder.Append(val.ToString());
				builder.Append("'");

				first = true;
			}

			builder.Append("]");
			return builder.ToString();
		}

		#region Public Methods

		/// <summary>
		/// Delegates IDictionary.IDictionary.Add(TKey key, TValue value)
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		public void Add(TKey key, TValue value) {
			// The restriction checks come first, so a refused Add throws before the listener is
			// told.
			CheckReadOnlyCreateOnly();

			_EditableViaProxy.ThrowIfNotEditable();

			SignalValueChanged();

			_ContainedDictionary.Add(key, value);
		}

		/// <summary>
		/// Delegates IDictionary.ContainsKey(TKey key)
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool ContainsKey(TKey key) {
			return _ContainedDictionary.ContainsKey(key);
		}

		/// <summary>
		/// Delegates IDictionary.Keys
		/// </summary>
		public ICollection<TKey> Keys {
			// This returns the backing store's key collection, which is a view of it and not a
			// snapshot.
			get { return _ContainedDictionary.Keys; }
		}

		/// <summary>
		/// Delegates IDictionary.Remove(TKey key)
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool Remove(TKey key) {
			CheckReadOnlyCreateOnly();

			_EditableViaProxy.ThrowIfNotEditable();

			SignalValueChanged();

			// Returns false for a missing key. The checks and the signal still run first.
			return _ContainedDictionary.Remove(key);
		}

		/// <summary>
		/// Delegates IDictionary.TryGetValue(TKey key, out TValue value)
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public bool TryGetValue(TKey key, out TValue value) {
			return _ContainedDictionary.TryGetValue(key, out value);
		}

		/// <summary>
		/// Delegates IDictionary.Values
		/// </summary>
		public ICollection<TValue> Values {
			get { return _ContainedDictionary.Values; }
		}

		/// <summary>
		/// Delegates IDictionary.this[TKey key]
		/// </summary>
		public TValue this[TKey key] {
			// A missing key throws from the backing store. Use TryGetValue to avoid that.
			get { return _ContainedDictionary[key]; }
			set {
				CheckReadOnlyCreateOnly();

				_EditableViaProxy.ThrowIfNotEditable();

				SignalValueChanged();

				// This adds the key if it is absent and replaces its value if present.
				_ContainedDictionary[key] = value;
			}
		}

		#endregion

		#region ICollection<KeyValuePair<TKey,TValue>> Interface Members
		
		/// <summary>
		/// Delegates ICollection&lt;KeyValuePair&lt;TKey, TValue&gt;&gt;.Add(KeyValuePair&lt;TKey, TValue&gt; item)
		/// </summary>
		/// <param name="item"></param>
		public void Add(KeyValuePair<TKey, TValue> item) {
			CheckReadOnlyCreateOnly();

			_EditableViaProxy.ThrowIfNotEditable();

			SignalValueChanged();

			_ContainedDictionary.Add(item);
		}

		/// <summary>
		/// Delegates ICollection&lt;KeyValuePair&lt;TKey, TValue&gt;&gt;.Clear()
		/// </summary>
		public void Clear() {
			CheckReadOnlyCreateOnly();

			_EditableViaProxy.ThrowIfNotEditable();

			SignalValueChanged();

			_ContainedDictionary.Clear();
		}

		/// <summary>
		/// Delegates ICollection&lt;KeyValuePair&lt;TKey, TValue&gt;&gt;.Contains(KeyValuePair&lt;TKey, TValue&gt; item)
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool Contains(KeyValuePair<TKey, TValue> item) {
			return _ContainedDictionary.Contains(item);
		}

		/// <summary>
		/// Delegates ICollection&lt;KeyValuePair&lt;TKey, TValue&gt;&gt;.CopyTo(KeyValuePair&lt;TKey, TValue&gt;[] array, int arrayIndex)
		/// </summary>
		/// <param name="array"></param>
		/// <param name="arrayIndex"></param>
		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
			_ContainedDictionary.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Delegates ICollection&lt;KeyValuePair&lt;TKey, TValue&gt;&gt;.Count
		/// </summary>
		public int Count {
			get { return _ContainedDictionary.Count; }
		}

		/// <summary>
		/// Delegates ICollection&lt;KeyValuePair&lt;TKey, TValue&gt;&gt;.IsReadOnly
		/// </summary>
		public bool IsReadOnly {
			// Reflects only the backing store, not the read-only or create-only restriction from
			// the provider.
			get { return _ContainedDictionary.IsReadOnly; }
		}

		/// <summary>
		/// Delegates ICollection&lt;KeyValuePair&lt;TKey, TValue&gt;&gt;.Remove(KeyValuePair&lt;TKey, TValue&gt; item)
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool Remove(KeyValuePair<TKey, TValue> item) {
			CheckReadOnlyCreateOnly();

			_EditableViaProxy.ThrowIfNotEditable();

			SignalValueChanged();

			return _ContainedDictionary.Remove(item);
		}

		#endregion

		#region IEnumerable<KeyValuePair<TKey,TValue>> Interface Members

		/// <summary>
		/// Delegates IEnumerable&lt;KeyValuePair&lt;TKey, TValue&gt;&gt;.GetEnumerator()
		/// </summary>
		/// <returns></returns>
		public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<TKey, TValue>> GetEnumerator() {
			// Enumerates the backing store directly, so editing during enumeration fails as it
			// would on that store.
			return _ContainedDictionary.GetEnumerator();
		}

		#endregion

		#region Explicit IEnumerable Interface Members

		/// <summary>
		/// Delegates IEnumerable.GetEnumerator()
		/// </summary>
		/// <returns></returns>
		System.Collections.IEnumerator IEnumerable.GetEnumerator() {
			return _ContainedDictionary.GetEnumerator();
		}

		#endregion

		#region Implementation of IValueDefinedProvider

		/// <summary>
		/// Registers a listener of value defined events
		/// </summary>
		/// <param name="listener"></param>
		void IValueDefinedProvider.Register(IValueDefinedListener listener) {
			_ValueDefinedListener = listener;
		}

		/// <summary>
		/// Signals that a value has changed
		/// </summary>
		private void SignalValueChanged() {
			if(_ValueDefinedListener != null)
				_ValueDefinedListener.ValueChanged();
		}

		#endregion

		#region Implementation of IConfigurationPropertyListener

		/// <summary>
		/// Registers a property provider
		/// </summary>
		/// <param name="configurationPropertyProvider">Configuration property provider</param>
		void IConfigurationPropertyListener.RegisterProvider(IConfigurationPropertyProvider configurationPropertyProvider) {
			_ConfigurationPropertyProvider = configurationPropertyProvider;
		}

		/// <summary>
		/// Throws an exception if it is a read-only or create-only property
		/// </summary>
		private void CheckReadOnlyCreateOnly() {
			// Without a registered provider, no modify restriction applies.
			if(_ConfigurationPropertyProvider == null)
				return;

			// CreateOnly allows edits only while the owning object is new. Both ReadOnly kinds
			// always refuse them.
			if(_ConfigurationPropertyProvider.ModifyRestrictionType == PropertyModifyRestrictionType.ReadOnly ||
			   _ConfigurationPropertyProvider.ModifyRestrictionType == PropertyModifyRestrictionType.ReadOnlyForceSend ||
			   ((_ConfigurationPropertyProvider.ModifyRestrictionType == PropertyModifyRestrictionType.CreateOnly) &&
			    (!_ConfigurationPropertyProvider.IsNewObject)))
				throw new NotSupportedException(Localization.LoadStringWithThreadCulture("PROPERTY_SET_NOT_ALLOWED_READONLY"));
		}

		#endregion
	}
}
