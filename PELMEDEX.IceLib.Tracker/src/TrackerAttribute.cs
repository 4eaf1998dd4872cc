/*
 * Holds one attribute value for one entity: a string entity id, a nullable attribute type id, the
 * value text and a version, all null until set.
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
    /// Associates a Tracker attribute type with a Tracker entity.
    ///</summary>
    public class TrackerAttribute
    {
        private string _TrackerEntityId;
        private long? _TrackerAttributeTypeId;
        private string _Value;
        private long? _Version;
        /// <summary>
        /// Sets every field back to null, including Version, which outside code cannot assign but
        /// can clear this way.
        /// </summary>
        public void Reset()
        {
            _TrackerEntityId = null;
            _TrackerAttributeTypeId = null;
            _Value = null;
            _Version = null;
        }
        public string TrackerEntityId
        {
            get{ return _TrackerEntityId; }
            set{ _TrackerEntityId = value; }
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
            // Only code in the same assembly can assign Version; other callers can only read it.
            internal set{ _Version = value; }
        }
    }
}
