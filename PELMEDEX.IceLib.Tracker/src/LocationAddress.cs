/*
 * Holds one address as plain properties over private fields. All of them are null on a new
 * instance and are stored unchanged when set. Every setter is public except the one for Version,
 * which only code in this assembly can call.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// One postal address belonging to a location. The default flags are nullable, so "not
    /// specified" is distinct from false.
    /// </summary>
    public class LocationAddress
    {
        /// <summary>
        /// The address instance id and type id are numbers, while LocationId is a string; no member
        /// here checks any of them.
        /// </summary>
        private long? _AddressInstanceId;
        private long? _AddressTypeId;
        private string _LocationId;
        private string _StreetAddress;
        private string _City;
        private string _State;
        private string _Zip;
        private string _Country;
        /// <summary>
        /// The two default flags are independent: setting one changes neither the other flag nor
        /// any other address object.
        /// </summary>
        private bool? _IsDefault;
        private bool? _IsDefaultAddressForIndividual;
        /// <summary>
        /// SystemInsertDate has a public setter, unlike Version below, so any caller can change it
        /// on an instance.
        /// </summary>
        private DateTime? _SystemInsertDate;
        private long? _Version;

        public LocationAddress() { }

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

        public string LocationId
        {
            get { return _LocationId; }
            set { _LocationId = value; }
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

        public bool? IsDefault
        {
            get { return _IsDefault; }
            set { _IsDefault = value; }
        }

        public bool? IsDefaultAddressForIndividual
        {
            get { return _IsDefaultAddressForIndividual; }
            set { _IsDefaultAddressForIndividual = value; }
        }

        public DateTime? SystemInsertDate
        {
            get { return _SystemInsertDate; }
            set { _SystemInsertDate = value; }
        }

        public long? Version
        {
            get { return _Version; }
            // Internal, so code outside this assembly can read Version but cannot change it.
            internal set { _Version = value; }
        }
    }
}
