/*
 * Holds the string fields of one external contact, keyed by element name, and takes its contact
 * source from the Src field. Every access to the field dictionary locks it, and readers receive a
 * copy rather than the live dictionary.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;
using System.Diagnostics.CodeAnalysis;

namespace PELMEDEX.IceLib.Directories
{
    public class ExternalContactEntry
    {
        private ContactSource _Source = ContactSource.Unknown;
        private readonly Dictionary<string, string> _Fields = new Dictionary<string, string>();

        internal ExternalContactEntry()
        {
        }

        internal ExternalContactEntry Clone()
        {
            var retVal = new ExternalContactEntry();
            lock (_Fields)
            {
                foreach (var pair in _Fields)
                {
                    // Copying through AddField also recomputes the clone's Source.
                    retVal.AddField(pair.Key, pair.Value);
                }
            }
            return retVal;
        }

        /// <summary>
        /// A repeated key overwrites its value; keys are case-sensitive here, but any key matching
        /// Src when case is ignored also updates Source.
        /// </summary>
        internal void AddField(string key, string value)
        {
            lock (_Fields)
            {
                _Fields[key] = value;
                if (string.Compare(key, ExternalContactEntries._ExternalContactEntrySourceNodeName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _Source = ContactEntryImpl.ConvertToContactSourceDesignation(value);
                }
            }
        }

        public ContactSource Source
        {
            get { return _Source; }
        }

        /// <summary>
        /// Gets a read-only copy of the fields.
        /// </summary>
        public IDictionary<string, string> GetFields()
        {
            // The snapshot is taken under the lock, so fields added later do not show in the
            // returned dictionary.
            Dictionary<string, string> sharedDictionary = null;
            lock (_Fields)
            {
                sharedDictionary = new Dictionary<string, string>(_Fields.Count);
                foreach (var pair in _Fields)
                {
                    sharedDictionary.Add(pair.Key, pair.Value);
                }
            }
            return new IceLib.Internal.ReadOnlyDictionary<string, string>(sharedDictionary);
        }
    }
}
