/*
 * Tests supervisor assistance through InteractionsManager. An agent session sends assistance
 * requests; a supervisor session sees them in SupervisorAssistanceList and accepts, ignores or
 * messages them; the agent's AgentAssistanceList and AssistanceItem objects follow the resulting
 * state, participant and message changes. AgentHelpResponse carries a separate help request and
 * answer between the same two sessions. Events arrive on other threads, so each handler appends
 * under a lock and the test polls with StandInFixture.WaitFor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.Tests.Session;
using Xunit;

#pragma warning disable 618 // AgentHelpResponse is obsolete but still a job of the library.

namespace PELMEDEX.Tests.Interactions
{
    /// <summary>Supervisor assistance between an agent (carol) and her workgroup's supervisor (bob).</summary>
    public class AssistanceTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// xUnit's IClassFixture shares one fixture instance across all tests in this class.
        /// </summary>
        private readonly StandInFixture _Fixture;

        public AssistanceTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void AgentAsksSupervisorAcceptsTalksAndAgentCompletes()
        {
            using (var carol = _Fixture.Connect("carol", "carol-secret1"))
            using (var bob = _Fixture.Connect("bob", "bob-secret"))
            {
                var carolManager = InteractionsManager.GetInstance(carol);
                var supervisorList = new SupervisorAssistanceList(InteractionsManager.GetInstance(bob));
                var added = new List<AssistanceItem>();
                var removed = new List<string>();
                supervisorList.ItemAdded += (s, e) => { lock (added) added.Add(e.AssistanceItem); };
                supervisorList.ItemRemoved += (s, e) => { lock (removed) removed.Add(e.AssistanceItemId); };
                // The supervisor list watches before any request is sent, so the request arrives
                // through ItemAdded rather than as part of an initial load.
                supervisorList.StartWatching();
                var agentList = new AgentAssistanceList(carolManager);
                agentList.StartWatching();
                var helpRequests = new List<AgentHelpRequest>();
                // The manager holds help responses weakly: the test keeps its own.
                var supervisorHelp = new AgentHelpResponse(InteractionsManager.GetInstance(bob));
                supervisorHelp.AgentHelpRequested += (s, e) => { lock (helpRequests) helpRequests.Add(e.AgentHelpRequest); };
                var answers = new List<string>();
                var agentHelp = new AgentHelpResponse(carolManager);
                agentHelp.AgentHelpResponseReceived += (s, e) => { lock (answers) answers.Add(e.Responder + ": " + e.Response); };

                // The returned item is the agent's own AssistanceItem. The supervisor sees the
                // same id, under the agent's Support workgroup, with the request text as its only
                // message.
                var item = carolManager.SendAssistanceRequest(new SendAssistanceRequestParameters(new InteractionId(900001), "The customer wants a refund"));
                Assert.True(StandInFixture.WaitFor(() => { lock (added) return added.Count == 1; }));
                Assert.Equal(item.AssistanceItemId, added[0].AssistanceItemId);
                Assert.Equal("Support", added[0].Workgroup);
                Assert.Equal("The customer wants a refund", added[0].Messages.Single().Message);
                Assert.True(StandInFixture.WaitFor(() => agentList.GetAssistanceRequests().Any(i => i.AssistanceItemId == item.AssistanceItemId)));

                var states = new List<AssistanceItemState>();
                var messages = new List<string>();
                var participants = new List<string>();
                item.StateChanged += (s, e) => { lock (states) states.Add(e.AssistanceItemState); };
                item.MessageAdded += (s, e) => { lock (messages) messages.Add(e.Message.Participant.UserId + ": " + e.Message.Message); };
                item.ParticipantAdded += (s, e) => { lock (participants) participants.Add(e.Participant.UserId); };
                // The list's own item for the request is watched first: the item watched second
                // takes its state and participants from it.
                var listed = agentList.GetAssistanceRequests().Single(i => i.AssistanceItemId == item.AssistanceItemId);
                listed.StartWatching();
                item.StartWatching();
                // These are checked right after StartWatching, without any wait. The second item
                // already has the participant, workgroup and first message taken from the list's
                // item.
                Assert.Equal("carol", item.Participants.Single().UserId);
                Assert.Equal("Support", item.Workgroup);
                Assert.Equal("The customer wants a refund", item.Messages.Single().Message);

                // Accepting with a message reaches the agent's item as one message, one new
                // participant (the supervisor) and a single Accepted state change.
                supervisorList.Accept(item.AssistanceItemId, "On my way");
                Assert.True(StandInFixture.WaitFor(() => { lock (messages) return messages.Count == 1; }));
                Assert.Equal("bob: On my way", messages[0]);
                Assert.Equal(new[] { "bob" }, participants);
                Assert.Equal(AssistanceItemState.Accepted, states.Single());

                // At this point the supervisor's list holds only this request. Its item is watched
                // here before SendMessage is used on it.
                var bobItem = supervisorList.GetAssistanceRequests().Single();
                bobItem.StartWatching();
                bobItem.SendMessage("Offer a voucher");
                Assert.True(StandInFixture.WaitFor(() => { lock (messages) return messages.Count == 2; }));
                Assert.Equal("bob: Offer a voucher", messages[1]);

                // The request also reaches the supervisor as an AgentHelpRequest naming the agent.
                // The answer sent back arrives at the agent's AgentHelpResponse as responder and
                // text.
                Assert.True(StandInFixture.WaitFor(() => { lock (helpRequests) return helpRequests.Count == 1; }));
                Assert.Equal("carol", helpRequests[0].Agent);
                supervisorHelp.SendResponse(helpRequests[0], true, "Coming");
                Assert.True(StandInFixture.WaitFor(() => { lock (answers) return answers.Contains("bob: Coming"); }));

                // Completion by the agent ends the request. The state becomes Completed, the item
                // leaves the supervisor's list, and a later message from the supervisor throws.
                item.Complete();
                Assert.True(StandInFixture.WaitFor(() => { lock (states) return states.Contains(AssistanceItemState.Completed); }));
                Assert.True(StandInFixture.WaitFor(() => { lock (removed) return removed.Contains(item.AssistanceItemId); }));
                Assert.Throws<IceLibException>(() => bobItem.SendMessage("Too late"));

                // A second request, accepted and then ignored, checks how a participant change is
                // reported.
                var ignored = carolManager.SendAssistanceRequest(new SendAssistanceRequestParameters(new InteractionId(0), "Second question"));
                Assert.True(StandInFixture.WaitFor(() => { lock (added) return added.Count == 2; }));
                var changed = new List<AssistanceParticipantAction>();
                ignored.ParticipantChanged += (s, e) => { lock (changed) changed.Add(e.Participant.Action); };
                ignored.StartWatching();
                supervisorList.Accept(ignored.AssistanceItemId, "Looking");
                Assert.True(StandInFixture.WaitFor(() => ignored.Participants.Any(p => p.UserId == "bob")));
                // Watched second, the list's item holds each participant and message once.
                Assert.True(StandInFixture.WaitFor(() => ignored.Messages.Count == 2));
                var listedIgnored = agentList.GetAssistanceRequests().Single(i => i.AssistanceItemId == ignored.AssistanceItemId);
                listedIgnored.StartWatching();
                // Participants are compared sorted because their order is not asserted. Messages
                // are compared in order, with the request text first.
                Assert.Equal(new[] { "bob", "carol" }, listedIgnored.Participants.Select(p => p.UserId).OrderBy(u => u));
                Assert.Equal(new[] { "Second question", "Looking" }, listedIgnored.Messages.Select(m => m.Message));
                listedIgnored.StopWatching();
                // Ignoring reports the supervisor's participant as Ignored through
                // ParticipantChanged and drops the request from the supervisor's list.
                supervisorList.Ignore(ignored.AssistanceItemId, "Busy");
                Assert.True(StandInFixture.WaitFor(() => { lock (changed) return changed.Contains(AssistanceParticipantAction.Ignored); }));
                Assert.Equal(AssistanceParticipantAction.Ignored, ignored.Participants.Single(p => p.UserId == "bob").Action);
                Assert.True(StandInFixture.WaitFor(() => { lock (removed) return removed.Contains(ignored.AssistanceItemId); }));
                ignored.StopWatching();

                // Every watch is stopped, ending with the supervisor list, which then reports that
                // it no longer watches.
                bobItem.StopWatching();
                listed.StopWatching();
                item.StopWatching();
                agentList.StopWatching();
                supervisorList.StopWatching();
                Assert.False(supervisorList.IsWatching());
                // Keeps agentHelp reachable up to this point so the weakly held response, and the
                // handler that records answers, survive the earlier wait.
                GC.KeepAlive(agentHelp);
            }
        }

        [Fact]
        public void RequestsOutsideAWorkgroupOrUnknownAreRefused()
        {
            using (var bob = _Fixture.Connect("bob", "bob-secret"))
            {
                // Bob's one workgroup has no supervisor but bob.
                Assert.Throws<IceLibException>(() => InteractionsManager.GetInstance(bob).SendAssistanceRequest(new SendAssistanceRequestParameters(new InteractionId(0), "Help")));
                var list = new SupervisorAssistanceList(InteractionsManager.GetInstance(bob));
                // Accepting an unknown item id is refused as IceLibException. Accepting with an
                // empty message fails with ArgumentException instead.
                Assert.Throws<IceLibException>(() => list.Accept("AR999", "Sure"));
                Assert.Throws<ArgumentException>(() => list.Accept("AR999", string.Empty));
            }
        }
    }
}
