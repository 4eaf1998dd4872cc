/*
 * Exercises InteractionQueue both as a live watch on a user queue and as a one-off read of a
 * workgroup queue. The watched test follows one call from alice to bob through add, attribute
 * changes and removal. It checks that GetContents matches the events and that changing the watched
 * attribute set neither empties nor reloads the contents. The unwatched test reads contents
 * without ever calling StartWatching.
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
    /// <summary>Queue watches and contents against the stand-in.</summary>
    [Collection("Interactions")]
    public class InteractionsQueueTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// Shared by every test in the class through IClassFixture.
        /// </summary>
        private readonly StandInFixture _Fixture;

        public InteractionsQueueTests(StandInFixture fixture)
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

        [Fact]
        public void WatchedQueueSeesInteractionsComeChangeAndLeave()
        {
            using (var alice = _Fixture.Connect("alice", "alice-secret", new WorkstationSettings("7001", SupportedMedia.Call)))
            using (var bob = _Fixture.Connect("bob", "bob-secret", new WorkstationSettings("7002", SupportedMedia.Call)))
            {
                var queue = new InteractionQueue(InteractionsManager.GetInstance(bob), new QueueId(QueueType.User, "bob"));
                var added = new List<Interaction>();
                var changed = new List<string>();
                var removed = new List<Interaction>();
                queue.InteractionAdded += (s, e) => { lock (added) added.Add(e.Interaction); };
                queue.InteractionChanged += (s, e) => { lock (changed) changed.AddRange(e.InteractionAttributeNames); };
                queue.InteractionRemoved += (s, e) => { lock (removed) removed.Add(e.Interaction); };
                queue.StartWatching(new[] { InteractionAttributeName.State, InteractionAttributeName.RemoteName });
                // bob's user queue starts empty, so the call below is the first and only add.
                Assert.Empty(queue.GetContents());

                var call = InteractionsManager.GetInstance(alice).MakeCall(new CallInteractionParameters("bob", CallMadeStage.Completed));
                Assert.True(Eventually(() => { lock (added) return added.Count == 1; }));
                var incoming = added[0];
                // RemoteName and State can be read at once because they were in the watched set
                // when the item was added.
                Assert.Equal("Alice Stand-In", incoming.RemoteName);
                Assert.Equal(InteractionState.Alerting, incoming.State);
                // Assert.Same shows the queue hands out the very instance it raised in
                // InteractionAdded.
                Assert.Same(incoming, queue.GetContents().Single());

                // Adds Notes to the watched set and removes nothing.
                queue.ChangeWatchedAttributes(new[] { InteractionAttributeName.Notes }, new string[0], false);
                Assert.True(queue.IsWatching(InteractionAttributeName.Notes));
                // Dropping a column brings no values: the reply lists nothing and the contents stay.
                queue.ChangeWatchedAttributes(new string[0], new[] { InteractionAttributeName.RemoteName }, false);
                Assert.Same(incoming, queue.GetContents().Single());
                // Dropping RemoteName must not be reported as the interaction leaving.
                lock (removed) Assert.Empty(removed);
                incoming.Pickup();
                Assert.True(Eventually(() => incoming.State == InteractionState.Connected));
                Assert.True(Eventually(() => { lock (changed) return changed.Contains(InteractionAttributeName.State); }));
                incoming.SetStringAttribute(InteractionAttributeName.Notes, "picked up");
                // Notes is now watched, so its new value arrives through the queue without a fresh
                // read.
                Assert.True(Eventually(() => incoming.GetWatchedStringAttribute(InteractionAttributeName.Notes) == "picked up"));

                call.Disconnect();
                Assert.True(Eventually(() => { lock (removed) return removed.Count == 1; }));
                // Removal hands back the same instance that was added.
                Assert.Same(incoming, removed[0]);
                // Contents may shrink after the removed event, so the empty check is polled too.
                Assert.True(Eventually(() => queue.GetContents().Count == 0));

                queue.StopWatching();
                Assert.False(queue.IsWatching());
            }
        }

        [Fact]
        public void UnwatchedQueueGivesItsContents()
        {
            // dave connects with no station settings; a workgroup queue's contents can be read
            // without any watch.
            using (var dave = _Fixture.Connect("dave", "dave-secret1"))
            {
                var queue = new InteractionQueue(InteractionsManager.GetInstance(dave), new QueueId(QueueType.Workgroup, "Support"));
                var contents = queue.GetContents();
                // Sorted before comparing so the check does not depend on the order the contents
                // come in.
                Assert.Equal(new long[] { 900001, 900002 }, contents.Select(i => i.InteractionId.Id).OrderBy(id => id).ToArray());
                Assert.Equal("Lee Caller", contents.Single(i => i.InteractionId.Id == 900002).GetStringAttribute(InteractionAttributeName.RemoteName));
                // An unknown workgroup yields an empty list rather than an exception.
                Assert.Empty(new InteractionQueue(InteractionsManager.GetInstance(dave), new QueueId(QueueType.Workgroup, "Nobody")).GetContents());
            }
        }
    }
}
