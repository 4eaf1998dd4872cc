/*
 * Tests TrackerUser's address and attribute calls against the server's tracker database, whose
 * seeded records include an individual, two locations of one organization, and a second
 * organization. Each add returns the new record's id, which the test uses to find the record in
 * the details read back and to update and delete it. After each change the details are read again
 * rather than trusting the object that was sent. Records added by a test are deleted by that same
 * test.
 */
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Tracker;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Tracker
{
    /// <summary>TrackerUser's addresses, interaction addresses, inherited defaults and attributes against the stand-in's tracker database.</summary>
    public class TrackerAddressTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public TrackerAddressTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void AddressesAndInteractionAddressesAreAddedUpdatedAndDeleted()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var tracker = new TrackerUser(session);
                // Each Add call returns a long id that later matches AddressInstanceId or
                // InteractionAddressInstanceId in the details read back.
                long addressId = tracker.AddIndividualAddress(new IndividualAddress { AddressTypeId = 2, IndividualId = "INDJOHN", StreetAddress = "7 Oak Lane", City = "Ogdenville", IsDefault = false });
                long phoneId = tracker.AddIndividualInteractionAddress(new IndividualInteractionAddress { IndividualId = "INDJOHN", InteractionAddressTypeId = 1, InteractionAddressSubtypeId = 2, Value = "+1 217 555 0142", IsDefault = false });
                long locationAddressId = tracker.AddLocationAddress(new LocationAddress { AddressTypeId = 2, LocationId = "LOCACMEDEPOT", StreetAddress = "2 Dock Road", City = "Springfield", IsDefault = true, IsDefaultAddressForIndividual = false });
                long locationPhoneId = tracker.AddLocationInteractionAddress(new LocationInteractionAddress { LocationId = "LOCACMEDEPOT", InteractionAddressTypeId = 1, Value = "+1 217 555 0102", IsDefault = true, IsDefaultAddressForIndividual = false });
                long organizationAddressId = tracker.AddOrganizationAddress(new OrganizationAddress { AddressTypeId = 1, OrganizationId = "ORGGLOBEX", StreetAddress = "10 Harbor Way", City = "Capital City", IsDefault = false, IsDefaultAddressForLocation = false, IsDefaultAddressForIndividual = false });
                long organizationPhoneId = tracker.AddOrganizationInteractionAddress(new OrganizationInteractionAddress { OrganizationId = "ORGGLOBEX", InteractionAddressTypeId = 1, Value = "+1 217 555 0300", IsDefault = true, IsDefaultInteractionAddressForLocation = false, IsDefaultInteractionAddressForIndividual = false });

                IndividualDetails john = tracker.GetIndividualDetails("INDJOHN");
                IndividualAddress address = john.IndividualAddresses.Single(a => a.AddressInstanceId == addressId);
                Assert.Equal("Ogdenville", address.City);
                Assert.Contains(john.IndividualInteractionAddresses, a => a.InteractionAddressInstanceId == phoneId && a.Value == "+1 217 555 0142");
                address.City = "North Haverbrook";
                // The object read back is edited and sent whole, so after this update its stored
                // version is out of date.
                tracker.UpdateIndividualAddress(address);
                Assert.Equal("North Haverbrook", tracker.GetIndividualDetails("INDJOHN").IndividualAddresses.Single(a => a.AddressInstanceId == addressId).City);
                // A stale version is refused as a changed record.
                Assert.Throws<IceLibException>(() => tracker.UpdateIndividualAddress(address));

                // Location and organization records are updated the same way: read the details,
                // change one field, and send the object back.
                LocationDetails depot = tracker.GetLocationDetails("LOCACMEDEPOT");
                LocationInteractionAddress locationPhone = depot.LocationInteractionAddresses.Single(a => a.InteractionAddressInstanceId == locationPhoneId);
                locationPhone.Value = "+1 217 555 0103";
                tracker.UpdateLocationInteractionAddress(locationPhone);
                OrganizationDetails globex = tracker.GetOrganizationDetails("ORGGLOBEX");
                OrganizationAddress organizationAddress = globex.OrganizationAddresses.Single(a => a.AddressInstanceId == organizationAddressId);
                organizationAddress.Zip = "62703";
                tracker.UpdateOrganizationAddress(organizationAddress);
                Assert.Equal("+1 217 555 0103", tracker.GetLocationDetails("LOCACMEDEPOT").LocationInteractionAddresses.Single(a => a.InteractionAddressInstanceId == locationPhoneId).Value);
                Assert.Equal("62703", tracker.GetOrganizationDetails("ORGGLOBEX").OrganizationAddresses.Single(a => a.AddressInstanceId == organizationAddressId).Zip);

                // Every added record is deleted by its id; afterwards the depot location has no
                // addresses at all, and deleting an id a second time throws IceLibException.
                tracker.DeleteIndividualAddress(addressId);
                tracker.DeleteIndividualInteractionAddress(phoneId);
                tracker.DeleteLocationAddress(locationAddressId);
                tracker.DeleteLocationInteractionAddress(locationPhoneId);
                tracker.DeleteOrganizationAddress(organizationAddressId);
                tracker.DeleteOrganizationInteractionAddress(organizationPhoneId);
                Assert.DoesNotContain(tracker.GetIndividualDetails("INDJOHN").IndividualAddresses, a => a.AddressInstanceId == addressId);
                Assert.Empty(tracker.GetLocationDetails("LOCACMEDEPOT").LocationAddresses);
                Assert.Throws<IceLibException>(() => tracker.DeleteOrganizationAddress(organizationAddressId));
            }
        }

        [Fact]
        public void NewEntitiesInheritTheDefaultsOfTheirLocationAndOrganization()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var tracker = new TrackerUser(session);
                // For the HQ location, which has defaults of its own, a new individual gets the
                // location's default address and phone.
                Assert.Equal("1 Main Street", tracker.GetInheritedIndividualAddress("LOCACMEHQ", "ORGACME").StreetAddress);
                Assert.Equal("+1 217 555 0101", tracker.GetInheritedIndividualInteractionAddress("LOCACMEHQ", "ORGACME").Value);
                // The depot has no defaults of its own: its organization's apply.
                Assert.Equal("+1 217 555 0100", tracker.GetInheritedIndividualInteractionAddress("LOCACMEDEPOT", "ORGACME").Value);
                // A new location inherits only from its organization.
                Assert.Equal("Springfield", tracker.GetInheritedLocationAddress("ORGACME").City);
                Assert.Equal("+1 217 555 0100", tracker.GetInheritedLocationInteractionAddress("ORGACME").Value);
                // Where the organization has no default, an address object still comes back with
                // null fields rather than a null result, or reading StreetAddress would fail.
                Assert.Null(tracker.GetInheritedLocationAddress("ORGGLOBEX").StreetAddress);
            }
        }

        [Fact]
        public void AttributesAreAddedUpdatedAndDeleted()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var tracker = new TrackerUser(session);
                // The result is true when a new attribute is added and false when an existing one
                // is overwritten: the individual already had a type 1 attribute, which now reads
                // 45.
                Assert.True(tracker.AddUpdateLocationTrackerAttribute(new TrackerAttribute { TrackerEntityId = "LOCACMEHQ", TrackerAttributeTypeId = 1, Value = "10" }));
                Assert.True(tracker.AddUpdateOrganizationTrackerAttribute(new TrackerAttribute { TrackerEntityId = "ORGGLOBEX", TrackerAttributeTypeId = 2, Value = "Low" }));
                Assert.True(tracker.AddUpdateInteractionTrackerAttribute(new TrackerAttribute { TrackerEntityId = "INTX1", TrackerAttributeTypeId = 3, Value = "Good" }));
                Assert.False(tracker.AddUpdateIndividualTrackerAttribute(new TrackerAttribute { TrackerEntityId = "INDJOHN", TrackerAttributeTypeId = 1, Value = "45" }));

                // An attribute view pairs the stored value with its type's name.
                TrackerAttributeView shoeSize = tracker.GetIndividualDetails("INDJOHN").IndividualTrackerAttributeViews.Single();
                Assert.Equal("Shoe size", shoeSize.Name);
                Assert.Equal("45", shoeSize.Value);
                Assert.Equal("Low", tracker.GetOrganizationDetails("ORGGLOBEX").OrganizationTrackerAttributeViews.Single().Value);
                Assert.Equal("Good", tracker.GetInteractionDetails("INTX1", "INDJOHN").TrackerAttributeViews.Single().Value);
                // No attribute type has the id 99.
                Assert.Throws<IceLibException>(() => tracker.AddUpdateIndividualTrackerAttribute(new TrackerAttribute { TrackerEntityId = "INDJOHN", TrackerAttributeTypeId = 99, Value = "46" }));

                // Deletes use the entity id and the attribute type id; afterwards the individual
                // and the location have no attributes, and a second delete of the interaction's
                // attribute throws.
                tracker.DeleteIndividualTrackerAttribute("INDJOHN", 1);
                tracker.DeleteLocationTrackerAttribute("LOCACMEHQ", 1);
                tracker.DeleteOrganizationTrackerAttribute("ORGGLOBEX", 2);
                tracker.DeleteInteractionTrackerAttribute("INTX1", 3);
                Assert.Empty(tracker.GetIndividualDetails("INDJOHN").IndividualTrackerAttributeViews);
                Assert.Empty(tracker.GetLocationDetails("LOCACMEHQ").LocationTrackerAttributeViews);
                Assert.Throws<IceLibException>(() => tracker.DeleteInteractionTrackerAttribute("INTX1", 3));
            }
        }
    }
}
