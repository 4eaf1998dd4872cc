/*
 * Builds a list of property and direction pairs from a single descriptor, from a
 * ListSortDescriptionCollection or from an order-by text. Compare walks that list in order, reads
 * each property from both items and returns the first nonzero result, negated for descending.
 * CompareValues puts null first. Otherwise it uses the first value's IComparable, and when that is
 * missing it compares the ToString text in the current culture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace PELMEDEX.Collections
{
    /// <summary>
    /// Compares two items by one or more of their properties, each ascending or descending; the
    /// first property that differs decides. Nulls sort before values.
    /// </summary>
    public class SortComparer<T> : IComparer<T>
    {
        private readonly List<ListSortDescription> _sorts = new List<ListSortDescription>();

        public SortComparer(PropertyDescriptor property, ListSortDirection direction)
        {
            Guard.ArgumentNotNull(property, "property");

            _sorts.Add(new ListSortDescription(property, direction));
        }

        public SortComparer(ListSortDescriptionCollection sorts)
        {
            Guard.ArgumentNotNull(sorts, "sorts");

            foreach (ListSortDescription sort in sorts)
            {
                _sorts.Add(sort);
            }
        }

        /// <summary>
        /// Takes an order-by text such as "LastName ASC, Age DESC"; a property without a direction
        /// sorts ascending.
        /// </summary>
        public SortComparer(string orderBy)
        {
            Guard.ArgumentNotNullOrEmptyString(orderBy, "orderBy");

            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));
            // Empty pieces from doubled or trailing commas are dropped. A piece made only of
            // spaces yields no words and is skipped below.
            foreach (string term in orderBy.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] words = term.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;

                // Brackets around the name are removed and the lookup ignores case, so
                // "[lastname]" finds LastName.
                PropertyDescriptor property = properties.Find(words[0].Trim('[', ']'), true);
                if (property == null)
                    throw new ArgumentException(string.Format("'{0}' is not a property of {1}.", words[0], typeof(T).Name), "orderBy");

                ListSortDirection direction = ListSortDirection.Ascending;
                // Words after the second are not checked, so "Age DESC x" sorts by Age descending.
                if (words.Length > 1)
                {
                    if (string.Equals(words[1], "DESC", StringComparison.OrdinalIgnoreCase))
                        direction = ListSortDirection.Descending;
                    else if (!string.Equals(words[1], "ASC", StringComparison.OrdinalIgnoreCase))
                        throw new ArgumentException(string.Format("'{0}' is not a sort direction.", words[1]), "orderBy");
                }

                _sorts.Add(new ListSortDescription(property, direction));
            }
        }

        public int Compare(T x, T y)
        {
            // An empty list, as from an order-by text of only commas, or from an empty collection,
            // makes every pair compare as equal.
            foreach (ListSortDescription sort in _sorts)
            {
                int result = CompareValues(sort.PropertyDescriptor.GetValue(x), sort.PropertyDescriptor.GetValue(y));
                // Example: with Age DESC and ages 30 and 40, CompareValues gives -1, which is
                // negated to 1, so 40 sorts first.
                if (result != 0)
                    return sort.SortDirection == ListSortDirection.Descending ? -result : result;
            }

            return 0;
        }

        private static int CompareValues(object x, object y)
        {
            // Null is ranked before the direction is applied, so a descending sort puts nulls
            // last.
            if (x == null)
                return y == null ? 0 : -1;
            if (y == null)
                return 1;

            var comparable = x as IComparable;
            if (comparable != null)
                return comparable.CompareTo(y);

            // Values without IComparable are ordered by their text; for example, an item whose
            // ToString gives "b" sorts after one that gives "a".
            return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
        }
    }
}
