/*
 * Holds one organization type: its id, name, an admin-editable value and a version. All fields are
 * nullable, and Reset clears them for reuse. Only Version is limited to assembly-internal
 * assignment.
 */
using System;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Tracker
{
    public class OrganizationType
    {
        private long? _Id;
        private string _Name;
        private long? _AdminEditable;
        private long? _Version;


        public OrganizationType()
        {

        }

        public void Reset()
        {
            _Id = null;
            _Name = null;
            _AdminEditable = null;
            _Version = null;
        }

        public long? Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Stored as a nullable number, not a flag; nothing here limits which values it may hold.
        /// </summary>
        public long? AdminEditable
        {
            get { return _AdminEditable; }
            set { _AdminEditable = value; }
        }
        public long? Version
        {
            get { return _Version; }
            internal set { _Version = value; }
        }
    }
}
