/*
 * Exercises TrackerSearch against the fixture's tracker data. It covers individual, organization
 * and location searches by filter, and interaction searches by participant, workgroup, date window
 * and duration. It also covers reverse lookups of an interaction address, whose candidate then
 * feeds ResolveInteraction. The resolution is confirmed through
 * TrackerUser.GetCurrentSegmentOrganizationIndividual, so the third test relies on both classes
 * reading the same database.
 */
using System;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Tracker;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Tracker
{
    /// <summary>TrackerSearch's searches against the stand-in's tracker database.</summary>
    public class TrackerSearchTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public TrackerSearchTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void IndividualsOrganizationsAndLocationsAreSearchedByTheirFilters()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var search = new TrackerSearch(session);
                // The last name is given in lower case and both fields are only the start of the
                // stored values, yet the search still finds exactly one individual.
                IndividualView john = search.SearchIndividuals(new SearchIndividualsFilter { LastName = "do", City = "Shelby" }).Single();
                Assert.Equal("INDJOHN", john.Id);
                Assert.Equal("+1 217 555 0199", john.InteractionAddressValue);
                Assert.Equal("Globex Agency", john.OrganizationName);
                // Ids are sorted before comparing because the test does not rely on the order the
                // search returns.
                Assert.Equal(new[] { "INDALICE", "INDBOB" }, search.SearchIndividuals(new SearchIndividualsFilter { OrganizationName = "Acme", Department = "S" }).Select(i => i.Id).OrderBy(i => i));
                // The last name alone matches an individual, so this empty result shows that the
                // attribute filter narrows the others rather than widening them.
                Assert.Empty(search.SearchIndividuals(new SearchIndividualsFilter { LastName = "Doe", TrackerAttributeName = "Shoe size", TrackerAttributeValue = "9" }));

                OrganizationView acme = search.SearchOrganizations(new SearchOrganizationsFilter { City = "Springfield", OrganizationTypeId = 1 }).Single();
                Assert.Equal("Acme Corp", acme.Name);
                Assert.Equal("Company", acme.Type);
                // Organizations are matched by attribute name and value here as well, with
                // Single() requiring exactly one hit.
                Assert.Equal("ORGACME", search.SearchOrganizations(new SearchOrganizationsFilter { TrackerAttributeName = "Budget", TrackerAttributeValue = "Hi" }).Single().Id);

                LocationView headquarters = search.SearchLocations(new SearchLocationsFilter { Name = "Acme", InteractionAddress = "+1 217 555 0101" }).Single();
                Assert.Equal("LOCACMEHQ", headquarters.Id);
                Assert.Equal("Springfield", headquarters.City);
                // A lower-case fragment of the name finds both locations. The Single() above
                // narrowed the same name with an interaction address.
                Assert.Equal(2, search.SearchLocations(new SearchLocationsFilter { Name = "acme" }).Count);
            }
        }

        [Fact]
        public void InteractionsAreSearchedByTheirParticipantsAndSegments()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var search = new TrackerSearch(session);
                InteractionView call = search.SearchInteractions(new SearchInteractionsFilter { LastName = "Doe", Workgroup = "Supp" }).Single();
                Assert.Equal("INTX1", call.Id);
                Assert.Equal("Call", call.Type);
                Assert.Equal("Doe", call.LastName1);
                Assert.Equal("alice", call.ICUserId2);
                Assert.Equal(new[] { "INTX2" }, search.SearchInteractions(new SearchInteractionsFilter { IndividualId = "INDBOB" }).Select(i => i.Id));
                // Both interactions fall inside the date window and between the duration bounds,
                // and they are sorted because result order is not asserted.
                Assert.Equal(new[] { "INTX1", "INTX2" }, search.SearchInteractions(new SearchInteractionsFilter
                {
                    OrganizationName = "Acme",
                    StartDateTime = new DateTime(2026, 3, 1),
                    EndDateTime = new DateTime(2026, 3, 3),
                    MinimumDuration = 30,
                    MaximumDuration = 600
                }).Select(i => i.Id).OrderBy(i => i));
                // A search that matches nothing returns an empty list rather than throwing.
                Assert.Empty(search.SearchInteractions(new SearchInteractionsFilter { LocationName = "Acme Depot", MinimumDuration = 100, MaximumDuration = 600 }));
                // A start after the end is refused before anything is sent.
                Assert.Throws<ArgumentOutOfRangeException>(() => search.SearchInteractions(new SearchInteractionsFilter { StartDateTime = new DateTime(2026, 3, 3), EndDateTime = new DateTime(2026, 3, 1) }));
            }
        }

        [Fact]
        public void InteractionAddressesAreLookedUpAndAnInteractionResolved()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var search = new TrackerSearch(session);
                // The lookup takes the address, its interaction type and a user id. It returns
                // matching individuals with their organization, city and email.
                ReverseInteractionAddressLookupInformation john = search.ReverseInteractionAddressLookup("+1 217 555 0199", InteractionType.Call, "alice").Single();
                Assert.Equal("INDJOHN", john.IndividualId);
                Assert.Equal("Globex Agency", john.OrganizationName);
                Assert.Equal("Shelbyville", john.City);
                Assert.Equal("john.doe@example.com", john.Email);
                // An address that matches nobody yields an empty list, not an error.
                Assert.Empty(search.ReverseInteractionAddressLookup("+1 217 555 0000", InteractionType.Call, "alice"));

                // Most arguments are blank or null, so the address drives the match. The result is
                // flagged definitive, and this candidate is the one resolved below.
                ReverseWhitepagesInfo candidate = search.SearchForResolutionCandidates("+1 217 555 0199", InteractionType.Call, "", "", null, "", "", "").Single();
                Assert.Equal("INDJOHN", candidate.IndividualInfo.IndividualId);
                Assert.True(candidate.GeneralInfo.IsDefinitiveResult);
                // With no address at all, the other arguments alone still find exactly one
                // candidate.
                Assert.Equal("INDALICE", search.SearchForResolutionCandidates("", InteractionType.Call, "", "Arch", null, "Acme", "", "").Single().IndividualInfo.IndividualId);

                // Resolving ties interaction 1001 to the candidate. Reading the current segment
                // back through TrackerUser, with the same id as a string and the same user, shows
                // that the individual and its organization were both recorded.
                search.ResolveInteraction(new PELMEDEX.IceLib.Interactions.InteractionId(1001), candidate, true);
                SegmentOrganizationIndividualDetails resolved = new TrackerUser(session).GetCurrentSegmentOrganizationIndividual("1001", "alice");
                Assert.Equal("INDJOHN", resolved.IndividualId);
                Assert.Equal("ORGGLOBEX", resolved.OrganizationId);
                // A candidate that names no individual is refused.
                Assert.Throws<IceLibException>(() => search.ResolveInteraction(new PELMEDEX.IceLib.Interactions.InteractionId(1002), new ReverseWhitepagesInfo(), false));
            }
        }
    }
}
