/*
 * Describes one attribute type: id, name, allowed values, a show-if-empty flag, scope, an
 * admin-editable value and a version, all nullable. Reset returns every one of them to null. The
 * allowed values can also be read or written as a single tab-separated string through the internal
 * InternalLegalValues property. That property converts to and from the read-only collection, and
 * the conversion is not always reversible.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Internal;
namespace PELMEDEX.IceLib.Tracker
{
    ///<summary>
    /// Provides access to information about available Tracker attribute types.
    ///</summary>
    public class TrackerAttributeType
    {
        private long? _Id;
        private string _Name;
        private ReadOnlyCollection<string> _LegalValues;
        private bool? _ShowIfEmpty;
        private AppliesToTypes? _AppliesTo;
        private long? _AdminEditable;
        private long? _Version;
        /// <summary>
        /// This clears _LegalValues too, so InternalLegalValues cannot be read until LegalValues is
        /// set again.
        /// </summary>
        public void Reset()
        {
            _Id = null;
            _Name = null;
            _LegalValues = null;
            _ShowIfEmpty = null;
            _AppliesTo = null;
            _AdminEditable = null;
            _Version = null;
        }
        public long? Id
        {
            get{ return _Id; }
            set{ _Id = value; }
        }
        public string Name
        {
            get{ return _Name; }
            set{ _Name = value; }
        }
        public ReadOnlyCollection<string> LegalValues
        {
            get{ return _LegalValues; }
            set{ _LegalValues = value; }
        }
        internal string InternalLegalValues
        {
            // No array support, so special methods for expressing the object as a string and from a string to the object.
            get
            {
                // Requires _LegalValues to be set: on a new object or after Reset it is null, and
                // reading Count throws NullReferenceException. An empty collection yields an empty
                // string.
                string[] data = new string[_LegalValues.Count];
                _LegalValues.CopyTo(data, 0);
                return String.Join(
                    "\t", // Will concatenate all the array elements
                    data); // all passed-in array elements.
            }
            // Splitting drops empty entries, so a round trip can lose items: a, empty, b joins to
            // a-tab-tab-b and splits back to just a and b. A value that contains a tab comes back
            // as two items, and a null value throws NullReferenceException.
            set { _LegalValues = new ReadOnlyCollection<string>(value.Split(new char[]{'\t'}, StringSplitOptions.RemoveEmptyEntries)); }
        }
        public bool? ShowIfEmpty
        {
            get{ return _ShowIfEmpty; }
            set{ _ShowIfEmpty = value; }
        }
        public AppliesToTypes? AppliesTo
        {
            get{ return _AppliesTo; }
            set{ _AppliesTo = value; }
        }
        public long? AdminEditable
        {
            get{ return _AdminEditable; }
            set{ _AdminEditable = value; }
        }
        public long? Version
        {
            get{ return _Version; }
            // Only code in the same assembly can assign Version; Reset can still clear it.
            internal set{ _Version = value; }
        }
    }
}
