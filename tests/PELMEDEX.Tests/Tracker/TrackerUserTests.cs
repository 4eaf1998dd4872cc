/*
 * Exercises TrackerUser's write paths against the fixture's tracker database. In the first test an
 * individual is added, read, updated and deleted. In the second, an organization with a location
 * is added, found by name, renamed and removed. The tests also cover the refusal rules: a second
 * update sent with an object read before the first is refused, and deletes are refused while an
 * interaction or a person is attached unless the caller passes a flag that lets them go ahead.
 */
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Tracker;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Tracker
{
    /// <summary>TrackerUser's individuals, organizations, locations, addresses and attributes against the stand-in's tracker database.</summary>
    public class TrackerUserTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public TrackerUserTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void IndividualsAreAddedReadUpdatedAndDeleted()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var tracker = new TrackerUser(session);
                // The server generates the id. The test checks only its length, 28 characters, not
                // its form.
                string id = tracker.AddIndividual(new Individual { LastName = "Roe", FirstName = "Jane", OrganizationId = "ORGGLOBEX", IsActive = true, IsPrivate = false });
                Assert.Equal(28, id.Length);

                IndividualDetails details = tracker.GetIndividualDetails(id);
                Assert.Equal("Roe", details.Individual.LastName);
                // The details carry the organization's name alongside the individual record, which
                // holds only the OrganizationId.
                Assert.Equal("Globex Agency", details.OrganizationName);
                Assert.True(details.Individual.IsActive);

                Individual individual = details.Individual;
                individual.JobTitle = "Planner";
                tracker.UpdateIndividual(individual);
                Assert.Equal("Planner", tracker.GetIndividualDetails(id).Individual.JobTitle);
                // The individual's version is now stale: the stand-in reports the record as changed.
                Assert.Throws<IceLibException>(() => tracker.UpdateIndividual(individual));

                // The individual just added is found as a possible duplicate from its last and
                // first name, with the third argument left empty.
                Assert.Equal(id, tracker.GetPossibleDuplicateIndividual("Roe", "Jane", ""));
                Assert.True(tracker.IsUnknownOrSystemIndividual("INDACMEUNKNOWN"));
                // An ordinary individual just added is reported as neither unknown nor system.
                Assert.False(tracker.IsUnknownOrSystemIndividual(id));

                // An individual with no interactions is deleted without the second flag, and any
                // later read of its id throws.
                tracker.DeleteIndividual(id, false);
                Assert.Throws<IceLibException>(() => tracker.GetIndividualDetails(id));
                // John Doe took part in an interaction: the delete is refused or, when asked, he is deactivated instead.
                Assert.Throws<IceLibException>(() => tracker.DeleteIndividual("INDJOHN", false));
                // With the flag set, the record stays but IsActive turns false, so it can still be
                // read.
                tracker.DeleteIndividual("INDJOHN", true);
                Assert.False(tracker.GetIndividualDetails("INDJOHN").Individual.IsActive);
            }
        }

        [Fact]
        public void OrganizationsAndLocationsAreAddedFoundUpdatedAndDeleted()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var tracker = new TrackerUser(session);
                string organizationId = tracker.AddOrganization(new Organization { Name = "Initech", OrganizationTypeId = 1, IsActive = true, IsPrivate = false });
                // The location is tied to the organization through the id that AddOrganization
                // just returned.
                string locationId = tracker.AddLocation(new Location { Name = "Initech Tower", OrganizationId = organizationId, IsActive = true, IsPrivate = false });

                Organization organization = tracker.GetOrganizationById(organizationId);
                Assert.Equal("Initech", organization.Name);
                OrganizationDetails organizationDetails = tracker.GetOrganizationDetails(organizationId);
                // Assert.Single fails unless the new organization has exactly one location.
                Assert.Equal("Initech Tower", Assert.Single(organizationDetails.LocationViews).Name);
                LocationDetails locationDetails = tracker.GetLocationDetails(locationId);
                Assert.Equal("Initech", locationDetails.OrganizationName);

                // Searching with part of the name finds the new organization, and Assert.Single
                // requires exactly one hit.
                Assert.Equal(organizationId, Assert.Single(tracker.GetOrganizationNamesByName(0, "", "Initec")).OrganizationId);
                Assert.Equal(locationId, Assert.Single(tracker.GetLocationNamesByName(0, "", organizationId, "Initech")).LocationId);
                // Two locations are expected for this organization, the same count the name search
                // in TrackerSearchTests finds.
                Assert.Equal(2, tracker.GetLocationNamesByOrganizationId("ORGACME").Count);

                organization.Name = "Initech Ltd";
                tracker.UpdateOrganization(organization);
                Location location = locationDetails.Location;
                location.Name = "Initech Plaza";
                tracker.UpdateLocation(location);
                Assert.Equal("Initech Ltd", tracker.GetOrganizationById(organizationId).Name);
                Assert.Equal("Initech Plaza", tracker.GetLocationDetails(locationId).Location.Name);

                // An individual still works there: without leave to delete or deactivate, the delete is refused.
                string individualId = tracker.AddIndividual(new Individual { LastName = "Lumbergh", OrganizationId = organizationId, LocationId = locationId, IsActive = true });
                Assert.Throws<IceLibException>(() => tracker.DeleteLocation(locationId, false, false));
                // The first flag lets the delete go ahead. The individual who worked there no
                // longer reads back afterwards, so the delete took it too.
                tracker.DeleteLocation(locationId, true, false);
                Assert.Throws<IceLibException>(() => tracker.GetIndividualDetails(individualId));
                // Once the location and its individual are gone, the organization deletes with
                // both flags false.
                tracker.DeleteOrganization(organizationId, false, false);
                Assert.Throws<IceLibException>(() => tracker.GetOrganizationDetails(organizationId));
            }
        }
    }
}
