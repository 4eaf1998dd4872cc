namespace PELMEDEX.Collections {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using PELMEDEX.Reflection;

	/// <summary>
	/// Useful operations on collections.
	/// </summary>
	public static class CollectionUtilities {
		/// <summary>
		/// Determines whether the specified collection contains a given item.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained by the collection.</typeparam>
		/// <param name="collection">The collection in which to look for the item.</param>
		/// <param name="item">The item for which to search.</param>
		/// <returns><see langword="true"/> if the collection contains an equivalent item; otherwise <see langword="false"/>.</returns>
		public static bool Contains<T>(IEnumerable<T> collection, T item) where T : IEquatable<T> {
			Guard.ArgumentNotNull(collection, "collection");
			foreach (T currentItem in collection) {
				if (currentItem.Equals(item)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Determines whether the specified iterator contains a given item.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained by the iterator.</typeparam>
		/// <param name="iterator">The iterator to look within for the item.</param>
		/// <param name="item">The item for which to search.</param>
		/// <returns><see langword="true"/> if the iterator contains an equivalent item; otherwise <see langword="false"/>.</returns>
		public static bool Contains<T>(IEnumerator<T> iterator, T item) where T : IEquatable<T> {
			Guard.ArgumentNotNull(iterator, "iterator");
			// Advances the caller's iterator: on a match it is left on that item, otherwise it
			// ends exhausted.
			while (iterator.MoveNext()) {
				if (iterator.Current.Equals(item)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Determines whether the list has items to iterate over.
		/// </summary>
		/// <param name="items">The items to iterate over.</param>
		/// <returns>
		/// 	<see langword="true"/> if the specified list has items; otherwise, <see langword="false"/>.
		/// </returns>
		public static bool HasItems(IList items) {
			return ((items != null) && (items.Count > 0));
		}

		/// <summary>
		/// Determines whether the specified collection has items to iterate over.
		/// </summary>
		/// <typeparam name="T">The type of the items contained by the collection.</typeparam>
		/// <param name="collection">The collection of items to iterate over.</param>
		/// <returns>
		/// 	<see langword="true"/> if the specified collection has items; otherwise, <see langword="false"/>.
		/// </returns>
		public static bool HasItems<T>(IEnumerable<T> collection) {
			// Needed to be handled separately from the HasItems(IList) because ICollection<T> is not a subtype of IList,
			// and thus + HasItems((IEnumerable<T>)null) would result in a ArguementAmbiguousException
			if (collection == null) {
				return false;
			}
			// Only the first element is pulled, so a lazy or endless sequence is not walked
			// through.
			foreach (T item in collection) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines whether the specified collection has no items to iterate over.
		/// </summary>
		/// <typeparam name="T">The type of the items contained by the collection.</typeparam>
		/// <param name="collection">The collection to iterate over.</param>
		/// <returns>
		/// 	<see langword="true"/> if the specified collection is empty; otherwise, <see langword="false"/>.
		/// </returns>
		public static bool IsEmpty<T>(IEnumerable<T> collection) {
			// Null counts as empty, since HasItems returns false for null.
			return !HasItems(collection);
		}

		/// <summary>
		/// Get the item from the sequeence with the specified value for the given property.
		/// </summary>
		/// <param name="items">The sequence of items to search through.</param>
		/// <param name="propertyName">The name of the property to retrive against.</param>
		/// <param name="propertyValue">The value of the property necessary for the return.</param>
		/// <returns>The object instance with the desired property and value.</returns>
		public static object GetItem(IList items, string propertyName, object propertyValue) {
			// A null or empty list returns null; only the first matching item is returned.
			if (HasItems(items)) {
				foreach (object item in items) {
					if (ReflectionUtilities.IsPropertyValueEqual(item, propertyName, propertyValue)) {
						return item;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Get the item at the index.
		/// </summary>
		/// <param name="itemList">The item list.</param>
		/// <param name="index">Zero-based index of the item to be retrieved from the list.</param>
		/// <returns></returns>
		public static object GetItem(IEnumerable itemList, int index) {
			IList list = GetItemList(itemList);
			object item = null;
			// An index at or past the end gives null instead of an exception; a null itemList
			// becomes an empty list and so also gives null.
			if (list.Count > index) {
				item = list[index];
			}
			return item;
		}

		/// <summary>
		/// Get an IList interface to a value as an item or a list.
		/// </summary>
		/// <param name="item">The object with the property.</param>
		/// <param name="propertyName">Name of the property that may (or may not) be an IList.</param>
		/// <returns>An IList interface to the value of the property on the object.</returns>
		public static IList GetItemList(object item, string propertyName) {
			object value = ReflectionUtilities.GetPropertyValue(item, propertyName);
			return GetItemList(value);
		}

		/// <summary>
		/// Get an IList interface to a value as an item or a list.
		/// </summary>
		/// <param name="itemList">The object to convert.</param>
		/// <returns>An IList interface to the object.</returns>
		public static IList GetItemList(object itemList) {
			IList list = null;
			if (itemList == null) {
				// Null gives an empty list, never null, so callers can read Count without a check.
				list = new ArrayList();
			} else {
				// An existing IList is returned as the same instance, so changes made through the
				// result change the caller's list.
				IList aslist = itemList as IList;
				if (aslist != null) {
					list = aslist;
				} else {
					// Other sequences are copied into a new ArrayList with null items dropped; a
					// string is IEnumerable, so it becomes a list of its characters.
					list = new ArrayList();
					IEnumerable asEnumerable = itemList as IEnumerable;
					if (asEnumerable != null) {
						foreach (object item in asEnumerable) {
							if (item != null) {
								list.Add(item);
							}
						}
					} else {
						// Any other non-null value is wrapped as a one-item list.
						list.Add(itemList);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Adds an item to the list if the list and item are not null.
		/// </summary>
		/// <param name="list">The list.</param>
		/// <param name="item">The item to be added.</param>
		public static void Add(IList list, object item) {
			// A null list or null item is ignored without an error.
			if ((list != null) && (item != null)) {
				list.Add(item);
			}
		}

		/// <summary>
		/// Removes an item from the list if the list and item are not null.
		/// </summary>
		/// <param name="list">The list.</param>
		/// <param name="item">The item to be removed.</param>
		public static void Remove(IList list, object item) {
			// A null list or null item is ignored without an error.
			if ((list != null) && (item != null)) {
				list.Remove(item);
			}
		}

		/// <summary>
		/// Invokes the specified delegate on each element within the specified collection.
		/// </summary>
		/// <typeparam name="T">The type of the items within the collection.</typeparam>
		/// <param name="collection">The collection to iterate over.</param>
		/// <param name="action">The delegate to invoke for each item within the collection.</param>
		public static void ForEach<T>(IEnumerable<T> collection, Action<T> action) {
			Guard.ArgumentNotNull(collection, "collection");
			Guard.ArgumentNotNull(action, "action");
			foreach (T item in collection) {
				action.Invoke(item);
			}
		}

		/// <summary>
		/// Invokes the specified delegate on each element within the specified iterator.
		/// </summary>
		/// <typeparam name="T">The type of the items within the collection.</typeparam>
		/// <param name="iterator">The iterator providing access to the elements of the collection.</param>
		/// <param name="action">The delegate to invoke for each item within the collection.</param>
		public static void ForEach<T>(IEnumerator<T> iterator, Action<T> action) {
			Guard.ArgumentNotNull(iterator, "iterator");
			Guard.ArgumentNotNull(action, "action");
			// Reads the caller's iterator from its current position and leaves it exhausted.
			while (iterator.MoveNext()) {
				action.Invoke(iterator.Current);
			}
		}

		/// <summary>
		/// Filters out elements that evaluate to false given the specified predicate.
		/// </summary>
		/// <typeparam name="T">The type of the items within the collection.</typeparam>
		/// <param name="collection">The collection to iterate over.</param>
		/// <param name="predicate">The predicate to use when filtering the items within the collection.</param>
		/// <returns>All items within the specified collection that evaluate to <see langword="true"/>
		/// when supplied to the specified predicate.</returns>
		public static IEnumerable<T> FindWhere<T>(IEnumerable<T> collection, Predicate<T> predicate) {
			// This is an iterator, so these checks run on the first MoveNext, not when the method
			// is called; the same holds for every method here built with yield return.
			Guard.ArgumentNotNull(collection, "collection");
			Guard.ArgumentNotNull(predicate, "predicate");
			foreach (T item in collection) {
				if (predicate.Invoke(item)) {
					yield return item;
				}
			}
		}

		/// <summary>
		/// Counts the number of items stored within a collection.
		/// </summary>
		/// <remarks>When the specified collection implements <see cref="ICollection{T}"/> its <c>Count</c>
		/// property is used.</remarks>
		/// <typeparam name="T">The type of the elements contained by the collection.</typeparam>
		/// <param name="collection">The collection which to count.</param>
		/// <returns>The total number of items within the collection.</returns>
		public static int Count<T>(IEnumerable<T> collection) {
			Guard.ArgumentNotNull(collection, "collection");
			// An ICollection<T> gives its count without enumeration; anything else, including the
			// lazy sequence CountWhere passes in, is walked item by item.
			ICollection<T> countable = collection as ICollection<T>;
			if (countable != null) {
				return countable.Count;
			}
			int length = 0;
			foreach (T item in collection) {
				length++;
			}
			return length;
		}

		/// <summary>
		/// Counts the number of items within the collection that evaluate to true
		/// through the specified predicate.
		/// </summary>
		/// <typeparam name="T">The type of the elements within the collection.</typeparam>
		/// <param name="collection">The collection to count within.</param>
		/// <param name="predicate">The predicate to test the items against.</param>
		/// <returns>The number of items within the collection where the predicate evaluates to <see langword="true"/>.</returns>
		public static int CountWhere<T>(IEnumerable<T> collection, Predicate<T> predicate) {
			return Count(FindWhere(collection, predicate));
		}

		/// <summary>
		/// Copies the items within the source enumeration to the returned enumeration.
		/// </summary>
		/// <remarks>This operation is useful to take a "snapshot" of an enumeration or to retrieve
		/// an unchanging list of elements &quot;in flight&quot; instead of iterating over the source
		/// enumeration.</remarks>
		/// <typeparam name="T">The type of the elements within the collection.</typeparam>
		/// <param name="collection">The collection being copied.</param>
		/// <returns>A copy of the items within the specified collection.</returns>
		public static IEnumerable<T> Copy<T>(IEnumerable<T> collection) {
			Guard.ArgumentNotNull(collection, "collection");
			// The List constructor enumerates the source once, so later changes to the source do
			// not show in the copy.
			return new List<T>(collection);
		}

		/// <summary>
		/// Returns an iterator over a range of integers.
		/// </summary>
		/// <example>The following invocation of the Range method would display the integers 10 - 14 on the console.
		/// <code><![CDATA[foreach (int number in CollectionUtilities.Range(10, 5)) {
		///	Console.WriteLine(number);
		///}]]></code>
		/// </example>
		/// <param name="start">Zero-based value indicating the smallest value of the range.</param>
		/// <param name="count">Non-negative value indicating the number of values within the range.</param>
		/// <returns>A value of zero indicates that the iterator is empty.</returns>
		public static IEnumerable<int> Range(int start, int count) {
			// Being inside an iterator, a negative count is rejected only when enumeration starts.
			Guard.ArgumentIsNonNegative(count, "count");
			for (int ix = 0; ix < count; ix++) {
				yield return start + ix;
			}
		}

		/// <summary>
		/// Returns an iterator to a sequence of values from zero to the value of <c>count</c> minus one.
		/// </summary>
		/// <param name="count">The number of zero-based integers to return.</param>
		/// <returns>The zero-based range of integers for the specified count.</returns>
		public static IEnumerable<int> Range(int count) {
			return Range(0, count);
		}

		/// <summary>
		/// Determines whether every item within the specified collection returns <see langword="true"/>
		/// when supplied to the specified predicate.
		/// </summary>
		/// <typeparam name="T">The type of the items within the collection.</typeparam>
		/// <param name="collection">The collection containing the items to supply to the predicate.</param>
		/// <param name="predicate">The predicate to invoke for each item within the specified collection.</param>
		/// <returns>Returns <see langword="true"/> if the predicate returns <see langword="true"/> for every
		/// item within the collection; otherwise <see langword="false"/>.</returns>
		public static bool TrueForAll<T>(IEnumerable<T> collection, Predicate<T> predicate) {
			Guard.ArgumentNotNull(collection, "collection");
			Guard.ArgumentNotNull(predicate, "predicate");
			foreach (T item in collection) {
				if (!predicate.Invoke(item)) {
					return false;
				}
			}
			// An empty collection gives true.
			return true;
		}

		/// <summary>
		/// Determines there exists an item within the specified collection that returns <see langword="true"/>
		/// when supplied to the specified predicate.
		/// </summary>
		/// <typeparam name="T">The type of the items within the collection.</typeparam>
		/// <param name="collection">The collection containing the items to supply to the predicate.</param>
		/// <param name="predicate">The predicate to invoke for each item within the specified collection.</param>
		/// <returns>Returns <see langword="true"/> if the predicate returns <see langword="true"/> for at least
		/// one item within the collection; otherwise <see langword="false"/>.</returns>
		public static bool TrueForAny<T>(IEnumerable<T> collection, Predicate<T> predicate) {
			Guard.ArgumentNotNull(collection, "collection");
			Guard.ArgumentNotNull(predicate, "predicate");
			foreach (T item in collection) {
				if (predicate.Invoke(item)) {
					return true;
				}
			}
			// An empty collection gives false.
			return false;
		}

		/// <summary>
		/// Determines whether the specified collections contains all of the given items.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained by the collection.</typeparam>
		/// <param name="collection">The collection in which to look for the item.</param>
		/// <param name="values">The item(s) for which to search.</param>
		/// <returns><see langword="true"/> if the collection contains all of the specified items; otherwise <see langword="false"/>.</returns>
		public static bool Contains<T>(IEnumerable<T> collection, params T[] values) {
			Guard.ArgumentNotNull(collection, "collection");
			Guard.ArgumentNotNull(values, "values");
			// Each requested value becomes a key flagged as not yet found.
			Dictionary<T, bool> dict = new Dictionary<T, bool>();
			ForEach(values, Actions.SetItem(dict, false));
			int foundCount = 0;
			foreach (T item in collection) {
				bool foundItem;
				// Only a requested value seen for the first time counts; later repeats of it in
				// the collection meet the true flag and are ignored.
				if (dict.TryGetValue(item, out foundItem) && !foundItem) {
					dict[item] = true;
					foundCount++;
					// Enumeration stops as soon as the last requested value turns up. Example:
					// values {2,3} against {1,2,2,3} return true at the 3, with foundCount 2.
					if (foundCount == dict.Count) {
						return true;
					}
				}
			}
			return (foundCount == dict.Count);
		}

		/// <summary>
		/// Determines whether two collections have the same set of items using 
		/// the default equality comparer to test whether items are the same.
		/// </summary>
		/// <typeparam name="T">The type of the elements within the collections.</typeparam>
		/// <param name="first">A collection of values to compare.</param>
		/// <param name="second">A collection of values to compare.</param>
		/// <returns><see langword="true"/> if the specified collections have the same set of values; otherwise <see langword="false"/>.</returns>
		public static bool EqualSets<T>(IEnumerable<T> first, IEnumerable<T> second) {
			Guard.ArgumentNotNull(first, "first");
			Guard.ArgumentNotNull(second, "second");
			// The same-reference shortcut also skips enumeration, so a single-pass sequence passed
			// as both arguments is not consumed.
			if (first == second) {
				return true;
			}
			// Keys are the distinct items of first, all flagged unseen; repeats collapse into one
			// key, so sets are compared, not counts.
			Dictionary<T, bool> dict = new Dictionary<T, bool>();
			ForEach(first, Actions.SetItem(dict, false));
			int foundCount = 0;
			foreach (T item in second) {
				bool foundItem;
				// Any item of second that first lacks decides the answer at once.
				if (!dict.TryGetValue(item, out foundItem)) {
					return false;
				}
				// Each distinct item of second is counted only once, so repeats in second do not
				// inflate foundCount.
				if (!foundItem) {
					foundCount++;
					dict[item] = true;
				}
			}
			// Equal when every distinct item of first was met in second. Example: first {1,1,2}
			// and second {2,1,2} give two keys and a foundCount of 2, so the result is true.
			return (dict.Count == foundCount);
		}

		/// <summary>
		/// Determines whether two collections have the same set of items using 
		/// the default equality comparer to test whether items are the same.
		/// </summary>
		/// <typeparam name="T">The type of the elements within the collections.</typeparam>
		/// <param name="first">A collection of values to compare.</param>
		/// <param name="second">The values to compare.</param>
		/// <returns><see langword="true"/> if the specified collections have the same set of values; otherwise <see langword="false"/>.</returns>
		public static bool EqualSets<T>(IEnumerable<T> first, params T[] second) {
			// The cast selects the IEnumerable<T> overload instead of recursing into this params
			// one.
			return EqualSets(first, (IEnumerable<T>)second);
		}

		/// <summary>
		/// Counts the number of elements found by iterating all of them within the iterator.
		/// </summary>
		/// <typeparam name="T">The type of the elements within the iterator.</typeparam>
		/// <param name="iterator">The iterator to provide access to all the elements to count.</param>
		/// <returns>The number of elements within the iterator.</returns>
		public static int Count<T>(IEnumerator<T> iterator) {
			int length = 0;
			Guard.ArgumentNotNull(iterator, "iterator");
			// The lambda increments the captured local. The iterator is read from its current
			// position, so only elements not yet read are counted, and it is left exhausted.
			ForEach(iterator, item => length++);
			return length;
		}

		/// <summary>
		/// Reverses the ordering of the elements within the specified iterator.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained by the iterator.</typeparam>
		/// <param name="collection">The collection to be reversed.</param>
		/// <returns>The elements within the specified iterator reversed.</returns>
		public static IEnumerable<T> Reverse<T>(IEnumerable<T> collection) {
			Guard.ArgumentNotNull(collection, "collection");
			// The Stack constructor pushes items in source order, so pops come out last item
			// first; the whole source is buffered on the first MoveNext.
			Stack<T> stack = new Stack<T>(collection);
			while (stack.Count > 0) {
				yield return stack.Pop();
			}
		}

		/// <summary>
		/// Reverses the ordering of the elements within the specified iterator.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained by the iterator.</typeparam>
		/// <param name="iterator">The iterator to be reversed.</param>
		/// <returns>The elements within the specified iterator reversed.</returns>
		public static IEnumerator<T> Reverse<T>(IEnumerator<T> iterator) {
			Guard.ArgumentNotNull(iterator, "iterator");
			Stack<T> stack = new Stack<T>();
			// Drains the caller's iterator from its current position before anything is yielded.
			while (iterator.MoveNext()) {
				stack.Push(iterator.Current);
			}
			while (stack.Count > 0) {
				yield return stack.Pop();
			}
		}

		/// <summary>
		/// Sorts the specified collection using the the default comparer.
		/// </summary>
		/// <remarks><para>For usage when seeking to sort in an alternate manner see <see cref="Sort{T}(IEnumerable{T}, IComparer{T})" />.</para>
		/// <para>This method loads the entire contents of the list in memory and as such should be considered
		/// carefully when working against a large dataset.</para></remarks>
		/// <typeparam name="T">The type of the elements within the collection being sorted.</typeparam>
		/// <param name="collection">The collection to be sorted.</param>
		/// <returns>A copy of the elements from specified collection sorted in an ascending order.</returns>
		public static IEnumerable<T> Sort<T>(IEnumerable<T> collection) {
			Guard.ArgumentNotNull(collection, "collection");
			List<T> list = new List<T>(collection);
			// List.Sort uses the default comparer and is not stable, so equal elements may change
			// order; a T with no comparison support makes it throw InvalidOperationException.
			list.Sort();
			return list;
		}

		/// <summary>
		/// Sorts the elements within the specified iterator. 
		/// </summary>
		/// <typeparam name="T">The type of the elements within in the iterator.</typeparam>
		/// <param name="iterator">The iterator to be sorted.</param>
		/// <returns>The elements within the specified iterator sorted in an ascending order.</returns>
		public static IEnumerator<T> Sort<T>(IEnumerator<T> iterator) {
			Guard.ArgumentNotNull(iterator, "iterator");
			T[] items = ToArray(iterator);
			// Array.Sort is likewise unstable for equal elements and needs T to be comparable.
			Array.Sort(items);
			foreach (T item in items) {
				yield return item;
			}
		}

		/// <summary>
		/// Constructs a <see cref="List&lt;T&gt;"/> based on the items provided by the specified collection.
		/// </summary>
		/// <remarks>This function should be used over most other forms for retrieving the items
		/// as List&lt;T&gt; provides the most efficient representation of the data.</remarks>
		/// <typeparam name="T">The type of the elements contained by the collection.</typeparam>
		/// <param name="collection">The collection whose elements to add to the list.</param>
		/// <returns>A list containing every element of the specified enumerable.</returns>
		public static List<T> ToList<T>(IEnumerable<T> collection) {
			Guard.ArgumentNotNull(collection, "collection");
			// An existing List<T> is returned as is, not copied, so the caller shares it; ToArray
			// below always produces a new array.
			return (collection as List<T>) ?? new List<T>(collection);
		}

		/// <summary>
		/// Constructs an array based on the items provided by the specified collection.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained by the collection.</typeparam>
		/// <param name="collection">The collection whose elements to add to the array.</param>
		/// <returns>The array with all the collections contents.</returns>
		public static T[] ToArray<T>(IEnumerable<T> collection) {
			return ToList(collection).ToArray();
		}
		
		/// <summary>
		/// Constructs a <see cref="List&lt;T&gt;"/> based on the items provided by the iterator.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained by the iterator.</typeparam>
		/// <param name="iterator">The iterator over the list of elements.</param>
		/// <returns>A list containing every element of the specified iterator.</returns>
		public static List<T> ToList<T>(IEnumerator<T> iterator) {
			Guard.ArgumentNotNull(iterator, "iterator");
			List<T> list = new List<T>();
			while (iterator.MoveNext()) {
				list.Add(iterator.Current);
			}
			return list;
		}

		/// <summary>
		/// Constructs an array based on the items provided by the specified iterator.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained by the iterator.</typeparam>
		/// <param name="iterator">The iterator over the list of elements.</param>
		/// <returns>The array with all the iterator contents.</returns>
		public static T[] ToArray<T>(IEnumerator<T> iterator) {
			return ToList(iterator).ToArray();
		}


		/// <summary>
		/// Returns a list of type T based off of the specified iterator.
		/// </summary>
		/// <typeparam name="T">The type of the object to be returned.</typeparam>
		/// <param name="iterator">The iterator to the type.</param>
		/// <returns>A <see cref="List&lt;T&gt;"/> object containing the objects containing the objects provided
		/// by the specified iterator.</returns>
		public static List<T> ToList<T>(IEnumerator iterator) {
			Guard.ArgumentNotNull(iterator, "iterator");
			List<T> list = new List<T>();
			while (iterator.MoveNext()) {
				// Each element is cast to T, so an element of another type throws
				// InvalidCastException.
				list.Add((T)iterator.Current);
			}
			return list;
		}

		/// <summary>
		/// Returns an array of type T based off of the specified iterator.
		/// </summary>
		/// <typeparam name="T">The type of the object to be returned.</typeparam>
		/// <param name="iterator">The iterator for the type.</param>
		/// <returns>The array with all the iterator contents.</returns>
		public static T[] ToArray<T>(IEnumerator iterator) {
			return ToList<T>(iterator).ToArray();
		}

		/// <summary>
		/// Constructs an array based on the items provided by the specified collection.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained by the collection.</typeparam>
		/// <param name="collection">The collection whose elements to add to the array.</param>
		/// <param name="count">The expected number of elements within the collection.</param>
		/// <returns>The array with all of the colleccions contents.</returns>
		public static T[] ToArray<T>(IEnumerable<T> collection, int count) {
			Guard.ArgumentNotNull(collection, "collection");
			return ToArray(collection.GetEnumerator(), count);
		}

		/// <summary>
		/// Constructs an array based on the items provided by the specified iterator.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained by the iterator.</typeparam>
		/// <param name="iterator">The iterator providing access to the elements of a collection.</param>
		/// <param name="count">The expected number of elements within the iterator.</param>
		/// <returns>The array with all of the iterator contents.</returns>
		public static T[] ToArray<T>(IEnumerator<T> iterator, int count) {
			Guard.ArgumentNotNull(iterator, "iterator");
			// count only sets the initial capacity; the array holds however many items the
			// iterator yields, and a negative count makes the List constructor throw.
			List<T> list = new List<T>(count);
			while (iterator.MoveNext()) {
				list.Add(iterator.Current);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Merges the specified collection of collection of elements.
		/// </summary>
		/// <typeparam name="T">The type of the elements within the collection.</typeparam>
		/// <param name="comparer">The comparer used to determine equality of items;
		/// <see langword="null"/> will use the default equality comparer.</param>
		/// <param name="collectionsToUnion">The collections of items to create a union of.</param>
		/// <returns>A merged version of the collections containing all the unique items.</returns>
		public static IEnumerable<T> Union<T>(IEqualityComparer<T> comparer, params IEnumerable<T>[] collectionsToUnion) {
			Guard.ArgumentNotNull(collectionsToUnion, "collectionsToUnion");
			if (comparer == null) {
				comparer = EqualityComparer<T>.Default;
			}
			// The dictionary only records what has been seen; the first occurrence of each item is
			// yielded in input order, and equal items from later collections are dropped.
			Dictionary<T, bool> dict = new Dictionary<T, bool>(comparer);
			for (int ix = 0; ix < collectionsToUnion.Length; ix++) {
				foreach (T item in collectionsToUnion[ix]) {
					if (!dict.ContainsKey(item)) {
						dict[item] = true;
						yield return item;
					}
				}
			}
		}

		/// <summary>
		/// Merges the specified collection of collection of elements.
		/// </summary>
		/// <typeparam name="T">The type of the elements within the collection.</typeparam>
		/// <param name="collectionsToUnion">The collections of items to create a union of.</param>
		/// <returns>A merged version of the collections containing all the unique items.</returns>
		public static IEnumerable<T> Union<T>(params IEnumerable<T>[] collectionsToUnion) {
			return Union<T>(null, collectionsToUnion);
		}

		/// <summary>
		/// Merges the specified collection of collection of elements.
		/// </summary>
		/// <typeparam name="T">The type of the elements within the collection.</typeparam>
		/// <param name="comparer">The comparer used to determine equality of items;
		/// <see langword="null"/> will use the default equality comparer.</param>
		/// <param name="collectionsToIntersect">The collections on which to intersect.</param>
		/// <returns>An iterator with the intersection of all the collections.</returns>
		public static IEnumerable<T> Intersection<T>(IEqualityComparer<T> comparer, params IEnumerable<T>[] collectionsToIntersect) {
			// This method is not an iterator, so the null check and all the counting below run at
			// the call; only the final filtering is lazy.
			Guard.ArgumentNotNull(collectionsToIntersect, "collectionsToIntersect");
			if (comparer == null) {
				comparer = EqualityComparer<T>.Default;
			}
			Dictionary<T, int> dict = new Dictionary<T, int>(comparer);
			for (int ix = 0; ix < collectionsToIntersect.Length; ix++) {
				// Distinct stops an item repeated inside one collection from adding more than one
				// to its count, so a count equal to the number of collections means the item is in
				// every one. Example: {1,1,2} and {1,3} give 1 -> 2, 2 -> 1, 3 -> 1, so only 1 is
				// returned.
				foreach (T item in Distinct(collectionsToIntersect[ix], comparer)) {
					if (!dict.ContainsKey(item)) {
						dict[item] = 1;
					} else {
						dict[item] += 1;
					}
				}
			}
			// Results come in dictionary key order, not input order. With no collections the
			// dictionary stays empty, so nothing is returned.
			return FindWhere(dict.Keys, delegate(T item) { return dict[item] == collectionsToIntersect.Length; } );
		}

		/// <summary>
		/// Merges the specified collection of collection of elements.
		/// </summary>
		/// <typeparam name="T">The type of the elements within the collection.</typeparam>
		/// <param name="collectionsTointersect">The collections on which to intersect.</param>
		/// <returns>An iterator with the intersection of all the collections.</returns>
		public static IEnumerable<T> Intersection<T>(params IEnumerable<T>[] collectionsTointersect) {
			return Intersection<T>(null, collectionsTointersect);
		}

		/// <summary>
		/// Takes the elements of a collection and returns an iterator with equal elements removed.
		/// </summary>
		/// <typeparam name="T">The type of the elements within the collection.</typeparam>
		/// <param name="collection">The collection to act on.</param>
		/// <param name="comparer">The comparer used to determine equality of items;
		/// <see langword="null"/> will use the default equality comparer.</param>
		/// <returns>The collection with equal elements removed.</returns>
		public static IEnumerable<T> Distinct<T>(IEnumerable<T> collection, IEqualityComparer<T> comparer) {
			Guard.ArgumentNotNull(collection, "collection");
			if (comparer == null) {
				comparer = EqualityComparer<T>.Default;
			}
			Dictionary<T, bool> dict = new Dictionary<T, bool>(comparer);
			foreach (T item in collection) {
				// The first occurrence wins and input order is kept.
				if (!dict.ContainsKey(item)) {
					dict[item] = true;
					yield return item;
				}
			}
		}

		/// <summary>
		/// Takes the elements of a collection and returns an iterator with equal elements removed.
		/// </summary>
		/// <typeparam name="T">The type of the elements within the collection.</typeparam>
		/// <param name="collection">The collection to act on.</param>
		/// <returns>The collection with equal elements removed.</returns>
		public static IEnumerable<T> Distinct<T>(IEnumerable<T> collection) {
			return Distinct(collection, null);
		}

		/// <summary>
		/// Returns an iterator that contains no elements.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained by the iterator.</typeparam>
		/// <returns>An empty iterator.</returns>
		public static IEnumerable<T> Empty<T>() {
			yield break;
		}

		/// <summary>
		/// Concatenates two or more sequences of elements together.
		/// </summary>
		/// <typeparam name="T">The type of the elements within the collections.</typeparam>
		/// <param name="collectionsToConcat">The collection of elements to concatenate.</param>
		/// <returns>An iterator of concatenated elements.</returns>
		public static IEnumerable<T> Concat<T>(params IEnumerable<T>[] collectionsToConcat) {
			Guard.ArgumentNotNull(collectionsToConcat, "collectionsToConcat");
			for (int ix = 0; ix < collectionsToConcat.Length; ix++) {
				// Collections are read lazily in argument order; each is enumerated only once the
				// previous one is finished.
				foreach (T item in collectionsToConcat[ix]) {
					yield return item;
				}
			}
		}

		/// <summary>
		/// Returns elements from a sequence as long as a specified condition is met.
		/// </summary>
		/// <param name="collection">Collection of elements to acquire whilst the predicate returns <see langword="true" />.</param>
		/// <param name="predicate">Predicate to ahve evaluated for each item.</param>
		/// <returns>An iterator of elements for which the predicate evaluates to <see langword="true" />.</returns>
		public static IEnumerable<T> TakeWhile<T>(IEnumerable<T> collection, Predicate<T> predicate) {
			Guard.ArgumentNotNull(collection, "collection");
			Guard.ArgumentNotNull(predicate, "predicate");
			foreach (T item in collection) {
				// Enumeration ends at the first failing item; later items that would pass are
				// never reached.
				if (!predicate.Invoke(item)) {
					yield break;
				}
				yield return item;
			}
		}

		/// <summary>
		/// Skips elements from a sequence while a specified condition is met.
		/// </summary>
		/// <typeparam name="T">Type of the elements contained within the collection.</typeparam>
		/// <param name="collection">Collection of elements to be skipped based on the predicate.</param>
		/// <param name="predicate">Predicate to ahve evaluated for each item.</param>
		/// <returns>An iterator of elements where the predicate no longer applies.</returns>
		public static IEnumerable<T> SkipWhile<T>(IEnumerable<T> collection, Predicate<T> predicate) {
			Guard.ArgumentNotNull(collection, "collection");
			Guard.ArgumentNotNull(predicate, "predicate");
			bool hasSkipped = false;
			foreach (T item in collection) {
				// Once one item fails the predicate the flag stays set, and the predicate is not
				// invoked for the rest.
				if (hasSkipped) {
					yield return item;
				} else if (!predicate.Invoke(item)) {
					hasSkipped = true;
					yield return item;
				}
			}
		}

		/// <summary>
		/// Returns the first element of a sequence.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained by the collection.</typeparam>
		/// <param name="collection">The collection of elements to retrieve the item from.</param>
		/// <returns>The first element within the specified collection.</returns>
		/// <exception cref="ArgumentException">When the collection is empty.</exception>
		public static T First<T>(IEnumerable<T> collection) {
			Guard.ArgumentNotNull(collection, "collection");
			foreach (T item in collection) {
				return item;
			}
			throw Error.CollectionNotNullOrEmpty("collection");
		}

		/// <summary>
		/// Returns the first element of a sequence that satisfies a filter.
		/// </summary>
		/// <typeparam name="T">The type of the elements within the collection.</typeparam>
		/// <param name="collection">The collection from which the first element of a sequence</param>
		/// <param name="predicate">The filter to apply to individual items.</param>
		/// <returns>The first element of a sequence that satisifies a specified condition.</returns>
		public static T First<T>(IEnumerable<T> collection, Predicate<T> predicate) {
			Guard.ArgumentNotNull(collection, "collection");
			Guard.ArgumentNotNull(predicate, "predicate");
			foreach (T item in collection) {
				if (predicate.Invoke(item)) {
					return item;
				}
			}
			throw Error.NoMatches();
		}

		/// <summary>
		/// Returns the smallest element contained within a sequence.
		/// </summary>
		/// <typeparam name="T">The type of the elements within the collection.</typeparam>
		/// <param name="collection">The collection of values to operate with.</param>
		/// <returns>The smalles value within the sequence.</returns>
		public static T Min<T>(IEnumerable<T> collection) where T : IComparable {
			Guard.ArgumentNotNull(collection, "collection");
			T result = default(T);
			// The flag, not default(T), records whether anything was seen, so a collection holding
			// only default values still returns one and only an empty one throws.
			bool firstPass = false;
			foreach (T item in collection) {
				if (!firstPass) {
					result = item;
					firstPass = true;
				} else if (item.CompareTo(result) < 0) {
					result = item;
				}
			}
			if (!firstPass) {
				throw Error.CollectionNotNullOrEmpty("collection");
			}
			return result;
		}

		/// <summary>
		/// Returns the largest element contained within a sequence.
		/// </summary>
		/// <typeparam name="T">The type of the elements within the collection.</typeparam>
		/// <param name="collection">The collection of values to operate with.</param>
		/// <returns>The largest value within the sequence.</returns>
		public static T Max<T>(IEnumerable<T> collection) where T : IComparable {
			Guard.ArgumentNotNull(collection, "collection");
			T result = default(T);
			bool firstPass = false;
			foreach (T item in collection) {
				if (!firstPass) {
					result = item;
					firstPass = true;
				} else if (item.CompareTo(result) > 0) {
					result = item;
				}
			}
			if (!firstPass) {
				throw Error.CollectionNotNullOrEmpty("collection");
			}
			return result;
		}

		/// <summary>
		/// Filters the elements of a sequence based on a specified type.
		/// </summary>
		/// <typeparam name="T">The type of elements in the list.</typeparam>
		/// <param name="collection">The collection containing the elements.</param>
		/// <returns>An iterator to values of the specified type.</returns>
		public static IEnumerable<T> OfType<T>(IEnumerable collection) {
			Guard.ArgumentNotNull(collection, "collection");
			foreach (object o in collection) {
				// A null element fails the is test and is skipped, even when T is a reference
				// type.
				if (o is T) {
					yield return (T)o;
				}
			}
		}

		/// <summary>
		/// Represents the elements of the one collection that are not in a second collection.
		/// </summary>
		/// <remarks>Items that are distince to the second collection will be returned, for example:
		/// <pre>
		/// int[] first = new int[] { 1, 2, 3, 4, 5, };
		/// int[] second = new int[] { 4, 5, 6, 7, 8 };
		/// // first - second = { 1, 2, 3 } since 4 and 5 are in the first.
		/// </pre></remarks>
		/// <typeparam name="T">The type of the elements of the input collections.</typeparam>
		/// <param name="first">A sequence whose elements that are not also in second will be returned.</param>
		/// <param name="second">A sequence whose elements that also occur in the first sequence will cause
		/// those elements to be removed from the returned sequence.</param>
		/// <param name="comparer">The comparer used to determine if two items are equal;
		/// <see langword="null"/> will use the default comparer.</param>
		/// <returns>A sequence that contains the elements that form the second set.</returns>
		public static IEnumerable<T> Difference<T>(IEnumerable<T> first, IEnumerable<T> second, IEqualityComparer<T> comparer) {
			Guard.ArgumentNotNull(first, "first");
			Guard.ArgumentNotNull(second, "second");
			if (comparer == null) {
				comparer = EqualityComparer<T>.Default;
			}
			Dictionary<T, bool> dict = new Dictionary<T, bool>(comparer);
			// second is read in full on the first MoveNext, then first is streamed. Repeats in
			// first are kept: {1,1,2} minus {2} yields 1, 1.
			ForEach(second, Actions.SetItem(dict, false));
			foreach (T item in first) {
				if (!dict.ContainsKey(item)) {
					yield return item;
				}
			}
		}

		/// <summary>
		/// Represents the elements of the one collection that are not in a second collection.
		/// </summary>
		/// <remarks>Items that are distince to the second collection will be returned, for example:
		/// <pre>
		/// int[] first = new int[] { 1, 2, 3, 4, 5, };
		/// int[] second = new int[] { 4, 5, 6, 7, 8 };
		/// // first - second = { 1, 2, 3 } since 4 and 5 are in the first.
		/// </pre></remarks>
		/// <typeparam name="T">The type of the elements of the input sequences.</typeparam>
		/// <param name="first">A sequence whose elements that are not also in second will be returned.</param>
		/// <param name="second">A sequence whose elements that also occur in the first sequence will cause
		/// those elements to be removed from the returned sequence.</param>
		/// <returns>A sequence that contains the elements that form the second set.</returns>
		public static IEnumerable<T> Difference<T>(IEnumerable<T> first, IEnumerable<T> second) {
			return Difference(first, second, null);
		}

		/// <summary>
		/// Represents the set of elements unique between the one collection and a second collection.
		/// </summary>
		/// <remarks>
		/// <pre>
		/// int[] first = new int[] { 1, 2, 3, 4, 5, };
		/// int[] second = new int[] { 4, 5, 6, 7, 8 };
		/// // first symmetric difference second = { 1, 2, 3, 6, 7, 8 } since 4 and 5 are in the first.
		/// </pre></remarks>
		/// <typeparam name="T">The type of the elements within the collections.</typeparam>
		/// <param name="first">The first collection within the symmetric difference.</param>
		/// <param name="second">The second collection within the symmetric difference.</param>
		/// <param name="comparer">The comparer used to determine if two items are equal;
		/// <see langword="null"/> will use the default comparer.</param>
		/// <returns>The collection of elements unique between the two collections.</returns>
		public static IEnumerable<T> SymmetricDifference<T>(IEnumerable<T> first, IEnumerable<T> second, IEqualityComparer<T> comparer) {
			Guard.ArgumentNotNull(first, "first");
			Guard.ArgumentNotNull(second, "second");
			if (comparer == null) {
				comparer = EqualityComparer<T>.Default;
			}
			Dictionary<T, bool> dictFirst = new Dictionary<T, bool>(comparer);
			Dictionary<T, bool> dictSecond = new Dictionary<T, bool>(comparer);
			// Every item of second starts flagged true, meaning it still belongs in the output;
			// the first loop clears the flag for each item it also meets in first.
			ForEach(second, Actions.SetItem(dictSecond, true));
			foreach (T item in first) {
				// An item of first is yielded only if second lacks it and it has not been yielded
				// already, so repeats within first come out once. With first {1,2,3,4,5} and
				// second {4,5,6,7,8} this loop yields 1, 2, 3.
				if (!dictSecond.ContainsKey(item) && !dictFirst.ContainsKey(item)) {
					yield return item;
					dictFirst[item] = true;
				}
				// if the second collection contains the item we attempted to add,
				// we shouldn't add the element from the second collection once 
				// we enumrate over it
				dictSecond[item] = false;
			}
			// Enumerate over the elements that will not have been skipped from the first collection
			foreach (T item in second) {
				// Every item of second got a key in the earlier fill, so this lookup cannot miss;
				// the flags still true give 6, 7, 8 in the example above.
				if (dictSecond[item]) {
					yield return item;
				}
			}
		}

		/// <summary>
		/// Represents the set of elements unique between the one collection and a second collection.
		/// </summary>
		/// <remarks>
		/// <pre>
		/// int[] first = new int[] { 1, 2, 3, 4, 5, };
		/// int[] second = new int[] { 4, 5, 6, 7, 8 };
		/// // first symmetric difference second = { 1, 2, 3, 6, 7, 8 } since 4 and 5 are in the first.
		/// </pre></remarks>
		/// <typeparam name="T">The type of the elements within the collections.</typeparam>
		/// <param name="first">The first collection within the symmetric difference.</param>
		/// <param name="second">The second collection within the symmetric difference.</param>
		/// <returns>The collection of elements unique between the two collections.</returns>
		public static IEnumerable<T> SymmetricDifference<T>(IEnumerable<T> first, IEnumerable<T> second) {
			return SymmetricDifference(first, second, null);
		}

		/// <summary>
		/// Returns the element at a specified index in a collection or.
		/// </summary>
		/// <remarks><see langword="default(T)"/> is returned when the index is outside the bounds of
		/// the collection.</remarks>
		/// <typeparam name="T">The type of the elements contained by the collection.</typeparam>
		/// <param name="collection">The collection to get the value from.</param>
		/// <param name="index">The zero-based index of the element to be retrieved in the collection.</param>
		/// <param name="returnDefaultIfNotFound">Specifies whether or not to return default or throw an exception if the index is out of
		/// range.</param>
		/// <returns>The element of the collection at the specified position.</returns>
		private static T ElementAtInternal<T>(IEnumerable<T> collection, int index, bool returnDefaultIfNotFound) {
			Guard.ArgumentNotNull(collection, "collection");
			// This method is not an iterator, so both checks run at the call.
			Guard.ArgumentIsNonNegative(index, "index");
			int ix = 0;
			// Walks from the start on every call, so cost grows with index.
			foreach (T item in collection) {
				if (ix == index) {
					return item;
				}
				ix++;
			}
			if (returnDefaultIfNotFound) {
				return default(T);
			}
			throw Error.ArgumentOutOfRange("index");
		}

		/// <summary>
		/// Returns the element at a specified index in a collection.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained by the collection.</typeparam>
		/// <param name="collection">The collection to get the value from.</param>
		/// <param name="index">The zero-based index of the element to be retrieved in the collection.</param>
		/// <returns>The element of the collection at the specified position.</returns>
		public static T ElementAt<T>(IEnumerable<T> collection, int index) {
			return ElementAtInternal(collection, index, false);
		}
		
		/// <summary>
		/// Returns the element at a specified index in a collection or a default value if the
		/// index is out of range.
		/// </summary>
		/// <remarks><see langword="default(T)"/> is returned when the index is outside the bounds of
		/// the collection.</remarks>
		/// <typeparam name="T">The type of the elements contained by the collection.</typeparam>
		/// <param name="collection">The collection to get the value from.</param>
		/// <param name="index">The zero-based index of the element to be retrieved in the collection.</param>
		/// <returns>The element of the collection at the specified position.</returns>
		public static T ElementAtOrDefault<T>(IEnumerable<T> collection, int index) {
			return ElementAtInternal(collection, index, true);
		}

		/// <summary>
		/// Returns a collection formed by calling the specified delegate on each element 
		/// in the specified collection.
		/// </summary>
		/// <typeparam name="TSource">The type of the elements of the input collection.</typeparam>
		/// <typeparam name="TResult">The type of the elements to be returned within the collection.</typeparam>
		/// <param name="collection">The collection against which to apply the projection.</param>
		/// <param name="mapper">A transform function to apply to each element.</param>
		/// <returns>A collection whose elements are the result of invoking the given delegate on each element
		/// within the specified collection.</returns>
		public static IEnumerable<TResult> Map<TSource, TResult>(IEnumerable<TSource> collection, Function<TSource, TResult> mapper) {
			Guard.ArgumentNotNull(collection, "collection");
			Guard.ArgumentNotNull(mapper, "mapper");
			foreach (TSource item in collection) {
				// mapper runs again on every enumeration of the result; nothing is cached.
				yield return mapper.Invoke(item);
			}
		}

		/// <summary>
		/// Applies a specified accumulator fucntion over a sequence.
		/// </summary>
		/// <typeparam name="T">The type of the elements within the collection.</typeparam>
		/// <param name="collection">The sequence to be aggregated.</param>
		/// <param name="func">The aggregator to have evaluated for the entire sequence.</param>
		/// <returns>The accumulated value after the aggregator function has been applied to
		/// all items within the collection.</returns>
		public static T Aggregate<T>(IEnumerable<T> collection, Function<T, T, T> func) {
			Guard.ArgumentNotNull(collection, "collection");
			Guard.ArgumentNotNull(func, "func");
			using (IEnumerator<T> enumerator = collection.GetEnumerator()) {
				// The first element seeds the accumulator, so func is never invoked for a
				// one-element collection and an empty one throws.
				if (!enumerator.MoveNext()) {
					throw Error.CollectionNotNullOrEmpty("collection");
				}
				T value = enumerator.Current;
				while (enumerator.MoveNext()) {
					value = func.Invoke(value, enumerator.Current);
				}
				return value;
			}
		}

		/// <summary>
		/// Applies a specified accumulator function over a sequence.
		/// </summary>
		/// <typeparam name="TSource">The type of the elements within the sequence.</typeparam>
		/// <typeparam name="TAccumulate">The type of the elements within the resulting accumulator value.</typeparam>
		/// <param name="collection">The sequence to be aggregated.</param>
		/// <param name="seed">The default aggregate value to use when the specified collection is emtpy.</param>
		/// <param name="func">The aggregator to have evaluated for the entire sequence.</param>
		/// <returns>The accumulated value after the aggregator function has been applied to
		/// all items within the collection.</returns>
		public static TAccumulate Aggregate<TSource, TAccumulate>(IEnumerable<TSource> collection, TAccumulate seed, Function<TAccumulate, TSource, TAccumulate> func) {
			Guard.ArgumentNotNull(collection, "collection");
			Guard.ArgumentNotNull(func, "func");
			// An empty collection returns seed unchanged.
			TAccumulate result = seed;
			foreach (TSource item in collection) {
				result = func.Invoke(result, item);
			}
			return result;
		}
	}
}
