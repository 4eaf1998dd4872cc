/*
 * Tests generic and callback interactions made through InteractionsManager. A generic interaction
 * is put in a named workgroup queue in a given state. A callback is made on a user queue, places a
 * call whose id the callback later reports, and is then marked complete. Unknown queues are
 * refused in both cases.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Interactions
{
    /// <summary>Generic objects and callbacks against the stand-in.</summary>
    public class GenericAndCallbackTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// xUnit shares one fixture across the tests of this class.
        /// </summary>
        private readonly StandInFixture _Fixture;

        public GenericAndCallbackTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void GenericObjectLandsInTheQueueNamed()
        {
            using (var carol = _Fixture.Connect("carol", "carol-secret1"))
            {
                var manager = InteractionsManager.GetInstance(carol);
                // The queue and the starting state set where the generic interaction lands and its
                // state attribute, read back as "A".
                var parameters = new GenericInteractionParameters(new QueueId(QueueType.Workgroup, "Support"), InteractionState.Alerting) { RemoteName = "Web visitor" };
                var generic = manager.MakeGenericInteraction(parameters);
                // Creating an interaction from the new id gives the GenericInteraction type.
                Assert.IsType<GenericInteraction>(manager.CreateInteraction(generic.InteractionId));
                Assert.Equal("Web visitor", generic.GetStringAttribute(InteractionAttributeName.RemoteName));
                Assert.Equal("A", generic.GetStringAttribute(InteractionAttributeName.State));

                // A workgroup the server does not know is refused with IceLibException.
                Assert.Throws<IceLibException>(() => manager.MakeGenericInteraction(new GenericInteractionParameters(new QueueId(QueueType.Workgroup, "Nobody"), InteractionState.Connected)));
            }
        }

        [Fact]
        public void CallbackIsMadeCalledAndCompleted()
        {
            // The workstation settings give the session a station that supports calls, which
            // MakeCallbackCall needs.
            using (var alice = _Fixture.Connect("alice", "alice-secret", new WorkstationSettings("7001", SupportedMedia.Call)))
            {
                var manager = InteractionsManager.GetInstance(alice);
                var callback = manager.MakeCallbackInteraction(new CallbackInteractionParameters("User Queue:alice", "3175550100", "Call me back", new Dictionary<string, string>()));
                // The callback properties read below come from these watched attributes.
                callback.StartWatching(new[] { CallbackInteractionAttributeName.CallbackPhone, CallbackInteractionAttributeName.CallbackCompletion, CallbackInteractionAttributeName.CallbackAssociatedCallId });
                Assert.Equal("3175550100", callback.CallbackPhone);
                Assert.Equal(CallbackCompletion.None, callback.CallbackCompletion);

                var call = callback.MakeCallbackCall(new CallInteractionParameters("3175550100"));
                Assert.IsType<CallInteraction>(call);
                // The associated call id is filled in asynchronously, so the test polls until it
                // equals the id of the call just made.
                Assert.True(StandInFixture.WaitFor(() => callback.CallbackAssociatedCallId != null && callback.CallbackAssociatedCallId.Id == call.InteractionId.Id));
                callback.SetCompletion(true);
                // SetCompletion(true) ends up as CallbackCompletion.Success once the attribute
                // update arrives.
                Assert.True(StandInFixture.WaitFor(() => callback.CallbackCompletion == CallbackCompletion.Success));

                // A callback on an unknown user queue is refused.
                Assert.Throws<IceLibException>(() => manager.MakeCallbackInteraction(new CallbackInteractionParameters("User Queue:nobody", "3175550100", "x", new Dictionary<string, string>())));
            }
        }
    }
}
