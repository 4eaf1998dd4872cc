/*
 * Carries an attribute's name, type id, value and version, all nullable. Reset nulls every field,
 * and only code in the same assembly can set Version.
 */
using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Internal;
namespace PELMEDEX.IceLib.Tracker
{
    ///<summary>
    /// Represents a Tracker attribute by name, type identifier, value, and version.
    ///</summary>
    public class TrackerAttributeView
    {
        private string _Name;
        private long? _TrackerAttributeTypeId;
        private string _Value;
        private long? _Version;
        /// <summary>
        /// This clears Version too, even though outside callers cannot assign it.
        /// </summary>
        public void Reset()
        {
            _Name = null;
            _TrackerAttributeTypeId = null;
            _Value = null;
            _Version = null;
        }
        public string Name
        {
            get{ return _Name; }
            set{ _Name = value; }
        }
        public long? TrackerAttributeTypeId
        {
            get{ return _TrackerAttributeTypeId; }
            set{ _TrackerAttributeTypeId = value; }
        }
        public string Value
        {
            get{ return _Value; }
            set{ _Value = value; }
        }
        public long? Version
        {
            get{ return _Version; }
            internal set{ _Version = value; }
        }
    }
}
