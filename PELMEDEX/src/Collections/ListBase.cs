using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

using PELMEDEX.Xml.Serialization;

namespace PELMEDEX.Collections
{

    /// <summary>
    /// Provides a base class for creating strongly typed collections. This collection can 
    /// be sorted and filtered using LINQ queries. It supports serialiation using XmlSerializer.
    /// </summary>
    /// <typeparam name="T">The type that the list contains.</typeparam>
    [Serializable]
    public abstract class ListBase<T> : BindingList<T>, IBindingListView, ICloneable, IListSource, ITypedList,
        IComponent, IDisposable, IRaiseItemChangedEvents, IDeserializationCallback, IXmlSerialization, INotifyingList<T>
    {
        #region Member Variables

        // Sorting
        private bool _isSorted;
        /// <summary>
        /// Snapshot of the list taken the first time it is sorted or shuffled; RemoveSortCore
        /// restores this order to the items the list still holds and then empties it. While it
        /// is empty the next sort or shuffle takes a fresh snapshot.
        /// </summary>
        private List<T> _OriginalList = new List<T>();
        /// <summary>
        /// Starts as Descending, so SortDirection reports Descending until a sort sets it.
        /// </summary>
        private ListSortDirection _sortDirection = ListSortDirection.Descending;
        [NonSerialized]
        private PropertyDescriptor _sortProperty;
        /// <summary>
        /// Set to the collection passed to ApplySort and set to null by RemoveSortCore, so
        /// SortDescriptions can return null after a sort is removed.
        /// </summary>
        [NonSerialized]
        private ListSortDescriptionCollection _sortDescriptions = new ListSortDescriptionCollection();

        // Filtering
        private string _filterString;

        // ToString Filtering
        private bool _allowToStringFiltering = false;

        // List Name
        private string _listName;
        /// <summary>
        /// Returned through IListSource.ContainsListCollection; nothing in this class reads it
        /// beyond the property.
        /// </summary>
        private bool _containsListCollection = false;
        [NonSerialized]
        private PropertyDescriptorCollection _propertyCollection;
        [NonSerialized]
        private Dictionary<string, PropertyDescriptorCollection> _childCollectionProperties;


        // Used to store items that are filtered out.
        private List<T> excludedItems = new List<T>();

        #endregion

        #region Constructors

        /// <summary>
        /// Standard constructor for the list.
        /// </summary>
        public ListBase()
        {
            // Fills the bindable property cache and the list name; OnDeserialization calls the
            // same method because the descriptor fields are not serialized.
            InitializeList();
        }

        /// <summary>
        /// Indicates whether or not the list will check the return value of the object's 
        /// ToString methods in order to check for matches.
        /// </summary>
        public bool AllowToStringFiltering
        {
            get { return _allowToStringFiltering; }
            set { _allowToStringFiltering = value; }
        }

        /// <summary>
        /// Common code to initialize the list.
        /// </summary>
        private void InitializeList()
        {
            // Only properties marked Bindable(true) are returned, so properties without that
            // attribute are not offered to bound controls.
            _propertyCollection = GetBindableProperties(typeof(T));
            _listName = typeof(T).Name;
        }

        /// <summary>
        /// Lists all the properties that are bindable for a specific type.
        /// </summary>
        /// <returns>PropertyDescriptorCollection object containing information about 
        /// the bindable properties.</returns>
        public static PropertyDescriptorCollection GetBindableProperties(Type type)
        {
            // Return a list of public, bindable, non-static properties.
            Attribute[] attributes = new Attribute[1];
            // TypeDescriptor keeps a property only when it matches every attribute in the array,
            // so one entry means "bindable only".
            attributes[0] = new BindableAttribute(true);
            return TypeDescriptor.GetProperties(type, attributes);
        }

        #endregion

        #region Searching

        /// <summary>
        /// Overrides BindingList to indicate support for searching.
        /// </summary>
        protected override bool SupportsSearchingCore
        {
            get { return true; }
        }

        /// <summary>
        /// Implements BindingList FindCore method. This method is called when the list is searched.
        /// Returns the list index of the first T object with the specified property name value.
        /// </summary>
        /// <param name="prop">The PropertyDescriptor to search on.</param>
        /// <param name="key">The value to be searched for.</param>
        /// <returns>The zero-based index of the first T object found 
        /// with the specified property name value.</returns>
        protected override int FindCore(PropertyDescriptor prop, object key)
        {
            // The search starts at index 0 and ignores case, so Find via IBindingList always
            // ignores case for string values.
            return FindCore(prop, key, 0, true);
        }

        /// <summary>
        /// Returns the list index of the first T object with the specified property name value.
        /// </summary>
        /// <param name="prop">The PropertyDescriptor to search on.</param>
        /// <param name="key">The value to be searched for.</param>
        /// <param name="ignoreCase">Specify true to ignore cases when searching.</param>
        /// <returns>The zero-based index of the first T object found 
        /// with the specified property name value.</returns>
        protected virtual int FindCore(PropertyDescriptor prop, object key, bool ignoreCase)
        {
            return FindCore(prop, key, 0, ignoreCase);
        }

        /// <summary>
        /// Returns the list index of the first T object with the specified property name value.
        /// </summary>
        /// <param name="prop">The PropertyDescriptor to search on.</param>
        /// <param name="key">The value to be searched for.</param>
        /// <param name="start">The index for which to start the search.</param>
        /// <param name="ignoreCase">Specify true to ignore cases when searching.</param>
        /// <returns>The zero-based index of the first T object found 
        /// with the specified property name value.</returns>
        protected virtual int FindCore(PropertyDescriptor prop, object key, int start, bool ignoreCase)
        {
            // Loop through the list looking for a match.
            for (int i = start; i < this.Count; i++)
            {

                // The loop checks Count on every pass, so it stops safely if the list shrinks
                // while a match is being tested.
                T listItem = this[i];
                object result = prop.GetValue(listItem);

                // String values compare by text, so key is turned into a string with
                // key.ToString(); a null key throws here.
                if (result is String)
                {
                    if (string.Compare(result.ToString(), key.ToString(), ignoreCase) == 0)
                    {
                        return i;
                    }
                }
                else if (result != null)
                {
                    // Non-string values match only through Equals, so a boxed 5 (int) does not
                    // match a key of 5L (long).
                    if (result.Equals(key))
                    {
                        return i;
                    }
                }
            }

            // Otherwise...
            return -1;
        }

        #endregion

        #region Sorting

        /// <summary>
        /// Overrides BindingList to indicate support for sorting.
        /// </summary>
        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        /// <summary>
        /// Overrides BindingList to indicate support for is sorted.
        /// </summary>
        protected override bool IsSortedCore
        {
            get { return _isSorted; }
        }

        /// <summary>
        /// Overrides BindingList to indicate support for sort direction.
        /// </summary>
        protected override ListSortDirection SortDirectionCore
        {
            get { return _sortDirection; }
        }

        /// <summary>
        /// Overrides BindingList to return the property the list is sorted by.
        /// </summary>
        protected override PropertyDescriptor SortPropertyCore
        {
            get { return _sortProperty; }
        }

        /// <summary>
        /// Applies a sort to the list given a specific PropertyDescriptor and
        /// ListSortDirection.
        /// </summary>
        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            _sortDirection = direction;
            _sortProperty = prop;

            // SortComparer is built from the property and direction; the stored _sortProperty and
            // _sortDirection are what IBindingList reports afterwards.
            var comparer = new SortComparer<T>(prop, direction);
            ApplySortInternal(comparer);
        }

