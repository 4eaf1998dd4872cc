/*
 * Parses XML into one ExternalContactEntry per contact source and serves the entries by source.
 * The constructor reads an ExtConfs root whose ExtConf children each become an entry. Every child
 * element of an ExtConf is copied in as a field, and its Src element supplies the source. Entries
 * live in a list sorted by ContactSource, which both the indexer and the enumerator read; Clone,
 * AddEntry and the indexer lock that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    public class ExternalContactEntries : IEnumerable<KeyValuePair<ContactSource, ExternalContactEntry>>
    {
        private static readonly string _ExternalContactEntriesRootNodeName = "ExtConfs";
        private static readonly string _ExternalContactEntryNodeName = "ExtConf";
        /// <summary>
        /// Internal so ExternalContactEntry can recognise the same source field as fields are
        /// added.
        /// </summary>
        internal static readonly string _ExternalContactEntrySourceNodeName = "Src";

        private readonly SortedList<ContactSource, ExternalContactEntry> _ExternalContactEntries = new SortedList<ContactSource, ExternalContactEntry>();

        internal ExternalContactEntries(string xml)
        {
            // Null or empty text is rejected before parsing; text that is not well-formed XML
            // makes XDocument.Load throw.
            PELMEDEX.Guard.ArgumentNotNullOrEmptyString(xml, "xml");

            // The reader ignores any DTD and has no resolver, so no DTD or external entity is
            // fetched while loading.
            using(var stringReader = new StringReader(xml))
            using(var xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                XDocument doc = XDocument.Load(xmlReader);
                XElement root = doc.Root;
                if (root != null)
                {
                    // Names are matched ignoring case; any other root name gives an empty
                    // collection and a warning.
                    if (string.Compare(root.Name.LocalName, _ExternalContactEntriesRootNodeName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        foreach (var element in root.Elements())
                        {
                            if (string.Compare(element.Name.LocalName, _ExternalContactEntryNodeName, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                var entry = new ExternalContactEntry();
                                ContactSource source = ContactSource.Unknown;
                                foreach (var childElement in element.Elements())
                                {
                                    // Every child, Src included, is stored as a field; if an
                                    // ExtConf holds several Src elements, the last one sets the
                                    // source.
                                    entry.AddField(childElement.Name.LocalName, childElement.Value);
                                    if (string.Compare(childElement.Name.LocalName, _ExternalContactEntrySourceNodeName, StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        source = ContactEntryImpl.ConvertToContactSourceDesignation(childElement.Value);
                                    }
                                }

                                // Example: given two ExtConf elements naming the same source, the
                                // first is kept and the second is dropped with a warning; one
                                // whose Src is missing or not recognised stays Unknown and is
                                // dropped too.
                                if (source == ContactSource.Unknown)
                                {
                                    TraceTopics.Directories.warning("Contact source was unknown, this entry will not be added to the ExternalContactEntries collection.\n{}", StreamHelpers.TraceDictionary("External Contact Entries: ", null, entry.GetFields(), null));
                                }
                                else if(_ExternalContactEntries.ContainsKey(source))
                                {
                                    TraceTopics.Directories.warning("Contact source with the same designation was already found, so this entry will not be added to the ExternalContactEntries collection.\n{}", StreamHelpers.TraceDictionary("External Contact Entries: ", null, entry.GetFields(), null));
                                }
                                else
                                {
                                    this._ExternalContactEntries.Add(source, entry);
                                }
                            }
                            else
                            {
                                TraceTopics.Directories.warning("Attempted to parse unknown tag {}", element.Name.LocalName);
                            }
                        }
                    }
                    else
                    {
                        TraceTopics.Directories.warning("Attempted to parse unknown root tag {}", root.Name.LocalName);
                    }
                }

            }
        }

        internal ExternalContactEntries()
        {
        }

        /// <summary>
        /// Deep copy: each entry is cloned as well, so fields added to the copy do not reach this
        /// collection.
        /// </summary>
        internal ExternalContactEntries Clone()
        {
            var retVal = new ExternalContactEntries();
            lock (_ExternalContactEntries)
            {
                foreach (var entry in _ExternalContactEntries)
                {
                    retVal.AddEntry(entry.Key, entry.Value.Clone());
                }
            }
            return retVal;
        }

        /// <summary>
        /// SortedList.Add throws ArgumentException if the source is already present, whereas the
        /// parser skips such duplicates.
        /// </summary>
        internal void AddEntry(ContactSource source, ExternalContactEntry contactEntry)
        {
            lock (_ExternalContactEntries)
            {
                _ExternalContactEntries.Add(source, contactEntry);
            }
        }

        /// <summary>
        /// Returns null when no entry has that source.
        /// </summary>
        public ExternalContactEntry this[ContactSource source]
        {
            get
            {
                lock (_ExternalContactEntries)
                {
                    if (_ExternalContactEntries == null)
                    {
                        return null;
                    }
                    ExternalContactEntry entry;
                    if (_ExternalContactEntries.TryGetValue(source, out entry))
                    {
                        return entry;
                    }
                    return null;
                }
            }
        }

        public int Count
        {
            get { return this._ExternalContactEntries.Count; }
        }

        /// <summary>
        /// Yields the pairs in ascending ContactSource order.
        /// </summary>
        public IEnumerator<KeyValuePair<ContactSource, ExternalContactEntry>> GetEnumerator()
        {
            foreach (var pair in this._ExternalContactEntries)
            {
                yield return new KeyValuePair<ContactSource, ExternalContactEntry>(pair.Key, pair.Value);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
