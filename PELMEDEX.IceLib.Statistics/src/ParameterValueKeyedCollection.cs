using System;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics
{
	/// <summary>The collection of values for parameters used to retrieve statistics.</summary>
	public class ParameterValueKeyedCollection : KeyedCollection<ParameterTypeId, ParameterValue>, IEquatable<ParameterValueKeyedCollection>
	{
		/// <summary>
		/// Creates a new instance of the <see cref="ParameterValueKeyedCollection"/> class.
		/// </summary>
		public ParameterValueKeyedCollection()
		{
		}

		/// <summary>
		/// Creates a new instance of the <see cref="ParameterValueKeyedCollection"/> class.
		/// </summary>
		/// <param name="parameterValues">The parameter value collection to initialize this collection with.</param>
		public ParameterValueKeyedCollection(ParameterValueKeyedCollection parameterValues)
		{
			if (parameterValues != null)
			{
				// Each item is copied with the ParameterValue copy constructor before being added,
				// so the two collections do not share item instances. A null source gives an empty
				// collection.
				foreach (ParameterValue parameterValue in parameterValues)
				{
					ParameterValue replacementValue = new ParameterValue(parameterValue);
					Add(replacementValue);
				}
			}
		}

		/// <summary>
		/// Extracts the key from the specified element.
		/// </summary>
		/// <returns />
		/// <param name="item">The value that needs a key to be returned.</param>
		protected override ParameterTypeId GetKeyForItem(ParameterValue item)
		{
			return item.Type;
		}

		/// <summary>
		/// Adds a <see cref="ParameterValue"/> to the end of the collection.
		/// </summary>
		/// <param name="item">The <see cref="ParameterValue"/> to be added to the collection.</param>
		/// <exception cref="System.ArgumentNullException">Cannot add null values.</exception>
		public void Add(ParameterValue item)
		{
			try
			{
				// KeyedCollection rejects a second item with an existing type by throwing
				// ArgumentException; that is traced and rethrown here as well.
				Guard.ArgumentNotNull(item, "item");

				base.Add(item);
			}
			catch (Exception e)
			{
				// The exception is traced, then rethrown unchanged with its original stack trace.
				TraceTopics.Statistics.exception(e, "ParameterValueKeyedCollection Add()");
				throw;
			}
		}

		/// <summary>
		/// Returns the <see cref="ParameterValue"/> at the specified index.
		/// </summary>
		/// <returns />
		public ParameterValue this[int index]
		{
			// Casting to IList selects the inherited position-based indexer; base[key] would pick
			// the key-based one, since ParameterTypeId is the key type.
			get { return ((System.Collections.Generic.IList<ParameterValue>) this)[index]; }
		}

		/// <summary>
		/// Finds and replaces an existing <see cref="ParameterValue"/> in the collection with a new value.
		/// </summary>
		/// <returns />
		/// <param name="value">The replacement value to use.</param>
		/// <exception cref="System.ArgumentNullException">Cannot add null values.</exception>
		public bool ReplaceValue(ParameterValue value)
		{
			try
			{
				Guard.ArgumentNotNull(value, "value");

				// A linear scan by type; returns -1 when no value of this type is stored.
				int index = FindIndexForType(value.Type);
				if (index >= 0)
				{
					// Replace the value
					SetItem(index, value);
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				TraceTopics.Statistics.exception(e, "ParameterValueKeyedCollection ReplaceValue()");
				throw;
			}
		}

		/// <summary>
		/// Finds the index of an existing <see cref="ParameterValue"/> in the collection.
		/// </summary>
		/// <returns />
		/// <param name="type">The <see cref="ParameterTypeId"/> to find in the <see cref="ParameterValueKeyedCollection"/>.</param>
		private int FindIndexForType(ParameterTypeId type)
		{
			int index = -1;
			foreach (ParameterValue value in this)
			{
				if (value.Type == type)
				{
					// Returns the first match; KeyedCollection keys are unique, so there is at
					// most one.
					index = IndexOf(value);
					break;
				}
			}
			return index;
		}

		/// <summary>
		/// Gets the value associated with the specified <see cref="ParameterTypeId"/>
		/// </summary>
		/// <param name="key">The <see cref="ParameterTypeId"/> to search for.</param>
		/// <param name="item">When this method returns, contains the value associated with the specified key, if found; otherwise, null.</param>
		/// <returns />
		public bool TryGetValue(ParameterTypeId key, out ParameterValue item)
		{
			try
			{
				// KeyedCollection's key indexer throws KeyNotFoundException when the key is
				// missing; checking Contains first avoids that in the usual case, and the catch
				// only traces a warning if the lookup still fails.
				if (Contains(key))
				{
					item = base[key];
					return true;
				}
			}
			catch (System.Collections.Generic.KeyNotFoundException)
			{
				TraceTopics.Statistics.warning("Expected to find ParameterType key, but didn't. Key={}", key);
			}
			// On a miss the out value is always null and the result false.
			item = null;
			return false;
		}

		/// <summary>
		/// Gets the hash code for the class using an XOR operation and 10301 as the seed.
		/// </summary>
		/// <returns>
		/// Hash code for the ParameterValueKeyedCollection.
		/// </returns>
		public override int GetHashCode()
		{
			int hash = 10301;

			foreach (ParameterValue value in this)
			{
				// XOR makes the hash independent of item order, matching the order-independent ==
				// below. An empty collection hashes to the seed 10301.
				hash ^= value.GetHashCode();
			}
			return hash;
		}

		/// <summary>
		/// Determines whether two <see cref="Object"/> instances are equal.
		/// </summary>
		/// <param name="other">The <see cref="Object"/> to compare to the current <see cref="ParameterValueKeyedCollection" />.</param>
		/// <returns>
		/// True if the specified object is equal to the current object; otherwise, false.
		/// </returns>
		public override bool Equals(object other)
		{
			return (other is ParameterValueKeyedCollection && (this == (ParameterValueKeyedCollection) other));
		}

		/// <summary>
		/// Determines whether two <see cref="ParameterValueKeyedCollection"/> instances are equal.
		/// </summary>
		/// <param name="other">The <see cref="ParameterValueKeyedCollection"/> to compare to the current <see cref="ParameterValueKeyedCollection" />.</param>
		/// <returns>
		/// True if the specified object is equal to the current object; otherwise, false.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		public bool Equals(ParameterValueKeyedCollection other)
		{
			return (this == other);
		}

		/// <summary>
		/// Operator ==. Returns true if the two objects have the same parameter values; otherwise, false.
		/// </summary>
		public static bool operator ==(ParameterValueKeyedCollection a, ParameterValueKeyedCollection b)
		{
			// If both are null, or both are same instance, return true.
			if (ReferenceEquals(a, b))
			{
				return true;
			}

			// If one is null, but not both, return false.
			if (((object) a == null) || ((object) b == null))
			{
				return false;
			}

			if (a.Count != b.Count)
			{
				return false;
			}

			// Order-independent: each of a's items is looked up in b by type, so the same values
			// added in a different order still compare equal. Matching counts plus unique keys
			// mean every b item is covered.
			for (int i = 0; i < a.Count; i++)
			{
				ParameterValue myItem = a[i];

				ParameterValue stored;
				if (b.TryGetValue(a.GetKeyForItem(myItem), out stored))
				{
					// Compares items with ParameterValue's own != operator, so equality of the
					// collections depends on how ParameterValue defines equality.
					if (myItem != stored)
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Operator !=. Returns false if the two objects have the same parameter values; otherwise, true.
		/// </summary>
		public static bool operator !=(ParameterValueKeyedCollection a, ParameterValueKeyedCollection b)
		{
			return !(a == b);
		}
	}
}
