/*
 * Exercises the PELMEDEX.Collections types through xUnit facts. Each fact builds a collection,
 * drives it through adds, removals, reads or reloads, and asserts the contents and raised events
 * that result. The filter and sort facts share MakePeople, which builds a fresh People list on
 * each call, so no fact sees another's changes. Several facts check exact sequences or orders, so
 * an expected value here usually pins down a behaviour of the type under test.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using PELMEDEX.Collections;
using Xunit;

namespace PELMEDEX.Tests.Common
{
    public class CollectionsTests
    {
        [Fact]
        public void CircularBufferWrapsAndRefusesWhatDoesNotFit()
        {
            // Capacity four. Writing three items and reading two leaves only the third, so the
            // later three-item write fills the buffer to exactly four.
            var buffer = new CircularBuffer<int>(4);
            buffer.Write(new[] { 1, 2, 3 });
            Assert.Equal(new[] { 1, 2 }, buffer.Read(2));
            buffer.Write(new[] { 4, 5, 6 });

            // A full buffer refuses even one more item with ArgumentOutOfRangeException. The read
            // below returns 3, 4, 5, 6 in write order, which shows the refused write added
            // nothing.
            Assert.Throws<ArgumentOutOfRangeException>(() => buffer.Write(new[] { 7 }));
            Assert.Equal(new[] { 3, 4, 5, 6 }, buffer.Read(4));
            // Reading all four items leaves the buffer empty; Assert.Empty checks this by
            // enumerating it.
            Assert.Empty(buffer);
        }

        [Fact]
        public void BlockingBufferReaderWaitsForTheWriter()
        {
            var buffer = new BlockingCircularBuffer<int>(2);
            // LongRunning gives the blocked reader its own thread instead of holding a pool
            // thread. The read asks for two items from an empty buffer of capacity two.
            var reader = Task.Factory.StartNew(() => buffer.Read(2), TaskCreationOptions.LongRunning);
            // After 100 ms the reader must still be blocked, since nothing has been written yet.
            Assert.False(reader.Wait(100));

            buffer.Write(8);
            buffer.Write(9);

            // The two single writes together satisfy the two-item read, which must then finish
            // within five seconds and return the items in write order.
            Assert.True(reader.Wait(5000));
            Assert.Equal(new[] { 8, 9 }, reader.Result);
        }

        [Fact]
        public void NotifyingListsReportAddsUpdatesAndRemovals()
        {
            var list = new NotifyingList<string>();
            var log = new List<string>();
            // Each handler logs one line per event, so the log shows how many events fire and what
            // each carries. For example, AddRange gives one Added event holding both items, not
            // two events.
            list.Added += items => log.Add("+" + string.Join(",", items));
            list.Updated += (o, n) => log.Add(o + ">" + n);
            list.Removed += items => log.Add("-" + string.Join(",", items));

            list.AddRange(new[] { "a", "b" });
            list.Update("a", "c");
            list.Remove("b");
            Assert.Equal(new[] { "+a,b", "a>c", "-b" }, log);

            // The list is now c, d, c. Clearing the log after the adds leaves only the events of
            // the removal being checked.
            list.AddRange(new[] { "d", "c" });
            log.Clear();
            // RemoveRange(2, 1) removes the single item at index 2, the trailing c, and reports it
            // in one Removed event.
            list.RemoveRange(2, 1);
            Assert.Equal(new[] { "-c" }, log);
            Assert.Equal(new[] { "c", "d" }, list);
            list.Add("d");
            log.Clear();
            // With c, d, d in the list, removing d takes out one copy only, returns true and is
            // reported once.
            Assert.True(list.Remove("d"));
            Assert.Equal(new[] { "-d" }, log);
            Assert.Equal(new[] { "c", "d" }, list);
            log.Clear();
            // Copying the list by enumeration must raise no events, as the empty log shows.
            Assert.Equal(new[] { "c", "d" }, new List<string>(list));
            Assert.Empty(log);

            var smith = new Person("Smith", 40);
            var people = new People();
            // The same Person object is added twice, ending up at index 0 and index 2.
            people.Add(smith);
            people.Add(new Person("Jones", 20));
            people.Add(smith);
            // Remove takes out the first occurrence only. The other person moves to the front and
            // the remaining copy follows it, as the joined names show.
            Assert.True(people.Remove(smith));
            Assert.Equal("Jones,Smith", string.Join(",", people));
            // Inserting at the front gives three entries again. RemoveRange(2, 1) then drops the
            // copy at the end, leaving the same order as the first two adds.
            people.Insert(0, smith);
            people.RemoveRange(2, 1);
            Assert.Equal("Smith,Jones", string.Join(",", people));

#pragma warning disable 618
            // Warning 618, the obsolete-member warning, is disabled around this construction. The
            // list is used through IBindingList, so the sort below goes through the binding
            // interface.
            IBindingList binding = new NotifyingBindingList<Version> { new Version(2, 0), new Version(1, 5) };
#pragma warning restore 618
            // Sorting ascending by the Major property descriptor puts 1.5 (major 1) before 2.0
            // (major 2).
            binding.ApplySort(TypeDescriptor.GetProperties(typeof(Version))["Major"], ListSortDirection.Ascending);
            Assert.Equal(new Version(1, 5), binding[0]);
        }

        [Fact]
        public void KeyedCollectionNotifiesAndFindsByKey()
        {
            // Each Uri is keyed by its host, so two Uris on the same host share one key.
            var keyed = new NotifyingKeyedCollection<string, Uri>(u => u.Host);
            var actions = new List<NotifyCollectionChangedAction>();
            keyed.CollectionChanged += (s, e) => actions.Add(e.Action);

            keyed.Add(new Uri("http://a.example/"));
            // A second Uri with a host already in use is refused with ArgumentException. The
            // action list shows this refused add raised no CollectionChanged event.
            Assert.Throws<ArgumentException>(() => keyed.Add(new Uri("http://a.example/other")));
            Assert.Equal("http://a.example/", keyed["a.example"].ToString());
            // Removing an absent key returns false and raises nothing, just like the refused add.
            // So exactly one Add and one Remove action are logged.
            Assert.False(keyed.Remove("missing"));
            Assert.True(keyed.Remove("a.example"));
            Assert.Equal("Add,Remove", string.Join(",", actions));

            var names = new NotifyingKeyedCollection<string, string>(s => s);
            names.Add("Ann");
            names.Add("Bob");
            var copy = new string[2];
            // CopyTo is called through the non-generic Array overload. The copy is sorted before
            // comparing, so the check does not depend on the collection's enumeration order.
            names.CopyTo((Array)copy, 0);
            Assert.Equal(new[] { "Ann", "Bob" }, copy.OrderBy(n => n).ToArray());
        }

        [Fact]
        public void ReadOnlyDictionaryRefusesChanges()
        {
            // The wrapper is used through IDictionary so the interface's members are reached,
            // including IsReadOnly and the indexer setter.
            IDictionary<string, int> dictionary = new ReadOnlyDictionary<string, int>(new Dictionary<string, int> { { "a", 1 } });

            Assert.Equal(1, dictionary["a"]);
            Assert.True(dictionary.IsReadOnly);
            // Both ways of writing, Add and assignment through the indexer, throw
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => dictionary.Add("b", 2));
            Assert.Throws<NotSupportedException>(() => dictionary["a"] = 3);
        }

        [Fact]
        public void SerializableDictionaryRoundTripsThroughXml()
        {
            var dictionary = new SerializableDictionary<string, int> { { "one", 1 }, { "two", 2 } };
            var serializer = new XmlSerializer(typeof(SerializableDictionary<string, int>));
            var writer = new StringWriter();
            // The serializer is built for the concrete generic type. The text it writes is then
            // read back from the same StringWriter.
            serializer.Serialize(writer, dictionary);

            var copy = (SerializableDictionary<string, int>)serializer.Deserialize(new StringReader(writer.ToString()));

            // Both sides are sorted by key, so only the pairs, not their order, must survive the
            // round trip.
            Assert.Equal(dictionary.OrderBy(p => p.Key), copy.OrderBy(p => p.Key));
        }

        [Fact]
        public void WeakReferenceCollectionHoldsOnlyLiveItems()
        {
            var kept = new object();
            // The kept object stays referenced by a local that is used again at the Remove below,
            // so the collection must still report it after a collection.
            var collection = new WeakReferenceCollection<object>();
            collection.Add(kept);
            // The second item is created inside AddGarbage, so no variable in this method refers
            // to it. After the forced collection and pending finalizers, it may be gone.
            AddGarbage(collection);
            GC.Collect();
            GC.WaitForPendingFinalizers();

            // Only the live item is enumerated; the collected one leaves no entry behind.
            Assert.Equal(new[] { kept }, collection.ToArray());
            Assert.True(collection.Remove(kept));
            Assert.Empty(collection);
        }

        private static void AddGarbage(WeakReferenceCollection<object> collection)
        {
            collection.Add(new object());
        }

        [Fact]
        public void MruManagerEvictsTheLeastRecentlyUsedAndSavesItsList()
        {
            // Limit of two entries. MostRecentlyUsedList is the list that Save writes and that
            // Load fills on a fresh manager.
            var manager = new MruManager<string, string>("recent", 2);
            var mru = manager.MostRecentlyUsedList;
            object purged = null;
            // The purge handler records the key of each evicted entry.
            mru.OnPurgeFromCache += (s, e) => purged = e.Key;
            mru.Add("a", "A");
            mru.Add("b", "B");
            // Contains counts as a use: it makes a more recent than b. That is why adding c next
            // evicts b rather than a.
            Assert.True(mru.Contains("a"));
            mru.Add("c", "C");

            Assert.Equal("b", purged);
            // Keys are sorted before comparing, so only membership is checked.
            Assert.Equal(new[] { "a", "c" }, mru.Keys.OrderBy(k => k).ToArray());

            var stream = new MemoryStream();
            // Save writes the list to the stream. A fresh manager with the same limit then reloads
            // it from a copy of the bytes.
            manager.Save(stream);
            var loaded = new MruManager<string, string>("recent", 2);
            loaded.Load(new MemoryStream(stream.ToArray()));
            Assert.Equal("C", loaded.MostRecentlyUsedList["c"]);
            // After loading, a is the less recent of a and c, so adding d evicts a and leaves c
            // and d.
            loaded.MostRecentlyUsedList.Add("d", "D");
            Assert.Equal(new[] { "c", "d" }, loaded.MostRecentlyUsedList.Keys.OrderBy(k => k).ToArray());
            loaded.MostRecentlyUsedList.Remove("c");
            Assert.Equal(new[] { "d" }, loaded.MostRecentlyUsedList.Keys.ToArray());
            // With a limit of 0, nothing is evicted in this case: the loaded a and c plus the new
            // e all remain.
            var unlimited = new MruManager<string, string>("recent", 0);
            unlimited.Load(new MemoryStream(stream.ToArray()));
            unlimited.MostRecentlyUsedList.Add("e", "E");
            Assert.Equal(new[] { "a", "c", "e" }, unlimited.MostRecentlyUsedList.Keys.OrderBy(k => k).ToArray());

            var changed = new MostRecentlyUsed<string, string>(2);
            changed.Add("a", "A");
            changed.Add("b", "B");
            // Assigning through the indexer to an existing key replaces its value rather than
            // adding an entry. ToString joins the values with commas.
            changed["a"] = "A2";
            Assert.Equal("A2,B", changed.ToString());
            changed["a"] = "A3";
            Assert.Equal("A3,B", changed.ToString());
            changed.Remove("a");
            Assert.Equal("B", changed.ToString());

            // The same eviction happens with object values: the third add drops the oldest key, a.
            var objects = new MostRecentlyUsed<string, object>(2);
            objects.Add("a", "A");
            objects.Add("b", "B");
            objects.Add("c", "C");
            Assert.Equal(new[] { "b", "c" }, objects.Keys.OrderBy(k => k).ToArray());
            objects.Remove("b");
            Assert.Equal(new[] { "c" }, objects.Keys.ToArray());

            // Entries a and c share the value X. Adding c still evicts a as the least recent and
            // reports it through OnPurgeFromCache; adding d then evicts b.
            var equal = new MostRecentlyUsed<string, string>(2);
            object evicted = null;
            equal.OnPurgeFromCache += (s, e) => evicted = e.Key;
            equal.Add("a", "X");
            equal.Add("b", "Y");
            equal.Add("c", "X");
            Assert.Equal("a", evicted);
            Assert.Equal(new[] { "b", "c" }, equal.Keys.OrderBy(k => k).ToArray());
            equal.Add("d", "Z");
            Assert.Equal("b", evicted);
            Assert.Equal(new[] { "c", "d" }, equal.Keys.OrderBy(k => k).ToArray());
        }

        [Fact]
        public void CollectionUtilitiesCompareSetsAndFilter()
        {
            // EqualSets ignores order and duplicates, so the extra 2 in the second call still
            // counts as equal. An item missing from the first set, such as 3, makes them differ.
            Assert.True(CollectionUtilities.EqualSets(new[] { 1, 2, 3 }, 3, 1, 2));
            Assert.True(CollectionUtilities.EqualSets(new[] { 1, 2 }, 1, 2, 2));
            Assert.False(CollectionUtilities.EqualSets(new[] { 1, 2 }, 1, 2, 3));
            Assert.True(CollectionUtilities.Contains(new[] { 1, 2, 3 }, 2, 2));
            // Range(1, 4) yields 1 through 4 here, and FindWhere keeps the even numbers in source
            // order.
            Assert.Equal(new[] { 2, 4 }, CollectionUtilities.FindWhere(CollectionUtilities.Range(1, 4), n => n % 2 == 0).ToArray());
            Assert.Equal(new[] { 3, 2, 1 }, CollectionUtilities.Reverse(new[] { 1, 2, 3 }).ToArray());
        }

        /// <summary>
        /// ToString returns Name, so string.Join prints the names of a People list.
        /// </summary>
        public class Person
        {
            public Person(string name, int age) { Name = name; Age = age; }
            [Bindable(true)] public string Name { get; set; }
            [Bindable(true)] public int Age { get; set; }
            public override string ToString() { return Name; }
        }

        /// <summary>
        /// Empty subclass, so a fact below can assert that ListBase's FindAll returns this derived
        /// type.
        /// </summary>
        public class People : ListBase<Person> { }

        /// <summary>
        /// Builds a fresh list of four people, aged 40, 20, 25 and 50 in that order.
        /// </summary>
        private static People MakePeople()
        {
            var people = new People();
            people.Add(new Person("Smith", 40));
            people.Add(new Person("Jones", 20));
            people.Add(new Person("Sato", 25));
            people.Add(new Person("Brown", 50));
            return people;
        }

        [Fact]
        public void FilterJoinsClausesWithAndBeforeOrAndCanBeRemoved()
        {
            var people = MakePeople();

            // AND binds tighter than OR. The 40-year-old whose name starts with S passes the AND
            // clause, and the 20-year-old passes the name-equality clause. The 25-year-old (too
            // young) and the 50-year-old (name not starting with s) fail both clauses. Because
            // lowercase 's%' matches a capital S, LIKE ignores case here.
            people.Filter = "Age > 30 AND Name LIKE 's%' OR Name = 'Jones'";

            Assert.Equal(new[] { "Smith", "Jones" }, people.Select(p => p.Name).ToArray());
            // Filtered-out items move to ExcludedItems, and both lists keep their original order.
            Assert.Equal(new[] { "Sato", "Brown" }, people.ExcludedItems.Select(p => p.Name).ToArray());

            people.RemoveFilter();
            Assert.Equal(4, people.Count);

            // FindAll returns a new People holding the matches in list order. The list itself
            // stays at four items.
            ListBase<Person> found = people.FindAll(p => p.Age > 30);
            Assert.IsType<People>(found);
            Assert.Equal(new[] { "Smith", "Brown" }, found.Select(p => p.Name).ToArray());
            Assert.Equal(4, people.Count);
        }

        [Fact]
        public void FilterNamingAnUnknownPropertyLeavesTheListWhole()
        {
            var people = MakePeople();

            // An unknown property throws ArgumentException and hides no item, so a failed filter
            // leaves the list as it was.
            Assert.Throws<ArgumentException>(() => people.Filter = "Height > 3");
            Assert.Equal(4, people.Count);
        }

        [Fact]
        public void SortByOrderByTextUsesEachPropertyInTurn()
        {
            var people = MakePeople();
            people.Add(new Person("Adams", 40));

            // Sorts by age descending, then by name ascending within equal ages, so the two
            // 40-year-olds come out A before S.
            people.Sort("Age DESC, Name");

            Assert.Equal(new[] { "Brown", "Adams", "Smith", "Sato", "Jones" }, people.Select(p => p.Name).ToArray());

            people.Add(new Person("Cole", 30));
            people.Remove(people.Single(p => p.Name == "Sato"));
            // The Age > 30 filter drops the 30- and 20-year-olds. RemoveSort then shows the
            // visible items in insertion order, not sorted order.
            people.Filter = "Age > 30";
            ((IBindingList)people).RemoveSort();
            Assert.Equal(new[] { "Smith", "Brown", "Adams" }, people.Select(p => p.Name).ToArray());
            people.RemoveFilter();
            // Removing the filter brings back every item still in the list. Names are sorted
            // before comparing, since order is not checked here.
            Assert.Equal(new[] { "Adams", "Brown", "Cole", "Jones", "Smith" }, people.Select(p => p.Name).OrderBy(n => n).ToArray());
        }
    }
}
