/*
 * Exercises the interactions manager over sessions that the shared fixture opens against its
 * server. The tests place calls synchronously and asynchronously, rebuild interactions from their
 * ids, and write attributes through one session while a second session watches the same
 * interaction. Callbacks arrive on other threads, so results are gathered under locks and polled
 * with a 15-second wait. The last test uses a subclass of the watched attribute cache whose
 * overrides only record "start", "change" and "stop", so the order the cache keeps between threads
 * can be checked without any server call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Interactions
{
    /// <summary>Making calls, interactions by id and their attributes against the stand-in.</summary>
    [Collection("Interactions")]
    public class InteractionsCallTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// One fixture instance is shared by every test in the class, as xUnit's IClassFixture
        /// provides, so all sessions reach the same server and its data.
        /// </summary>
        private readonly StandInFixture _Fixture;

        public InteractionsCallTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>Events come on other threads; a loaded machine may take a while.</summary>
        private static bool Eventually(Func<bool> condition)
        {
            // Tests assert on the returned flag, so a condition that never holds fails the test
            // after 15000 ms instead of blocking it.
            return StandInFixture.WaitFor(condition, 15000);
        }

        /// <summary>
        /// The users alice and bob log in with their name plus "-secret"; every other user adds
        /// "-secret1", so Connect("carol", "7003") uses "carol-secret1". Each session registers its
        /// station for calls only.
        /// </summary>
        private IceLib.Connection.Session Connect(string user, string station)
        {
            return _Fixture.Connect(user, user == "alice" || user == "bob" ? user + "-secret" : user + "-secret1", new WorkstationSettings(station, SupportedMedia.Call));
        }

        [Fact]
        public void MakeCallReachesTheCalleeAndRefusesWhatCannotBeDialed()
        {
            using (var alice = Connect("alice", "7001"))
            {
                var manager = InteractionsManager.GetInstance(alice);
                Interaction made = null;
                // The CallMade check runs straight after MakeCall with no wait, so the test
                // expects the event to have fired before MakeCall returned.
                manager.CallMade += (s, e) => made = e.Interaction;

                var call = manager.MakeCall(new CallInteractionParameters("bob", CallMadeStage.Completed) { Notes = "about the order" });
                Assert.Same(call, made);
                Assert.Equal("Bob Stand-In", call.GetStringAttribute(InteractionAttributeName.RemoteName));
                Assert.Equal("about the order", call.GetStringAttribute(InteractionAttributeName.Notes));
                using (var bob = Connect("bob", "7002"))
                {
                    // Bob connects only after the call exists. Single throws if his user queue
                    // holds no item or more than one, so the queue must hold just this incoming
                    // call.
                    var incoming = new InteractionQueue(InteractionsManager.GetInstance(bob), new QueueId(QueueType.User, "bob")).GetContents().Single();
                    Assert.Equal("Alice Stand-In", incoming.GetStringAttribute(InteractionAttributeName.RemoteName));
                    Assert.Equal("A", incoming.GetStringAttribute(InteractionAttributeName.State));
                }

                var outside = manager.MakeCall(new CallInteractionParameters("317 555 0100", CallMadeStage.Completed));
                // The typed State and RemoteAddress properties are read only after these two
                // attributes are watched.
                outside.StartWatching(new[] { InteractionAttributeName.State, InteractionAttributeName.RemoteAddress });
                Assert.Equal(InteractionState.Connected, outside.State);
                Assert.Equal("317 555 0100", outside.RemoteAddress);

                var async = new List<Interaction>();
                // The completion callback runs on another thread, so the list is locked both when
                // it is filled and when the wait counts it.
                manager.MakeCallAsync(new CallInteractionParameters("7003", CallMadeStage.Completed), (s, e) => { lock (async) async.Add(e.Interaction); }, null);
                Assert.True(Eventually(() => { lock (async) return async.Count == 1; }));
                // Reading index 0 without the lock is done only after the wait has seen exactly
                // one entry.
                Assert.Equal("Carol Stand-In", async[0].GetStringAttribute(InteractionAttributeName.RemoteName));

                // A target that is neither a user nor a dialable number is refused at the station
                // with InvalidStation.
                var refused = Assert.Throws<MakeCallException>(() => manager.MakeCall(new CallInteractionParameters("nobody", CallMadeStage.Completed)));
                Assert.Equal(MakeCallFailureCode.InvalidStation, refused.MakeCallFailureCode);
            }
            // Dave connects here without workstation settings, so he has no active station. The
            // call is refused with StationNotActive even though its target is valid.
            using (var stationless = _Fixture.Connect("dave", "dave-secret1"))
            {
                var refused = Assert.Throws<MakeCallException>(() => InteractionsManager.GetInstance(stationless).MakeCall(new CallInteractionParameters("alice", CallMadeStage.Completed)));
                Assert.Equal(MakeCallFailureCode.StationNotActive, refused.MakeCallFailureCode);
            }
        }

        [Fact]
        public void InteractionFromAnIdHasItsTypeAndAnUnknownIdIsRefused()
        {
            using (var carol = Connect("carol", "7003"))
            {
                var manager = InteractionsManager.GetInstance(carol);
                // Id 900001 already exists on the server as a call, so CreateInteraction hands
                // back the CallInteraction subtype.
                var interaction = manager.CreateInteraction(new InteractionId(900001));
                Assert.IsType<CallInteraction>(interaction);
                Assert.Equal("Pat Customer", interaction.GetStringAttribute(InteractionAttributeName.RemoteName));

                InteractionCompletedEventArgs fromAsync = null;
                // The callback stores its arguments on another thread. The wait below polls for
                // them before the error and type are checked.
                manager.CreateInteractionAsync(new InteractionId(900002), (s, e) => fromAsync = e, null);
                Assert.True(Eventually(() => fromAsync != null));
                Assert.Null(fromAsync.Error);
                Assert.IsType<CallInteraction>(fromAsync.Interaction);

                // The lambda covers both creating the interaction and reading from it, so the test
                // passes whichever step asks the server and fails for the unknown id.
                Assert.ThrowsAny<IceLibException>(() => manager.CreateInteraction(new InteractionId(123)).GetStringAttribute(InteractionAttributeName.RemoteName));
            }
        }

        [Fact]
        public void AttributesAreSetReadAndWatched()
        {
            using (var carol = Connect("carol", "7003"))
            using (var dave = Connect("dave", "7004"))
            {
                // Carol watches and Dave writes on the same interaction, so each change has to
                // travel through the server before the watcher sees it.
                var watched = InteractionsManager.GetInstance(carol).CreateInteraction(new InteractionId(900001));
                var changed = new List<string>();
                // Collects the attribute names of every change event. The list is locked because
                // events arrive on other threads and are read at the end.
                watched.AttributesChanged += (s, e) => { lock (changed) changed.AddRange(e.InteractionAttributeNames); };
                // Custom_Region is left out of this list, so its change must never appear among
                // the reported names.
                watched.StartWatching(new[] { InteractionAttributeName.RemoteName, InteractionAttributeName.AccountCodeId, "Custom_Priority" });
                Assert.Equal("Pat Customer", watched.RemoteName);

                var other = InteractionsManager.GetInstance(dave).CreateInteraction(new InteractionId(900001));
                other.SetRemoteName("Pat Q. Customer");
                Assert.True(Eventually(() => watched.RemoteName == "Pat Q. Customer"));
                other.SetStringAttributes(new Dictionary<string, string> { { "Custom_Priority", "high" }, { "Custom_Region", "north" } });
                Assert.True(Eventually(() => watched.GetWatchedStringAttribute("Custom_Priority") == "high"));
                other.SetAccountCodeId("ACC-7");
                Assert.True(Eventually(() => watched.AccountCodeId == "ACC-7"));
                lock (changed)
                {
                    Assert.Contains(InteractionAttributeName.RemoteName, changed);
                    Assert.DoesNotContain("Custom_Region", changed);
                }

                // These writes are read back through Dave's own session, not through the watcher.
                other.SetStateDescription("Reviewing");
                other.AppendStringAttribute("Custom_Log", "one", ";");
                other.AppendStringAttribute("Custom_Log", "two", ";");
                other.AppendNote("called back");
#pragma warning disable 618
                // Warning 618 is suppressed because SetWrapUpCodeId is marked obsolete.
                other.SetWrapUpCodeId("SOLD");
#pragma warning restore 618
                var when = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc);
                other.SetDateTimeAttribute("Custom_FollowUp", when);
                // Custom_Region was never watched, yet a direct query still returns the value
                // written earlier.
                var values = other.GetStringAttributes(new[] { InteractionAttributeName.StateDescription, "Custom_Log", "Custom_Region" });
                Assert.Equal("Reviewing", values[InteractionAttributeName.StateDescription]);
                // Appending "one" and then "two" with ";" as the separator gives "one;two".
                Assert.Equal("one;two", values["Custom_Log"]);
                Assert.Equal("north", values["Custom_Region"]);
                // The check uses Contains because appending keeps whatever notes text was already
                // there.
                Assert.Contains("called back", other.GetStringAttribute(InteractionAttributeName.Notes));
                // Whole seconds go to the server, corrected by the session's clock skew both ways.
                Assert.InRange((other.GetDateTimeAttribute("Custom_FollowUp").ToUniversalTime() - when).TotalSeconds, -2, 2);
                // WrapUpCodeId is watched from here on and Custom_Priority is dropped. The typed
                // WrapUpCodeId read below relies on the value written earlier being fetched when
                // the watch is added.
                watched.ChangeWatchedAttributes(new[] { InteractionAttributeName.WrapUpCodeId }, new[] { "Custom_Priority" }, false);
#pragma warning disable 618
                Assert.Equal("SOLD", watched.WrapUpCodeId);
#pragma warning restore 618

                // Once watching stops, GetStringAttribute goes to the server, so the new name is
                // read at once without waiting for an event.
                watched.StopWatching();
                other.SetRemoteName("Pat Unwatched");
                Assert.Equal("Pat Unwatched", watched.GetStringAttribute(InteractionAttributeName.RemoteName));
                Assert.False(watched.IsWatching());
                // InteractionFromAnIdHasItsTypeAndAnUnknownIdIsRefused reads the interaction's first name.
                other.SetRemoteName("Pat Customer");

                // A stop made on another thread while a change is being sent reaches the server after it.
                var cache = new OrderedWatchCache(InteractionsManager.GetInstance(carol));
                // This object is the key under which the cache tracks this watcher's start, change
                // and stop.
                var watcher = new object();
                cache.StartWatching(watcher, new[] { AttributeKey.GetKey("Custom_Priority") });
                Thread stopper = null;
                // The hook runs inside the change and starts a thread that calls StopWatching,
                // then joins it for at most one second. The stop is expected to wait for the
                // change in progress, so the join times out and "change" is recorded before
                // "stop".
                cache.WhileChanging = () => { stopper = new Thread(() => cache.StopWatching(watcher)); stopper.Start(); stopper.Join(1000); };
                cache.ChangeWatchedAttributes(watcher, new[] { AttributeKey.GetKey("Custom_Region") }, null, false);
                // Waits until the stopper finishes, so "stop" is recorded before the order is
                // checked.
                stopper.Join();
                Assert.Equal(new[] { "start", "change", "stop" }, cache.Calls);
            }
        }

        /// <summary>Records the order of the server calls that a watched attribute cache makes.</summary>
        private class OrderedWatchCache : WatchedAttributeCache
        {
            /// <summary>
            /// Locked on every add because StopWatchingImpl can run on the stopper thread while the
            /// change is still recording.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            public Action WhileChanging;

            public OrderedWatchCache(InteractionsManager manager) : base(manager, typeof(object)) { }

            protected override Action StartWatchingImpl(AttributeKey[] attributeKeys)
            {
                lock (Calls) Calls.Add("start");
                return null;
            }

            protected override Action ChangeWatchedAttributesImpl(AttributeKey[] attributeKeys, bool removeOnly)
            {
                // The hook is cleared before it runs, so only the first change invokes it and a
                // later change records plainly.
                var whileChanging = WhileChanging;
                WhileChanging = null;
                // The hook runs before "change" is recorded, so any call that completed during it
                // would show ahead of "change" in the list.
                if (whileChanging != null) whileChanging();
                lock (Calls) Calls.Add("change");
                return null;
            }

            protected override void StopWatchingImpl()
            {
                lock (Calls) Calls.Add("stop");
            }
        }
    }
}
