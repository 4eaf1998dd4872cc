/*
 * Holds one organization record as a mutable set of values. Every field is a reference or nullable
 * type, so null stands for "not set" and stays distinct from real values such as zero or false.
 * Callers fill it through public setters, except for ModifyDateTime and Version, which only code
 * in the same assembly can assign. Reset puts an instance back into the state the parameterless
 * constructor leaves it in, so one object can be cleared and refilled for another record.
 */
using System;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Tracker
{
    public class Organization
    {
        private string _OrganizationId;
        private string _Name;
        /// <summary>
        /// Nullable so that an unset type id is distinct from any real id, zero included.
        /// </summary>
        private long? _OrganizationTypeId;
        /// <summary>
        /// Three-state flag: null means the value was never supplied, not that the organization is
        /// inactive.
        /// </summary>
        private bool? _IsActive;
        private bool? _IsPrivate;
        private string _OwnerId;
        private string _ExternalId;
        private string _ExternalSource;
        private long? _SiteId;
        private string _ApplicationOrganizationId;
        private string _UnknownIndividualId;
        private DateTime? _ModifyDateTime;
        private long? _Version;


        public Organization() { }

        /// <summary>
        /// Sets all thirteen fields back to null, the same state a new instance starts in. Any
        /// field added to this class must also be cleared here, or a reused instance would keep a
        /// stale value from the previous record.
        /// </summary>
        public void Reset()
        {
            _OrganizationId = null;
            _Name = null;
            _OrganizationTypeId = null;
            _IsActive = null;
            _IsPrivate = null;
            _OwnerId = null;
            _ExternalId = null;
            _ExternalSource = null;
            _SiteId = null;
            _ApplicationOrganizationId = null;
            _UnknownIndividualId = null;
            _ModifyDateTime = null;
            _Version = null;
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

        public long? OrganizationTypeId
        {
            get { return _OrganizationTypeId; }
            set { _OrganizationTypeId = value; }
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

        public string ApplicationOrganizationId
        {
            get { return _ApplicationOrganizationId; }
            set { _ApplicationOrganizationId = value; }
        }

        public string UnknownIndividualId
        {
            get { return _UnknownIndividualId; }
            set { _UnknownIndividualId = value; }
        }

        /// <summary>
        /// Outside the assembly this value is read-only, so callers cannot overwrite the timestamp
        /// that code inside the assembly assigns.
        /// </summary>
        public DateTime? ModifyDateTime
        {
            get { return _ModifyDateTime; }
            internal set { _ModifyDateTime = value; }
        }

        /// <summary>
        /// Version works like ModifyDateTime: anyone can read it, but only code inside the assembly
        /// can set it.
        /// </summary>
        public long? Version
        {
            get { return _Version; }
            internal set { _Version = value; }
        }



    }
}
