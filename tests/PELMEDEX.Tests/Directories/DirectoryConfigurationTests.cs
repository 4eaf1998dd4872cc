/*
 * Tests DirectoryConfiguration, a session's watched list of directory metadata, against the server
 * that StandInFixture provides. It covers a list that loads in stages, private directories visible
 * only to their owner, and speed dial and tracker directories being created, renamed, modified and
 * deleted, with each change reaching another session of the same user. A nested cache subclass
 * forces a watcher to start while the last one is stopping. Notifications arrive on other threads,
 * so recorded changes are locked and polled with StandInFixture.WaitFor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Directories
{
    /// <summary>The directory list and the speed dial and tracker directories against the stand-in.</summary>
    public class DirectoryConfigurationTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// xUnit's IClassFixture shares one fixture instance across all tests in this class.
        /// </summary>
        private readonly StandInFixture _Fixture;

        public DirectoryConfigurationTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>A watched cache whose last watcher's stop takes long enough for another watcher to start on a second thread.</summary>
        private class StartDuringStop : DirectoriesWatchedObjectsCache<DirectoryMetadata, DirectoryMetadataHelper>
        {
            /// <summary>
            /// Entry is the single directory added when the first watcher starts. Starting is the
            /// owner object started from inside the stop. Starter and Running let the test confirm
            /// afterwards that this restart ran.
            /// </summary>
            public DirectoryMetadata Entry;
            public object Starting;
            public Thread Starter;
            public bool Running;

            /// <summary>
            /// Adds only Entry, keyed by its Id, so a running watch holds exactly one object.
            /// </summary>
            protected override void StartWatchingImpl()
            {
                AddObjectToCache(Entry.Id, Entry);
                Running = true;
            }

            /// <summary>
            /// Starts another watcher on a second thread while the last one is still stopping, and
            /// waits up to one second for it. The test expects Running to be true afterwards, so
            /// the new start's StartWatchingImpl must run after this method has cleared it.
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
        /// The count is read under the lock because handlers append from another thread.
        /// </summary>
        private static int Count(List<string> seen)
        {
            lock (seen)
            {
                return seen.Count;
            }
        }

        [Fact]
        public void DirectoryListLoadsItsPendingGroupAndKeepsPrivateDirectoriesToTheirOwner()
        {
            using (var alice = _Fixture.Connect("alice", "alice-secret"))
            using (var bob = _Fixture.Connect("bob", "bob-secret"))
            {
                var configuration = new DirectoryConfiguration(DirectoriesManager.GetInstance(alice));
                // GetEntry throws NotCachedException rather than returning null before the list is
                // watched. After a watch starts, an unseen id returns null instead.
                Assert.Throws<NotCachedException>(() => configuration.GetEntry("Company"));

                // The list fills in stages. Stations belongs to a group still pending when the
                // watch starts, so the test waits for it and then checks that Pending reports
                // Completed.
                configuration.StartWatching();
                Assert.True(StandInFixture.WaitFor(() => configuration.GetList().Any(d => d.Id == "Stations")));
                Assert.Equal(PendingStatus.Completed, configuration.Pending.Status);
                var company = configuration.GetEntry("Company");
                Assert.Equal("Company Directory", company.DisplayName);
                Assert.Equal(DirectoryMetadataCategory.Company, company.Category);
                Assert.Equal(DirectoryMetadataAccessRights.Read, company.AccessRights);
                Assert.True(configuration.GetEntry("alice-speed").IsPrivate);
                // Company grants only Read, and deleting it is not allowed.
                Assert.False(configuration.CanDeleteDirectory(company));

                // A second user sees the shared Sales directory but not the other user's private
                // speed dial, which GetEntry reports as null.
                var bobs = new DirectoryConfiguration(DirectoriesManager.GetInstance(bob));
                bobs.StartWatching();
                Assert.Contains(bobs.GetList(), d => d.Id == "Sales");
                Assert.Null(bobs.GetEntry("alice-speed"));
                Assert.Throws<InvalidOperationException>(() => bobs.StartWatching());
                bobs.StopWatching();
                Assert.Throws<NotCachedException>(() => bobs.GetList());

                // The last watcher stops while another starts: the new one's watch runs and keeps its entries.
                var cache = new StartDuringStop { Entry = company, Starting = bobs };
                cache.StartWatching(configuration);
                cache.StopWatching(configuration);
                Assert.True(cache.Starter.Join(10000));
                Assert.True(cache.IsWatching(bobs));
                Assert.True(cache.Running);
                Assert.Single(cache.GetAllWatchedObjects(bobs));
            }
        }

        /// <summary>
        /// Changes made by one session reach another session of the same user as added, changed and
        /// removed events, in the order the edits were made.
        /// </summary>
        [Fact]
        public void SpeedDialAndTrackerDirectoriesAreMadeChangedAndDeletedForTheirWatchers()
        {
            using (var alice = _Fixture.Connect("alice", "alice-secret"))
            using (var watching = _Fixture.Connect("alice", "alice-secret"))
            {
                var configuration = new DirectoryConfiguration(DirectoriesManager.GetInstance(alice));
                var watcher = new DirectoryConfiguration(DirectoriesManager.GetInstance(watching));
                var seen = new List<string>();
                watcher.DirectoryConfigurationChanged += (s, e) =>
                {
                    lock (seen)
                    {
                        seen.AddRange(e.Added.Select(d => "added " + d.DisplayName));
                        seen.AddRange(e.Changed.Select(d => "changed " + d.DisplayName));
                        seen.AddRange(e.Removed.Select(d => "removed " + d.DisplayName));
                    }
                };
                // The group still loading when the list is first asked for arrives as an addition.
                watcher.StartWatching();
                // Each step waits for the total to reach the next value. A step that produced no
                // event would time out, and one that produced an extra event would throw off the
                // sequence checked at the end.
                Assert.True(StandInFixture.WaitFor(() => Count(seen) == 1));

                // The rights are a flags combination, and the created directory must report back
                // exactly this combination.
                var rights = DirectoryMetadataAccessRights.Read | DirectoryMetadataAccessRights.Create | DirectoryMetadataAccessRights.PrimaryNumber;
                string speedDialId = configuration.CreateSpeedDialDirectory("Friends", rights);
                Assert.True(StandInFixture.WaitFor(() => Count(seen) == 2));
                var speedDial = watcher.GetEntry(speedDialId);
                Assert.Equal(DirectoryMetadataCategory.SpeedDial, speedDial.Category);
                Assert.Equal(rights, speedDial.AccessRights);
                Assert.Equal("alice", speedDial.OwnerId);
                configuration.RenameDirectory(speedDial, "Close friends");
                Assert.True(StandInFixture.WaitFor(() => Count(seen) == 3));
                Assert.Equal("Close friends", watcher.GetEntry(speedDialId).DisplayName);
                configuration.DeleteDirectory(watcher.GetEntry(speedDialId));
                Assert.True(StandInFixture.WaitFor(() => Count(seen) == 4));
                Assert.Null(watcher.GetEntry(speedDialId));

                // The tracker directory's contents come from filter settings, here one department,
                // which ModifyTrackerDirectory later replaces together with the name.
                var settings = new TrackerFilterSettings { Department = "Sales" };
                string trackerId = configuration.CreateTrackerDirectory("Sales people", settings);
                Assert.True(StandInFixture.WaitFor(() => Count(seen) == 5));
                Assert.Equal(DirectoryMetadataCategory.Tracker, watcher.GetEntry(trackerId).Category);
                // With per-record privileges, owning a directory other than a speed dial grants no creation.
                Assert.False(new ContactDirectory(DirectoriesManager.GetInstance(alice), watcher.GetEntry(trackerId)).CanCreateEntry());
                configuration.ModifyTrackerDirectory(trackerId, "Support people", new TrackerFilterSettings { Department = "Support" });
                Assert.True(StandInFixture.WaitFor(() => Count(seen) == 6));
                Assert.Equal("Support people", watcher.GetEntry(trackerId).DisplayName);
                configuration.DeleteDirectory(watcher.GetEntry(trackerId));
                Assert.True(StandInFixture.WaitFor(() => Count(seen) == 7));
                Assert.Null(watcher.GetEntry(trackerId));
                lock (seen)
                {
                    // The full ordered log: first the pending group's Station Directory, then each
                    // add, change and removal. The change and removal entries carry the name after
                    // the rename or modification.
                    Assert.Equal(new[] { "added Station Directory", "added Friends", "changed Close friends", "removed Close friends", "added Sales people", "changed Support people", "removed Support people" }, seen.ToArray());
                }

                // An empty tracker name fails with ArgumentException, and deleting Company with
                // NotSupportedException. An unknown tracker id, and a rename by another user of a
                // private speed dial, are refused by the server.
                Assert.Throws<ArgumentException>(() => configuration.CreateTrackerDirectory(string.Empty, settings));
                Assert.Throws<NotSupportedException>(() => configuration.DeleteDirectory(watcher.GetEntry("Company")));
                Assert.ThrowsAny<IceLibException>(() => configuration.ModifyTrackerDirectory("no-such-tracker", "x", settings));
                using (var bob = _Fixture.Connect("bob", "bob-secret"))
                {
                    var bobs = new DirectoryConfiguration(DirectoriesManager.GetInstance(bob));
                    Assert.ThrowsAny<IceLibException>(() => bobs.RenameDirectory(watcher.GetEntry("alice-speed"), "Mine now"));
                }
            }
        }
    }
}
