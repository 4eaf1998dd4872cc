/*
 * Tests the statistic catalog, statistic values and drill-downs through sessions connected to the
 * fixture's server, which xUnit creates once and shares across this class's tests. Each test opens
 * its own session with the fixture and disposes it with using, and it starts and stops each
 * catalog or listener watch inside that session's lifetime. Updates and catalog readiness arrive
 * on other threads, so the tests poll with StandInFixture.WaitFor and lock any list that an event
 * handler fills. Key turns a statistic URI into the StatisticKey that the listener and the
 * drill-down calls take.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Statistics;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Statistics
{
    /// <summary>The statistic catalog, statistic values and drill-downs against the stand-in.</summary>
    public class StatisticsTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// One fixture instance serves every test in the class, so all of them talk to the same
        /// server and see any state that an earlier test left behind.
        /// </summary>
        private readonly StandInFixture _Fixture;

        public StatisticsTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>A key of a statistic with its parameters, as a program builds one from its URI.</summary>
        internal static StatisticKey Key(string uri)
        {
            // CreateTemplate parses the whole URI, and its identifier and parameters then build
            // the key, so keys made here match those a program would build from the same URI.
            var template = StatisticKeyTemplate.CreateTemplate(uri);
            return new StatisticKey(template.StatisticIdentifier, template.Parameters);
        }

        /// <summary>
        /// The application name includes a fresh GUID, so the first session finds no cached catalog
        /// and has to fetch it from the server.
        /// </summary>
        [Fact]
        public void CatalogIsFetchedIntoAnEmptyCacheAndThenReadFromIt()
        {
            // A new application name gives an empty cache folder.
            var settings = new SessionSettings { ApplicationName = "Statistics-" + Guid.NewGuid().ToString("N") };
            // This stays null until the first session has passed its checks, so the finally block
            // deletes only a folder that the test has actually located.
            string cacheFolder = null;
            try
            {
                using (var session = _Fixture.Connect("alice", "alice-secret", null, settings))
                {
                    var catalog = new StatisticCatalog(StatisticsManager.GetInstance(session));
                    // Reading definitions before StartWatching throws, because the catalog holds
                    // nothing until it is watched.
                    Assert.Throws<InvalidOperationException>(() => catalog.GetStatisticDefinitions());
                    catalog.StartWatching();
                    // The synchronous StartWatching has already loaded the catalog when it
                    // returns, so IsReady is checked without polling.
                    Assert.True(catalog.IsReady());

                    // The ids are sorted because the test does not depend on the order the
                    // categories come in.
                    Assert.Equal(new[] { "standin.queue", "standin.system" }, catalog.GetStatisticCategories().Select(c => c.Id).OrderBy(id => id));
                    // Five definitions in total with three in standin.queue leaves two in
                    // standin.system, so this and the next line pin the split as well as the
                    // total.
                    Assert.Equal(5, catalog.GetStatisticDefinitions().Count);
                    Assert.Equal(3, catalog.GetStatisticDefinitions("standin.queue").Count);
                    Assert.Equal(new[] { "Interval", "Workgroup" }, catalog.GetParameterTypes().Select(p => p.DisplayText).OrderBy(t => t));
                    var waiting = catalog.GetStatisticDefinition(StatisticKeyTemplate.CreateTemplate("standin.queue:InteractionsWaiting").StatisticIdentifier);
                    Assert.Equal("Interactions waiting", waiting.DisplayString);
                    Assert.Equal(StatisticValueType.Int, waiting.ValueType);
                    // RequiredParameters is a sequence of sequences, and the nested Single calls
                    // require exactly one group that holds exactly one parameter.
                    Assert.Equal("standin.Workgroup", waiting.RequiredParameters.Single().Single().Id);
                    catalog.StopWatching();
                    Assert.False(catalog.IsWatching());
                    // StopWatching on a catalog that is no longer watched is an error, not a
                    // no-op.
                    Assert.Throws<InvalidOperationException>(() => catalog.StopWatching());
                    // The location is read while the session is still open, because
                    // GetFileCacheLocation takes the session.
                    cacheFolder = FileCacheHelper.GetFileCacheLocation(session, FileCacheHelper.CacheFileType.StatisticsCatalog, string.Empty);
                }
                // The cache files remain after the first session has been disposed, which is what
                // lets the second session read from them.
                Assert.NotEmpty(Directory.GetFiles(cacheFolder));

                // A second session reads the catalog from the cache and checks it with the server.
                using (var session = _Fixture.Connect("alice", "alice-secret", null, settings))
                {
                    var catalog = new StatisticCatalog(StatisticsManager.GetInstance(session));
                    var done = new ManualResetEventSlim();
                    Exception error = null;
                    // The callback stores the error before it sets the event, so once Wait returns
                    // the test reads the value that the callback wrote.
                    catalog.StartWatchingAsync((sender, e) => { error = e.Error; done.Set(); }, null);
                    Assert.True(done.Wait(5000));
                    Assert.Null(error);
                    // Readiness is polled even after the callback has run, because the test does
                    // not assume the two happen together.
                    Assert.True(StandInFixture.WaitFor(catalog.IsReady));
                    Assert.Equal(5, catalog.GetStatisticDefinitions().Count);
                    catalog.StopWatching();
                }
            }
            finally
            {
                // Deleting the folder keeps the GUID-named cache folders from piling up across
                // runs, whether or not the test passed.
                if (cacheFolder != null && Directory.Exists(cacheFolder))
                {
                    Directory.Delete(cacheFolder, true);
                }
            }
        }

        [Fact]
        public void ValuesAreWatchedChangedAndShown()
        {
            // Bob connects with a workstation that supports calls, because this test later places
            // a call through InteractionsManager.
            using (var session = _Fixture.Connect("bob", "bob-secret", new WorkstationSettings("7002", SupportedMedia.Call)))
            {
                var listener = new StatisticListener(StatisticsManager.GetInstance(session));
                var updates = new List<StatisticValue>();
                object updateSender = null;
                // Handlers run on other threads, so the sender and the values are written under
                // the list's lock and read under it too.
                listener.StatisticValueUpdated += (sender, e) => { lock (updates) { updateSender = sender; updates.AddRange(e.StatisticValues); } };
                var waiting = Key("standin.queue:InteractionsWaiting?standin.Workgroup=Support");
                var longest = Key("standin.queue:LongestWait?standin.Workgroup=Support");
                var running = Key("standin.system:Running");
                // An empty key array throws right away, before any watch begins.
                Assert.StartsWith("The value must not be empty.", Assert.Throws<ArgumentException>(() => listener.StartWatching(new StatisticKey[0])).Message);

                listener.StartWatching(new[] { waiting, longest });
                // A watched key's value reads as null until the first update comes in, so the test
                // waits before it casts.
                Assert.True(StandInFixture.WaitFor(() => !listener[waiting].IsNull));
                Assert.Equal(1, ((StatisticIntValue)listener[waiting]).Value);
                Assert.StartsWith("00:", listener[longest].GetDisplayString()); // the seconds that the call of interactions.txt has waited

                // The first array adds keys to the watch and the second removes them, so
                // afterwards running is watched and longest is not.
                listener.ChangeWatchedKeys(new[] { running }, new[] { longest }, false);
                Assert.True(StandInFixture.WaitFor(() => !listener[running].IsNull));
                Assert.Equal("True", listener[running].GetDisplayString());
                Assert.False(listener.IsWatching(longest));
                listener.ChangeWatchedKeys(new[] { running }, new[] { running }, false); // added and removed at once: not watched
                Assert.False(listener.IsWatching(running));

                // A call to Support waits in its queue until it hangs up.
                var call = InteractionsManager.GetInstance(session).MakeCall(new CallInteractionParameters("Workgroup Queue:Support", CallMadeStage.Completed));
                // The test waits for any int update of 2 instead of reading the listener, because
                // the value changes only when the server notices the new queued call.
                Assert.True(StandInFixture.WaitFor(() => { lock (updates) return updates.OfType<StatisticIntValue>().Any(v => v.Value == 2); }));
                Assert.Equal("2", listener[waiting].GetDisplayString());
                // The event's sender is the listener itself, not the StatisticsManager it was
                // built from.
                lock (updates) Assert.Same(listener, updateSender);
                call.Disconnect();
                // Disconnecting the queued call brings the waiting count from 2 back to 1.
                Assert.True(StandInFixture.WaitFor(() => { lock (updates) return updates.OfType<StatisticIntValue>().Any(v => v.Value == 1); }));

                // Two listeners of a status-message statistic share the status message list: one that stops keeps it for the other.
                var catalog = new StatisticCatalog(StatisticsManager.GetInstance(session));
                catalog.StartWatching();
                Assert.True(StandInFixture.WaitFor(catalog.IsReady));
                var status = Key("standin.system:Status");
                // Because Status is of type StatusMessageKey, watching it also watches the
                // session's status message list cache, whose WatchCount the next lines follow.
                Assert.Equal(StatisticValueType.StatusMessageKey, catalog.GetStatisticDefinition(status.Identifier).ValueType);
                var statusMessages = PeopleManager.GetInstance(session).StatusMessageListCache;
                var other = new StatisticListener(StatisticsManager.GetInstance(session));
                other.StartWatching(new[] { status });
                listener.ChangeWatchedKeys(new[] { status }, null, false);
                // Two listeners watch Status, yet the count is 1, so the shared list is watched
                // once however many listeners need it.
                Assert.Equal(1, statusMessages.WatchCount);
                other.StopWatching();
                Assert.True(listener.IsWatching(status));
                Assert.Equal(1, statusMessages.WatchCount);

                listener.StopWatching();
                Assert.False(listener.IsWatching());
                // When the last listener of Status stops, the shared list's watch count drops to
                // 0.
                Assert.Equal(0, statusMessages.WatchCount);
                catalog.StopWatching();
            }
        }

        /// <summary>
        /// Carol's session opens no station, since drill-downs need only the session and the
        /// catalog.
        /// </summary>
        [Fact]
        public void DrillDownGivesTheRowsOfAKey()
        {
            using (var session = _Fixture.Connect("carol", "carol-secret1"))
            {
                var catalog = new StatisticCatalog(StatisticsManager.GetInstance(session));
                catalog.StartWatching();
                Assert.True(StandInFixture.WaitFor(catalog.IsReady));
                var definition = catalog.GetStatisticDefinition(StatisticKeyTemplate.CreateTemplate("standin.queue:InteractionsWaiting").StatisticIdentifier);
                var drillDown = definition.DrillDowns.Single();
                Assert.Equal("Interactions waiting", drillDown.HintString);

                string keyUri = Key("standin.queue:InteractionsWaiting?standin.Workgroup=Support").UriString;
                // The drill-down is asked for the rows of one concrete key, given as the URI
                // string of a key with its Workgroup parameter.
                var data = drillDown.GetDrillDownData(session, keyUri);
                Assert.Equal("waiting", data.DrillDownId);
                // Each entry in Types is one row, identified by its Id, and Values holds that
                // row's column texts.
                Assert.Equal(new[] { "1001", "1002" }, data.Types.Select(t => t.Id));
                Assert.Equal("Support chat from dana", data.Types[1].Values[0]);

                var other = catalog.GetStatisticDefinition(StatisticKeyTemplate.CreateTemplate("standin.system:Running").StatisticIdentifier);
                Assert.Empty(other.DrillDowns);
                // Asking this drill-down for a key of another statistic fails on the server and
                // surfaces as an IceLibException.
                Assert.ThrowsAny<IceLibException>(() => drillDown.GetDrillDownData(session, "standin.system:Running"));
                // An empty key URI throws ArgumentException before anything is sent to the server.
                Assert.Throws<ArgumentException>(() => drillDown.GetDrillDownData(session, string.Empty));
                catalog.StopWatching();
            }
        }
    }
}
