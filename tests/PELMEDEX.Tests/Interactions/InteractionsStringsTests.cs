/*
 * Checks that argument mistakes caught by the library carry messages from its own string table: an
 * empty server name on the EFaq server list indexer and an empty call target.
 */
using System;
using PELMEDEX.IceLib.EFaq;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Interactions
{
    /// <summary>The part's own messages come from its string table.</summary>
    [Collection("Interactions")]
    public class InteractionsStringsTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public InteractionsStringsTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void CheckedMistakesGiveThePartsOwnMessages()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var servers = new EFaqServerList(InteractionsManager.GetInstance(session));
                var empty = Assert.Throws<ArgumentException>(() => servers[""]);
                Assert.Equal("serverName", empty.ParamName);
                // Only the start is compared, since ArgumentException adds the parameter name to
                // Message.
                Assert.StartsWith("The value given for serverName is not valid.", empty.Message);

                // The constructor rejects the empty target before anything reaches a session.
                var target = Assert.Throws<ArgumentException>(() => new CallInteractionParameters("", CallMadeStage.Completed));
                Assert.StartsWith("The value must not be empty.", target.Message);
            }
        }
    }
}
