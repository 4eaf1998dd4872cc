/*
 * Holds one postal address that belongs to an organization. OrganizationId is the link back to the
 * owner. Every field is nullable, so null marks a value that was not supplied. Three separate
 * flags mark the address as a default in different scopes. The class does not tie the flags to
 * each other, so any mix of true, false and null can be stored. Only Version has an
 * assembly-internal setter. SystemInsertDate, unlike Organization.ModifyDateTime, can be set by
 * any caller.
 */
using System;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Tracker
{
    public class OrganizationAddress
    {
        private long? _AddressInstanceId;
        private long? _AddressTypeId;
        private string _OrganizationId;
        private string _StreetAddress;
        private string _City;
        private string _State;
        private string _Zip;
        private string _Country;
        private bool? _IsDefault;
        private bool? _IsDefaultAddressForLocation;
        private bool? _IsDefaultAddressForIndividual;
        private DateTime? _SystemInsertDate;
        private long? _Version;


        /// <summary>
        /// Leaves every field null; Reset returns an instance to this same state.
        /// </summary>
        public OrganizationAddress()
        {

        }


        /// <summary>
        /// Clears every field, so the object can be reused for another address without leftover
        /// values. New fields must be added here as well.
        /// </summary>
        public void Reset()
        {
            _AddressInstanceId = null;
            _AddressTypeId = null;
            _OrganizationId = null;
            _StreetAddress = null;
            _City = null;
            _State = null;
            _Zip = null;
            _Country = null;
            _IsDefault = null;
            _IsDefaultAddressForLocation = null;
            _IsDefaultAddressForIndividual = null;
            _SystemInsertDate = null;
            _Version = null;
        }

        public long? AddressInstanceId
        {
            get { return _AddressInstanceId; }
            set { _AddressInstanceId = value; }
        }

        public long? AddressTypeId
        {
            get { return _AddressTypeId; }
            set { _AddressTypeId = value; }
        }

        /// <summary>
        /// Holds the owning organization's id as a string. Nothing here checks that it refers to an
        /// existing organization.
        /// </summary>
        public string OrganizationId
        {
            get { return _OrganizationId; }
            set { _OrganizationId = value; }
        }

        public string StreetAddress
        {
            get { return _StreetAddress; }
            set { _StreetAddress = value; }
        }

        public string City
        {
            get { return _City; }
            set { _City = value; }
        }

        public string State
        {
            get { return _State; }
            set { _State = value; }
        }

        public string Zip
        {
            get { return _Zip; }
            set { _Zip = value; }
        }

        public string Country
        {
            get { return _Country; }
            set { _Country = value; }
        }

        /// <summary>
        /// This flag and the two location and individual default flags below are independent.
        /// Setting one does not change the others, and no rule here keeps only one address marked
        /// as default.
        /// </summary>
        public bool? IsDefault
        {
            get { return _IsDefault; }
            set { _IsDefault = value; }
        }

        public bool? IsDefaultAddressForLocation
        {
            get { return _IsDefaultAddressForLocation; }
            set { _IsDefaultAddressForLocation = value; }
        }

        public bool? IsDefaultAddressForIndividual
        {
            get { return _IsDefaultAddressForIndividual; }
            set { _IsDefaultAddressForIndividual = value; }
        }

        /// <summary>
        /// Publicly settable, unlike Version, so a caller-supplied value replaces whatever is
        /// stored.
        /// </summary>
        public DateTime? SystemInsertDate
        {
            get { return _SystemInsertDate; }
            set { _SystemInsertDate = value; }
        }

        /// <summary>
        /// Readable by everyone but assignable only within the assembly.
        /// </summary>
        public long? Version
        {
            get { return _Version; }
            internal set { _Version = value; }
        }
    }
}
