/*
 * Drives call actions through the library against the fixture's server and checks the states,
 * attributes and events that follow. Connect maps each test user to a fixed station extension and
 * opens a calls-only session. Call places a call from one session and captures the callee's
 * interaction through a short watch on the callee's user queue. It returns both ends already
 * watched on the Watched attributes. Checks that depend on events poll through Eventually, since
 * updates arrive on other threads, while some attribute reads come right after an action with no
 * wait.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Interactions
{
    /// <summary>Actions on interactions, call audio and secure input against the stand-in.</summary>
    [Collection("Interactions")]
    public class InteractionsActionTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// Attribute set watched on both ends of every call from Call and on the supervisor's view;
        /// it covers the values the tests poll: state, capabilities, mute, private, recorder and
        /// monitor lists, snippet recordings and user queue names.
        /// </summary>
        private static readonly string[] Watched =
        {
            InteractionAttributeName.State, InteractionAttributeName.Capabilities, InteractionAttributeName.Muted, InteractionAttributeName.Private,
            InteractionAttributeName.Recorders, InteractionAttributeName.SupervisorRecorders, InteractionAttributeName.Monitors,
            InteractionAttributeName.SupervisorMonitors, InteractionAttributeName.RelatedSnippetRecordings, InteractionAttributeName.UserQueueNames
        };

        /// <summary>
        /// xUnit builds one fixture per class through IClassFixture, so every test here shares the
        /// same server and connection helper.
        /// </summary>
        private readonly StandInFixture _Fixture;

        public InteractionsActionTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>Events come on other threads; a loaded machine may take a while.</summary>
        private static bool Eventually(Func<bool> condition)
        {
            // Gives each condition up to 15000 through the fixture's WaitFor; the boolean result
            // is passed to Assert.True, so a timeout fails the test instead of hanging it.
            return StandInFixture.WaitFor(condition, 15000);
        }

        private IceLib.Connection.Session Connect(string user)
        {
            // Each test user has a fixed station extension; a name not in the dictionary throws
            // KeyNotFoundException from the indexer before any connection is made.
            var station = new Dictionary<string, string> { { "alice", "7001" }, { "bob", "7002" }, { "carol", "7003" }, { "dave", "7004" } }[user];
            // The password form depends on the user, and the station is registered for the Call
            // medium only.
            return _Fixture.Connect(user, user == "alice" || user == "bob" ? user + "-secret" : user + "-secret1", new WorkstationSettings(station, SupportedMedia.Call));
        }

        /// <summary>A call from one session's user to another user, and the callee's side of it (watched).</summary>
        private static Interaction[] Call(IceLib.Connection.Session from, IceLib.Connection.Session to, string target)
        {
            // The callee's user queue is watched only until the new interaction object is known;
            // the watch has to start before MakeCall or the add event could be missed.
            var queue = new InteractionQueue(InteractionsManager.GetInstance(to), new QueueId(QueueType.User, to.UserId));
            var added = new List<Interaction>();
            // Handlers run on event threads, so the list is locked here and in the polled
            // condition.
            queue.InteractionAdded += (s, e) => { lock (added) added.Add(e.Interaction); };
            queue.StartWatching(new[] { InteractionAttributeName.State });
            lock (added)
            {
                // Drops any adds raised while the watch started, so the count below sees only the
                // new call.
                added.Clear();
            }
            var call = InteractionsManager.GetInstance(from).MakeCall(new CallInteractionParameters(target, CallMadeStage.Completed));
            // Exactly one add is expected; any other interaction arriving on the same queue would
            // keep the count from settling at 1 and the wait would time out.
            Assert.True(Eventually(() => { lock (added) return added.Count == 1; }));
            queue.StopWatching();
            // Each end gets its own attribute watch once the queue watch is gone, so later state
            // changes still reach both objects.
            call.StartWatching(Watched);
            added[0].StartWatching(Watched);
            // Index 0 is the caller's interaction and index 1 the callee's.
            return new[] { call, added[0] };
        }

        [Fact]
        public void ToggleActionsChangeTheInteractionAndTheWatchersSeeIt()
        {
            using (var alice = Connect("alice"))
            using (var bob = Connect("bob"))
            using (var carol = Connect("carol"))
            {
                var performed = new List<InteractionCapabilities>();
                // Subscribed before the call so the Pickup and Mute done through bob's session are
                // caught; the list is only checked near the end.
                InteractionsManager.GetInstance(bob).PerformedAction += (s, e) => { lock (performed) performed.Add(e.Action); };
                var call = Call(alice, bob, "bob");
                var incoming = call[1];
                // Read with no wait, as Call has already waited for the callee's interaction to
                // appear.
                Assert.Equal(InteractionState.Proceeding, call[0].State);
                Assert.True((incoming.Capabilities & InteractionCapabilities.Pickup) != 0);

                incoming.Pickup();
                Assert.True(Eventually(() => incoming.State == InteractionState.Connected && call[0].State == InteractionState.Connected));
                // The held state is confirmed before release; releasing at once could leave IsHeld
                // never seen as true.
                incoming.Hold(true);
                Assert.True(Eventually(() => incoming.IsHeld));
                incoming.Hold(false);
                incoming.Mute(true);
                incoming.Private(true);
                incoming.Record(true, false);
                // One wait covers all four toggles together with the release of the hold.
                Assert.True(Eventually(() => incoming.IsMuted && incoming.IsPrivate && incoming.IsRecording && !incoming.IsHeld));
                incoming.Pause(true);
                Assert.True(Eventually(() => incoming.IsPaused));
                // The boolean form leaves the attribute at "0", while the parameter form with
                // ResumeRecording leaves it empty; both are read straight after the action.
                incoming.SecureRecordingPause(true);
                Assert.Equal("0", incoming.GetStringAttribute("Eic_SecureRecordingPaused"));
                incoming.SecureRecordingPause(new SecureRecordingPauseParameters(SecureRecordingPauseAction.ResumeRecording));
                Assert.Equal(string.Empty, incoming.GetStringAttribute("Eic_SecureRecordingPaused"));
#pragma warning disable 618
                incoming.RequestHelp("please listen");
#pragma warning restore 618
                Assert.Equal("please listen", incoming.GetStringAttribute("Eic_HelpRequest"));

                var snippets = new List<Guid>();
                // Attached before the snip starts so the created event is caught; a start followed
                // by a stop should yield exactly one snippet id.
                incoming.RecordingSnippetCreated += (s, e) => { lock (snippets) snippets.Add(e.RecordingSnippetId); };
                incoming.InitiateRecordingSnip(true, false);
                incoming.InitiateRecordingSnip(false, false);
                Assert.True(Eventually(() => { lock (snippets) return snippets.Count == 1; }));
                Assert.True(Eventually(() => incoming.HasSnippetRecording));

                // carol gets her own object for the same interaction id; supervisor monitors show
                // on her view while bob's IsMonitored stays false.
                var supervisor = InteractionsManager.GetInstance(carol).CreateInteraction(incoming.InteractionId);
                supervisor.StartWatching(Watched);
                supervisor.Listen(true, true);
                Assert.True(Eventually(() => supervisor.IsMonitored && !incoming.IsMonitored));
                supervisor.Coach(true, true);
                // Single fails if the listen monitor were still listed beside the coach one, so
                // coaching must replace listening.
                Assert.True(Eventually(() => supervisor.SupervisorMonitors.Single().MonitorType == InteractionMonitorType.Coach));
                supervisor.Join();
                // Join puts the supervisor on the interaction, which shows as her user queue name
                // in the list.
                Assert.True(Eventually(() => supervisor.UserQueueNames.Contains("carol")));

                lock (performed)
                {
                    // Both actions were done through bob's session, so both must be among those
                    // reported to his manager.
                    Assert.Contains(InteractionCapabilities.Pickup, performed);
                    Assert.Contains(InteractionCapabilities.Mute, performed);
                }

                bool deallocated = false;
                incoming.Deallocated += (s, e) => deallocated = true;
                // The caller hangs up, so its own end reads InternalDisconnect while the callee's
                // reads ExternalDisconnect and is deallocated.
                call[0].Disconnect();
                Assert.True(Eventually(() => deallocated && incoming.IsDisconnected && call[0].State == InteractionState.InternalDisconnect));
                Assert.Equal(InteractionState.ExternalDisconnect, incoming.State);
                // Any action on the disconnected interaction is refused with a library exception
                // carrying the server's error code.
                var refused = Assert.ThrowsAny<IceLibException>(() => incoming.Pickup());
                Assert.Equal(-2147221347, refused.ErrorCode); // E_I3ERR_POS_INVALID_INTERACTION_STATE
            }
        }

        /// <summary>
        /// Moves callee-side calls by blind transfer, park, transfer to voicemail and plain
        /// voicemail, then checks that a transfer to an unknown target fails.
        /// </summary>
        [Fact]
        public void RoutingActionsMoveTheInteraction()
        {
            using (var alice = Connect("alice"))
            using (var bob = Connect("bob"))
            using (var carol = Connect("carol"))
            {
                // carol's queue is watched before any call so the transferred interaction is seen
                // arriving; RemoteName is in the watch so it can be read off the added item.
                var carolsQueue = new InteractionQueue(InteractionsManager.GetInstance(carol), new QueueId(QueueType.User, "carol"));
                var reachedCarol = new List<Interaction>();
                carolsQueue.InteractionAdded += (s, e) => { lock (reachedCarol) reachedCarol.Add(e.Interaction); };
                carolsQueue.StartWatching(new[] { InteractionAttributeName.State, InteractionAttributeName.RemoteName });
                lock (reachedCarol)
                {
                    // Clears adds raised while the watch started, so the count below counts only
                    // the transferred call.
                    reachedCarol.Clear();
                }

                // The first call dials bob's extension and the later ones his user name; both
                // reach his user queue, since Call waits on it.
                var first = Call(alice, bob, "7002")[1];
                bool lostRights = false;
                // Subscribed before the transfer; once the call leaves bob, his side loses its
                // rights to it.
                first.LostRights += (s, e) => lostRights = true;
                first.Pickup();
                first.BlindTransfer("carol");
                Assert.True(Eventually(() => lostRights));
                Assert.True(Eventually(() => { lock (reachedCarol) return reachedCarol.Count == 1; }));
                // The caller's display name carries over to the interaction that lands on carol's
                // queue.
                Assert.Equal("Alice Stand-In", reachedCarol[0].RemoteName);
                Assert.True(Eventually(() => !first.UserQueueNames.Contains("bob")));

                var second = Call(alice, bob, "bob")[1];
                // After parking on carol, the call can still be picked up through bob's object,
                // which brings it back to Connected.
                second.Park("carol");
                Assert.True(Eventually(() => second.State == InteractionState.Parked));
                second.Pickup();
                Assert.True(Eventually(() => second.State == InteractionState.Connected));

                var third = Call(alice, bob, "bob")[1];
                // The capability flag must already be set on the fresh, unanswered call.
                Assert.True((third.Capabilities & InteractionCapabilities.TransferToVoicemail) != 0);
                third.TransferToVoicemail("carol");
                Assert.True(Eventually(() => third.State == InteractionState.Messaging));
                // TransferToVoicemail names its target, while Voicemail with no argument uses
                // bob's own, as the two target attributes show.
                Assert.Equal("carol", third.GetStringAttribute("Eic_VoicemailTarget"));
                var fourth = Call(alice, bob, "bob")[1];
                fourth.Voicemail();
                Assert.True(Eventually(() => fourth.State == InteractionState.Messaging));
                Assert.Equal("bob", fourth.GetStringAttribute("Eic_VoicemailTarget"));

                // The call itself is placed inside the lambda, so the expected error code is what
                // pins the failure to the unknown transfer target.
                var refused = Assert.ThrowsAny<IceLibException>(() => Call(alice, bob, "bob")[1].BlindTransfer("nobody"));
                Assert.Equal(-2147221479, refused.ErrorCode); // E_I3ERR_TS_INVALID_STATION
            }
        }

        /// <summary>
        /// Uses one call from alice to an outside number: digits, wave playback and secure input
        /// are used while it is up, and digits are refused once it is disconnected.
        /// </summary>
        [Fact]
        public void CallAudioAndSecureInputNeedAConnectedCall()
        {
            using (var alice = Connect("alice"))
            {
                var manager = InteractionsManager.GetInstance(alice);
                // Cast to CallInteraction for the audio and secure-input members; a MakeCall
                // result of another type would throw InvalidCastException here.
                var call = (CallInteraction)manager.MakeCall(new CallInteractionParameters("3175550100", CallMadeStage.Completed));
                call.StartWatching(new[] { InteractionAttributeName.State });
                call.PlayDigits("123#");
                // An empty digit string is rejected with ArgumentException rather than a library
                // exception.
                Assert.Throws<ArgumentException>(() => call.PlayDigits(""));

                int played = 0;
                // Counted on the event thread; exactly one completion is expected for the single
                // playback.
                call.PlayWaveAudioComplete += (s, e) => played++;
                // A real temporary file holds a few fixed bytes and is deleted in finally even if
                // the wait fails.
                string wave = Path.GetTempFileName();
                try
                {
                    File.WriteAllBytes(wave, new byte[] { 82, 73, 70, 70, 0, 0, 0, 0 });
                    call.PlayWaveAudio(wave, false, true);
                    Assert.True(Eventually(() => played == 1));
                }
                finally
                {
                    File.Delete(wave);
                }
                call.StopAllWaveAudio();
                // A personal-storage path that does not exist makes playback fail with a library
                // exception.
                Assert.ThrowsAny<IceLibException>(() => call.PlayWaveAudio("PersonalStorage\\missing.wav", true, false));

                // The returned transaction id is also set on the interaction as an attribute, read
                // at once with no watch.
                string transaction = call.InitiateSecureInput(new SecureInputParameters("CardNumber", new Dictionary<string, string> { { "amount", "12.50" } }));
                Assert.Equal(transaction, call.GetStringAttribute("Eic_SecureInputTransactionId"));

                call.Disconnect();
                // The same digit playback that worked earlier is refused after Disconnect.
                Assert.ThrowsAny<IceLibException>(() => call.PlayDigits("1"));
            }
        }
    }
}
