/*
 * Bundles an Individual with its organization and location names and three lists: postal
 * addresses, interaction addresses and tracker attribute views. Only this assembly can build it,
 * and it is the payload of GetIndividualDetailsCompletedEventArgs. The lists are exposed only
 * through read-only wrappers created on each access.
 */
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Tracker
{
    public class IndividualDetails
    {
        private readonly Individual _Individual;
        private readonly string _OrganizationName;
        private readonly string _LocationName;
        private readonly Collection<IndividualAddress> _IndividualAddresses;
        private readonly Collection<IndividualInteractionAddress> _IndividualInteractionAddresses;
        private readonly Collection<TrackerAttributeView> _IndividualTrackerAttributeViews;

        public Individual Individual
        {
            get
            {
                return _Individual;
            }
        }

        public string OrganizationName
        {
            get
            {
                return _OrganizationName;
            }
        }

        public string LocationName
        {
            get
            {
                return _LocationName;
            }
        }

        public ReadOnlyCollection<IndividualAddress> IndividualAddresses
        {
            get
            {
                // Each call wraps the stored list in a new ReadOnlyCollection. Callers cannot add
                // or remove items through it, but the items are still mutable objects. If the
                // constructor was given null for this list, this getter throws
                // ArgumentNullException.
                return new ReadOnlyCollection<IndividualAddress>(_IndividualAddresses);
            }
        }

        public ReadOnlyCollection<IndividualInteractionAddress> IndividualInteractionAddresses
        {
            get
            {
                return new ReadOnlyCollection<IndividualInteractionAddress>(_IndividualInteractionAddresses);
            }
        }

        public ReadOnlyCollection<TrackerAttributeView> IndividualTrackerAttributeViews
        {
            get
            {
                return new ReadOnlyCollection<TrackerAttributeView>(_IndividualTrackerAttributeViews);
            }
        }

        /// <summary>
        /// Blocks creating an instance with no data from outside the class.
        /// </summary>
        private IndividualDetails() { }

        /// <summary>
        /// Stores the given references as they are, without copying or null checks. Changes made
        /// later through the original Collection objects therefore show up in the read-only views.
        /// </summary>
        internal IndividualDetails(Individual individual,
                                   string organizationName,
                                   string locationName,
                                   Collection<IndividualAddress> individualAddresses,
                                   Collection<IndividualInteractionAddress> individualInteractionAddresses,
                                   Collection<TrackerAttributeView> individualTrackerAttributeViews)
        {
            _Individual = individual;
            _OrganizationName = organizationName;
            _IndividualAddresses = individualAddresses;
            _IndividualInteractionAddresses = individualInteractionAddresses;
            _IndividualTrackerAttributeViews = individualTrackerAttributeViews;
            _LocationName = locationName;
        }
    }
}
