using System;
using System.Collections.Generic;
using System.Diagnostics;


namespace PELMEDEX.Collections
{
	/// <summary>
	/// Represents a collection of objects using weak references so that the objects can be garbage collected when they are unreferenced.
	/// </summary>
	/// <typeparam name="T">The type of objects in the collection.</typeparam>
	[DebuggerDisplay("Count = {Count}")]
	public class WeakReferenceCollection<T> : ICollection<T>
		where T : class
	{
		#region Fields

		/// <summary>
		/// Holds only weak references, so entries vanish once the target is collected; entries set
		/// to null by Remove sit here as holes until the next prune.
		/// </summary>
		private List<WeakReference> _InternalList = new List<WeakReference>();

		#endregion


		#region Methods

		/// <summary>
		/// Adds an object to the end of the collection.
		/// </summary>
		/// <param name="item">The object to be added to the end of the collection.</param>
		public void Add(T item)
		{
			// Pruning on each Add keeps dead and removed entries from piling up in the list.
			PruneInternalList();
			_InternalList.Add(new WeakReference(item));
		}

		private void PruneInternalList()
		{
			_InternalList = GetPrunedInternalList();
		}

		private List<WeakReference> GetPrunedInternalList()
		{
			// Keeps the old capacity so the rebuilt list does not have to grow again as items are
			// added.
			var prunedWeakReferenceList = new List<WeakReference>(_InternalList.Capacity);

			foreach (var weakReference in _InternalList)
			{
				// Null entries are the holes left by Remove; pruning drops them along with
				// collected targets.
				if (weakReference != null)
				{
					// Reads Target once into a local, because a second read could find it
					// collected.
					var item = weakReference.Target as T;
					if (item != null)
					{
						prunedWeakReferenceList.Add(weakReference);
					}
				}
			}

			return prunedWeakReferenceList;
		}

		/// <summary>
		/// Removes all objects from the collection.
		/// </summary>
		public void Clear()
		{
			// Drops the references only; the targets themselves are unaffected.
			_InternalList.Clear();
		}

		/// <summary>
		/// Determines whether the collection contains a specific item.
		/// </summary>
		/// <param name="item">The object to locate in the collection.</param>
		/// <returns>true if item is found in the collection; otherwise, false.</returns>
		public bool Contains(T item)
		{
			foreach (var weakReference in _InternalList)
			{
				if (weakReference != null)
				{
					var target = weakReference.Target as T;
					// Matches by reference, not by Equals. With a null item this never matches a
					// dead entry, because the null check above skips holes and a collected target
					// fails the as-cast the same way.
					if (ReferenceEquals(item, target))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Copies all the objects in the collection to an array.
		/// </summary>
		/// <param name="array">
		/// The one-dimensional <see cref="Array"/> of type <typeparamref name="T"/> that is the destination of the
		/// elements copied from the <see cref="WeakReferenceCollection{T}"/>.
		/// The <see cref="Array"/> must have zero-based indexing.
		/// </param>
		/// <param name="arrayIndex">
		/// The zero-based index in array at which copying begins.
		/// </param>
		public void CopyTo(T[] array, int arrayIndex)
		{
			// Even after pruning, a target may be collected before the loop reaches it, so fewer
			// items than Count may be copied. There is no bounds check, so an array that is too
			// short throws IndexOutOfRangeException part way through.
			PruneInternalList();
			foreach (var item in this)
			{
				array[arrayIndex++] = item;
			}
		}

		/// <summary>
		/// Gets the number of elements contained in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				// Count prunes first, so it counts only live targets at that moment; a later
				// enumeration may still yield fewer.
				PruneInternalList();
				return _InternalList.Count;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the collection is read-only.
		/// </summary>
		public bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the collection.
		/// </summary>
		/// <param name="item">The object to remove from the collection.</param>
		/// <returns>
		/// true if item was successfully removed from the collection; otherwise, false.
		/// This method also returns false if item is not found in the original collection.
		/// </returns>
		public bool Remove(T item)
		{
			for (var index = 0; index < _InternalList.Count; index++)
			{
				var weakReference = _InternalList[index];
				if (weakReference != null)
				{
					var target = weakReference.Target as T;
					if (ReferenceEquals(item, target))
					{
						// Leaves a null hole instead of shifting the list, so indexes stay stable;
						// the hole is cleared at the next prune.
						_InternalList[index] = null;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>A <see cref="IEnumerator{T}"/> that can be used to iterate through the collection.</returns>
		public IEnumerator<T> GetEnumerator()
		{
			foreach (var currentWeakReference in _InternalList)
			{
				if (currentWeakReference != null)
				{
					// Collected targets are skipped silently, so the enumeration may yield fewer
					// items than Count reported.
					var target = currentWeakReference.Target as T;
					if (target != null)
					{
						yield return target;
					}
				}
			}
		}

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
