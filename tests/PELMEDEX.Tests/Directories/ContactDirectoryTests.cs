/*
 * Exercises ContactDirectory against the server that StandInFixture provides. Each test opens
 * sessions with Connect and disposes them at the end of its using block. Directories are opened
 * through Open, which first starts a DirectoryConfiguration watch so the directory's metadata can
 * be looked up by id; the test then drives whole or paged watches and edits. Change notifications
 * arrive on other threads, so recorded events go into lists guarded by lock and are polled with
 * StandInFixture.WaitFor until the expected sequence appears. Two nested helpers probe
 * concurrency: a trace listener that captures logged lines, and a watcher cache whose stop starts
 * another watcher in the middle of stopping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Directories
{
    /// <summary>Whole and paged contact directories and their edits against the stand-in.</summary>
    public class ContactDirectoryTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// xUnit's IClassFixture hands the same fixture instance to every test in this class, so
        /// all sessions connect through it.
        /// </summary>
        private readonly StandInFixture _Fixture;

        public ContactDirectoryTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>
        /// Captures each line written through Trace.WriteLine so a test can check what was logged.
        /// Write without a newline is dropped, so only whole lines count. Lines is locked because
        /// listeners can be called from notification threads while the test reads.
        /// </summary>
        private class Collector : TraceListener
        {
            public readonly List<string> Lines = new List<string>();
            public override void Write(string message) { }
            public override void WriteLine(string message) { lock (Lines) Lines.Add(message); }

            /// <summary>
            /// Returns true when one single captured line contains every given part. For example,
            /// Saw("NullReferenceException", "ContactDirectoryPagedWatch24Impl") needs both strings
            /// in the same line; one string in each of two lines does not match.
            /// </summary>
            public bool Saw(params string[] parts)
            {
                lock (Lines)
                {
                    return Lines.Any(l => parts.All(l.Contains));
                }
            }
        }

        /// <summary>A watcher cache whose last watcher's stop takes long enough for another watcher to start on a second thread.</summary>
        private class StartDuringStop : DirectoriesWatcherCache<ContactEntry, ContactEntryHash, ContactEntryHelper>
        {
            /// <summary>
            /// Entry is the one contact merged when the first watcher starts. Starting is the owner
            /// object that the second thread starts watching for. Starter and Running let the test
            /// check afterwards that the start made during the stop really ran and left the watch
            /// running.
            /// </summary>
            public ContactEntry Entry;
            public object Starting;
            public Thread Starter;
            public bool Running;

            /// <summary>
            /// MergeObjectsIntoCache writes into SharedCache, so it is set here, before any watch
            /// can start.
            /// </summary>
            public StartDuringStop()
            {
                SharedCache = new SharedCache<ContactEntry, ContactEntryHash>("StartDuringStop");
            }

            /// <summary>
            /// Runs when the first watcher starts. It merges only Entry, so the cache then holds
            /// exactly one contact; that is why the test later expects a total count of 1 rather
            /// than the directory's four.
            /// </summary>
            protected override void StartWatchingImpl()
            {
                MergeObjectsIntoCache(new List<ContactEntry> { Entry });
                Running = true;
            }

            /// <summary>
            /// Runs when the last watcher stops. It starts another watcher on a new thread and
            /// waits up to one second for it, which puts a start inside a stop. Running is cleared
            /// only after that wait. The test still expects Running to be true at the end, so the
            /// new start's StartWatchingImpl has to run after this method returns.
            /// </summary>
            protected override void StopWatchingImpl()
            {
                Starter = new Thread(() => StartWatching(Starting));
                Starter.Start();
                Starter.Join(1000);
                Running = false;
            }
        }

        /// <summary>
        /// GetEntry on a DirectoryConfiguration throws NotCachedException until that configuration
        /// watches, so a fresh configuration is started before the metadata is looked up. Each call
        /// builds its own configuration and its own ContactDirectory, so two calls with the same id
        /// give two independent watchers.
        /// </summary>
        private static ContactDirectory Open(IceLib.Connection.Session session, string directoryId)
        {
            var manager = DirectoriesManager.GetInstance(session);
            var configuration = new DirectoryConfiguration(manager);
            configuration.StartWatching();
            return new ContactDirectory(manager, configuration.GetEntry(directoryId));
        }

        /// <summary>
        /// Subscribes to ContactDirectoryChanged and turns each event into "added …", "changed …"
        /// and "removed …" strings keyed by last name, in that order within one event. The list is
        /// locked on every write because events are raised on another thread; Saw reads it under
        /// the same lock.
        /// </summary>
        private static List<string> Record(ContactDirectory directory)
        {
            var seen = new List<string>();
            directory.ContactDirectoryChanged += (s, e) =>
            {
                lock (seen)
                {
                    seen.AddRange(e.Added.Select(c => "added " + c.LastName));
                    seen.AddRange(e.Changed.Select(c => "changed " + c.LastName));
                    seen.AddRange(e.Removed.Select(c => "removed " + c.LastName));
                }
            };
            return seen;
        }

        /// <summary>
        /// An exact, ordered match of everything recorded so far, so an unexpected extra event
        /// makes it false. For example, after one add and one change only ("added Moss", "changed
        /// Moss") matches; ("added Moss") alone no longer does.
        /// </summary>
        private static bool Saw(List<string> seen, params string[] expected)
        {
            lock (seen)
            {
                return seen.SequenceEqual(expected);
            }
        }

        /// <summary>
        /// A whole-directory watch. Reads throw NotCachedException until StartWatching. Starting
        /// twice, or stopping an idle watch, throws InvalidOperationException. The rows are also
        /// kept in a local cache per user, server and directory, which GetCachedDirectory reads.
        /// </summary>
        [Fact]
        public void WholeDirectoryIsCachedHereAndInTheLocalFileUntilStopped()
        {
            using (var alice = _Fixture.Connect("alice", "alice-secret"))
            {
                var company = Open(alice, "Company");
                Assert.Throws<NotCachedException>(() => company.GetList());

                company.StartWatching();
                // GetList is asserted in this exact order. The local cache read below is sorted
                // first, because its order is not asserted.
                Assert.Equal(new[] { "u-alice", "u-bob", "u-carol", "u-dave" }, company.GetList().Select(c => c.EntryId).ToArray());
                var bob = company.GetEntry("u-bob");
                Assert.Equal("Bob", bob.FirstName);
                Assert.Equal("317-555-0102", bob.BusinessPhone.DisplayString);
                Assert.Equal(4, company.TotalCount);
                Assert.Throws<InvalidOperationException>(() => company.StartWatching());

                var cached = ContactDirectory.GetCachedDirectory("alice", alice.ICServer, "Company");
                Assert.Equal(new[] { "u-alice", "u-bob", "u-carol", "u-dave" }, cached.Select(c => c.EntryId).OrderBy(id => id).ToArray());

                // Stopping drops the in-memory list, so GetList throws again even though the local
                // cache still holds the rows that the next start is checked against.
                company.StopWatching();
                Assert.False(company.IsWatching());
                Assert.Throws<NotCachedException>(() => company.GetList());
                // A second start checks the rows against the local cache and ends with the same list.
                company.StartWatching();
                Assert.Equal(4, company.GetList().Count);
                company.StopWatching();
                Assert.Throws<InvalidOperationException>(() => company.StopWatching());

                // The last watcher stops while another starts: the new one keeps the whole directory.
                var other = Open(alice, "Company");
                // Ten rounds race company's stop on a second thread against other's start on this
                // one. Whichever order wins, other must end up with all four contacts, so a stop
                // must not clear data that a concurrent start relies on.
                for (int i = 0; i < 10; i++)
                {
                    company.StartWatching();
                    var stopping = new Thread(company.StopWatching);
                    stopping.Start();
                    other.StartWatching();
                    stopping.Join();
                    Assert.Equal(4, other.GetList().Count);
                    other.StopWatching();
                }
                // The custom cache makes the same race happen every time. Stopping company, its
                // only watcher, starts other from inside StopWatchingImpl.
                var cache = new StartDuringStop { Entry = bob, Starting = other };
                cache.StartWatching(company);
                cache.StopWatching(company);
                // The 10-second join limit makes the test fail, rather than hang, if the start
                // made during the stop never completes.
                Assert.True(cache.Starter.Join(10000));
                Assert.True(cache.IsWatching(other));
                Assert.True(cache.Running);
                // The count of 1 is the single Entry merged by StartWatchingImpl. It shows the
                // cache's contents come from the restart made during the stop, not from the
                // four-row directory.
                Assert.Equal(1, cache.GetTotalCount(other));

                // A paged view of the same directory stopping leaves the whole directory cached.
                company.StartWatching();
                // other now watches a page of the same directory id: the first two contacts whose
                // last name starts with "B", ascending. Stopping this paged watch must leave the
                // whole-directory cache that company still uses untouched.
                other.StartWatching(new ContactDirectoryWatchSettings(0, 2, new ContactFilterMatch(ContactProperty.LastName, ContactFilterType.Prefix, "B"), new ContactSortItem(ContactProperty.LastName, ListSortDirection.Ascending)));
                other.StopWatching();
                Assert.Equal(4, company.GetList().Count);
                company.StopWatching();
            }
        }

        /// <summary>
        /// Edits made from one session reach another session watching the same directory. The
        /// server's per-record privileges decide which session may update or delete a contact.
        /// </summary>
        [Fact]
        public void ContactEditsReachTheSessionThatWatchesTheDirectory()
        {
            using (var alice = _Fixture.Connect("alice", "alice-secret"))
            using (var carol = _Fixture.Connect("carol", "carol-secret1"))
            {
                var editor = Open(alice, "Sales");
                var watched = Open(carol, "Sales");
                watched.StartWatching();
                // Record subscribes after StartWatching has loaded the list. Because Saw needs an
                // exact match, the waits below also show that the initial load raised no added
                // events.
                var seen = Record(watched);

                var entry = new EditableContactEntry { FirstName = "Frank", LastName = "Moss", Company = "Contoso" };
                editor.CreateContactEntry(entry);
                // WaitFor polls until the notification thread has delivered the add. The exact
                // sequence check also proves that no other event came before it.
                Assert.True(StandInFixture.WaitFor(() => Saw(seen, "added Moss")));
                var added = watched.GetList().Single(c => c.LastName == "Moss");
                // The user of the session that created the contact becomes its owner, not the user
                // watching it.
                Assert.Equal("alice", added.OwnerId);
                // The server lists per-record privileges: carol may change a contact that grants
                // her Update, but not alice's, which grants nothing to others.
                Assert.True(watched.CanUpdateEntry(watched.GetEntry("s-1")));
                Assert.False(watched.CanUpdateEntry(added));
                Assert.False(watched.CanDeleteEntry(added));
                Assert.True(editor.CanDeleteEntry(added));
                // The update is refused by the server and surfaces as IceLibException or a
                // subtype, which is why ThrowsAny is used instead of Throws.
                Assert.ThrowsAny<IceLibException>(() => watched.UpdateContactEntry(new EditableContactEntry(added) { Title = "Mine" }));

                // An entry given the contact's id changes that contact.
                var change = new EditableContactEntry { EntryId = added.EntryId, Title = "Buyer" };
                editor.UpdateContactEntry(change);
                Assert.True(StandInFixture.WaitFor(() => Saw(seen, "added Moss", "changed Moss")));
                Assert.Equal("Buyer", watched.GetEntry(added.EntryId).Title);

                editor.DeleteContactEntry(added.EntryId);
                Assert.True(StandInFixture.WaitFor(() => Saw(seen, "added Moss", "changed Moss", "removed Moss")));
                Assert.Null(watched.GetEntry(added.EntryId));

                // An update whose EntryId was never set, and a create carrying an existing
                // EntryId, both fail with ArgumentException. Deleting the id that is already gone,
                // and creating in the Company directory, which the configuration tests show is
                // read-only, are both refused as IceLibException.
                Assert.Throws<ArgumentException>(() => editor.UpdateContactEntry(new EditableContactEntry { LastName = "Nobody" }));
                Assert.Throws<ArgumentException>(() => editor.CreateContactEntry(change));
                Assert.ThrowsAny<IceLibException>(() => editor.DeleteContactEntry(added.EntryId));
                Assert.ThrowsAny<IceLibException>(() => Open(alice, "Company").CreateContactEntry(new EditableContactEntry { LastName = "Intruder" }));
            }
        }

        /// <summary>
        /// Speed dial entries are links to contacts in another directory. They are created and
        /// changed like contacts, but show changes to their contact only after RefreshContacts.
        /// </summary>
        [Fact]
        public void SpeedDialLinksChangeAndRefreshFromTheirContacts()
        {
            using (var alice = _Fixture.Connect("alice", "alice-secret"))
            {
                var sales = Open(alice, "Sales");
                var speedDial = Open(alice, "alice-speed");
                speedDial.StartWatching();
                var seen = Record(speedDial);
                // Sales is watched so that GetEntry("s-4") can return the contact to link. Record
                // was attached to the speed dial first, so the events that follow are only the
                // link edits.
                sales.StartWatching();

                // The link is created from the Sales side into the speed dial directory, named by
                // its Metadata. It copies contact s-4 and marks the business phone as primary. The
                // speed dial watcher sees it as an added entry carrying that contact's last name.
                sales.CreateSpeedDialLink(speedDial.Metadata, sales.GetEntry("s-4"), ContactPrimaryNumberDesignation.BusinessPhone);
                Assert.True(StandInFixture.WaitFor(() => Saw(seen, "added Nash")));
                var link = speedDial.GetList().Single(c => c.LastName == "Nash");
                Assert.Equal(ContactPrimaryNumberDesignation.BusinessPhone, link.PrimaryNumberDesignation);

                // Only the primary number changes here, and it arrives as one changed event.
                speedDial.UpdateSpeedDialLink(link, ContactPrimaryNumberDesignation.MobilePhone);
                Assert.True(StandInFixture.WaitFor(() => Saw(seen, "added Nash", "changed Nash")));
                Assert.Equal(ContactPrimaryNumberDesignation.MobilePhone, speedDial.GetEntry(link.EntryId).PrimaryNumberDesignation);

                // The linked contact changes; the speed dial shows it once refreshed.
                var nash = new EditableContactEntry(sales.GetEntry("s-4")) { Title = "Head buyer" };
                sales.UpdateContactEntry(nash);
                Assert.True(StandInFixture.WaitFor(() => sales.GetEntry("s-4").Title == "Head buyer"));
                // Before a refresh the link still has the title it had when it was copied, an
                // empty string. The link holds its own copy rather than reading through to the
                // contact.
                Assert.Equal(string.Empty, speedDial.GetEntry(link.EntryId).Title);
                // The refreshed title arrives asynchronously, hence the wait.
                speedDial.RefreshContacts();
                Assert.True(StandInFixture.WaitFor(() => speedDial.GetEntry(link.EntryId).Title == "Head buyer"));

                speedDial.DeleteContactEntry(link.EntryId);
                Assert.True(StandInFixture.WaitFor(() => speedDial.GetEntry(link.EntryId) == null));
                // Targeting Sales's own metadata with CreateSpeedDialLink is refused by the
                // server. RefreshContacts on a newly opened, unwatched Company directory throws
                // InvalidOperationException.
                Assert.ThrowsAny<IceLibException>(() => sales.CreateSpeedDialLink(sales.Metadata, sales.GetEntry("s-1"), ContactPrimaryNumberDesignation.BusinessPhone));
                Assert.Throws<InvalidOperationException>(() => Open(alice, "Company").RefreshContacts());
            }
        }

        /// <summary>
        /// Paged watches take a filter, a sort and a page window. The server applies them, and the
        /// page follows creates and edits made from another session.
        /// </summary>
        [Fact]
        public void PagedViewIsFilteredSortedAndFollowsChanges()
        {
            using (var alice = _Fixture.Connect("alice", "alice-secret"))
            using (var bob = _Fixture.Connect("bob", "bob-secret"))
            {
                var sales = Open(alice, "Sales");
                var byLastName = new ContactSortItem(ContactProperty.LastName, ListSortDirection.Ascending);
                var purchasing = new ContactFilterMatch(ContactProperty.Department, ContactFilterType.Exact, "Purchasing");
                // Settings (0, 2, …) return the first two of the three Purchasing contacts by last
                // name. FilteredCount counts every match of the filter and TotalCount the whole
                // directory: 2 listed, 3 matched, 5 in total.
                sales.StartWatching(new ContactDirectoryWatchSettings(0, 2, purchasing, byLastName));
                Assert.Equal(new[] { "Adams", "Berg" }, sales.GetList().Select(c => c.LastName).ToArray());
                Assert.Equal(3, sales.FilteredCount);
                Assert.Equal(5, sales.TotalCount);

                // A contact cannot have both company values, so the four results below show that
                // this group, with its trailing true, matches a contact when either item matches.
                var northwindOrContoso = new ContactFilterGroup(new ContactFilterItem[]
                {
                    new ContactFilterMatch(ContactProperty.Company, ContactFilterType.Exact, "Northwind"),
                    new ContactFilterMatch(ContactProperty.Company, ContactFilterType.Prefix, "Cont")
                }, true);
                var byFirstNameDown = new ContactSortItem(ContactProperty.FirstName, ListSortDirection.Descending);
                // ChangeWatched replaces the filter, sort and window of the running paged watch
                // without stopping it. The same group then comes back in descending first-name
                // order.
                sales.ChangeWatched(new ContactDirectoryWatchSettings(0, 10, northwindOrContoso, byFirstNameDown));
                Assert.Equal(new[] { "Eva", "Chloe", "Brian", "Anna" }, sales.GetList().Select(c => c.FirstName).ToArray());
                sales.ChangeWatched(new ContactDirectoryWatchSettings(0, 10, northwindOrContoso, byLastName));
                Assert.Equal(new[] { "Adams", "Berg", "Stone", "Young" }, sales.GetList().Select(c => c.LastName).ToArray());

                var seen = Record(sales);
                var counts = new List<int>();
                // ContactCountChanged reports the filtered count. Its handler runs on another
                // thread, so counts is locked like seen.
                sales.ContactCountChanged += (s, e) => { lock (counts) counts.Add(e.FilteredCount); };
                var bobs = Open(bob, "Sales");
                // The contact is created from the second user's session and matches the company
                // filter. It appears in sorted position in the page, and the filtered count goes
                // from 4 to 5.
                bobs.CreateContactEntry(new EditableContactEntry { FirstName = "Gina", LastName = "Cole", Company = "Northwind" });
                Assert.True(StandInFixture.WaitFor(() => Saw(seen, "added Cole")));
                Assert.Equal(new[] { "Adams", "Berg", "Cole", "Stone", "Young" }, sales.GetList().Select(c => c.LastName).ToArray());
                Assert.True(StandInFixture.WaitFor(() => { lock (counts) return counts.Contains(5); }));
                var cole = sales.GetList().Single(c => c.LastName == "Cole");
                // Moving the contact to a company outside the filter makes it leave the view. The
                // paged view reports it as removed, not changed. FilteredCount drops back to 4
                // while TotalCount stays 6, the original 5 plus the new contact.
                bobs.UpdateContactEntry(new EditableContactEntry(cole) { Company = "Fabrikam" });
                Assert.True(StandInFixture.WaitFor(() => Saw(seen, "added Cole", "removed Cole")));
                Assert.Equal(4, sales.FilteredCount);
                Assert.Equal(6, sales.TotalCount);
                // The owner's field id lies above 2^31.
                sales.ChangeWatched(new ContactDirectoryWatchSettings(0, 10, new ContactFilterMatch(ContactProperty.OwnerId, ContactFilterType.Exact, "bob"), byLastName));
                Assert.Equal(new[] { "Cole" }, sales.GetList().Select(c => c.LastName).ToArray());

                // ChangeWatched is valid only on a running paged watch. It throws after a stop,
                // and also while the directory runs a whole-directory watch started with the plain
                // StartWatching.
                sales.StopWatching();
                Assert.False(sales.IsWatching());
                Assert.Throws<InvalidOperationException>(() => sales.ChangeWatched(new ContactDirectoryWatchSettings(0, 10, purchasing, byLastName)));
                sales.StartWatching();
                Assert.Throws<InvalidOperationException>(() => sales.ChangeWatched(new ContactDirectoryWatchSettings(0, 10, purchasing, byLastName)));
                sales.StopWatching();

                // A refresh on another thread while a change to the view is handled, whose handler
                // reads the view, ends, and so does the handling.
                var view = new ContactDirectoryPagedWatchImpl(DirectoriesManager.GetInstance(alice), sales.Metadata, sales);
                view.StartPagedWatching(new ContactDirectoryWatchSettings(0, 10, northwindOrContoso, byLastName));
                Thread refresh = null;
                var handled = new ManualResetEvent(false);
                sales.ContactDirectoryChanged += (s, e) =>
                {
                    // Only the first event starts the race. The half-second sleep lets the refresh
                    // begin while this handler is still running, and then the handler reads the
                    // view itself. Both the handler and the refresh must finish within ten
                    // seconds, so a refresh waiting on the handler while the handler waits on the
                    // refresh fails the test.
                    if (refresh == null)
                    {
                        refresh = new Thread(view.RefreshPagedWatch);
                        refresh.Start();
                        Thread.Sleep(500);
                        view.GetPagedWatchedObjects();
                        handled.Set();
                    }
                };
                // Moving the contact back into the filter raises the event that starts the race.
                bobs.UpdateContactEntry(new EditableContactEntry(cole) { Company = "Northwind" });
                Assert.True(handled.WaitOne(10000));
                Assert.True(refresh.Join(10000));
                // Once both have finished, the view again holds all five matching contacts in
                // last-name order.
                Assert.Equal(new[] { "Adams", "Berg", "Cole", "Stone", "Young" }, view.GetPagedWatchedObjects().Select(c => c.LastName).ToArray());
                view.StopPagedWatching();

                // A 2.4 view reset while its local directory still watches: a change that arrives
                // then finds no view to apply to, and no handler fails on it.
                var collector = new Collector();
                Trace.Listeners.Add(collector);
                try
                {
                    var view24 = new ContactDirectoryPagedWatch24Impl(DirectoriesManager.GetInstance(alice), sales.Metadata, sales, false);
                    view24.StartPagedWatching(new ContactDirectoryWatchSettings(0, 10, northwindOrContoso, byLastName));
                    Assert.Equal(new[] { "Adams", "Berg", "Cole", "Stone", "Young" }, view24.GetPagedWatchedObjects().Select(c => c.LastName).ToArray());
                    view24.ResetPagedWatch();
                    bobs.DeleteContactEntry(cole.EntryId);
                    // The first wait makes sure the change notification was logged. The second,
                    // shorter wait given 1000 then allows time for any NullReferenceException from
                    // the paged watch to be logged; false there means none was seen.
                    Assert.True(StandInFixture.WaitFor(() => collector.Saw("Paged watch24 got change notification")));
                    Assert.False(StandInFixture.WaitFor(() => collector.Saw("NullReferenceException", "ContactDirectoryPagedWatch24Impl"), 1000));
                    view24.StopPagedWatching();
                }
                finally
                {
                    Trace.Listeners.Remove(collector);
                }
            }
        }
    }
}