        /// <summary>
        /// Overrides BindingList to reset the list to its original order.
        /// </summary>
        protected override void RemoveSortCore()
        {
            // Without this check an unsorted list would be cleared and refilled from an empty
            // snapshot, which would lose every item.
            if (!_isSorted)
                return;

            // Restore the original order of the items the list still holds; items added since the
            // snapshot follow them, and items removed or filtered out since stay out.
            List<T> current = new List<T>(this);
            this.Clear();
            // The items are added back one at a time, so each one raises Added and Modified again
            // after Clear.
            foreach (T item in _OriginalList)
                if (current.Remove(item))
                    this.Add(item);
            foreach (T item in current)
                this.Add(item);
            // Emptied so the next sort takes a new snapshot of whatever the list holds then.
            _OriginalList.Clear();

            // Indicate that the list is no longer sorted.
            _sortProperty = null;
            _sortDescriptions = null;
            _isSorted = false;
        }

        #endregion

        #region IBindingListView Members

        /// <summary>
        /// Returns or sets the filter program to be used to filter the data source.
        /// </summary>
        public string Filter
        {
            get
            {
                return _filterString;
            }
            set
            {
                // The filter runs again only when the text actually changes; setting the same
                // string again does nothing.
                if (value == _filterString) return;
                _filterString = value;
                // Each change first puts back every item the previous filter left out, then
                // filters the full set again.
                ApplyFilter();
            }
        }

        /// <summary>
        /// Removes the effects of the current filter.
        /// </summary>
        public void RemoveFilter()
        {
            // An empty string makes ApplyFilter restore the excluded items without filtering
            // anything.
            Filter = string.Empty;
        }

        /// <summary>
        /// Returns the collection of ListSortDescription objects currently applied 
        /// to the list.
        /// </summary>
        public ListSortDescriptionCollection SortDescriptions
        {
            get 
            {
                return _sortDescriptions;
            }
        }

        /// <summary>
        /// Returns value indicating whether the list supports sorting using more than
        /// one property at a time.
        /// </summary>
        public bool SupportsAdvancedSorting
        {
            get { return true; }
        }

        /// <summary>
        /// Returns value indicating whether the list supports filtering.
        /// </summary>
        public bool SupportsFiltering
        {
            get { return true; }
        }

        /// <summary>
        /// Applies a sort to the list given a collection of ListSortFilter objects.
        /// </summary>
        public void ApplySort(ListSortDescriptionCollection sorts)
        {
            // Clear the current property info to reset.
            _sortProperty = null;
            // Comparing is done with the full description collection, so SortProperty is cleared
            // and stays null while a multi-column sort is in effect.
            _sortDescriptions = sorts;

            SortComparer<T> comparer = new SortComparer<T>(sorts);
            ApplySortInternal(comparer);
        }

