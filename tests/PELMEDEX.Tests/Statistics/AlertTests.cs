/*
 * Drives alert catalogs and alert listeners through live sessions on the shared fixture server,
 * one test method per behavior. Each test connects one or two users, builds an AlertCatalog over
 * the session's StatisticsManager and starts a watch before reading any sets. Changes made through
 * one catalog reach the others as server events on other threads, so each such check polls with
 * StandInFixture.WaitFor instead of reading at once. Each test stops the watches it started before
 * its sessions are disposed, and it removes or restores what it changed on the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Statistics;
using PELMEDEX.IceLib.Statistics.Alerts;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Statistics
{
    /// <summary>Alert sets (watched, created, changed, subscribed, handed over, removed) and alerts against the stand-in.</summary>
    public class AlertTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// Statistic key of the seeded queue set's only definition; the listener test also looks
        /// notifications up by this key, so it must match the server's seeded definition exactly.
        /// </summary>
        private const string WaitingKey = "standin.queue:InteractionsWaiting?standin.Workgroup=Support";
        /// <summary>
        /// Every value of AlertSet.Property, so each watch fetches all set properties; the first
        /// test shows that an empty property array is rejected with ArgumentException.
        /// </summary>
        private static readonly AlertSet.Property[] AllProperties = (AlertSet.Property[])Enum.GetValues(typeof(AlertSet.Property));
        /// <summary>
        /// xUnit's IClassFixture hands every test in this class the same fixture, so all tests talk
        /// to one server and must undo what they change on it.
        /// </summary>
        private readonly StandInFixture _Fixture;

        public AlertTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>
        /// Covers the ways a catalog chooses what it watches: by category flags, by explicit sets,
        /// by switching with ChangeWatch, and the administrator watch.
        /// </summary>
        [Fact]
        public void AlertSetsAreWatchedByCategoryByIdAndByTheAdministrator()
        {
            using (var alice = _Fixture.Connect("alice", "alice-secret"))
            using (var dave = _Fixture.Connect("dave", "dave-secret1"))
            {
                // In the seeded data, alice has exactly one subscribed set, the queue set, and its
                // single definition uses WaitingKey.
                var subscribed = new AlertCatalog(StatisticsManager.GetInstance(alice));
                // Asking for no properties fails before any watch starts, so the StartWatching
                // call that follows is the first watch on this catalog.
                Assert.Throws<ArgumentException>(() => subscribed.StartWatching(AlertSetCategories.Subscribed, new AlertSet.Property[0]));
                subscribed.StartWatching(AlertSetCategories.Subscribed, AllProperties);
                var queue = subscribed.GetWatchedAlertSets().Single();
                Assert.Equal("Queue alerts", queue.DisplayString);
                Assert.True(queue.SubscribedByUser);
                Assert.Equal(WaitingKey, queue.AlertDefinitions.Single().StatisticKey.UriString);

                var daves = new AlertCatalog(StatisticsManager.GetInstance(dave));
                // Categories are flags and combine with |; including OwnerDefault is what lets
                // GetWatchedOwnerDefaultAlertSet return dave's default set.
                daves.StartWatching(AlertSetCategories.OwnerDefault | AlertSetCategories.Owned, AllProperties);
                var daveDefault = daves.GetWatchedOwnerDefaultAlertSet();
                Assert.Equal("dave-default", daveDefault.Id);
                // An owner-default set is refused for hand-over, and the refusal is thrown at the
                // call itself rather than delivered later.
                Assert.Throws<InvalidOperationException>(() => daves.TransferOwnershipAsync("bob", daveDefault, null, null));
                // ChangeWatch replaces the categories of a running watch; with only Shared left,
                // the default set drops out and only the set shared with dave remains.
                daves.ChangeWatch(AlertSetCategories.Shared, AllProperties);
                Assert.Equal("queue-alerts", daves.GetWatchedAlertSets().Single().Id);
                daves.StopWatching();

                var byId = new AlertCatalog(StatisticsManager.GetInstance(dave));
                // Set objects taken from another user's catalog can be used to watch by explicit
                // sets; GetAlertSet then finds a set by its id, and this one reports carol as its
                // owner.
                byId.StartWatching(new[] { queue }, AllProperties);
                Assert.Equal("carol", byId.GetAlertSet("queue-alerts").Owner);
                byId.ChangeWatch(new[] { daveDefault }, AllProperties);
                Assert.Equal("dave-default", byId.GetWatchedAlertSets().Single().Id);
                byId.StopWatching();
                Assert.False(byId.IsWatching());

                // StartWatching with no arguments is the administrator watch, which also sees sets
                // of other owners; it is ended with StopWatchingAlertAdministrator, not
                // StopWatching, and the ids are sorted because no order is promised.
                var administrator = new AlertCatalog(StatisticsManager.GetInstance(dave));
                administrator.StartWatching();
                Assert.Equal(new[] { "dave-default", "queue-alerts" }, administrator.GetWatchedAlertSets().Select(s => s.Id).OrderBy(id => id));
                administrator.StopWatchingAlertAdministrator();
                subscribed.StopWatching();
            }
        }

        /// <summary>
        /// Follows one new set through its life: carol creates and renames it, adds bob as a
        /// subscriber, bob subscribes, carol hands it to bob, and bob removes it, with each step
        /// checked on the other catalog.
        /// </summary>
        [Fact]
        public void AlertSetsAreCreatedChangedSubscribedHandedOverAndRemoved()
        {
            using (var carol = _Fixture.Connect("carol", "carol-secret1"))
            using (var bob = _Fixture.Connect("bob", "bob-secret"))
            {
                var owned = new AlertCatalog(StatisticsManager.GetInstance(carol));
                var carolsChanges = new List<AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property>>();
                // Events arrive on library threads, so the list is touched only under its own
                // lock, both here and in the poll below.
                owned.AlertCatalogChanged += (sender, e) => { lock (carolsChanges) carolsChanges.Add(e); };
                owned.StartWatching(AlertSetCategories.Owned | AlertSetCategories.Shared, AllProperties);
                var shared = new AlertCatalog(StatisticsManager.GetInstance(bob));
                shared.StartWatching(AlertSetCategories.Shared, AllProperties);
                // Before the new set exists, bob's shared watch is empty; the final check that the
                // count is zero relies on this baseline.
                Assert.Empty(shared.GetWatchedAlertSets());

                // No Id is given here; the test reads created.Id only after CreateAlertSet and
                // uses it to find the new set.
                var created = new EditableAlertSet { DisplayString = "Long waits", Description = "Waits over an hour", AccessMode = AlertSetAccessMode.Shared };
                var definition = new AlertDefinition(created, StatisticsTests.Key("standin.queue:LongestWait?standin.Workgroup=Support"));
                // A rule is built with its definition and must still be added to it with
                // AddAlertRule; this rule trips on a time span greater than one hour.
                var rule = new AlertRule(definition, AlertSeverity.Warning) { Condition = NumericTimeSpanCondition.CreateIsGreaterThanCondition(TimeSpan.FromHours(1)) };
                rule.AddAlertAction(new ClientMemoAlertAction());
                definition.AddAlertRule(rule);
                // A fixed timestamp, so the saved Minimum can be compared exactly further on.
                var since = new DateTime(2026, 1, 1);
                definition.AddAlertRule(new AlertRule(definition, AlertSeverity.Critical) { Condition = NumericTimeStampCondition.CreateIsGreaterThanCondition(since) });
                created.AddAlertDefinition(definition);
                owned.CreateAlertSet(created);
                // The new set reaches the watched list only through a server event, so the test
                // polls for its id.
                Assert.True(StandInFixture.WaitFor(() => owned.GetWatchedAlertSets().Any(s => s.Id == created.Id)));
                var longWaits = owned.GetAlertSet(created.Id);
                Assert.Equal("carol", longWaits.Owner);
                var rules = longWaits.AlertDefinitions.Single().AlertRules;
                var longWait = (NumericTimeSpanCondition)rules.Single(r => r.AlertSeverity == AlertSeverity.Warning).Condition;
                // A greater-than condition comes back as a range: the bound becomes Minimum and
                // TimeSpan.MaxValue becomes Maximum, so one hour reads back as one hour to
                // MaxValue.
                Assert.Equal(new[] { TimeSpan.FromHours(1), TimeSpan.MaxValue }, new[] { longWait.Minimum, longWait.Maximum });
                var stamp = (NumericTimeStampCondition)rules.Single(r => r.AlertSeverity == AlertSeverity.Critical).Condition;
                // The timestamp rule follows the same pattern, with the given time as Minimum and
                // DateTime.MaxValue as Maximum.
                Assert.Equal(new[] { since, DateTime.MaxValue }, new[] { stamp.Minimum, stamp.Maximum });

                // A Modify edit is built from the saved set, so only DisplayString differs from
                // it.
                var changed = new EditableAlertSet(EditableAlertSetUpdateOperation.Modify, longWaits) { DisplayString = "Very long waits" };
                owned.UpdateAlertSet(changed);
                Assert.True(StandInFixture.WaitFor(() => owned.GetAlertSet(created.Id).DisplayString == "Very long waits"));
                // The rename must also reach AlertCatalogChanged handlers with the set listed in
                // Changed, not only update the catalog's copy.
                Assert.True(StandInFixture.WaitFor(() => { lock (carolsChanges) return carolsChanges.Any(c => c.Changed.Any(s => s.Id == created.Id)); }));

                // Adding bob as a user subscriber puts the set into bob's shared watch, yet
                // SubscribedByUser stays false until bob subscribes through his own catalog.
                owned.UpdateSubscriptions(new[] { new AlertSetSubscriber("bob", AlertSetSubscriberType.User, AlertSetSubscriberAction.Add, false, false) }, created.Id);
                Assert.True(StandInFixture.WaitFor(() => shared.GetWatchedAlertSets().Any(s => s.Id == created.Id)));
                Assert.False(shared.GetAlertSet(created.Id).SubscribedByUser);
                shared.Subscribe(shared.GetAlertSet(created.Id), true);
                Assert.True(StandInFixture.WaitFor(() => shared.GetAlertSet(created.Id).SubscribedByUser));
                // A subscriber who does not own the set cannot remove it, and the failure is
                // raised as an IceLibException or a subtype of it.
                Assert.ThrowsAny<IceLibException>(() => shared.RemoveAlertSet(created.Id));

                // After the hand-over, bob's catalog shows him as owner and the set leaves carol's
                // Owned and Shared watch; bob can then remove it, which empties his shared watch
                // again.
                owned.TransferOwnership("bob", owned.GetAlertSet(created.Id));
                Assert.True(StandInFixture.WaitFor(() => shared.GetWatchedAlertSets().Any(s => s.Id == created.Id && s.Owner == "bob")));
                Assert.True(StandInFixture.WaitFor(() => !owned.GetWatchedAlertSets().Any(s => s.Id == created.Id)));
                shared.RemoveAlertSet(created.Id);
                Assert.True(StandInFixture.WaitFor(() => shared.GetWatchedAlertSets().Count == 0));
                owned.StopWatching();
                shared.StopWatching();
            }
        }

        /// <summary>
        /// A set whose only rule is a BoolCondition is saved and read back, and the rule still has
        /// the IsTrue comparison; the set is then removed so that only the seeded sets remain.
        /// </summary>
        [Fact]
        public void ABoolRuleComesBackAsItWasSaved()
        {
            using (var carol = _Fixture.Connect("carol", "carol-secret1"))
            {
                var catalog = new AlertCatalog(StatisticsManager.GetInstance(carol));
                catalog.StartWatching(AlertSetCategories.Owned | AlertSetCategories.Shared, AllProperties);
                var created = new EditableAlertSet { DisplayString = "Server down", AccessMode = AlertSetAccessMode.Shared };
                var definition = new AlertDefinition(created, StatisticsTests.Key("standin.system:Running"));
                var rule = new AlertRule(definition, AlertSeverity.Critical) { Condition = BoolCondition.CreateIsTrueCondition() };
                rule.AddAlertAction(new ClientMemoAlertAction());
                definition.AddAlertRule(rule);
                created.AddAlertDefinition(definition);
                catalog.CreateAlertSet(created);
                Assert.True(StandInFixture.WaitFor(() => catalog.GetWatchedAlertSets().Any(s => s.Id == created.Id)));
                Assert.Equal(AlertConditionComparison.IsTrue, catalog.GetAlertSet(created.Id).AlertDefinitions.Single().AlertRules.Single().Condition.Comparison);
                catalog.RemoveAlertSet(created.Id);
                catalog.StopWatching();
            }
        }

        /// <summary>
        /// Alice logs in with a workstation that supports calls because this test places a call;
        /// the other tests connect without a station.
        /// </summary>
        [Fact]
        public void ValuesThatCrossARuleTripAndClearItsAlert()
        {
            using (var alice = _Fixture.Connect("alice", "alice-secret", new WorkstationSettings("7001", SupportedMedia.Call)))
            {
                var catalog = new AlertCatalog(StatisticsManager.GetInstance(alice));
                catalog.StartWatching(AlertSetCategories.Subscribed, AllProperties);
                var queue = catalog.GetAlertSet("queue-alerts");

                var listener = new AlertListener(StatisticsManager.GetInstance(alice));
                var received = new List<AlertNotification>();
                // Only notifications whose sender is this listener are kept; handlers run on
                // library threads, so the list is locked.
                listener.AlertReceived += (sender, e) => { lock (received) if (sender == listener) received.AddRange(e.AlertNotifications); };
                listener.StartWatching(new[] { new AlertFilterKey(queue, AlertActionTargets.ClientMemo) }, AlertListenerFilter.Severity | AlertListenerFilter.Condition);

                // A second call waiting in Support's queue trips the rule (more than one), its hang-up clears it.
                var call = InteractionsManager.GetInstance(alice).MakeCall(new CallInteractionParameters("Workgroup Queue:Support", CallMadeStage.Completed));
                // The test polls until the queue set has an uncleared notification, which the new
                // call's arrival in the queue produces.
                Assert.True(StandInFixture.WaitFor(() => listener.GetAlertNotifications(queue).Any(n => !n.Cleared)));
                // Notifications can also be looked up by statistic key; the value that tripped the
                // rule is 2, the call already waiting plus this one.
                Assert.Equal(2, ((StatisticIntValue)listener.GetAlertNotifications(StatisticsTests.Key(WaitingKey)).Single().Value).Value);
                call.Disconnect();
                // The clearing notification carries the value that cleared the rule: 1, which is
                // no longer more than one.
                Assert.True(StandInFixture.WaitFor(() => { lock (received) return received.Any(n => n.Cleared && ((StatisticIntValue)n.Value).Value == 1); }));
                // The listener still holds exactly one notification for the set, now marked
                // cleared, so the cleared notification took the place of the tripped one.
                Assert.True(listener.GetAlertNotifications(queue).Single().Cleared);

                // ChangeWatchedAlerts takes keys to add and keys to remove; removing the only key
                // leaves the listener with no filter keys before it is stopped.
                listener.ChangeWatchedAlerts(new AlertFilterKey[0], new[] { new AlertFilterKey(queue, AlertActionTargets.ClientMemo) }, false, AlertListenerFilter.Severity);
                Assert.Empty(listener.GetFilterKeys());
                listener.StopWatching();
                catalog.StopWatching();
            }
        }

        /// <summary>
        /// When the owner edits a rule, another user's listener receives the change through
        /// AlertChanged, and each action of the changed rule points back to that same rule object.
        /// </summary>
        [Fact]
        public void AChangedRuleReachesTheListeners()
        {
            using (var carol = _Fixture.Connect("carol", "carol-secret1"))
            using (var alice = _Fixture.Connect("alice", "alice-secret"))
            {
                var aliceCatalog = new AlertCatalog(StatisticsManager.GetInstance(alice));
                aliceCatalog.StartWatching(AlertSetCategories.Subscribed, AllProperties);
                var listener = new AlertListener(StatisticsManager.GetInstance(alice));
                var changes = new List<AlertRuleDelta>();
                listener.AlertChanged += (sender, e) => { lock (changes) changes.AddRange(e.Changes); };
                listener.StartWatching(new[] { new AlertFilterKey(aliceCatalog.GetAlertSet("queue-alerts"), AlertActionTargets.ClientMemo) }, AlertListenerFilter.Severity);

                var owned = new AlertCatalog(StatisticsManager.GetInstance(carol));
                owned.StartWatching(AlertSetCategories.Shared, AllProperties);
                var original = owned.GetAlertSet("queue-alerts");
                var changed = new EditableAlertSet(EditableAlertSetUpdateOperation.Modify, original);
                // The seeded set has one definition with one rule, so Single() reaches the rule in
                // the Modify copy, where it is edited before the update.
                changed.AlertDefinitions.Single().AlertRules.Single().AlertSeverity = AlertSeverity.Critical;
                changed.AlertDefinitions.Single().AlertRules.Single().AddAlertAction(new CustomHandlerAlertAction());
                owned.UpdateAlertSet(changed);
                Assert.True(StandInFixture.WaitFor(() => { lock (changes) return changes.Any(c => c.Rule.AlertSeverity == AlertSeverity.Critical); }));
                // Each action's AlertRule must be the very instance carried in the delta, not an
                // equal copy.
                lock (changes) Assert.All(changes, c => Assert.All(c.Rule.AlertActions, a => Assert.Same(c.Rule, a.AlertRule)));

                // A fresh Modify edit built from the unchanged original writes the set back as it
                // was first read, so later tests see the seeded rule.
                owned.UpdateAlertSet(new EditableAlertSet(EditableAlertSetUpdateOperation.Modify, original));
                listener.StopWatching();
                owned.StopWatching();
                aliceCatalog.StopWatching();
            }
        }
    }
}
