/*
 * Checks the watchers that report interactions outside a queue: an attribute monitor keyed on a
 * workgroup queue name, user and monitored-queue alerting, screen pops and call history. Each test
 * attaches handlers that append to locked lists and starts the watch. It then clears or counts
 * what was reported at start, places calls from another session, and polls with Eventually until
 * the expected events arrive. Watches are stopped at the end and IsWatching confirms they ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Interactions
{
    /// <summary>Attribute monitors, alerting, screen pops and call history against the stand-in.</summary>
    [Collection("Interactions")]
    public class InteractionsMonitorTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// xUnit hands the same fixture to every test in this class, so all tests share one server.
        /// </summary>
        private readonly StandInFixture _Fixture;

        public InteractionsMonitorTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>Events come on other threads; a loaded machine may take a while.</summary>
        private static bool Eventually(Func<bool> condition)
        {
            // Waits up to 15000 through the fixture's WaitFor; a false result fails the
            // surrounding Assert.True.
            return StandInFixture.WaitFor(condition, 15000);
        }

        /// <summary>
        /// Callers pass the password and extension themselves, and the station is registered for
        /// the Call medium only.
        /// </summary>
        private IceLib.Connection.Session Connect(string user, string password, string station)
        {
            return _Fixture.Connect(user, password, new WorkstationSettings(station, SupportedMedia.Call));
        }

        [Fact]
        public void AttributeMonitorFollowsTheInteractionsThatMatch()
        {
            using (var alice = Connect("alice", "alice-secret", "7001"))
            using (var carol = Connect("carol", "carol-secret1", "7003"))
            {
                // The monitor follows interactions whose WorkgroupQueueName equals Support,
                // whichever queue they sit on.
                var monitor = new InteractionAttributeMonitor(InteractionsManager.GetInstance(carol), new AttributeMonitorId(InteractionAttributeName.WorkgroupQueueName, "Support"));
                var added = new List<Interaction>();
                var changed = new List<string>();
                var removed = new List<Interaction>();
                monitor.InteractionAdded += (s, e) => { lock (added) added.Add(e.Interaction); };
                monitor.InteractionChanged += (s, e) => { lock (changed) changed.AddRange(e.InteractionAttributeNames); };
                monitor.InteractionRemoved += (s, e) => { lock (removed) removed.Add(e.Interaction); };
                monitor.StartWatching(new[] { InteractionAttributeName.RemoteName });
                // Once the watch starts, the cache already holds the two Support interactions the
                // server begins with, ids 900001 and 900002.
                var cached = monitor.CachedInteractions.Select(i => i.InteractionId.Id).ToList();
                Assert.Contains(900001L, cached);
                Assert.Contains(900002L, cached);
                lock (added)
                {
                    // Clears adds raised while the watch started, leaving only the call made
                    // below.
                    added.Clear();
                }

                var call = InteractionsManager.GetInstance(alice).MakeCall(new CallInteractionParameters("3175550150", CallMadeStage.Completed));
                // Setting the attribute to the monitored value is what brings the new call into
                // the monitor.
                call.SetStringAttribute(InteractionAttributeName.WorkgroupQueueName, "Support");
                Assert.True(Eventually(() => { lock (added) return added.Count == 1; }));
                Assert.Equal(call.InteractionId, added[0].InteractionId);
                // RemoteName is in the watched set, so changing it raises InteractionChanged
                // listing that name.
                call.SetStringAttribute(InteractionAttributeName.RemoteName, "Renamed Caller");
                Assert.True(Eventually(() => { lock (changed) return changed.Contains(InteractionAttributeName.RemoteName); }));
                // Changing to another value leaves the match, so the monitor removes the call.
                call.SetStringAttribute(InteractionAttributeName.WorkgroupQueueName, "Sales");
                Assert.True(Eventually(() => { lock (removed) return removed.Count == 1; }));

                monitor.StopWatching();
                // IsWatching is false once StopWatching has run.
                Assert.False(monitor.IsWatching());
            }
        }

        [Fact]
        public void AlertingScreenPopAndHistoryFollowACall()
        {
            using (var alice = Connect("alice", "alice-secret", "7001"))
            using (var bob = Connect("bob", "bob-secret", "7002"))
            using (var carol = Connect("carol", "carol-secret1", "7003"))
            {
                var bobs = InteractionsManager.GetInstance(bob);
                var alerting = new InteractionAlerting(bobs);
                var alerts = new List<InteractionAlertingDetails>();
                alerting.AlertReceived += (s, e) => { lock (alerts) alerts.AddRange(e.AlertingDetails); };
                // No alerts are pending before the call, so StartWatching returns none.
                Assert.Empty(alerting.StartWatching());
                var pop = new ScreenPop(bobs);
                ScreenPopItem popped = null;
                pop.ScreenPopCreated += (s, e) => popped = e.ScreenPopItem;
                var once = new ScreenPop(bobs);
                // This pop stops its own watch inside its first ScreenPopCreated handler, so it
                // fires at most once and reports not watching afterwards.
                once.ScreenPopCreated += (s, e) => once.StopWatching();
                once.StartWatching();
                pop.StartWatching();
                var history = new InteractionsHistory(bobs);
                var historyAdded = new List<InteractionId>();
                history.InteractionHistoryDataChanged += (s, e) => { lock (historyAdded) historyAdded.AddRange(e.Added); };
                history.StartWatching();
                // The count before the call lets the later check require exactly one new history
                // entry.
                int before = history.HistoryDataCollection.Count;

                var queue = new InteractionQueue(bobs, new QueueId(QueueType.User, "bob"));
                var incoming = new List<Interaction>();
                queue.InteractionAdded += (s, e) => { lock (incoming) incoming.Add(e.Interaction); };
                queue.StartWatching(new[] { InteractionAttributeName.State });
                lock (incoming)
                {
                    incoming.Clear();
                }
                var call = InteractionsManager.GetInstance(alice).MakeCall(new CallInteractionParameters("bob", CallMadeStage.Completed));
                // Alerting for bob starts with the incoming call and carries the caller's name and
                // a user alert type.
                Assert.True(Eventually(() => { lock (alerts) return alerts.Count == 1; }));
                Assert.Equal(InteractionAlertAction.StartAlerting, alerts[0].AlertAction);
                Assert.Equal("Alice Stand-In", alerts[0].CallingName);
                Assert.Equal(InteractionAlertType.User, alerts[0].AlertType);

                Assert.True(Eventually(() => { lock (incoming) return incoming.Count == 1; }));
                incoming[0].Pickup();
                // Pickup ends alerting, which arrives as a second entry with StopAlerting.
                Assert.True(Eventually(() => { lock (alerts) return alerts.Count == 2; }));
                Assert.Equal(InteractionAlertAction.StopAlerting, alerts[1].AlertAction);
                Assert.True(Eventually(() => popped != null));
                Assert.Equal(incoming[0].InteractionId.Id, popped.InteractionId);
                // The pop carries the picked-up interaction's numeric id and its two commands in
                // order.
                Assert.Equal(new[] { "open", "show" }, popped.Commands.ToArray());
                Assert.False(once.IsWatching());

                call.Disconnect();
                // The interaction enters history after the caller disconnects, with the caller's
                // name as its remote name.
                Assert.True(Eventually(() => { lock (historyAdded) return historyAdded.Contains(incoming[0].InteractionId); }));
                Assert.Equal(before + 1, history.HistoryDataCollection.Count);
                Assert.Equal("Alice Stand-In", history.HistoryDataCollection.Single(h => h.InteractionId == incoming[0].InteractionId).RemoteName);

                var monitored = new List<InteractionAlertingDetails>();
                var carolsAlerting = new InteractionAlerting(InteractionsManager.GetInstance(carol));
                carolsAlerting.AlertReceived += (s, e) => { lock (monitored) monitored.AddRange(e.AlertingDetails); };
                carolsAlerting.StartWatching();
                // carol asks to be alerted silently about the Support workgroup queue; the alerts
                // arrive through her InteractionAlerting watch, tagged with the monitored queue.
                var queues = new MonitoredQueueAlerting(InteractionsManager.GetInstance(carol));
                queues.EnableAlerting(new[] { "Workgroup Queue:Support" }, MonitoredQueueAlertMode.AlertSilently);
                InteractionsManager.GetInstance(alice).MakeCall(new CallInteractionParameters("Workgroup Queue:Support", CallMadeStage.Completed));
                Assert.True(Eventually(() => { lock (monitored) return monitored.Count == 1; }));
                Assert.Equal("Workgroup Queue:Support", monitored[0].MonitoredQueue.ScopedName);
                queues.DisableAlerting(new[] { "Workgroup Queue:Support" }, MonitoredQueueAlertMode.AlertSilently);
                // A call placed after DisableAlerting; the Single check at the end requires that
                // carol got no further alert.
                InteractionsManager.GetInstance(alice).MakeCall(new CallInteractionParameters("Support", CallMadeStage.Completed));

                queue.StopWatching();
                pop.StopWatching();
                history.StopWatching();
                alerting.StopWatching();
                carolsAlerting.StopWatching();
                // Fails if any of the three watches is still running.
                Assert.False(pop.IsWatching() || history.IsWatching() || alerting.IsWatching());
                lock (monitored)
                {
                    Assert.Single(monitored);
                }
            }
        }
    }
}
