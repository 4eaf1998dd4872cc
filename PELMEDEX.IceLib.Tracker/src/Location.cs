/*
 * Stores one location's data in private fields behind plain properties whose setters accept any
 * value, null included, without checks. Outside this assembly every member can be set except
 * ModifyDateTime and Version, which only code inside the assembly can write.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Location record in which every field is nullable, so that "not set" is distinct from a
    /// default value. It mirrors Organization, with the owning organization's id.
    /// </summary>
    public class Location
    {
        private string _LocationId;
        private string _OrganizationId;
        private string _Name;
        private bool? _IsActive;
        private bool? _IsPrivate;
        private string _OwnerId;
        private string _ExternalId;
        private string _ExternalSource;
        /// <summary>
        /// SiteId is numeric while the other ids here are strings; none of them is checked or
        /// parsed.
        /// </summary>
        private long? _SiteId;
        private string _ApplicationLocationId;
        private string _UnknownIndividualId;
        /// <summary>
        /// The setters for this value and for Version are internal, so a caller outside this
        /// assembly can read the modify time and version of a record but cannot set them, even on a
        /// record it builds itself.
        /// </summary>
        private DateTime? _ModifyDateTime;
        private long? _Version;

        /// <summary>
        /// Leaves every field null, including IsActive and IsPrivate, so a new record has neither
        /// flag set until code assigns it.
        /// </summary>
        public Location() { }

        public string LocationId
        {
            get { return _LocationId; }
            set { _LocationId = value; }
        }

        public string OrganizationId
        {
            get { return _OrganizationId; }
            set { _OrganizationId = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public bool? IsActive
        {
            get { return _IsActive; }
            set { _IsActive = value; }
        }

        public bool? IsPrivate
        {
            get { return _IsPrivate; }
            set { _IsPrivate = value; }
        }

        public string OwnerId
        {
            get { return _OwnerId; }
            set { _OwnerId = value; }
        }

        public string ExternalId
        {
            get { return _ExternalId; }
            set { _ExternalId = value; }
        }

        public string ExternalSource
        {
            get { return _ExternalSource; }
            set { _ExternalSource = value; }
        }

        public long? SiteId
        {
            get { return _SiteId; }
            set { _SiteId = value; }
        }

        public string ApplicationLocationId
        {
            get { return _ApplicationLocationId; }
            set { _ApplicationLocationId = value; }
        }

        public string UnknownIndividualId
        {
            get { return _UnknownIndividualId; }
            set { _UnknownIndividualId = value; }
        }

        public DateTime? ModifyDateTime
        {
            get { return _ModifyDateTime; }
            internal set { _ModifyDateTime = value; }
        }

        public long? Version
        {
            get { return _Version; }
            internal set { _Version = value; }
        }
    }
}
