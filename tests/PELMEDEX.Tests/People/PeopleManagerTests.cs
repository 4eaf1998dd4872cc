/*
 * Checks the people manager of a connected session: that a session gives back one manager, how a
 * display name is built from its parts, and how lookups of users, stations and workgroups run both
 * blocking and async. Each test opens its own session and disposes it when its using block ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.People;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.People
{
    /// <summary>The people manager of a connected session: display names and lookups against the stand-in.</summary>
    public class PeopleManagerTests : IClassFixture<StandInFixture>
    {
        /// <summary>How long to wait for an event: generous, as the tests run side by side on a busy machine.</summary>
        private const int Patience = 15000;

        /// <summary>
        /// xUnit's IClassFixture gives one fixture to the whole class, so server state changed by
        /// one test is still there for the next.
        /// </summary>
        private readonly StandInFixture _Fixture;

        public PeopleManagerTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void DisplayNamesFollowTheServersFormats()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var people = PeopleManager.GetInstance(session);
                // GetInstance returns the same object each time for one session; Assert.Same
                // compares references.
                Assert.Same(people, PeopleManager.GetInstance(session));
                Assert.Equal(16, StatusMessageDetails.DefaultAvailableIcon.Width);

                // people.txt gives "Name Format = 2" (last, first middle) through event 541.
                Assert.True(StandInFixture.WaitFor(() => people.GetDisplayName("Ann", "B", "Lee", "ann", null, null, null) == "Lee, Ann B", Patience));
                // With the three name parts null, the result is the fourth argument, even though
                // the fifth and seventh are also set.
                Assert.Equal("ann", people.GetDisplayName(null, null, null, "ann", "7001", null, "sip:ann"));
                // When every other argument is null, the last one is returned as it is.
                Assert.Equal("sip:ann", people.GetDisplayName(null, null, null, null, null, null, "sip:ann"));
            }
        }

        [Fact]
        public void LookupsSearchUsersStationsAndWorkgroups()
        {
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                var people = PeopleManager.GetInstance(session);
                // Exact match on department, users only, at most 10 entries; the ids are expected
                // in the order "alice", "carol".
                var users = people.GetLookupEntries(new[] { LookupEntryType.User }, new[] { LookupEntryProperty.Department }, LookupComparisonType.Exact, "sales", 10);
                Assert.Equal(new[] { "alice", "carol" }, users.LookupEntries.Select(e => e.EntryId).ToArray());
                Assert.Equal("Archer", users.LookupEntries[0].LastName);
                Assert.Equal(LookupEntryType.User, users.LookupEntries[0].LookupEntryType);

                // With a cap of 1, one entry comes back and MoreEntriesMatched reports that
                // further ones matched.
                var some = people.GetLookupEntries(new[] { LookupEntryType.Station, LookupEntryType.Workgroup }, new[] { LookupEntryProperty.Extension }, LookupComparisonType.StartsWith, "70", 1);
                Assert.Single(some.LookupEntries);
                Assert.True(some.MoreEntriesMatched);

                GetLookupEntriesCompletedEventArgs done = null;
                // The callback runs on another thread, so WaitFor polls done until it is set.
                people.GetLookupEntriesAsync(new[] { LookupEntryType.Workgroup }, new[] { LookupEntryProperty.DisplayName }, LookupComparisonType.Wildcards, "Sup*", 10, (s, e) => done = e, null);
                Assert.True(StandInFixture.WaitFor(() => done != null, Patience));
                Assert.Null(done.Error);
                Assert.Equal("Support", done.LookupEntriesDetails.LookupEntries.Single().EntryId);
                Assert.Equal(LookupEntryType.Workgroup, done.LookupEntriesDetails.LookupEntries.Single().LookupEntryType);

                // An empty search string throws ArgumentException.
                Assert.Throws<ArgumentException>(() => people.GetLookupEntries(new[] { LookupEntryType.User }, new[] { LookupEntryProperty.LastName }, LookupComparisonType.Exact, string.Empty, 10));
            }
        }
    }
}
