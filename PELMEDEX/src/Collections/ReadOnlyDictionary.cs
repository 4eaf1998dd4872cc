using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using PELMEDEX.Properties;


namespace PELMEDEX.Collections
{
	/// <summary>
	/// Provides a dictionary that allows all read access but prohibits all write access.
	/// </summary>
	/// <typeparam name="TKey">The key type of the wrapped dictionary.</typeparam>
	/// <typeparam name="TValue">The value type of the wrapped dictionary.</typeparam>
	[DebuggerDisplay("Count = {Count}")]
	public sealed class ReadOnlyDictionary<TKey, TValue> : IDictionary<TKey, TValue>
	{
		#region Fields

		/// <summary>
		/// The wrapped dictionary.
		/// </summary>
		private readonly IDictionary<TKey, TValue> _Dictionary;

		#endregion


		#region Properties

		/// <summary>
		/// Gets the number of key/value pairs contained in the wrapped <see cref="IDictionary{TKey,TValue}"/>.
		/// </summary>
		public int Count
		{
			// Reads the wrapped dictionary live, so without MakeCopy the count follows later
			// changes the owner makes to it.
			get { return _Dictionary.Count; }
		}

		/// <summary>
		/// Gets a value indicating whether the wrapped <see cref="IDictionary{TKey,TValue}"/> is read-only.
		/// </summary>
		public bool IsReadOnly
		{
			// Always true, whatever the wrapped dictionary reports, because every mutator here
			// throws NotSupportedException.
			get { return true; }
		}

		/// <summary>
		/// Gets the value associated with a specified key from this <see cref="ReadOnlyDictionary{TKey,TValue}"/>.
		/// </summary>
		/// <param name="key">The key of the value to get.</param>
		/// <returns>The value associated with the specified key.</returns>
		public TValue this[TKey key]
		{
			// The public indexer is get-only; a missing key throws from the wrapped dictionary as
			// it would there.
			get { return _Dictionary[key]; }
		}

