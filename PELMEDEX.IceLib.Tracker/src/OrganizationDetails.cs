/*
 * Bundles an organization with the related records gathered for it: locations, postal addresses,
 * interaction addresses and attribute views. Only code inside the assembly can build an instance,
 * through the internal constructor, and the fields never change after construction. The collection
 * properties hand out read-only wrappers around the stored collections. The Organization itself,
 * however, is returned as is and stays mutable through its public setters.
 */
using System.Collections.ObjectModel;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Tracker
{
    public class OrganizationDetails
    {
        private readonly Organization _Organization;
        private readonly Collection<LocationView> _LocationViews;
        private readonly Collection<OrganizationAddress> _OrganizationAddresses;
        private readonly Collection<OrganizationInteractionAddress> _OrganizationInteractionAddresses;
        private readonly Collection<TrackerAttributeView> _OrganizationTrackerAttributeViews;

        /// <summary>
        /// Returns the stored object itself, so changes a caller makes through its setters are seen
        /// by every holder of this details instance.
        /// </summary>
        public Organization Organization
        {
            get
            {
                return _Organization;
            }
        }

        public ReadOnlyCollection<LocationView> LocationViews
        {
            // Creates a new wrapper on each call. ReadOnlyCollection shows the underlying
            // collection rather than copying it, so later changes made through the original
            // reference appear here. If the stored collection is null, the wrapper constructor
            // throws ArgumentNullException. The three properties below behave the same way.
            get { return new ReadOnlyCollection<LocationView>(this._LocationViews); }
        }

        public ReadOnlyCollection<OrganizationAddress> OrganizationAddresses
        {
            get { return new ReadOnlyCollection<OrganizationAddress>(this._OrganizationAddresses); }
        }

        public ReadOnlyCollection<OrganizationInteractionAddress> OrganizationInteractionAddresses
        {
            get { return new ReadOnlyCollection<OrganizationInteractionAddress>(this._OrganizationInteractionAddresses); }
        }


        public ReadOnlyCollection<TrackerAttributeView> OrganizationTrackerAttributeViews
        {
            get { return new ReadOnlyCollection<TrackerAttributeView>(this._OrganizationTrackerAttributeViews); }
        }


        /// <summary>
        /// Private, so code outside this class cannot create an instance with no parts.
        /// </summary>
        private OrganizationDetails()
        {
        }

        /// <summary>
        /// Stores the references exactly as passed, with no copy and no null check. The caller
        /// keeps the collections, and anything it adds or removes later shows through the read-only
        /// properties.
        /// </summary>
        internal OrganizationDetails(Organization organization,
                   Collection<LocationView> locationViews,
                   Collection<OrganizationAddress> organizationAddresses,
                    Collection<OrganizationInteractionAddress> organizationInteractionAddresses,
                        Collection<TrackerAttributeView> organizationTrackerAttributeViews)
        {
            _Organization = organization;
            _LocationViews = locationViews;
            _OrganizationAddresses = organizationAddresses;
            _OrganizationInteractionAddresses = organizationInteractionAddresses;
            _OrganizationTrackerAttributeViews = organizationTrackerAttributeViews;
        }
    }


}
