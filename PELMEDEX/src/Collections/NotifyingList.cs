using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using PELMEDEX.Xml.Serialization;

namespace PELMEDEX.Collections
{
	/// <summary>
	/// Summary description for NotifyingList.
	/// </summary>
	[Serializable]
	public class NotifyingList<T> : XmlSerializationCollection<T>, INotifyingList<T>, IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable
	{
		#region private member variables

		private event EventHandler modifiedEvent;
		private event ListChangeHandler<T> addedEvent;
		private event ListChangeHandler<T> removedEvent;
		private event ListUpdateHandler<T> updatedEvent;

		#endregion

		#region Events
		/// <summary>
		/// Typical change notifier
		/// </summary>
		public event EventHandler Modified
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	add
			{
				modifiedEvent +=  value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	remove
			{
				modifiedEvent -= value;
			}
		}

		/// <summary>
		/// Fires when an item is added to the list.
		/// </summary>
		public event ListChangeHandler<T> Added
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	add
			{
				addedEvent +=  value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	remove
			{
				addedEvent -= value;
			}
		}

		/// <summary>
		/// Fires when an item is removed to the list.
		/// </summary>
		public event ListChangeHandler<T> Removed
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	add
			{
				removedEvent +=  value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	remove
			{
				removedEvent -= value;
			}
		}

		/// <summary>
		/// Fires when an item is updated on the list.
		/// </summary>
		public event ListUpdateHandler<T> Updated
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	add
			{
				updatedEvent +=  value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	remove
			{
				updatedEvent -= value;
			}
		}
		#endregion

		#region IList<T> Members

		void IList<T>.RemoveAt(int index)
		{
			RemoveAt(index);
		}

		#endregion

		#region ICollection<T> Members

		void ICollection<T>.Add(T item)
		{
			Add(item);
		}

		void ICollection<T>.Clear()
		{
			// Clear raises Modified only, never Removed.
			base.Clear();
			OnModified();
		}

		void ICollection<T>.CopyTo(T[] array, int arrayIndex)
		{
			CopyTo(array, arrayIndex);
		}

		#endregion

		#region Constructors
		/// <summary>
		/// Empty constructor (implicit from XML Serialization)
		/// </summary>
		public NotifyingList()
		{
		}
		#endregion

		#region Methods

		/// <summary>
		/// Adds the specified object
		/// </summary>
		/// <param name="o">Object to add</param>
		public new int Add(T o)
		{
			base.Add(o);
            // This is read right after base.Add, so it gives the index of the item just appended.
            var listIndex = base.Count - 1;

			this.OnAdded(new T[] { o });
            
            return listIndex;
		}
		/// <summary>
		/// Adds the specified NameValue collection to this list
		/// </summary>
		/// <param name="collection">NameValue Collection to add</param>
		public void AddRange(IEnumerable<T> collection)
		{
		    foreach (T item in collection)
		    {
		        base.Add(item);
		    }
            // The collection is enumerated twice, so a sequence that can be read only once reports
            // an empty array.
            this.OnAdded(new List<T>(collection).ToArray());
		}

		/// <summary>
		/// Inserts the specified object
		/// </summary>
		/// <param name="index">Index to insert at</param>
		/// <param name="o">Object to insert</param>
		public new void Insert(int index, T o)
		{
			base.Insert(index, o);
			this.OnAdded(new T[] { o });
		}

		/// <summary>
		/// Inserts the specified NameValue collection to this list at the specified index
		/// </summary>
		/// <param name="index">Index to Insert At</param>
		/// <param name="collection">NameValue Collection to Insert</param>
		public void InsertRange(int index, IEnumerable<T> collection)
		{
		    foreach (T item in collection)
		    {
		        // index++ keeps the inserted items in the same order as the source.
		        base.Insert(index++, item);
		    }
            this.OnAdded(new List<T>(collection).ToArray());
		}

		/// <summary>
		/// Updates the specified index to the new object
		/// </summary>
		/// <param name="index">Index to update</param>
		/// <param name="newItem">New item</param>
		public bool Update(int index, T newItem)
		{
			bool rtn = false;
	        T item = default(T); 

			if (index > -1 && index < this.Count)
			{
				item = this[index];

				// A null item at the index leaves the slot unchanged and returns false.
				if (item != null)
				{
					this[index] = newItem;
					this.OnUpdated(item, newItem);
					rtn = true;
				}
			}

            return rtn;
		}

		public bool Update(T oldItem, T newItem)
		{
			bool rtn = false;

			// Only the first equal item is replaced.
			int index = this.IndexOf(oldItem);
			
			if (index >= 0)
			{
				this[index] = newItem;
				this.OnUpdated(oldItem, newItem);
				rtn = true;
			}

			return rtn;
		}

		/// <summary>
		/// Removes the specified namevalue object
		/// </summary>
		/// <param name="o">Object to remove</param>
		public new bool Remove(T o) 
		{		
            bool removed = false;
			if (Contains(o)) 
			{
				base.Remove(o);
				removed = true;
				this.OnRemoved(new T[] { o });
			}
			return removed;
		}

		/// <summary>
		/// Removes by index the specified item in the list
		/// </summary>
		/// <param name="index">Item index to remove</param>
		public new bool RemoveAt(int index)
		{
		    var removed = false;
			if (index < this.Count) 
			{
				// The event fires before the removal, so handlers still see the item in the list.
				// A negative index is not rejected here.
				this.OnRemoved(new T[]{this[index]});
				base.RemoveAt(index);
			    removed = true;
			}
		    return removed;
		}

		/// <summary>
		/// Removes a range of items from the list by index
		/// </summary>
		/// <param name="index">Index of where to start</param>
		/// <param name="count">Count of items to remove</param>
		public new void RemoveRange(int index, int count)
		{
			var list = new List<T>();

            for (int i = 0; i < count; i++)
            {
                // The items are captured before the removal, so that Removed can report them.
                list.Add(this[index + i]);
			}
            base.RemoveRange(index, count);
			this.OnRemoved(list.ToArray());
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Main modified handler, and the function that raises the event handler
		/// </summary>
		private void OnModified()
		{
			if (this.modifiedEvent != null) 
			{
				// The sender is null, not this list.
				this.modifiedEvent(null,new EventArgs());
			}
		}

		/// <summary>
		/// Called when items are added to the list
		/// </summary>
		/// <param name="o">Added item</param>
		private void OnAdded(T[] o) 
		{
			// Modified always fires before the more specific event.
			this.OnModified();
			if (this.addedEvent != null) 
			{
				this.addedEvent(o);
			}
		}

		/// <summary>
		/// Called when items are updated
		/// </summary>
		/// <param name="oldItem">Old Item</param>
		/// <param name="newItem">New Item</param>
		private void OnUpdated(T oldItem, T newItem)
		{
			this.OnModified();
			if (this.updatedEvent != null) 
			{
				this.updatedEvent(oldItem, newItem);
			}
		}

		/// <summary>
		/// Called when items are removed
		/// </summary>
		/// <param name="o">Removed item</param>
		private void OnRemoved(T[] o) 
		{
			this.OnModified();
			if (this.removedEvent != null) 
			{
				this.removedEvent(o);
			}
		}
		#endregion
	}
}
