/*
 * Exercises the reporting API through sessions from the shared StandInFixture. It covers one
 * ReportingManager per session, the all-sites value of SiteIdFilter, reading the current site and
 * single snapshots by id, and filtered searches with their counts. Each test connects as its own
 * user and builds an InteractionSnapshotBrowser over that session's manager before calling it.
 */
using System;
using System.Linq;
using PELMEDEX.IceLib.Reporting;
using PELMEDEX.IceLib.Reporting.Interactions;
using PELMEDEX.IceLib.Reporting.Interactions.Filters;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Reporting
{
    public class InteractionSnapshotTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public InteractionSnapshotTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void ManagerIsOneASessionAndAllSitesNeedTheServersFeature()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var manager = ReportingManager.GetInstance(session);
                // A second GetInstance call on the same session returns the same object, so every
                // caller on that session shares the manager.
                Assert.Same(manager, ReportingManager.GetInstance(session));
                // The stand-in lists the Reporting feature at login, so -1 (all sites) is allowed.
                Assert.True(manager.SupportsAllSites);
                // -1 is accepted as a site id, while -2 is refused with
                // ArgumentOutOfRangeException when the filter is constructed.
                Assert.Equal(-1, new SiteIdFilter(manager, -1).FilterValue);
                Assert.Throws<ArgumentOutOfRangeException>(() => new SiteIdFilter(manager, -2));
            }
        }

        [Fact]
        public void SiteIdAndASnapshotComeFromTheInteractionSummary()
        {
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                var browser = new InteractionSnapshotBrowser(ReportingManager.GetInstance(session));
                // This session's current site is expected to be 1, the site number used in the
                // lookup below.
                Assert.Equal(1, browser.GetCurrentSiteId());

                var snapshot = browser.GetInteractionSnapshot(new GetInteractionSnapshotParameters("100100000120261201", 1, 0));
                Assert.Equal("1001000001", snapshot.InteractionId);
                Assert.Equal(InteractionSnapshotDirection.Inbound, snapshot.Direction);
                Assert.Equal(InteractionSnapshotDisposition.RemoteDisconnectDuringConnectSegment, snapshot.Disposition);
                Assert.Equal(InteractionSnapshotMediaType.Call, snapshot.MediaType);
                Assert.Equal(new DateTime(2026, 12, 1, 9, 15, 0), snapshot.InitiationTime);
                Assert.Equal("Alerting;Connected;Disconnected", snapshot.SegmentLog);
                // Summary values are key/value pairs; Single fails if the ANI key is missing or
                // appears twice.
                Assert.Equal("3175550101", snapshot.SummaryValues.Single(v => v.Key == "ANI").Value);

                // The same id looked up at site 2 yields null rather than an exception.
                Assert.Null(browser.GetInteractionSnapshot(new GetInteractionSnapshotParameters("100100000120261201", 2, 0)));
                // The third constructor argument is range-checked when the parameters are built: 0
                // is accepted above, but 256 is not.
                Assert.Throws<ArgumentOutOfRangeException>(() => new GetInteractionSnapshotParameters("100100000120261201", 1, 256));
            }
        }

        [Fact]
        public void SearchFiltersLimitsAndCountsInteractions()
        {
            using (var session = _Fixture.Connect("carol", "carol-secret1"))
            {
                var browser = new InteractionSnapshotBrowser(ReportingManager.GetInstance(session));
                // With only a direction filter, the result must list exactly the inbound
                // snapshots, in the order asserted.
                var inbound = browser.GetInteractionSnapshots(new InteractionSnapshotFilter[] { new DirectionFilter(InteractionSnapshotDirection.Inbound) });
                Assert.Equal(new[] { "1001000001", "1001000003" }, inbound.InteractionSnapshots.Select(s => s.InteractionId));
                Assert.Equal(2, inbound.TotalCount);

                // Every filter in the array must hold at once: ANI, site 2, a media type of Call
                // or Chat, and at most one row.
                var limited = browser.GetInteractionSnapshots(new InteractionSnapshotFilter[]
                {
                    new AniFilter("3175550101"), new SiteIdFilter(2), new MaxRowsFilter(1),
                    new MediaTypeFilter(new[] { InteractionSnapshotMediaType.Call, InteractionSnapshotMediaType.Chat })
                });
                Assert.Equal("2001000001", limited.InteractionSnapshots.Single().InteractionId);
                // TotalCount also reports 1 for this combined search.
                Assert.Equal(1, limited.TotalCount);

                // An empty filter array returns no snapshots rather than every snapshot.
                Assert.Empty(browser.GetInteractionSnapshots(new InteractionSnapshotFilter[0]).InteractionSnapshots);

                // The docs allow a limit of zero; a negative one is refused.
                Assert.Equal(0, new MaxRowsFilter(0).FilterValue);
                // MaxRowsFilter checks its value in the constructor, so -1 fails before any search
                // is made.
                Assert.Throws<System.ArgumentOutOfRangeException>(() => new MaxRowsFilter(-1));
            }
        }
    }
}