        /// <summary>
        /// Applies a sort to the list given a PropertyDescriptor and a ListSortDirection value.
        /// </summary>
        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            ApplySortCore(property, direction);
        }

        #endregion

        #region Sorting

        /// <summary>
        /// Internal implementation of the sort method. Accepts a Comparison delegate method.
        /// </summary>
        private void ApplySortInternal(Comparison<T> comparison)
        {
            if (comparison == null)
            {
                // The text goes in as the parameter name, because the single-string constructor of
                // ArgumentNullException takes a parameter name.
                throw new ArgumentNullException("The comparison parameter must be a valid object instance.");
            }

            // Save the original list if this is the first time
            // it has been sorted.
            if (_OriginalList.Count == 0)
            {
                // Only the first sort or shuffle records the order; later sorts keep that
                // snapshot, so RemoveSort goes back to the order before the first one.
                _OriginalList.AddRange(this);
            }

            // When Items is not a List<T> the method returns without sorting, but the snapshot
            // taken above remains.
            List<T> l = this.Items as List<T>;

            // Return if this list does not contain a list collection.
            if (l == null) return;

            // Perform the sort
            l.Sort(comparison);

            // Indicate that the list is now sorted.
            _isSorted = true;

            // Trigger the event.
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        /// <summary>
        /// Applies a user defined comparer to the sort.
        /// </summary>
        private void ApplySortInternal(IComparer<T> comparer)
        {
            if (comparer == null)
            {
                // If no comparer is supplied, use the default comparer.
                comparer = Comparer<T>.Default;
            }

            // Define a lambda to sort the list with the user-supplied IComparer<T>.
            ApplySortInternal(new Comparison<T>(comparer.Compare));
        }

        /// <summary>
        /// Sorts the elements in the entire System.Collections.Generic.List`1 using the specified comparer.
        /// </summary>
        /// <param name="comparer">The System.Collections.Generic.IComparer`1 implementation to use when 
        /// comparing elements, or null to use the default comparer System.Collections.Generic.Comparer`1.Default.</param>
        public void Sort(IComparer<T> comparer)
        {
            ApplySortInternal(comparer);
        }

        /// <summary>
        /// Sorts the elements in the entire System.Collections.Generic.List`1 using the specified System.Comparison`1.
        /// </summary>
        /// <param name="comparison">The System.Comparison`1 to use when comparing elements.</param>
        public void Sort(Comparison<T> comparison)
        {
            ApplySortInternal(comparison);
        }
        
        /// <summary>
        /// Sorts the elements in the entire System.Collections.Generic.List`1 using the orderBy argument.
        /// </summary>
        /// <param name="orderBy">The order by expression used to build the comparer.</param>
        public void Sort(String orderBy)
        {
            SortComparer<T> comparer = new SortComparer<T>(orderBy);
            // The sorting is in place, so it raises one Reset change rather than a change per
            // moved item.
            ApplySortInternal(new Comparison<T>(comparer.Compare));
        }
        #endregion

        #region Filtering

        /// <summary>
        /// Indicates whether or not the list is currently filtered.
        /// </summary>
        public bool IsFiltering
        {
            get
            {
                // The list counts as filtered only when at least one item is held out; a filter
                // that keeps every item reports false.
                return excludedItems.Count > 0;
            }
        }

        /// <summary>
        /// Returns all of the objects that were excluded from the list during the last call to 
        /// the ApplyFilter opertion.
        /// </summary>
        public List<T> ExcludedItems
        {
            get
            {
                // The live backing list is returned, so a caller that changes it changes what the
                // next ApplyFilter puts back.
                return excludedItems;
            }
        }
        
        /// <summary>
        /// Applies a filter to the current list.
        /// </summary>
        public void ApplyFilter()
        {
            // First reset the list, adding back all objects that were currently 
            // filtered out.
            for (int i = 0; i < excludedItems.Count; i++)
            {
                // Items that were held out are added at the end, so after a filter is removed they
                // do not go back to their earlier positions.
                this.Add(excludedItems[i]);
            }

            // Clear the collectio of excluded items before the next operation.
            excludedItems.Clear();

            // If a filter string is set, perform the filter operation.
            if (_filterString != null && _filterString.Length > 0)
            {
                // The Filter object is made only for what its constructor does: it is expected to
                // move items that fail the text filter from this list into excludedItems.
                Filter filter = new Filter(this, excludedItems, typeof(T), _filterString, this.AllowToStringFiltering);
            }

            // Indicate that the list has changed.
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, 0, 0));
        }

        /// <summary>
        /// Applies a filter to the current list using a predicate as a filter.
        /// </summary>
        public void ApplyFilter(Predicate<T> match)
        {
            // Clear the previously applied string filter.
            _filterString = string.Empty;

            // First reset the list, adding back all objects that were currently 
            // filtered out.
            for (int i = 0; i < excludedItems.Count; i++)
            {
                this.Add(excludedItems[i]);
            }

            // Clear the collectio of excluded items before the next operation.
            excludedItems.Clear();

            // Remove items that do not match the predicate.
            var list = (IList)this;
            // The loop walks backward so that RemoveAt does not shift the indexes still to be
            // checked.
            for (int i = (this.Items.Count - 1); i >= 0; i--)
            {
                if (!match(this.Items[i]))
                {
                    excludedItems.Add(this.Items[i]);
                    // The call goes through IList, so it reaches BindingList.RemoveAt and raises
                    // the Removed event, not the bool-returning RemoveAt in this class.
                    list.RemoveAt(i);
                }
            }

            // Indicate that the list has changed.
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, 0, 0));
        }
        
        #endregion

        #region Events
        
        /// <summary>
        /// Occurs when the list is modified.
        /// </summary>
        public event EventHandler Modified;

        /// <summary>
        /// Occurs when an item is added to the list.
        /// </summary>
        public event ListChangeHandler<T> Added;

        /// <summary>
        /// Occurs when an item is removed from the list.
        /// </summary>
        public event ListChangeHandler<T> Removed;
        
        /// <summary>
        /// Occurs when an item is updated in the list.
        /// </summary>
        public event ListUpdateHandler<T> Updated;

        #endregion

        #region Overrides

        /// <summary>
        /// Inserts an item into the list at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="o">The object to insert.</param>
        public new void Insert(int index, T o)
        {
            // The new keyword hides Collection.Insert, but InsertItem still runs, so the Added
            // event is raised either way.
            base.Insert(index, o);
        }

        /// <summary>
        /// Inserts a range of items into the list at the specified index.
        /// </summary>
        public void InsertRange(int index, IEnumerable<T> collection)
        {
            // Insert each item at the specified starting index.
            foreach (T item in collection)
            {
                // index is raised after each insert, so the items keep their order: inserting
                // [a,b] at 2 puts a at 2 and b at 3.
                base.Insert(index++, item);
            }
        }

        /// <summary>
        /// Inserts an item into the list at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The object to be inserted into the collection.</param>
        protected override void InsertItem(int index, T item)
        {
            // The base call raises ListChanged first, so the Added and Modified handlers run after
            // bound controls have seen the new item.
            base.InsertItem(index, item);

            // Call the OnAdd operation and raise the event.
            OnAdded(new T[] { item });
        }
        
        /// <summary>
        /// Removes an item from a list at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        protected override void RemoveItem(int index)
        {
            // Save the item
            T oldItem = this.Items[index];
            base.RemoveItem(index);
            OnRemoved(new T[] { oldItem });
        }
        
        /// <summary>
        /// Handles the item changed event.
        /// </summary>
        private void OnItemChanged(object sender, EventArgs args)
        {
            // IndexOf returns -1 when the sender is not in the list, and that -1 is passed on in
            // the event.
            int index = this.Items.IndexOf((T)sender);
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
        }
        
        /// <summary>
        /// Indicates that the class supports item change notification.
        /// </summary>
        bool IRaiseItemChangedEvents.RaisesItemChangedEvents
        {
            get { return true; }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Randomizes the position of items in the list.
        /// </summary>
        public virtual void Shuffle()
        {
            // Save the original list if this is the first time
            // it has been sorted.
            if (_OriginalList.Count == 0)
            {
                // The shuffle shares the sort snapshot, so RemoveSort after a Shuffle puts back
                // the order from before it.
                _OriginalList.AddRange(this);
            }

            // Swap each item with a randomly chosen item at or before its position.
            var r = new Random();
            // Fisher-Yates: for each n from Count-1 down to 1 the item is swapped with one at a
            // random k where 0 <= k <= n; every order is equally likely.
            for (int n = this.Count - 1; n > 0; n--)
            {
                // Next(n + 1) returns 0..n, so an item can stay in its own place.
                int k = r.Next(n + 1);
                var value = this[n];
                // Each assignment through the indexer goes through SetItem, so every swap raises
                // change events; IsSorted does not change.
                this[n] = this[k];
                this[k] = value;
            }
        }

        /// <summary>
        /// Clones the contents of the current list to a new list instance.
        /// </summary>
        /// <returns>A clone of the current list instance.</returns>
        public virtual object Clone()
        {
            // Checks the type T itself, so a list of a base type that does not implement
            // ICloneable throws even when every item does.
            if ((typeof(ICloneable).IsAssignableFrom(typeof(T))))
            {
                // Returns a List<T>, not a ListBase<T>.
                List<T> clone = new List<T>();
                foreach (T item in this)
                {
                    // A null item throws NullReferenceException here.
                    clone.Add((T)((ICloneable)item).Clone());
                }
                return clone;
            }
            throw new NotSupportedException("Object not cloneable");
        }

        /// <summary>
        /// Method used to clone an object that is not defined as a member.
        /// The requirement is that the class implement the ICloneable interface.
        /// </summary>
        /// <param name="x">The object to be cloned.</param>
        public static object MakeCopyOf(object x)
        {
            if (x is ICloneable)
            {
                return ((ICloneable)x).Clone();
            }
            throw new NotSupportedException("Object not cloneable");
        }

        /// <summary>
        /// Generates a text representation of the type and its values.
        /// </summary>
        /// <returns>String containing a text representation of the type and its values. Used for 
        /// debugging only.</returns>
        public override string ToString()
        {
            string coll = this.GetType().Name + " Collection" + Environment.NewLine;
            foreach (T o in this)
            {
                // Builds the text with string concatenation, so time grows with the square of the
                // item count.
                coll += o.ToString() + Environment.NewLine;
            }
            return coll;
        }

        #endregion

        #region ProcessEntityChanged
        
        /// <summary>
        /// Should be called by the items in the collection to indicate 
        /// to the collection and its containers that data has changed.
        /// </summary>
        internal void EntityChanged(T entity)
        {
            // Raises ItemChanged directly; IndexOf gives -1 when the item is not in the list.
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, this.IndexOf(entity)));
        }

        #endregion

        #region IBindingListView Interface

        /// <summary>
        /// Returns the bindable properties of the items in the list, or of the
        /// child list named by the list accessors.
        /// </summary>
        public PropertyDescriptorCollection GetItemProperties(
            PropertyDescriptor[] listAccessors)
        {
            // With no accessors the cached descriptors for T are returned, the same collection on
            // every call.
            if (listAccessors == null || listAccessors.Length == 0)
            {
                // If no lit accessors are specified, return the base collection's
                // properties.
                return _propertyCollection;
            }

            // If the member variable has not been created, create it now to hole the property
            // collections for the child collection members.
            if (_childCollectionProperties == null)
            {
                _childCollectionProperties = new Dictionary<string, PropertyDescriptorCollection>();
            }
            
            // Get the type of the property.
            string typeName = listAccessors[0].PropertyType.FullName;
            if (_childCollectionProperties.ContainsKey(typeName))
            {
                return _childCollectionProperties[typeName];
            }

            // Create and save the property descriptor collection so we don't have to
            // keep retrieving it.
            PropertyDescriptorCollection properties = GetBindableProperties(listAccessors[0].PropertyType);
            // Add throws on a duplicate key, which cannot happen here because ContainsKey was
            // checked just before.
            _childCollectionProperties.Add(typeName, properties);

            return properties;
        }

        /// <summary>
        /// Returns the name of the list. In the case of ListBase-based objects, just returns
        /// the name of the contained type.
        /// </summary>
        /// <param name="listAccessors">Ingnored.</param>
        /// <returns>The name of the list.</returns>
        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            // The list name is the short name of T, set by InitializeList, and does not depend on
            // listAccessors.
            return _listName;
        }

        /// <summary>
        /// Returns a list of objects that can be bound to as a list.
        /// </summary>
        public IList GetList()
        {
            return this;
        }

        /// <summary>
        /// Indicates whether or not this list is a top level list that contains
        /// a collection or is actually a collection itself. Only valid for ListBase
        /// objects.
        /// </summary>
        public bool ContainsListCollection
        {
            get { return _containsListCollection; }
            set { _containsListCollection = value; }
        }

        #endregion

        #region IComponent Members

        private ISite _site;
        
        /// <summary>
        /// Gets or sets the site of the component.
        /// </summary>
        public ISite Site 
        {
            get { return _site; }
            set 
            {
                _site = value; 
            }
        }

        #endregion
        
        #region IDisposable Members
        
        private bool m_IsDisposed = false;
        
        /// <summary>
        /// Indicates whether or not the object is disposed.
        /// </summary>
        [BrowsableAttribute(false)]
        public bool IsDisposed
        {
            get
            {
                return m_IsDisposed;
            }
        }

        private event EventHandler m_Disposed;

        /// <summary>
        /// Occurs when this object is disposed.
        /// </summary>
        public event EventHandler Disposed
        {
            add
            {
                // Handlers go into a private delegate so Dispose can raise the event and then drop
                // every subscriber.
                m_Disposed = (EventHandler)Delegate.Combine(m_Disposed, value);
            }
            remove
            {
                m_Disposed = (EventHandler)
                    Delegate.Remove(m_Disposed, value);
            }
        }
        
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // A second Dispose call does nothing, since IsDisposed is already set.
            if (!IsDisposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
        
        /// <summary>
        /// Performs application-defined tasks associated with freeing,
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Dispose of the elements in this list if they
                    // are disposable.
                    if (typeof(System.IDisposable).IsAssignableFrom(
                        typeof(T)))
                    {
                        foreach (IDisposable item in this)
                        {
                            if (item != null)
                            {
                                item.Dispose();
                            }
                        }
                    }

                    // Notify listeners that this object has been disposed.
                    if (m_Disposed != null)
                    {
                        m_Disposed(this, System.EventArgs.Empty);
                        // Handlers are set to null after the event is raised once, so listeners
                        // cannot keep the list alive.
                        m_Disposed = null;
                    }
                }
            }
            finally
            {
                // Indicate that this class is disposed.
                // Leave this line in every derived class version.
                m_IsDisposed = true;
            }
        }

        /// <summary>
        /// Throws an exception if the object was previously disposed.
        /// </summary>
        protected void CheckDisposed()
        {
            if (m_IsDisposed)
            {
                string t_Name = this.GetType().FullName;
                // The exception message is built from a resource string that gets the type name as
                // its argument.
                throw new ObjectDisposedException(t_Name, string.Format(System.Globalization.CultureInfo.InvariantCulture, Properties.Resources.ObjectIsDisposed, t_Name));
            }
        }
       
        #endregion

        #region Methods

        /// <summary>
        /// Searches for an item in the underlying list.
        /// </summary>
        /// <param name="propertyName">The name of the property to search in.</param>
        /// <param name="value">The value to search for.</param>
        /// <returns>The first matching item or the default value if an item could not be found.</returns>
        public virtual T Find(string propertyName, object value)
        {
            // Ignores case by default, like FindCore(prop, key).
            return Find(propertyName, value, true);
        }

        /// <summary>
        /// Searches for an item in the underlying list.
        /// </summary>
        /// <param name="propertyName">The name of the property to search in.</param>
        /// <param name="value">The value to search for.</param>
        /// <param name="ignoreCase">Specify true to ignore cases when searching.</param>
        /// <returns>The first matching item or the default value if an item could not be found.</returns>
        public virtual T Find(string propertyName, object value, bool ignoreCase)
        {
            // Find the PropertyDescriptor associated with the propertyName.
            PropertyDescriptorCollection propCollection = TypeDescriptor.GetProperties(typeof(T));
            // The second argument makes the name lookup ignore case.
            PropertyDescriptor prop = propCollection.Find(propertyName, true);

            if (prop != null)
            {
                // Perform the search on the object's type.
                int index = FindCore(prop, value, ignoreCase);

                // If the item was found, return it.
                if (index > -1)
                {
                    // The index comes from the current contents, so items held out by a filter are
                    // never found.
                    return this[index];
                }
                return default(T);
            }

            // Ultimately, returns the default value if no match is found.
            return default(T);
        }

        #endregion
        
        #region IDeserializationCallback Members

        /// <summary>
        /// Reinitializes the list after it has been deserialized.
        /// </summary>
        /// <param name="sender">The object that initiated the callback.</param>
        public void OnDeserialization(object sender)
        {
            InitializeList();
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Raises the modified event.
        /// </summary>
        protected virtual void OnModified()
        {
            if (Modified != null)
            {
                // The sender passed is null, not this list.
                Modified(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the added event.
        /// </summary>
        protected virtual void OnAdded(T[] o)
        {
            // Indicate that the list is modified.
            OnModified();
            // Modified is raised first, so its handlers run before the handlers for Added.
            if (Added != null)
            {
                Added(o);
            }
        }

        /// <summary>
        /// Raises the Updated event.
        /// </summary>
        protected virtual void OnUpdated(T oldItem, T newItem)
        {
            // Indicate that the list is modified.
            OnModified();
            if (Updated != null)
            {
                Updated(oldItem, newItem);
            }
        }

        /// <summary>
        /// Raises the removed event.
        /// </summary>
        protected virtual void OnRemoved(T[] o)
        {
            // Indicate that the list is modified.
            OnModified();
            if (Removed != null)
            {
                Removed(o);
            }
        }
        #endregion
        #region LINQ Implementation

        /// <summary>
        /// Adds an object to the end of the list.
        /// </summary>
        public new int Add(T o)
        {
            // The base Add is used so that a sorted or filtered list puts the new item last; the
            // returned index is Count-1 after the add.
            base.Add(o);
            return this.Count - 1;
        }

        /// <summary>
        /// Determines whether a list is null or has no elements.
        /// </summary>
        /// <param name="list">A ListBase object.</param>
        /// <returns>True if the list is null or empty. False otherwise.</returns>
        public static bool IsNullOrEmpty(ListBase<T> list)
        {
            return (list == null || list.Count == 0);
        }

        /// <summary>
        /// Executes the code contained in the specified lambda expression for every item in the list.
        /// </summary>
        public void ForEach(Action<T> action)
        {
            // Call the action on every item in the list.
            foreach (var item in Items)
            {
                // Iterates Items directly; the action must not add or remove items or the
                // enumerator throws.
                action(item);
            }
        }
        /// <summary>
        /// Adds the elements of the specified collection to the end of the current 
        /// ListBase.
        /// </summary>
        /// <param name="collection">The collection whose elements should be added 
        /// to the end of the List. The collection itself cannot be null, but it can 
        /// contain elements that are null, if type is a reference type.</param>
        public void AddRange(IEnumerable<T> collection)
        {
            // A null collection is ignored instead of throwing.
            if (collection == null) return;
            foreach (T item in collection)
            {
                // Each item goes through InsertItem, so one Added and one Modified event fire per
                // item rather than once for the range.
                base.Add(item);
            }
        }

        /// <summary>
        /// Adds the elements of the specified array to the end of the current 
        /// ListBase.
        /// </summary>
        /// <param name="array">An array whose elements should be added 
        /// to the end of the List. The array itself cannot be null, but it can 
        /// contain elements that are null, if type is a reference type.</param>
        public void AddRange(T[] array)
        {
            if (array == null) return;
            foreach (T item in array)
            {
                base.Add(item);
            }
        }
        
        /// <summary>
        /// Adds the elements of the specified list to the end of the current 
        /// ListBase.
        /// </summary>
        /// <param name="list">A list whose elements should be added 
        /// to the end of the List. The list itself cannot be null, but it can 
        /// contain elements that are null, if type is a reference type.</param>
        public void AddRange(ListBase<T> list)
        {
            if (list == null) return;
            foreach (T item in list)
            {
                base.Add(item);
            }
        }

        /// <summary>
        /// Adds the elements of the specified list to the end of the current 
        /// ListBase.
        /// </summary>
        /// <param name="list">A list whose elements should be added 
        /// to the end of the List. The list itself cannot be null, but it can 
        /// contain elements that are null, if type is a reference type.</param>
        public void AddRange(List<T> list)
        {
            if (list == null) return;
            foreach (T item in list)
            {
                base.Add(item);
            }
        }

        /// <summary>
        /// Uses a binary search algorithm to locate a specific System.Collections.Generic.List`1&lt;T&gt; element.
        /// </summary>
        /// <param name="item">The object to locate. The value can be null for reference types.</param>
        /// <returns>The zero-based index of item in the sorted System.Collections.Generic.List`1&lt;T&gt;, if item is 
        /// found; otherwise, a negative number that is the bitwise complement of the index of the 
        /// next element that is larger than item or, if there is no larger element, the bitwise complement 
        /// of System.Collections.Generic.List`1&lt;T&gt;.Count.</returns>
        /// <exception cref="System.InvalidOperationException">Thrown if the comparer parameter is null, the default 
        /// comparer System.Collections.Generic.Comparer`1&lt;T&gt;.Default cannot find an implementation of the 
        /// System.IComparable`1&lt;T&gt; generic interface or the System.IComparable interface for type T.</exception>
        public int BinarySearch(T item)
        {
            // Only meaningful when the list is sorted by the comparer in use; null means
            // Comparer<T>.Default.
            return BinarySearch(0, Count, item, null);
        }

        /// <summary>
        /// Uses a binary search algorithm to locate a specific System.Collections.Generic.List`1&lt;T&gt; element.
        /// </summary>
        /// <param name="item">The object to locate. The value can be null for reference types.</param>
        /// <param name="comparer">The System.Collections.Generic.IComparer`1&lt;T&gt; implementation to use when 
        /// comparing elements, or null to use the default comparer System.Collections.Generic.Comparer`1&lt;T&gt;.Default.</param>
        /// <returns>The zero-based index of item in the sorted System.Collections.Generic.List`1&lt;T&gt;, if item is 
        /// found; otherwise, a negative number that is the bitwise complement of the index of the 
        /// next element that is larger than item or, if there is no larger element, the bitwise complement 
        /// of System.Collections.Generic.List`1&lt;T&gt;.Count.</returns>
        /// <exception cref="System.InvalidOperationException">Thrown if the comparer parameter is null, the default 
        /// comparer System.Collections.Generic.Comparer`1&lt;T&gt;.Default cannot find an implementation of the 
        /// System.IComparable`1&lt;T&gt; generic interface or the System.IComparable interface for type T.</exception>
        public int BinarySearch(T item, IComparer<T> comparer)
        {
            return BinarySearch(0, Count, item, comparer);
        }

        /// <summary>
        /// Uses a binary search algorithm to locate a specific element in the
        /// ListBase&lt;T&gt; class.
        /// Searches a range of elements in the sorted System.Collections.Generic.List`1&lt;T&gt;
        /// for an element using the specified comparer and returns the zero-based index
        /// of the element.
        /// </summary>
        /// <param name="index">The zero-based starting index of the range to search.</param>
        /// <param name="count">The length of the range to search.</param>
        /// <param name="item">The object to locate. The value can be null for reference types.</param>
        /// <param name="comparer">The System.Collections.Generic.IComparer`1&lt;T&gt; implementation to use when 
        /// comparing elements, or null to use the default comparer System.Collections.Generic.Comparer`1&lt;T&gt;.Default.</param>
        /// <returns>The zero-based index of item in the sorted System.Collections.Generic.List`1&lt;T&gt;, if item is 
        /// found; otherwise, a negative number that is the bitwise complement of the index of the 
        /// next element that is larger than item or, if there is no larger element, the bitwise complement 
        /// of System.Collections.Generic.List`1&lt;T&gt;.Count.</returns>
        public int BinarySearch(int index, int count, T item, IComparer<T> comparer)
        {
            // This cast throws InvalidCastException when Items is not a List<T>.
            List<T> tmpList = (List<T>)Items;
            return tmpList.BinarySearch(index, count, item, comparer);
        }

        /// <summary>
        /// Searches for item that meet the specified criteria and returns a list containing them
        /// from the list.
        /// </summary>
        /// <param name="match">A lamda condition defining a match.</param>
        public ListBase<T> FindAll(Predicate<T> match)
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }

            // Create a new list of the current list's type and remove all items.
            ListBase<T> results = (ListBase<T>)Activator.CreateInstance(this.GetType(), true);
            // Emptying the new list keeps only its type before the matches are added.
            results.ClearItems();
            
            // Iterate through each item and check for a match.
            foreach (T item in this.Items)
            {
                if (match(item))
                {
                    results.Add(item);
                }
            }

            return results;
        }

        /// <summary>
        /// Searches for an object that meet the specified criteria.
        /// </summary>
        /// <param name="match">A lamda condition defining a match.</param>
        public T Find(Predicate<T> match)
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }

            foreach (T item in this.Items)
            {
                if (match(item))
                {
                    return item;
                }
            }
            // default(T) is ambiguous when a stored item equals it, for example a null item or 0.
            return default(T);
        }

        /// <summary>
        /// Replaces the item at the specified index of the list.
        /// </summary>
        /// <param name="index">The zero-based index of the item to be replaced.</param>
        /// <param name="newItem">A reference to the item to be added.</param>
        /// <returns>True if the item is replaced. False otherwise.</returns>
        public bool Update(int index, T newItem)
        {
            bool updated = false;
            T oldItem = default(T);
            // An index out of range returns false and does not throw.
            if (index > -1 && index < this.Count)
            {
                oldItem = this[index];
                // A null slot is never replaced, so Update cannot fill an empty entry.
                if (oldItem != null)
                {
                    // Replace the item.
                    this[index] = newItem;
                    OnUpdated(oldItem, newItem);
                    updated = true;
                }
            }
            return updated;
        }

        /// <summary>
        /// Replaces an existing item in the list.
        /// </summary>
        /// <param name="oldItem">A reference to the item to be replaced.</param>
        /// <param name="newItem">A reference to the item to be added.</param>
        /// <returns>True if the item is replaced. False otherwise.</returns>
        public bool Update(T oldItem, T newItem)
        {
            bool updated = false;
            // IndexOf uses Equals, so only the first equal item is replaced.
            int index = this.IndexOf(oldItem);
            if (index >= 0)
            {
                this[index] = newItem;
                OnUpdated(oldItem, newItem);
                updated = true;
            }
            return updated;
        }

        /// <summary>
        /// Removes all items from the list.
        /// </summary>
        public void RemoveAll()
        {
            // Loop backwards through the list removing each item so that
            // events are raised.
            for (int i = this.Count - 1; i >= 0; i--)
            {
                this.RemoveAt(i);
            }
        }

        /// <summary>
        /// Removes an existing item from the list.
        /// </summary>
        /// <param name="o">A reference to the item to be removed.</param>
        /// <returns>True if the item is removed. False otherwise.</returns>
        public bool Remove(T o)
        {
            bool removed = false;
            if (this.Contains(o))
            {
                base.Remove(o);
                removed = true;
            }
            return removed;
        }

        /// <summary>
        /// Removes an item from the list using it's index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        /// <returns>True if the item is removed. False otherwise.</returns>
        public new bool RemoveAt(int index)
        {
            bool removed = false;
            // A negative index is not checked here and makes base.RemoveAt throw.
            if (index < this.Count)
            {
                base.RemoveAt(index);
                removed = true;
            }
            return removed;
        }

        /// <summary>
        /// Removes a range of elements from the ListBase&lt;T&gt; class.
        /// </summary>
        /// <param name="index">The zero-based starting index of the range of elements to
        /// remove.</param>
        /// <param name="count">The number of elements to remove.</param>
        public void RemoveRange(int index, int count)
        {
            // Items are gathered first because removing them one by one would shift later indexes;
            // out-of-range positions are skipped, so RemoveRange(8, 5) on 10 items removes 2.
            List<T> o = new List<T>();
            for (int i = 0; i < count; i++)
            {
                if (index + i >= 0 && index + i < this.Count)
                {
                    o.Add(this[index + i]);
                }
            }
            foreach (T item in o)
            {
                // The gathered items sit together from the first position in range, and each
                // removal moves the next one there.
                base.RemoveAt(Math.Max(index, 0));
            }
        }

        /// <summary>
        /// Removes elements from the ListBase that exist in the specified collection.
        /// </summary>
        /// <param name="collection">A collection containing elements to remove from the list.
        /// The collection itself cannot be null, but it can contain elements 
        /// that are null, if type is a reference type.</param>
        public void RemoveRange(IEnumerable<T> collection)
        {
            if (collection == null) return;
            foreach (T item in collection)
            {
                // Removes the first equal item for each entry; entries not in the list are
                // ignored.
                base.Remove(item);
            }
        }

        /// <summary>
        /// Removes elements from the ListBase that exist in the specifed array.
        /// </summary>
        /// <param name="array">An array containing elements to remove from the list.
        /// The array itself cannot be null, but it can contain elements 
        /// that are null, if type is a reference type.</param>
        public void RemoveRange(T[] array)
        {
            if (array == null) return;
            foreach (T item in array)
            {
                base.Remove(item);
            }
        }

        /// <summary>
        /// Removes elements from the ListBase that exist in the specifed list.
        /// </summary>
        /// <param name="list">A list containing elements to remove from the list.
        /// The list itself cannot be null, but it can contain elements 
        /// that are null, if type is a reference type.</param>
        public void RemoveRange(ListBase<T> list)
        {
            if (list == null) return;
            foreach (T item in list)
            {
                base.Remove(item);
            }
        }

        /// <summary>
        /// Removes elements from the ListBase that exist in the specifed list.
        /// </summary>
        /// <param name="list">A list containing elements to remove from the list.</param>
        public void RemoveRange(List<T> list)
        {
            if (list == null) return;
            foreach (T item in list)
            {
                base.Remove(item);
            }
        }

        /// <summary>
        /// Copies the elements of the ListBase to a new array.
        /// </summary>
        /// <returns>An array containing the elements of the list.</returns>
        public T[] ToArray()
        {
            // Copies Items, so items held out by a filter are not included.
            List<T> array = new List<T>(Items.Count);
            foreach (T item in Items)
            {
                array.Add(item);
            }
            return array.ToArray();
        }

        #endregion

        #region Load / Save

        /// <summary>
        /// Saves the members of the class to an XML file as serialized 
        /// XML.
        /// </summary>
        /// <param name="filePath">The full path to the location to save the 
        /// file to.</param>
        public void Save(string filePath)
        {
            // If the file exists, delete it.
            if (System.IO.File.Exists(filePath))
            {
                // Deleting first matters because OpenWrite does not truncate, and shorter output
                // would leave old bytes at the end.
                System.IO.File.Delete(filePath);
            }

            // The stream opened here is always closed by Save, because autoClose is true.
            this.Save(System.IO.File.OpenWrite(filePath));
        }

        /// <summary>
        /// Saves the members of the class to a filestream as serialized 
        /// XML.
        /// </summary>
        /// <param name="fileStream">The stream to save to.</param>
        public void Save(FileStream fileStream)
        {
            this.Save(fileStream, true);
        }

        /// <summary>
        /// Saves the members of the class to a filestream as serialized 
        /// XML.
        /// </summary>
        /// <param name="fileStream">The stream to save to.</param>
        /// <param name="autoClose">Optional parameter that defines whether or not
        /// to automatically close the stream when the save operation is complete.</param>
        public void Save(FileStream fileStream, bool autoClose)
        {
            XmlSerializer xs = null;

            try
            {
                // Create the serializer.
                xs = new XmlSerializer(this.GetType());

                // Write the start element and serialize the membership into the xml.
                xs.Serialize(fileStream, this);
            }
            finally
            {
                // Make sure to always close the filestream so 
                // that we free up the resource.
                if (autoClose)
                {
                    // Without autoClose the caller owns the stream and must close it.
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Saves the members of the class to an XmlWriter as serialized 
        /// XML.
        /// </summary>
        /// <param name="writer">The writer to save to.</param>
        public void Save(XmlWriter writer)
        {
            this.Save(writer, true);
        }

        /// <summary>
        /// Saves the members of the class to an XmlWriter as serialized 
        /// XML.
        /// </summary>
        /// <param name="writer">The writer to save to.</param>
        /// <param name="autoClose">Optional parameter that defines whether or not
        /// to automatically close the stream when the save operation is complete.</param>
        public void Save(XmlWriter writer, bool autoClose)
        {
            XmlSerializer xs = null;

            try
            {
                // Create the serializer.
                xs = new XmlSerializer(this.GetType());

                // Write the start element and serialize the membership into the xml.
                xs.Serialize(writer, this);
            }
            finally
            {
                // Make sure to always close the filestream so 
                // that we free up the resource.
                if (autoClose)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Saves the members of the class to a TextWriter as serialized 
        /// XML.
        /// </summary>
        /// <param name="writer">The writer to save to.</param>
        public void Save(TextWriter writer)
        {
            this.Save(writer, true);
        }

        /// <summary>
        /// Saves the members of the class to a TextWriter as serialized 
        /// XML.
        /// </summary>
        /// <param name="writer">The writer to save to.</param>
        /// <param name="autoClose">Optional parameter that defines whether or not
        /// to automatically close the stream when the save operation is complete.</param>
        public void Save(TextWriter writer, bool autoClose)
        {
            XmlSerializer xs = null;

            try
            {
                // Create the serializer.
                xs = new XmlSerializer(this.GetType());

                // Write the start element and serialize the membership into the xml.
                xs.Serialize(writer, this);
            }
            finally
            {
                // Make sure to always close the filestream so 
                // that we free up the resource.
                if (autoClose)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Serializes the contents of the list into an XmlDocument.
        /// </summary>
        /// <param name="xmlDocument">The XmlDocument to load the serialized data into.</param>
        public void Save(System.Xml.XmlDocument xmlDocument)
        {
            // LoadXml needs a string with no byte order mark, which SaveToString removes.
            xmlDocument.LoadXml(this.SaveToString());
        }

        /// <summary>
        /// Serializes the contents of the class to a string.
        /// </summary>
        /// <returns>A string containing the serialized data.</returns>
        public string SaveToString()
        {
            string strRet;
            System.IO.MemoryStream ms = new System.IO.MemoryStream();

            // XmlTextWriter with UTF8 writes a byte order mark at the start of the stream.
            System.Xml.XmlTextWriter tw = new System.Xml.XmlTextWriter(ms, System.Text.Encoding.UTF8);
            this.Save(tw, false);
            // The decoded string still starts with the mark as U+FEFF, which the next step
            // removes.
            strRet = StringUtilities.UTF8ByteArrayToString(ms.ToArray());

            // Remove the byte order mark that the encoding adds to the 
            // serialized data.
            strRet = strRet.Substring(1);

            // Close the Memory Stream
            tw.Close();
            // tw.Close flushes first; ms.ToArray was read before that, so the writer must have
            // flushed everything during Save.
            ms.Close();

            // Return the string.
            return strRet;
        }

        /// <summary>
        /// Loads the specified XML file and returns an instance of the object.
        /// </summary>
        /// <param name="filePath">The full path to the location of the file.</param>
        /// <returns>An initialized instance of the object.</returns>
        public static ListBase<T> Load(string filePath, Type objectType)
        {
            // The file stream is closed by the overload called here.
            return Load(System.IO.File.OpenRead(filePath), objectType);
        }

        /// <summary>
        /// Loads the instance of the object from a file stream as serialized 
        /// XML.
        /// </summary>
        /// <param name="fileStream">The stream to load from.</param>
        public static ListBase<T> Load(FileStream fileStream, Type objectType)
        {
            return Load(fileStream, objectType, true);
        }

        /// <summary>
        /// Loads the instance of the object from a file stream as serialized 
        /// XML.
        /// </summary>
        /// <param name="fileStream">The stream to load from.</param>
        public static ListBase<T> Load(FileStream fileStream, Type objectType, bool autoClose)
        {
            XmlSerializer xs = null;

            try
            {
                // Create the serializer.
                xs = new XmlSerializer(objectType);

                // Deserialize and cast the file.
                ListBase<T> list = (ListBase<T>)xs.Deserialize(fileStream);

                // Return the list.
                return list;
            }
            finally
            {
                // Make sure to always close the filestream so 
                // that we free up the resource.
                if (autoClose)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Loads the instance of the object from an XmlReader as serialized 
        /// XML.
        /// </summary>
        /// <param name="reader">The reader to load from.</param>
        public static ListBase<T> Load(System.Xml.XmlReader reader, Type objectType)
        {
            return Load(reader, objectType, true);
        }

        /// <summary>
        /// Loads the instance of the object from an XmlReader as serialized 
        /// XML.
        /// </summary>
        /// <param name="reader">The reader to load from.</param>
        public static ListBase<T> Load(System.Xml.XmlReader reader, Type objectType, bool autoClose)
        {
            System.Xml.Serialization.XmlSerializer xs = null;

            try
            {
                // Create the serializer.
                xs = new XmlSerializer(objectType);

                // Deserialize and cast the file.
                ListBase<T> list = (ListBase<T>)xs.Deserialize(reader);

                // Return the list.
                return list;
            }
            finally
            {
                // Make sure to always close the filestream so 
                // that we free up the resource.
                if (autoClose)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Loads the instance of the object from a TextReader as serialized 
        /// XML.
        /// </summary>
        /// <param name="reader">The reader to load from.</param>
        public static ListBase<T> Load(System.IO.TextReader reader, Type objectType)
        {
            return Load(reader, objectType, true);
        }

        /// <summary>
        /// Loads the instance of the object from a TextReader as serialized 
        /// XML.
        /// </summary>
        /// <param name="reader">The reader to load from.</param>
        public static ListBase<T> Load(System.IO.TextReader reader, Type objectType, bool autoClose)
        {
            System.Xml.Serialization.XmlSerializer xs = null;

            try
            {
                // Create the serializer.
                xs = new XmlSerializer(objectType);

                // Deserialize and cast the file.
                ListBase<T> list = (ListBase<T>)xs.Deserialize(reader);

                // Return the list.
                return list;
            }
            finally
            {
                // Make sure to always close the filestream so 
                // that we free up the resource.
                if (autoClose)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Reconstitutes the object from serialized XML. This allows
        /// us to save and restore the data stored in the class.
        /// </summary>
        /// <param name="xml">The serialized XML string containing the data.</param>
        /// <returns>An instance of the object.</returns>
        public static ListBase<T> LoadFromString(string xml, Type objectType)
        {
            // The StringReader is not closed, which holds nothing beyond memory.
            XmlSerializer xs = new XmlSerializer(objectType);

            // Create a stream reader to convert the new data from
            // a string to a memory stream.
            System.IO.TextReader stmr = new System.IO.StringReader(xml);

            // Deserialize the class back to its original object and return it.
            return (ListBase<T>)xs.Deserialize(stmr);
        }


        #endregion
    }
}
