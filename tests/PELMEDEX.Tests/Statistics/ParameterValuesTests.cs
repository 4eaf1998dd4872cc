/*
 * Exercises ParameterValuesDepot for a workgroup parameter type and an interval parameter type,
 * whose seeded values include Sales and Support and the Current and Previous intervals. Queries
 * run both synchronously and through a callback, and associated parameter sets are validated as a
 * whole. One test keeps a query watched while a workgroup is created and deleted through the
 * configuration lists; the depot's QueryResultsChanged events are collected under a lock and
 * polled for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PELMEDEX.IceLib.Configuration;
using PELMEDEX.IceLib.Statistics;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Statistics
{
    /// <summary>Parameter value queries, validation, details and query watches against the stand-in.</summary>
    public class ParameterValuesTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// Type ids shared by the tests; their values also serve as keys when reading a set value's
        /// parameters.
        /// </summary>
        private static readonly ParameterTypeId Workgroup = new ParameterTypeId("standin.Workgroup");
        private static readonly ParameterTypeId Interval = new ParameterTypeId("standin.Interval");
        private readonly StandInFixture _Fixture;

        public ParameterValuesTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void QueriesGiveTheValuesOfAParameterType()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var depot = new ParameterValuesDepot(StatisticsManager.GetInstance(session));
                // An unfiltered query returns every workgroup; no order is promised, so the values
                // are sorted before comparing.
                var all = depot.ExecuteQuery(new ParameterQuery(Workgroup));
                Assert.Equal(ParameterQueryResultStatus.Success, all.ResultStatus);
                Assert.Equal(new[] { "Sales", "Support" }, all.Values.Select(v => v.Value).OrderBy(v => v));
                Assert.Equal("Support", all.Values.Single(v => v.Value == "Support").DisplayString);

                ParameterQueryResult filtered = null;
                var done = new ManualResetEventSlim();
                // With these arguments both workgroups match, but only one value comes back, while
                // NumberValuesAvailable still reports two.
                depot.ExecuteQueryAsync(new FilteredParameterQuery(Workgroup, "S", 1), (sender, e) => { filtered = e.Results; done.Set(); }, null);
                // The callback runs on another thread; waiting on the event makes its write to
                // filtered visible here and fails the test after five seconds.
                Assert.True(done.Wait(5000));
                Assert.Equal(1, filtered.NumberValuesReturned);
                Assert.Equal(2, filtered.NumberValuesAvailable);

                // Filtering by another type's value narrows the result: only Support has a
                // Previous interval.
                var withInterval = depot.ExecuteQuery(new FilteredParameterQuery(Workgroup, new[] { new ParameterValue(Interval, "Previous") }));
                Assert.Equal("Support", withInterval.Values.Single().Value);

                // An unknown type is reported through ResultStatus rather than thrown; a null
                // query does throw.
                Assert.Equal(ParameterQueryResultStatus.QueryNotSupported, depot.ExecuteQuery(new ParameterQuery(new ParameterTypeId("standin.NoSuchType"))).ResultStatus);
                Assert.Throws<ArgumentNullException>(() => depot.ExecuteQuery(null));
            }
        }

        [Fact]
        public void ParameterSetsAreValidatedAndValuesDetailed()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var depot = new ParameterValuesDepot(StatisticsManager.GetInstance(session));
                // The definition lists Workgroup before Interval, and validated[0] is read as the
                // workgroup's entry.
                var query = new AssociatedParameterSetQuery(new AssociatedParameterSetDefinition(new[] { Workgroup, Interval }));
                query.SetValueForParameterType(Workgroup, "Sales");
                query.SetValueForParameterType(Interval, "Current");
                var validated = depot.ValidateAssociatedParameterSet(query).ToList();
                Assert.All(validated, v => Assert.True(v.IsValid));
                Assert.Equal("Sales", validated[0].DisplayString);

                // Sales with Previous is not a valid pair, and every entry in the set is then
                // reported invalid, not just the interval entry.
                query.SetValueForParameterType(Interval, "Previous");
                Assert.All(depot.ValidateAssociatedParameterSet(query), v => Assert.False(v.IsValid));

                // Of the two values asked for, details come back only for the one that exists; the
                // unknown workgroup is left out without an error.
                var details = depot.GetDetailedParameterValues(new[] { new ParameterValue(Interval, "Previous"), new ParameterValue(Workgroup, "Nobody") }).ToList();
                Assert.Equal("Previous period", details.Single().DisplayString);
                Assert.Equal("The last closed interval", details.Single().Description);
            }
        }

        [Fact]
        public void WatchedQueriesFollowTheServersValues()
        {
            using (var session = _Fixture.Connect("dave", "dave-secret1"))
            {
                var depot = new ParameterValuesDepot(StatisticsManager.GetInstance(session));
                var added = new List<string>();
                var removed = new List<string>();
                depot.QueryResultsChanged += (sender, e) =>
                {
                    lock (added)
                    {
                        // Either list on the event can be null, so each falls back to an empty
                        // sequence; a set value is read through the indexer keyed by type id.
                        added.AddRange((e.Added ?? Enumerable.Empty<AssociatedParameterSetValue>()).Select(v => v[Workgroup].Value));
                        removed.AddRange((e.Removed ?? Enumerable.Empty<AssociatedParameterSetValue>()).Select(v => v[Workgroup].Value));
                    }
                };
                var query = new AssociatedParameterSetQuery(new AssociatedParameterSetDefinition(new[] { Workgroup }));
                // An empty workgroup value matches both seeded workgroups, so the watch starts
                // with two results.
                query.SetValueForParameterType(Workgroup, string.Empty);
                depot.StartWatchingQuery(query);
                Assert.Equal(2, depot.GetWatchedResults().Count);
                // A depot watches one query at a time, and starting again while watching throws.
                Assert.Throws<InvalidOperationException>(() => depot.StartWatchingQuery(query));

                // A workgroup created and deleted through the configuration lists joins and leaves the values.
                var returns = new WorkgroupConfigurationList(ConfigurationManager.GetInstance(session)).CreateObject();
                returns.PrepareForEdit();
                returns.SetConfigurationId("Returns");
                returns.Extension.Value = "8010";
                // The commit reaches the watch as an Added value; the delete then arrives as a
                // Removed value, and the watched count goes back to two.
                returns.Commit();
                Assert.True(StandInFixture.WaitFor(() => { lock (added) return added.Contains("Returns"); }));
                returns.Delete();
                Assert.True(StandInFixture.WaitFor(() => { lock (added) return removed.Contains("Returns"); }));
                Assert.Equal(2, depot.GetWatchedResults().Count);

                depot.StopWatchingQuery();
                Assert.False(depot.IsWatching());
            }
        }
    }
}
