using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Read-only snapshot of a location together with the name of its organization, its
    /// addresses, interaction addresses and attribute views. Only code in this assembly can build
    /// one.
    /// </summary>
    public class LocationDetails
    {
        private readonly Location _Location;
        private readonly string _OrganizationName;
        private readonly Collection<LocationAddress> _LocationAddresses;
        private readonly Collection<LocationInteractionAddress> _LocationInteractionAddresses;
        private readonly Collection<TrackerAttributeView> _LocationTrackerAttributeViews;

        public Location Location
        {
            get { return _Location; }
        }

        public string OrganizationName
        {
            get { return _OrganizationName; }
        }

        /// <summary>
        /// Each read makes a new read-only wrapper over the stored collection.
        /// </summary>
        public ReadOnlyCollection<LocationAddress> LocationAddresses
        {
            get { return new ReadOnlyCollection<LocationAddress>(this._LocationAddresses); }
        }

        public ReadOnlyCollection<LocationInteractionAddress> LocationInteractionAddresses
        {
            get { return new ReadOnlyCollection<LocationInteractionAddress>(this._LocationInteractionAddresses); }
        }

        public ReadOnlyCollection<TrackerAttributeView> LocationTrackerAttributeViews
        {
            get { return new ReadOnlyCollection<TrackerAttributeView>(this._LocationTrackerAttributeViews); }
        }

        /// <summary>
        /// Stores the collections by reference without copying them.
        /// </summary>
        internal LocationDetails(Location location,
                   string organizationName,
                   Collection<LocationAddress> locationAddresses,
                   Collection<LocationInteractionAddress> locationInteractionAddresses,
                   Collection<TrackerAttributeView> locationTrackerAttributeViews)
        {
            _Location = location;
            _OrganizationName = organizationName;
            _LocationAddresses = locationAddresses;
            _LocationInteractionAddresses = locationInteractionAddresses;
            _LocationTrackerAttributeViews = locationTrackerAttributeViews;
        }
    }
}
