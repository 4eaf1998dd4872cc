/*
 * Exercises TrackerAdmin, with TrackerUser for per-user reads, against the tracker database served
 * by the shared class fixture. Each test opens its own session in a using block, so the session is
 * disposed when the test ends. The first test takes an address type through add, read, update and
 * delete, then spot-checks titles, interaction address types and lookup tables that already hold
 * data. The second checks that attribute types are listed by the kind of record they apply to. The
 * third imports IC users, then updates their security, images and links.
 */
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Tracker;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Tracker
{
    /// <summary>TrackerAdmin's type tables and IC user jobs against the stand-in's tracker database.</summary>
    public class TrackerAdminTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// xUnit's IClassFixture hands the same fixture instance to every test in this class. Each
        /// test only uses it to open sessions.
        /// </summary>
        private readonly StandInFixture _Fixture;

        public TrackerAdminTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void TypesAreAddedReadUpdatedAndDeleted()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var admin = new TrackerAdmin(session);

                // AddAddressType returns the new record's numeric id. Every later read, update and
                // delete in this test finds the record by that id.
                long id = admin.AddAddressType(new AddressType { Name = "Vacation", InsertionOrder = 3, AdminEditable = 1 });
                AddressType added = admin.GetAddressTypeById(id);
                Assert.Equal("Vacation", added.Name);
                Assert.Equal(3, added.InsertionOrder);
                Assert.Contains(admin.GetAddressTypes(), t => t.Id == id && t.Name == "Vacation");

                // The object read back before the first update is edited and sent again below
                // without being read a second time. That reuse is what makes the second update
                // fail.
                added.Name = "Holiday";
                admin.UpdateAddressType(added);
                Assert.Equal("Holiday", admin.GetAddressTypeById(id).Name);
                // The version sent is now stale: the stand-in reports the record as changed.
                Assert.Throws<IceLibException>(() => admin.UpdateAddressType(added));

                admin.DeleteAddressType(id);
                Assert.DoesNotContain(admin.GetAddressTypes(), t => t.Id == id);
                // Deleting an id that is already gone is reported as an IceLibException rather
                // than ignored.
                Assert.Throws<IceLibException>(() => admin.DeleteAddressType(id));

                long titleId = admin.AddTitle(new Title { Name = "Dr.", AdminEditable = 1 });
                Assert.Equal("Dr.", admin.GetTitleById(titleId).Name);
                Assert.Contains(admin.GetTitles(), t => t.Name == "Dr.");
                long typeId = admin.AddInteractionAddressType(new InteractionAddressType { Name = "Fax", AdminEditable = 1 });
                Assert.Equal("Fax", admin.GetInteractionAddressTypeById(typeId).Name);
                // These three lookup tables are only read here. The names asserted must already
                // exist in the fixture's data, because the test adds none of them.
                Assert.Contains(admin.GetInteractionAddressSubtypes(), t => t.Name == "Mobile");
                Assert.Contains(admin.GetIndividualTypes(), t => t.Name == "Customer");
                Assert.Contains(admin.GetOrganizationTypes(), t => t.Name == "Agency");
            }
        }

        [Fact]
        public void AttributeTypesAreFilteredByWhatTheyApplyTo()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var admin = new TrackerAdmin(session);
                // The new type applies to locations only. The filtered listings below must include
                // it under Locations, and must place the existing "Shoe size" type under
                // Individuals but not under Locations.
                long id = admin.AddTrackerAttributeType(new TrackerAttributeType { Name = "Region", ShowIfEmpty = true, AppliesTo = AppliesToTypes.Locations, AdminEditable = 1 });

                // Reading back by id checks that AppliesTo and ShowIfEmpty survive the round trip,
                // not just the name.
                TrackerAttributeType added = admin.GetTrackerAttributeTypeById(id);
                Assert.Equal(AppliesToTypes.Locations, added.AppliesTo);
                Assert.True(added.ShowIfEmpty);
                var forLocations = admin.GetTrackerAttributeTypes(AppliesToTypes.Locations).Select(t => t.Name).ToList();
                Assert.Contains("Region", forLocations);
                Assert.DoesNotContain("Shoe size", forLocations);
                Assert.Contains("Shoe size", admin.GetTrackerAttributeTypes(AppliesToTypes.Individuals).Select(t => t.Name));
            }
        }

        [Fact]
        public void IcUsersAreImportedWithTheirSecurityAndImages()
        {
            using (var session = _Fixture.Connect("carol", "carol-secret1"))
            {
                var admin = new TrackerAdmin(session);
                var tracker = new TrackerUser(session);
                // Carol has no individual until the IC users are imported.
                Assert.Throws<IceLibException>(() => tracker.SetIndividualImages("carol.png"));
                // The import has to come before every lookup below that expects this user to have
                // an IndividualId. Before it, the image call above throws.
                admin.ImportICUsers(false, "1");
                ICUserIndividualInformation carol = tracker.GetICUserIndividualInformation("carol");
                Assert.NotNull(carol.IndividualId);

                // Both TrackerAdmin and TrackerUser expose UpdateUserSecurity. The checksum read
                // back after each call shows that the later write replaces the earlier one: 42,
                // then 43.
                admin.UpdateUserSecurity("carol", 42, "alice bob");
                Assert.Equal(42, tracker.GetICUserIndividualInformation("carol").SecurityChecksum);
                tracker.UpdateUserSecurity("carol", 43, "alice");
                Assert.Equal(43, tracker.GetICUserIndividualInformation("carol").SecurityChecksum);
                // An unknown user id is refused with an IceLibException rather than creating a
                // record.
                Assert.Throws<IceLibException>(() => admin.UpdateUserSecurity("nobody", 1, ""));

                // The import has now given this user an individual, so setting images and links
                // succeeds where the earlier call threw. Both values are then read back through
                // the individual's details.
                tracker.SetIndividualImages("carol.png");
                tracker.SetIndividualUrls("http://example.com/carol");
                Individual individual = tracker.GetIndividualDetails(carol.IndividualId).Individual;
                Assert.Equal("carol.png", individual.IndividualImage);
                Assert.Equal("http://example.com/carol", individual.IndividualUrl);

                // ICUserModified is called through both classes for a user not otherwise touched
                // here. The test only requires that these calls do not throw and that the lookups
                // after them succeed.
                admin.ICUserModified("dave");
                tracker.ICUserModified("dave");
                Assert.Equal("ORGACME", tracker.GetICUserIndividualInformation("alice").OrganizationId);
                Assert.NotNull(tracker.GetICUserIndividualInformation("dave").IndividualId);
                // This individual is reported as unknown or system through TrackerAdmin here, as
                // it is through TrackerUser in TrackerUserTests.
                Assert.True(admin.IsUnknownOrSystemIndividual("INDACMEUNKNOWN"));
                Assert.Throws<IceLibException>(() => tracker.GetICUserIndividualInformation("nobody"));
            }
        }
    }
}
