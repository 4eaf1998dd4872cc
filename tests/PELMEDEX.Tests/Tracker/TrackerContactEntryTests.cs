/*
 * Creates a tracker-backed contact directory filtered to one organization id and one individual
 * type id, and waits for it to appear in the directory configuration. It then opens the directory
 * and wraps its single contact in a TrackerContactEntry. Finally it compares that entry's
 * addresses, interaction addresses and attributes with what TrackerUser.GetIndividualDetails
 * returns for the same individual.
 */
using System;
using System.Linq;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Tracker;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Tracker
{
    /// <summary>A tracker directory's contact read as a TrackerContactEntry against the stand-in.</summary>
    public class TrackerContactEntryTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public TrackerContactEntryTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void ATrackerDirectoryContactCarriesItsIndividualsAddressesInteractionAddressesAndAttributes()
        {
            using (var alice = _Fixture.Connect("alice", "alice-secret"))
            {
                var manager = DirectoriesManager.GetInstance(alice);
                var configuration = new DirectoryConfiguration(manager);
                // CreateTrackerDirectory returns only the new id, not the entry. The watched
                // configuration is therefore polled through GetEntry until the entry shows up.
                configuration.StartWatching();
                string id = configuration.CreateTrackerDirectory("Globex customers", new TrackerFilterSettings { OrganizationId = "ORGGLOBEX", IndividualTypeId = "1" });
                Assert.True(StandInFixture.WaitFor(() => configuration.GetEntry(id) != null));
                var directory = new ContactDirectory(manager, configuration.GetEntry(id));
                directory.StartWatching();

                // Single() fails the test unless the filter yields exactly one contact.
                var john = new TrackerContactEntry(directory.GetList().Single());
                Assert.Equal("Doe", john.LastName);
                IndividualDetails details = new TrackerUser(alice).GetIndividualDetails("INDJOHN");
                // Each address is flattened to one string so the two sequences compare element by
                // element, in order, including which address is the default.
                Assert.Equal(details.IndividualAddresses.Select(a => a.AddressTypeId + " " + a.StreetAddress + ", " + a.City + " " + a.Zip + " " + a.IsDefault),
                             john.Addresses.Select(a => a.AddressTypeId + " " + a.StreetAddress + ", " + a.City + " " + a.Zip + " " + a.IsDefault));
                Assert.Equal(details.IndividualInteractionAddresses.Select(a => a.InteractionAddressTypeId + "/" + a.InteractionAddressSubtypeId + " " + a.Value + " " + a.IsDefault),
                             john.InteractionsAddresses.Select(a => a.InteractionAddressTypeId + "/" + a.InteractionAddressSubtypeId + " " + a.Value + " " + a.IsDefault));
                // The insert time travels in UTC and comes back as local time.
                Assert.Equal(new DateTime(2026, 1, 5, 10, 0, 0), john.InteractionsAddresses[0].SystemInsertDate);
                // Attributes are joined as typeId=value pairs separated by commas. With no comma
                // in the expected string, exactly one attribute must be present.
                Assert.Equal("1=44", string.Join(",", john.TrackerAttributes.Select(a => a.TrackerAttributeTypeId + "=" + a.Value)));

                // The constructor rejects a null contact with an ArgumentNullException.
                Assert.Throws<ArgumentNullException>(() => new TrackerContactEntry(null));
                directory.StopWatching();
            }
        }
    }
}
