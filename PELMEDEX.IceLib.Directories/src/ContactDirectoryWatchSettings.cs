using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Collection of settings that are used to retrieve contact resources from the ContactDirectory.
    /// </summary>
    /// <remarks>
    /// Unlike other 'Request' types, the ContactDirectory/ContactDirectoryWatch isn't "needs copy", instead
    /// every time you assign a request settings instance to settings property, a new request is started.
    /// Also, every time it is set, any previous WatchNotifyRequests are stopped first.
    /// 
    /// Because of this "watch notify request" functionality, the request settings instance itself
    /// is immutable and a new request settings instance needs to be assigned when you want a new WatchNotifyRequest.
    /// </remarks>
    public class ContactDirectoryWatchSettings
    {
        /// <summary>
        /// Gets the default unrestricted ContactDirectoryWatchSettings.  Index = 0 and Count = int.MaxValue.
        /// </summary>
        public static readonly ContactDirectoryWatchSettings All = new ContactDirectoryWatchSettings();
        /// <summary>
        /// Count uses Int32.MaxValue to mean no limit; WantsAll relies on this exact value.
        /// </summary>
        private const int _MaxCount = Int32.MaxValue;
        private readonly int _Index;
        private readonly int _Count = Int32.MaxValue;
        readonly ReadOnlyCollection<ContactFilterItem> _FilterItems;
        readonly ReadOnlyCollection<ContactSortItem> _SortItems;


        /// <summary>
        /// Backs the static All instance: index 0, unlimited count, and empty filter and sort lists
        /// that are never null.
        /// </summary>
        internal ContactDirectoryWatchSettings()
        {
            _Index = 0;
            _Count = _MaxCount;
            Collection<ContactFilterItem> filterItems = new Collection<ContactFilterItem>();
            _FilterItems = new ReadOnlyCollection<ContactFilterItem>(filterItems);
            Collection<ContactSortItem> sortItems = new Collection<ContactSortItem>();
            _SortItems = new ReadOnlyCollection<ContactSortItem>(sortItems);
        }        

        /// <summary>
        /// Creates a new ContactDirectoryWatchSettings instance with the specified index which is zero-based and limits the count of contacts retrieved to count. Also, it specifies the directory service's sorting mechanism.
        /// </summary>
        /// <param name="index">0-based starting index to retrive contacts from the directory service.</param>
        /// <param name="count">Maximum count of contacts that we want to see from the directory service. For unrestricted count, specify <code>ContactDirectoryWatchSettings.MaxCount</code></param>
        /// <param name="sortItems">List of keys for how to sort the contacts.</param>
        /// <exception cref="System.ArgumentException">
        /// Thrown when a negative index or count is passed in.
        /// </exception>
        public ContactDirectoryWatchSettings(int index, int count, IList<ContactSortItem> sortItems)
        {
            if (index < 0)
            {
                // Only a negative index is rejected; an index past the end of the directory is
                // accepted here.
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("IndexIsLessThanZero"), "index");
            }

            // A count of 0 passes this check, though NewCount rejects 0.
            if (count < 0)
            {
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("CountMustBeGreaterThanZero"), "count");
            }

            // Validation happens before any field is set, so a failed call never yields a
            // half-built instance.
            Guard.ArgumentNotNull(sortItems, "sortItems");
            this._Index = index;
            this._Count = count;
            // ReadOnlyCollection wraps the caller's list rather than copying it, so the caller
            // must not change that list afterwards or this instance changes too.
            this._SortItems = new ReadOnlyCollection<ContactSortItem>(sortItems);

            Collection<ContactFilterItem> filterItems = new Collection<ContactFilterItem>();
            this._FilterItems = new ReadOnlyCollection<ContactFilterItem>(filterItems);
        }

        /// <summary>
        /// Returns a new ContactDirectoryWatchSettings instance with the specified index which is zero-based and limits
        /// the count of contacts retrieved to count. Also, it specifies the directory service's filtering
        /// and sorting mechanism.  Use IList so we can take an array or other collection directly without needing to create a new
        /// list on the caller-side.
        /// </summary>
        /// <remarks>Tracing of the filter items is actually important here.</remarks>
        /// 
        public ContactDirectoryWatchSettings(int index, int count, IList<ContactFilterItem> filterItems, IList<ContactSortItem> sortItems)
        {
            if (index < 0)
            {
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("IndexIsLessThanZero"), "index");
            }

            if (count < 0)
            {
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("CountMustBeGreaterThanZero"), "count");
            }

            Guard.ArgumentNotNull(filterItems, "filterItems");
            Guard.ArgumentNotNull(sortItems, "sortItems");

            this._Index = index;
            this._Count = count;
            // Both lists are wrapped, not copied. The paging helpers pass the existing read-only
            // wrappers back in, so instances derived from this one share the same lists.
            this._FilterItems = new ReadOnlyCollection<ContactFilterItem>(filterItems);
            this._SortItems = new ReadOnlyCollection<ContactSortItem>(sortItems);
        }

        /// <summary>
        /// Returns a new ContactDirectoryWatchSettings instance with the specified index which is zero-based and limits
        /// the count of contacts retrieved to count. Also, it specifies the directory service's filtering
        /// and sorting mechanism.
        /// </summary>
        /// <remarks>Tracing of the filter item is actually important here.</remarks>
        /// 
        public ContactDirectoryWatchSettings(int index, int count, ContactFilterItem filterItem, ContactSortItem sortItem)
        {
            if (index < 0)
            {
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("IndexIsLessThanZero"), "index");
            }

            if (count < 0)
            {
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("CountMustBeGreaterThanZero"), "count");
            }

            Guard.ArgumentNotNull(filterItem, "filterItem");
            Guard.ArgumentNotNull(sortItem, "sortItem");

            // Each single item is placed in a new list owned by this instance, so no caller-held
            // list is wrapped.
            Collection<ContactFilterItem> filterItems = new Collection<ContactFilterItem>();
            filterItems.Add(filterItem);
            Collection<ContactSortItem> sortItems = new Collection<ContactSortItem>();
            sortItems.Add(sortItem);

            this._Index = index;
            this._Count = count;
            this._FilterItems = new ReadOnlyCollection<ContactFilterItem>(filterItems);
            this._SortItems = new ReadOnlyCollection<ContactSortItem>(sortItems);
        }

        /// <summary>
        /// Gets the index of the first contact to pass back in the page of contacts. In otherwords, this is the "starting" index for a page of contacts.
        /// </summary>
        public int Index
        {
            get
            {
                return _Index;
            }
        }

        /// <summary>
        /// Gets the count of contacts to retrieveable per page.
        /// </summary>
        public int Count
        {
            get
            {
                return _Count;
            }
        }

        /// <summary>
        /// Gets the maximum count of contacts supported.
        /// </summary>
        public static int MaxCount
        {
            get
            {
                return ContactDirectoryWatchSettings._MaxCount;
            }
        }

        /// <summary>
        /// Gets the filter items, read-only.
        /// </summary>
        public ReadOnlyCollection<ContactFilterItem> FilterItems
        {
            get { return _FilterItems; }
        }

        /// <summary>
        /// Gets the sort items, read-only.
        /// </summary>
        public ReadOnlyCollection<ContactSortItem> SortItems
        {
            get { return _SortItems; }
        }

        /// <summary>
        /// Returns a representation of the request in string format.
        /// </summary>
        /// <remarks>
        /// This is important for tracing purposes.
        /// </remarks>
        /// <returns>
        /// A representation of the contact request.
        /// </returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // The trace format is "index;count;Filter:...;Sort:...;". For example, All prints
            // "0;2147483647;Filter:;Sort:;".
            sb.AppendFormat("{0};{1};", this.Index, this.Count);

            sb.Append("Filter:");
            foreach (ContactFilterItem item in FilterItems)
            {                
                TraceFilterItem(sb, item);
            }
            if (FilterItems.Count == 0)
            {
                sb.Append(";");             // this is so that tracing doesn't look screwy when no items
            }

            sb.Append("Sort:");
            foreach (ContactSortItem item in SortItems)
            {
                // Sort keys print as "+" for ascending and "-" for any other direction, followed
                // by the property name, for example "+LastName;".
                sb.AppendFormat("{0}{1};", (item.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? "+" : "-"), item.Property.ToString());
            }
            if (SortItems.Count == 0)
            {
                sb.Append(";");             // this is so that tracing doesn't look screwy when no items
            }

            return sb.ToString();
        }

        /// <summary>
        /// Gives each filter type a one-character trace code; any type not listed prints as ".".
        /// </summary>
        internal static string FilterItemCode(ContactFilterType type)
        {
            string classType;
            switch (type)
            {
                case ContactFilterType.Exact:
                    classType = "=";
                    break;
                case ContactFilterType.Prefix:
                    classType = "~";
                    break;
                case ContactFilterType.Exists:
                    classType = "?";
                    break;
                case ContactFilterType.Empty:
                    classType = "^";
                    break;
                case ContactFilterType.Wildcards:
                    classType = "*";
                    break;
                default:
                    classType = ".";
                    break;
            }

            return classType;
        }

        /// <summary>
        /// Walks nested groups recursively, wrapping each group's items in "[...]", so trace depth
        /// follows the filter tree's nesting.
        /// </summary>
        static void TraceFilterItem(StringBuilder sb, ContactFilterItem item)
        {
            if (item is ContactFilterMatch)
            {
                ContactFilterMatch filter = item as ContactFilterMatch;
                sb.AppendFormat("{0}{1}{2};", filter.Property.ToString(), FilterItemCode(filter.FilterType), filter.FilterExpressions);
            }
            else if (item is ContactFilterGroup)
            {
                ContactFilterGroup group = item as ContactFilterGroup;
                sb.AppendFormat("Group(Any={0})[", group.MatchAny);
                foreach (ContactFilterItem subitem in group.FilterItems)
                {
                    TraceFilterItem(sb, subitem);
                }
                sb.Append("];");
            }
            else
            {
                sb.Append("UnknownItem;");
            }
        }

        /// <summary>
        /// Returns a new ContactDirectoryWatchSettings with the Count set to the specified parameter value.
        /// </summary>
        /// <remarks>
        /// Although it is perfectly valid to have a Count of 0, that doesn't make a lot of sense.  Also, because
        /// Count is an int and not a property, we can't restrict this simple setting to a value greater than zero.
        /// Therefore we do it here, because you can't set a total request start back to 0 (All).
        /// </remarks>
        public ContactDirectoryWatchSettings NewCount(int newCountValue)
        {
            try
            {
                // Rejects 0 as well as negatives, which is stricter than the constructor, which
                // allows 0.
                if (newCountValue <= 0)
                {
                    throw new ArgumentException(Localization.LoadStringWithThreadCulture("NewCountShouldBeGreaterThanZero"), "newCountValue");
                }

                // Create a new request to get contacts and 'subscribe' to updates.
                ContactDirectoryWatchSettings newCount = new ContactDirectoryWatchSettings(this.Index, newCountValue, this._FilterItems, this._SortItems);
                return newCount;
            }
            catch (Exception e)
            {
                TraceTopics.Directories.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Returns a new ContactDirectoryWatchSettings with the Index set to the specified contact index in the directory service.
        /// Note that this returns a new ContactDirectoryWatchSettings instance.
        /// </summary>
        public ContactDirectoryWatchSettings Jump(int index)
        {
            try
            {
                if (index < 0)
                {
                    throw new ArgumentException(Localization.LoadStringWithThreadCulture("IndexIsLessThanZero"), "index");
                }

                // Create a new request to get contacts and 'subscribe' to updates.
                ContactDirectoryWatchSettings newIndex = new ContactDirectoryWatchSettings(index, this.Count, this._FilterItems, this._SortItems);
                return newIndex;
            }
            catch (Exception e)
            {
                TraceTopics.Directories.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Returns a new ContactDirectoryWatchSettings instance in a position to retrieve the first page of contacts.
        /// </summary>
        public ContactDirectoryWatchSettings First()
        {
            try
            {
                int index = 0;

                // Create a new request to get contacts and 'subscribe' to updates.
                ContactDirectoryWatchSettings newIndex = new ContactDirectoryWatchSettings(index, this.Count, this._FilterItems, this._SortItems);
                return newIndex;
            }
            catch (Exception e)
            {
                TraceTopics.Directories.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Returns a new ContactDirectoryWatchSettings instance in a position to retrieve the next page of contacts.
        /// </summary>
        public ContactDirectoryWatchSettings Next()
        {
            try
            {
                // make sure we do the proper math if oversized values.
                // our range is between 0 and int.MaxValue.
                long index = this.Index;
                long count = this.Count;
                long max = MaxCount;
                int newIndex = this.Index;
                if (index + count < max)
                {
                    newIndex += this.Count;
                }
                else
                {
                    // When clamped, the new index is Int32.MaxValue, which is past any real page,
                    // so calling Next again returns the same index.
                    newIndex = MaxCount;
                    TraceTopics.Directories.warning("Index {} + Count {} will exceed MaxCount boundary {}. Setting new index to max count", this.Index, this.Count, MaxCount);
                }

                // Create a new request to get contacts and 'subscribe' to updates.
                ContactDirectoryWatchSettings newRequest = new ContactDirectoryWatchSettings(newIndex, this.Count, this._FilterItems, this._SortItems);
                return newRequest;
            }
            catch (Exception e)
            {
                TraceTopics.Directories.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Returns a new ContactDirectoryWatchSettings instance in a position to retrieve the previous page of contacts.
        /// </summary>
        public ContactDirectoryWatchSettings Previous()
        {
            try
            {
                // This subtraction cannot overflow because Index and Count are both 0 or more. For
                // example, index 30 with count 50 gives -20, which is clamped to 0.
                int newIndex = this.Index - this.Count;
                if (newIndex < 0)
                {
                    newIndex = 0;
                    TraceTopics.Directories.warning("Index {} - Count {} is less than zero. Setting new index to zero", this.Index, this.Count);
                }

                // Create a new request to get contacts and 'subscribe' to updates.
                ContactDirectoryWatchSettings newRequest = new ContactDirectoryWatchSettings(newIndex, this.Count, this._FilterItems, this._SortItems);
                return newRequest;
            }
            catch (Exception e)
            {
                TraceTopics.Directories.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Returns a new ContactDirectoryWatchSettings with the FilterItems set to the specified parameter calue.
        /// </summary>
        public ContactDirectoryWatchSettings NewFilter(IList<ContactFilterItem> filterItems)
        {
            try
            {
                Guard.ArgumentNotNull(filterItems, "filterItems");

                // Create a new request to get contacts and 'subscribe' to updates.
                ContactDirectoryWatchSettings newFilter = new ContactDirectoryWatchSettings(this._Index, this.Count, filterItems, _SortItems);
                return newFilter;
            }
            catch (Exception e)
            {
                TraceTopics.Directories.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Returns a new ContactDirectoryWatchSettings with the sort keys set to the specified paramter value.
        /// </summary>
        public ContactDirectoryWatchSettings NewSort(IList<ContactSortItem> sortItems)
        {
            try
            {
                Guard.ArgumentNotNull(sortItems, "sortItems");

                // Create a new request to get contacts and 'subscribe' to updates.
                ContactDirectoryWatchSettings newSort = new ContactDirectoryWatchSettings(this._Index, this.Count, this._FilterItems, sortItems);
                return newSort;
            }
            catch (Exception e)
            {
                TraceTopics.Directories.exception(e);
                throw;
            }
        }

        internal bool WantsAll
        {
            get
            {
                // Only the default window with no filter counts as "all"; sorting does not affect
                // this check.
                if (this.Index != 0 || this.Count != MaxCount || this.HasFilter)
                {
                    return false;
                }

                return true;
            }
        }

        internal bool HasFilter
        {
            get
            {
                // The null check guards fields that every constructor sets; an empty list counts
                // as no filter.
                if (this._FilterItems != null && this._FilterItems.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }



        internal bool HasSort
        {
            get
            {
                if (this._SortItems != null && this._SortItems.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
