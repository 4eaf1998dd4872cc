/*
 * Checks consult transfers, conferences, direct station and remote-number connections, phone
 * number lookups, wrap-up assignments and auto-answer against the fixture's server. Outside places
 * an external call and watches its state, user queues, consult id and conference id, so later
 * checks can read them through typed properties or watched values as the server pushes changes.
 * Updates arrive on event threads, so waits poll for up to 15 seconds and lists filled by handlers
 * are locked. The Interactions collection attribute makes xUnit run these tests one after another
 * with the call tests rather than in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Interactions
{
    /// <summary>Consult transfers, conferences, connections, number details, wrap-up and auto-answer against the stand-in.</summary>
    [Collection("Interactions")]
    public class InteractionsTransferTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public InteractionsTransferTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>Events come on other threads; a loaded machine may take a while.</summary>
        private static bool Eventually(Func<bool> condition)
        {
            // A timeout returns false, and the asserts turn that into a failure instead of a hang.
            return StandInFixture.WaitFor(condition, 15000);
        }

        private IceLib.Connection.Session Alice()
        {
            // Every test here acts as alice at station 7001, for calls only.
            return _Fixture.Connect("alice", "alice-secret", new WorkstationSettings("7001", SupportedMedia.Call));
        }

        private static Interaction Outside(InteractionsManager manager, string number)
        {
            var call = manager.MakeCall(new CallInteractionParameters(number, CallMadeStage.Completed));
            // Watching these four attributes lets tests read State, UserQueueNames and
            // ConsultCallId as properties and the conference id as a watched string.
            call.StartWatching(new[] { InteractionAttributeName.State, InteractionAttributeName.UserQueueNames, InteractionAttributeName.ConsultCallId, "Eic_ConferenceId" });
            return call;
        }

        [Fact]
        public void ConsultTransferSpeaksConcludesAndCancels()
        {
            using (var alice = Alice())
            {
                var manager = InteractionsManager.GetInstance(alice);
                var caller = Outside(manager, "3175550111");
                // The consult starts with the agent talking to the consult party, so the original
                // caller goes on hold.
                var consult = manager.MakeConsultTransfer(new ConsultTransferParameters("bob", caller.InteractionId));
                Assert.Equal(ConsultTransferParticipants.Agent | ConsultTransferParticipants.Consult, consult.SpeakingTo);
                Assert.True(Eventually(() => caller.State == InteractionState.Held));
                // The held call points at the consult leg through its ConsultCallId.
                Assert.Equal(consult.ConsultInteractionId, caller.ConsultCallId);

                int speakersChanged = 0;
                // The counter is checked only after the caller has reconnected, which comes from
                // the speaker change below.
                consult.SpeakersChanged += (s, e) => speakersChanged++;
                // Switching to agent and caller takes the caller off hold, so its state returns to
                // Connected.
                consult.ChangeSpeakers(ConsultTransferParticipants.Agent | ConsultTransferParticipants.Caller);
                Assert.True(Eventually(() => caller.State == InteractionState.Connected));
                Assert.Equal(1, speakersChanged);
                // A separate interaction object for the consult leg is needed to observe its
                // Morphed event and its disconnect.
                var consultShown = manager.CreateInteraction(consult.ConsultInteractionId);
                Interaction morphedTo = null;
                consultShown.Morphed += (s, e) => morphedTo = e.Interaction;
                consultShown.StartWatching(new[] { InteractionAttributeName.State });
                // Concluding hands the caller to the consulted user: the caller's user queues
                // become exactly ["bob"] and it alerts there. The consult leg morphs into the
                // caller's id and disconnects.
                consult.Conclude();
                Assert.True(Eventually(() => caller.UserQueueNames.SequenceEqual(new[] { "bob" }) && caller.State == InteractionState.Alerting));
                Assert.True(Eventually(() => morphedTo != null && consultShown.IsDisconnected));
                Assert.Equal(caller.InteractionId, morphedTo.InteractionId);

                var second = Outside(manager, "3175550112");
                var cancelled = manager.MakeConsultTransfer(new ConsultTransferParameters("carol", second.InteractionId));
                var consultCallShown = manager.CreateInteraction(cancelled.ConsultInteractionId);
                consultCallShown.StartWatching(new[] { InteractionAttributeName.State });
                // Cancelling drops the consult leg and reconnects the held call, which then has no
                // consult id.
                cancelled.Cancel();
                Assert.True(Eventually(() => consultCallShown.IsDisconnected));
                Assert.True(Eventually(() => second.State == InteractionState.Connected && second.ConsultCallId == null));
                // Id 42 names no call the server holds, so the consult is refused.
                Assert.ThrowsAny<IceLibException>(() => manager.MakeConsultTransfer(new ConsultTransferParameters("bob", new InteractionId(42))));

                var consultCall = manager.ConsultMakeCall("carol", CallMadeStage.Completed);
                Assert.Equal("Carol Stand-In", consultCall.GetStringAttribute(InteractionAttributeName.RemoteName));
                // The callback id 42 is unknown, so this overload fails with MakeCallException
                // rather than placing the call.
                Assert.Throws<MakeCallException>(() => manager.ConsultMakeCall(new CallInteractionParameters("carol", CallMadeStage.Completed) { CallbackInteractionId = new InteractionId(42) }));
            }
        }

        [Fact]
        public void ConferencesGatherTheirParties()
        {
            using (var alice = Alice())
            {
                var manager = InteractionsManager.GetInstance(alice);
                // Watches alice's own user queue. Handlers lock their lists because they run on
                // event threads.
                var queue = new InteractionQueue(manager, new QueueId(QueueType.User, "alice"));
                var changed = new List<ConferenceInteractionAttributesEventArgs>();
                var left = new List<Interaction>();
                queue.ConferenceInteractionChanged += (s, e) => { lock (changed) changed.Add(e); };
                queue.ConferenceInteractionRemoved += (s, e) => { lock (left) left.Add(e.ConferenceItem); };
                // State is watched because the Hold check below looks for a conference change that
                // names State.
                queue.StartWatching(new[] { InteractionAttributeName.State });
                var first = Outside(manager, "3175550121");
                var second = Outside(manager, "3175550122");
                // A new conference from two calls gets a non-zero id, and each party's
                // Eic_ConferenceId becomes that id as a decimal string.
                var conference = manager.MakeNewConference(new[] { first, second });
                Assert.NotEqual(0, conference.ConferenceId.Id);
                Assert.True(Eventually(() => first.GetWatchedStringAttribute("Eic_ConferenceId") == conference.ConferenceId.Id.ToString()));

                // The parties leave the queue's plain items and show as the conference's items, under the first.
                Assert.True(Eventually(() => queue.GetConferenceContents(conference.ConferenceId).Count == 2));
                Assert.All(queue.GetConferenceContents(conference.ConferenceId), item => Assert.Same(first, item.ParentInteraction));
                // The second party leaves the queue's plain contents once it joins the conference.
                Assert.True(Eventually(() => !queue.GetContents().Contains(second)));
                // Putting a party on hold is reported as a conference item change that names
                // State.
                second.Hold(true);
                Assert.True(Eventually(() => { lock (changed) return changed.Any(e => e.ConferenceItem == second && e.InteractionAttributeNames.Contains(InteractionAttributeName.State)); }));
                // A fresh session for the same user sees both conference items on its first read,
                // with no wait after watching starts.
                using (var again = Alice())
                {
                    var seen = new InteractionQueue(InteractionsManager.GetInstance(again), new QueueId(QueueType.User, "alice"));
                    seen.StartWatching(new[] { InteractionAttributeName.State });
                    Assert.Equal(2, seen.GetConferenceContents(conference.ConferenceId).Count);
                }

                // Parties now are the two originals, the added outside call and the invited user,
                // which makes 4.
                conference.AddParties(new[] { Outside(manager, "3175550123") });
                var invited = conference.InviteParty(new InvitePartyParameters("bob"));
                Assert.Equal(4, conference.GetParties().Count);
                Assert.Contains(invited, conference.GetParties());
                Assert.True(Eventually(() => queue.GetConferenceContents(conference.ConferenceId).Count == 4));
                // Disconnecting a party raises the removed event for it and drops the conference
                // items from 4 to 3.
                second.Disconnect();
                Assert.True(Eventually(() => { lock (left) return left.Contains(second); }));
                Assert.True(Eventually(() => queue.GetConferenceContents(conference.ConferenceId).Count == 3));

                // Inviting a party onto a call that is not in a conference makes a call to the
                // invited number and gives it a conference id.
                var pair = manager.InviteParty(Outside(manager, "3175550124").InteractionId, new InvitePartyParameters("3175550125"));
                Assert.Equal("3175550125", pair.GetStringAttribute(InteractionAttributeName.RemoteAddress));
                Assert.NotEqual(string.Empty, pair.GetStringAttribute("Eic_ConferenceId"));

                // Creating a conference object for unknown id 77 does not throw, but querying its
                // parties asks the server and does.
                var unknown = new InteractionConference(manager, InteractionType.Call, new ConferenceId(77));
                Assert.ThrowsAny<IceLibException>(() => unknown.GetParties());
                // A conference id of 0 is rejected when the object is built.
                Assert.Throws<ArgumentException>(() => new InteractionConference(manager, InteractionType.Call, new ConferenceId(0)));
            }
        }

        [Fact]
        public void ConnectionsNumbersWrapUpAndAutoAnswer()
        {
            using (var alice = Alice())
            using (var dave = _Fixture.Connect("dave", "dave-secret1", new WorkstationSettings("7004", SupportedMedia.Call)))
            {
                var manager = InteractionsManager.GetInstance(alice);
                // Connecting to a station puts the station's number in the remote address; an
                // unknown station such as 9999 is refused.
                var station = manager.MakeStationConnection("7101");
                Assert.Equal("7101", station.GetStringAttribute(InteractionAttributeName.RemoteAddress));
                var remote = manager.MakeRemoteNumberConnection("3175550130");
                Assert.Equal("C", remote.GetStringAttribute(InteractionAttributeName.State));
                Assert.Throws<MakeCallException>(() => manager.MakeStationConnection("9999"));

                // Details come back in request order. The extension maps to bob's user queue, and
                // "(317) 555-0140" normalizes to "+13175550140" as an external number.
                var numbers = manager.QueryPhoneNumberDetails(new[] { "7002", "(317) 555-0140" });
                Assert.True(numbers[0].Internal);
                Assert.Equal(QueueType.User, numbers[0].QueueType);
                Assert.Equal("bob", numbers[0].QueueName);
                Assert.Equal("7002", numbers[0].Extension);
                Assert.Equal("+13175550140", numbers[1].NormalizedText);
                Assert.False(numbers[1].Internal);

                // The third argument is the segment id, as the SegmentId check of the second
                // assignment shows.
                var assignment = new WrapUpAssignment(remote.InteractionId, remote.InteractionId, 1, "RESOLVED", DateTime.UtcNow);
                manager.AddWrapUpAssignment(assignment);
                // Watching starts after the first add, so the first read already holds RESOLVED.
                remote.StartWatching(new[] { InteractionAttributeName.WrapUpAssignments });
                Assert.Equal("RESOLVED", remote.WrapUpAssignments.Single().WrapUpCode);
                // A '|' inside a quoted value is part of the value, not a separator between assignments.
                manager.AddWrapUpAssignment(new WrapUpAssignment(remote.InteractionId, remote.InteractionId, 2, "SOLD|UPSELL", DateTime.UtcNow));
                // The wait allows for the push of the second assignment, and the sequence check
                // then requires exactly two in add order.
                Assert.True(Eventually(() => remote.WrapUpAssignments.Count >= 2));
                Assert.Equal(new[] { "RESOLVED", "SOLD|UPSELL" }, remote.WrapUpAssignments.Select(a => a.WrapUpCode));
                Assert.Equal(2, remote.WrapUpAssignments[1].SegmentId);

                var answered = new List<Interaction>();
                // The handler is on Dave's manager because his station is the one that answers
                // automatically.
                InteractionsManager.GetInstance(dave).InteractionAutoAnswered += (s, e) => { lock (answered) answered.Add(e.Interaction); };
                manager.MakeCall(new CallInteractionParameters("dave", CallMadeStage.Completed));
                Assert.True(Eventually(() => { lock (answered) return answered.Count == 1; }));
                // The answered call shows the same state string as the remote-number connection
                // above.
                Assert.Equal("C", answered[0].GetStringAttribute(InteractionAttributeName.State));
            }
        }
    }
}
