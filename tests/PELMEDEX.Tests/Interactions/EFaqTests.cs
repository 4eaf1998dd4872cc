/*
 * Watches the eFAQ server list, queries one server within chosen topics, marks an entry as used,
 * and checks that a server added on the fixture's server reaches the list through ServersChanged
 * while it is watched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.EFaq;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Interactions
{
    /// <summary>eFAQ servers, queries and used entries against the stand-in.</summary>
    public class EFaqTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public EFaqTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void ServerListIsWatchedAndQueriedAndEntriesMarkedUsed()
        {
            using (var alice = _Fixture.Connect("alice", "alice-secret"))
            {
                var list = new EFaqServerList(InteractionsManager.GetInstance(alice));
                var added = new List<string>();
                // Added names are gathered under a lock because the event comes in on another
                // thread.
                list.ServersChanged += (s, e) => { lock (added) added.AddRange(e.Added); };
                list.StartWatching();
                var server = list["Products"];
                Assert.Contains("Products", list.GetServers().Select(e => e.Name));
                Assert.Equal(new[] { "Billing", "Shipping" }, server.FaqTopics.Select(t => t.Name).ToArray());

                // Limiting the query to the Billing topic gives exactly one entry; the same query
                // on Shipping gives none.
                var results = server.Query("refund", server.FaqTopics.Where(t => t.Name == "Billing"), new EFaqQueryOptions(5, 1, 0));
                var entry = results.Entries.Single();
                Assert.Equal("B2", entry.Id);
                Assert.Equal("Can I get a refund?", entry.Question);
                Assert.Empty(server.Query("refund", server.FaqTopics.Where(t => t.Name == "Shipping"), new EFaqQueryOptions(5, 1, 0)).Entries);
                entry.MarkAsUsed();

                _Fixture.Server.SetEFaqServer("Support Desk", "Accounts:Logins and passwords");
                // The new server shows up only through the change event, so the test polls for its
                // name.
                Assert.True(StandInFixture.WaitFor(() => { lock (added) return added.Contains("Support Desk"); }));
                // The topic name is the part of the set-up string before the colon.
                Assert.Equal("Accounts", list["Support Desk"].FaqTopics.Single().Name);
                // An empty server name is rejected with ArgumentException.
                Assert.Throws<ArgumentException>(() => list[string.Empty]);

                list.StopWatching();
                Assert.False(list.IsWatching());
            }
        }
    }
}
