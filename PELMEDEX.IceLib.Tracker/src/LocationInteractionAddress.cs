/*
 * Holds one interaction address of a location as a mutable record: the owning location's id, the
 * address type and subtype ids, the value itself, two default flags, an insert date and a version.
 * Every member is a nullable type or a string, so a new instance reads null everywhere, and null
 * stays distinct from 0 or false.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// One interaction address (phone, e-mail, ...) belonging to a location.
    /// </summary>
    public class LocationInteractionAddress
    {
        /// <summary>
        /// Nullable, so "no id" stays distinct from an id of 0.
        /// </summary>
        private long? _InteractionAddressInstanceId;
        /// <summary>
        /// A string id, unlike the long? ids around it.
        /// </summary>
        private string _LocationId;
        private long? _InteractionAddressTypeId;
        private long? _InteractionAddressSubtypeId;
        private string _Value;
        /// <summary>
        /// The two default flags are set independently; nothing here keeps them consistent with
        /// each other.
        /// </summary>
        private bool? _IsDefault;
        private bool? _IsDefaultAddressForIndividual;
        private DateTime? _SystemInsertDate;
        private long? _Version;

        public LocationInteractionAddress() { }

        public long? InteractionAddressInstanceId
        {
            get { return _InteractionAddressInstanceId; }
            set { _InteractionAddressInstanceId = value; }
        }

        public string LocationId
        {
            get { return _LocationId; }
            set { _LocationId = value; }
        }

        public long? InteractionAddressTypeId
        {
            get { return _InteractionAddressTypeId; }
            set { _InteractionAddressTypeId = value; }
        }

        public long? InteractionAddressSubtypeId
        {
            get { return _InteractionAddressSubtypeId; }
            set { _InteractionAddressSubtypeId = value; }
        }

        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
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
            // Only code in this assembly can set Version; callers outside it can read it but not
            // change it.
            internal set { _Version = value; }
        }
    }
}