		#endregion


		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ReadOnlyDictionary{TKey,TValue}"/> class.
		/// </summary>
		/// <param name="dictionary">
		/// The <see cref="IDictionary{TKey,TValue}"/> used as a backing dictionary for this collection.
		/// </param>
		public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary)
			: this(dictionary, ReadOnlyDictionaryOptions.None)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ReadOnlyDictionary{TKey,TValue}"/> class.
		/// </summary>
		/// <param name="dictionary">The <see cref="IDictionary{TKey,TValue}"/> used as a backing dictionary for this collection.</param>
		/// <param name="options">The <see cref="ReadOnlyDictionaryOptions"/> used to create the dictionary.</param>
		public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary, ReadOnlyDictionaryOptions options)
		{
			Guard.ArgumentNotNull(dictionary, "dictionary");

			// Tests the flag by mask so other option bits can be combined with MakeCopy without
			// disabling it.
			if ((options & ReadOnlyDictionaryOptions.MakeCopy) == ReadOnlyDictionaryOptions.MakeCopy)
			{
				// Snapshot copy: later changes to the source are not seen, and the source's key
				// comparer is not carried over, so default equality applies.
				_Dictionary = new Dictionary<TKey, TValue>(dictionary);
			}
			else
			{
				// Shares the caller's instance, so this view reflects any changes the owner makes
				// afterwards.
				_Dictionary = dictionary;
			}
		}

		#endregion


		#region IDictionary<TKey,TValue> Members

		/// <summary>
		/// Determines whether the wrapped <see cref="IDictionary{TKey,TValue}"/> contains an element with the specified key.
		/// </summary>
		/// <param name="key">The key to locate in the wrapped <see cref="IDictionary{TKey,TValue}"/>.</param>
		/// <returns>
		/// true if the wrapped <see cref="IDictionary{TKey,TValue}"/> contains an element with the key; otherwise, false.
		/// </returns>
		public bool ContainsKey(TKey key)
		{
			return _Dictionary.ContainsKey(key);
		}

		/// <summary>
		/// Gets a collection containing the keys of the wrapped <see cref="IDictionary{TKey,TValue}"/>.
		/// </summary>
		public ICollection<TKey> Keys
		{
			get
			{
				// Copies the keys into a new list on every call so callers cannot cast back to the
				// live key collection and mutate it; each call costs O(n).
				return new ReadOnlyCollection<TKey>(new List<TKey>(_Dictionary.Keys));
			}
		}

		/// <summary>
		/// Gets the value associated with the specified key.
		/// </summary>
		/// <param name="key">The key whose value to get.</param>
		/// <param name="value">
		/// When this method returns, the value associated with the specified key, if the key is found;
		/// otherwise, the default value for the type of the value parameter.
		/// This parameter is passed uninitialized.
		/// </param>
		/// <returns>true if the object that implements <see cref="IDictionary{TKey,TValue}"/> contains an element with the specified key; otherwise, false.</returns>
		public bool TryGetValue(TKey key, out TValue value)
		{
			return _Dictionary.TryGetValue(key, out value);
		}

		/// <summary>
		/// Gets a collection containing the values in the wrapped <see cref="IDictionary{TKey,TValue}"/>.
		/// </summary>
		public ICollection<TValue> Values
		{
			get
			{
				// Same snapshot-per-call rule as Keys: the returned collection does not track
				// later changes.
				return new ReadOnlyCollection<TValue>(new List<TValue>(_Dictionary.Values));
			}
		}

		/// <summary>
		/// Explicit implementation keeps the setter off the public surface; it is reachable only
		/// through the interface and always throws.
		/// </summary>
		TValue IDictionary<TKey, TValue>.this[TKey key]
		{
			get
			{
				return _Dictionary[key];
			}
			set
			{
				throw new NotSupportedException(Resources.ExceptionModifyReadOnlyNotAllowed);
			}
		}

		/// <summary>
		/// Explicit mutators are hidden from the class's own API and always throw, so code holding
		/// the interface fails at run time rather than at compile time.
		/// </summary>
		void IDictionary<TKey, TValue>.Add(TKey key, TValue value)
		{
			throw new NotSupportedException(Resources.ExceptionModifyReadOnlyNotAllowed);
		}

		bool IDictionary<TKey, TValue>.Remove(TKey key)
		{
			throw new NotSupportedException(Resources.ExceptionModifyReadOnlyNotAllowed);
		}

		#endregion


		#region ICollection<KeyValuePair<TKey,TValue>> Members

		/// <summary>
		/// Copies the elements of the wrapped <see cref="IDictionary{TKey,TValue}"/> to an array, starting at a particular array index.
		/// </summary>
		/// <param name="array">
		/// The one-dimensional <see cref="T:System.Array"/> that is the destination of the elements copied from
		/// the wrapped <see cref="IDictionary{TKey,TValue}"/>. The <see cref="T:System.Array"/> must have zero-based indexing.
		/// </param>
		/// <param name="arrayIndex">
		/// The zero-based index in array at which copying begins.
		/// </param>
		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			_Dictionary.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Determines whether the wrapped <see cref="IDictionary{TKey,TValue}"/> contains a specific value.
		/// </summary>
		/// <param name="item">The object to locate in the object.</param>
		/// <returns>
		/// true if <paramref name="item"/> is found in the wrapped <see cref="IDictionary{TKey,TValue}"/>; otherwise, false.
		/// </returns>
		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			return _Dictionary.Contains(item);
		}

		void ICollection<KeyValuePair<TKey, TValue>>.Clear()
		{
			throw new NotSupportedException(Resources.ExceptionModifyReadOnlyNotAllowed);
		}

		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> keyValuePair)
		{
			throw new NotSupportedException(Resources.ExceptionModifyReadOnlyNotAllowed);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> keyValuePair)
		{
			throw new NotSupportedException(Resources.ExceptionModifyReadOnlyNotAllowed);
		}

		#endregion


		#region IEnumerable<KeyValuePair<TKey,TValue>> Members

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>A <see cref="IEnumerator{T}"/> that can be used to iterate through the collection.</returns>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			// Wraps in an iterator so callers cannot cast the enumerator back to the wrapped
			// dictionary's own type; changing the wrapped dictionary mid-loop still throws from
			// its enumerator.
			foreach (var dictionaryPair in _Dictionary)
			{
				yield return dictionaryPair;
			}
		}

		#endregion


		#region IEnumerable Members

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="IEnumerator"/> object that can be used to iterate through the collection.
		/// </returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
