/*
 * Turns per-field match values into a server filter expression and saves or loads the whole filter
 * state as XML. A bit mask records which fields take part, and each field keeps its own list of
 * comparands. The static factories build a filter for one field from plain strings. SetElementData
 * and ClearElementData update a field's comparands together with its mask bit.
 * CreateFilterExpression visits the fields in their fixed order and has each active one append a
 * parenthesised group, passing along whether anything has been written yet. Text fields OR their
 * comparands, while the start-time field parses its values to UTC and ANDs them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// A single match value for a filter element. Disabled comparands are kept but skipped when the
    /// expression is built.
    /// </summary>
    class ProcessMonitorFilterComparand
    {
        /// <summary>
        /// Values are stored with no checks, so a null match string, which Deserialize passes when
        /// the MatchString attribute is missing, is kept as is.
        /// </summary>
        public ProcessMonitorFilterComparand(string matchString, ProcessMonitorFilterComparisonType comparisonType, bool enabled)
        {
            MatchString = matchString;
            ComparisonType = comparisonType;
            Enabled = enabled;
        }

        /// <summary>
        /// Only MatchString can change after construction, and only from inside the assembly; the
        /// comparison type and the enabled flag are fixed once built.
        /// </summary>
        public string MatchString { get; internal set; }
        public ProcessMonitorFilterComparisonType ComparisonType { get; private set; }
        public bool Enabled { get; private set; }
    }

    /// <summary>
    /// Builds the server filter expression from per-element comparands. An element takes part only
    /// when its bit is set in _activeElements.
    /// </summary>
    class ProcessMonitorFilter
    {
        #region XmlConstants

        #region XML_EntityNames

        /// <summary>
        /// Root attribute that holds the active-element mask as a decimal integer; Deserialize
        /// reads it with GetAttribute once the reader is on the root element.
        /// </summary>
        private const string xml_ActiveElements = "ActiveElements";
        private const string xml_ProcessMonitorFilter = "ProcessMonitorFilter";

        #endregion XML_EntityNames

        #endregion XmlConstants

        /// <summary>
        /// Starts at zero, so a new filter with nothing set produces an empty expression from
        /// CreateFilterExpression.
        /// </summary>
        private ProcessMonitorFilterElements _activeElements = new ProcessMonitorFilterElements();
        /// <summary>
        /// Holds one entry per element, ten in all. It is searched by enum value in the Set, Get
        /// and Clear methods, and by element name when XML is loaded.
        /// </summary>
        private List<ElementData> _elementDataList = new List<ElementData>();

        /// <summary>
        /// The list order fixes the order of clauses in the expression and of elements in the
        /// serialized XML.
        /// </summary>
        private ProcessMonitorFilter()
        {
            _elementDataList.Add(new StringBasedElementData(ProcessMonitorFilterElements.ProcessName));
            _elementDataList.Add(new StringBasedElementData(ProcessMonitorFilterElements.ProcessInstanceId));
            _elementDataList.Add(new StringBasedElementData(ProcessMonitorFilterElements.Version));
            _elementDataList.Add(new StringBasedElementData(ProcessMonitorFilterElements.Initiator));
            _elementDataList.Add(new StringBasedElementData(ProcessMonitorFilterElements.LaunchMode));
            _elementDataList.Add(new StringBasedElementData(ProcessMonitorFilterElements.Status));
            _elementDataList.Add(new StringBasedElementData(ProcessMonitorFilterElements.Details));
            _elementDataList.Add(new StringBasedElementData(ProcessMonitorFilterElements.State));
            _elementDataList.Add(new StringBasedElementData(ProcessMonitorFilterElements.ProcessDefinitionId));
            // StartTime is the only time-based entry, so its values are parsed and normalised
            // rather than stored verbatim, and its comparands are ANDed instead of ORed.
            _elementDataList.Add(new TimeBasedElementData(ProcessMonitorFilterElements.StartTime));
        }

        public static ProcessMonitorFilter FilterByAny()
        {
            // The object initializer runs after the private constructor, so the element list is
            // already built when the mask is replaced. Every element starts with no comparands, so
            // any element that Any selects writes no clause until comparands are set.
            return new ProcessMonitorFilter { _activeElements = ProcessMonitorFilterElements.Any };
        }

        public static ProcessMonitorFilter FilterNoop()
        {
            return new ProcessMonitorFilter { _activeElements = ProcessMonitorFilterElements.NoOp };
        }

        public static ProcessMonitorFilter FilterByProcessName(List<string> processNames)
        {
            PELMEDEX.Guard.ArgumentNotNull(processNames, "processNames");
            var filter = new ProcessMonitorFilter();
            // Each string becomes an enabled Equals comparand. An empty list stores nothing and
            // leaves the mask at zero, so the expression comes out empty. The bool result of
            // SetElementData is not checked here.
            filter.SetElementData(ProcessMonitorFilterElements.ProcessName, StringsToComparands(processNames, ProcessMonitorFilterComparisonType.Equals));
            return filter;
        }

        public static ProcessMonitorFilter FilterByInitiator(List<string> initiators)
        {
            PELMEDEX.Guard.ArgumentNotNull(initiators, "initiators");
            var filter = new ProcessMonitorFilter();
            filter.SetElementData(ProcessMonitorFilterElements.Initiator, StringsToComparands(initiators, ProcessMonitorFilterComparisonType.Equals));
            return filter;
        }

        public static ProcessMonitorFilter FilterByLaunchMode(List<string> launchModes)
        {
            PELMEDEX.Guard.ArgumentNotNull(launchModes, "launchModes");
            var filter = new ProcessMonitorFilter();
            filter.SetElementData(ProcessMonitorFilterElements.LaunchMode, StringsToComparands(launchModes, ProcessMonitorFilterComparisonType.Equals));
            return filter;
        }

        public static ProcessMonitorFilter FilterByProcessInstanceId(List<string> processInstanceIds)
        {
            PELMEDEX.Guard.ArgumentNotNull(processInstanceIds, "processInstanceIds");
            var filter = new ProcessMonitorFilter();
            filter.SetElementData(ProcessMonitorFilterElements.ProcessInstanceId, StringsToComparands(processInstanceIds, ProcessMonitorFilterComparisonType.Equals));
            return filter;
        }

        public static ProcessMonitorFilter FilterByProcessDefinitionId(List<string> processDefinitionIds)
        {
            PELMEDEX.Guard.ArgumentNotNull(processDefinitionIds, "processDefinitionIds");
            var filter = new ProcessMonitorFilter();
            filter.SetElementData(ProcessMonitorFilterElements.ProcessDefinitionId, StringsToComparands(processDefinitionIds, ProcessMonitorFilterComparisonType.Equals));
            return filter;
        }

        /// <summary>
        /// Exposes the mask as it stands, including values taken unchecked from Deserialize or set
        /// by FilterByAny and FilterNoop.
        /// </summary>
        public ProcessMonitorFilterElements ActiveElements
        {
            get { return _activeElements; }
        }

        private static List<ProcessMonitorFilterComparand> StringsToComparands(List<string> strings,
            ProcessMonitorFilterComparisonType comparisonType)
        {
            var comparands = new List<ProcessMonitorFilterComparand>();
            // Strings are copied over one for one, so null or duplicate entries become comparands
            // of their own.
            foreach (var str in strings)
            {
                comparands.Add(new ProcessMonitorFilterComparand(str, comparisonType, true));
            }

            return comparands;
        }

        private ElementData GetElementDataByElement(ProcessMonitorFilterElements element)
        {
            // Finds the entry whose element exactly equals the given value, so combined flag
            // values never match and yield null.
            var elementData = _elementDataList.FirstOrDefault(x => x._element == element);
            if (elementData == null)
            {
                TraceTopics.ProcessAutomation.warning("Could not find element {} in the element data list.", element.ToString());
            }

            return elementData;
        }

        private ElementData GetElementDataByElementName(string elementName)
        {
            // Names are compared with exact, case-sensitive string equality against the enum's
            // ToString text, which is also what Serialize writes as the element name.
            var elementData = _elementDataList.FirstOrDefault(x => x._name == elementName);
            if (elementData == null)
            {
                TraceTopics.ProcessAutomation.warning("Could not find element {} in the element data list.", elementName);
            }

            return elementData;
        }

        /// <summary>
        /// Clears any filter content for the specified element.
        /// </summary>
        /// <param name="element">The element to clear.</param>
        public void ClearElementData(ProcessMonitorFilterElements element)
        {
            // A combined or unknown flag value finds no entry, so the call only traces and leaves
            // both the comparands and the mask unchanged.
            var elementData = GetElementDataByElement(element);
            if (elementData == null)
            {
                TraceTopics.ProcessAutomation.warning("Can't update {} from this function.", element.ToString());
                return;
            }

            elementData.Clear();
            // The bit is cleared even though the element data is already empty, so an element with
            // no comparands never stays active.
            _activeElements &= ~element;
        }

        public IList<ProcessMonitorFilterComparand> GetElementData(ProcessMonitorFilterElements element)
        {
            // Zero and NoOp are rejected because neither names a single stored element.
            if (element == 0 || element == ProcessMonitorFilterElements.NoOp)
            {
                TraceTopics.ProcessAutomation.warning("Can't use {} with this function.", element.ToString());
                return null;
            }

            var elementData = GetElementDataByElement(element);
            if (elementData == null)
            {
                return null;
            }

            // The list returned is a read-only wrapper over the element's live list rather than a
            // copy, so later Set or Clear calls show through it.
            return elementData.GetElementData();
        }

        public bool SetElementData(ProcessMonitorFilterElements element, List<ProcessMonitorFilterComparand> comparands)
        {
            if (comparands == null)
            {
                TraceTopics.ProcessAutomation.status("Received a null list of comparands; treating as an empty list.");
                // For StartTime, an empty list makes the element's setter return false. This
                // method then returns false without touching the mask bit, although that element's
                // comparands have already been cleared.
                comparands = new List<ProcessMonitorFilterComparand>();
            }

            if (element == 0 || element == ProcessMonitorFilterElements.NoOp)
            {
                TraceTopics.ProcessAutomation.warning("Can't update {} from this function.", element.ToString());
                return false;
            }            

            // Combined flags such as ProcessName | Initiator match no single entry and fail here,
            // so each element has to be set with its own call.
            var elementData = GetElementDataByElement(element);
            if (elementData == null || !elementData.SetElementData(comparands))
            {
                TraceTopics.ProcessAutomation.warning("Failed updating {}.  {}.", element.ToString(), elementData == null ? "elementData is null" : "SetElementData() failed.");
                return false;
            }

            // If all comparands are disabled, then this element will be considered inactive.
            if (comparands.FirstOrDefault(x => x.Enabled) == null)
            {
                _activeElements &= ~element;
            }
            else
            {
                // The comparands are stored either way. For example, one disabled comparand "x"
                // clears the bit, but "x" is still kept and still serialized.
                _activeElements |= element;
            }

            return true;
        }

        internal string CreateFilterExpression()
        {
            // NoOp is checked first and must match exactly. A zero mask produces an empty
            // expression, which here means no restriction.
            if (_activeElements == ProcessMonitorFilterElements.NoOp)
            {
                return "NOOP";
            }
            
            if (_activeElements == 0)
            {
                return string.Empty;
            }

            bool begun = false;
            var expression = new StringBuilder();

            // The list order decides the clause order. For example, a ProcessName comparand "a"
            // and a StartTime GreaterThan comparand give (ProcessName = "a") AND (StartTime >
            // abstime("…")).
            foreach (var elementData in _elementDataList)
            {
                if ((_activeElements & elementData._element) != 0)
                {
                    // begun passes along whether a clause has already been written, so later
                    // elements are prefixed with " AND ".
                    begun = elementData.AddToFilterExpression(begun, expression);
                }
            }

            var retVal = expression.ToString();
            TraceTopics.ProcessAutomation.verbose("Created new filter expression: {}", retVal);
            return retVal;
        }

        public string Serialize()
        {
            // Writing into a StringWriter keeps the whole document in memory as a string, which is
            // the form Deserialize accepts.
            using (var writer = new StringWriter())
            {
                using (var xml = XmlWriter.Create(writer))
                {
                    xml.WriteStartElement(xml_ProcessMonitorFilter);
                    // The mask is written as its decimal integer value, the same form Deserialize
                    // parses back.
                    xml.WriteAttributeString(xml_ActiveElements, ((int)_activeElements).ToString());
                    // Every element is written, including those with no comparands and those whose
                    // mask bit is off, and disabled comparands are kept, so a reload restores the
                    // stored lists in full.
                    foreach (var elementData in _elementDataList)
                    {
                        elementData.Serialize(xml);
                    }

                    xml.WriteEndElement();
                }

                // The string is read only after the inner using has disposed the XmlWriter, which
                // flushes any buffered output into the StringWriter.
                return writer.ToString();
            }
        }

        /// <summary>
        /// Null, empty or malformed input leaves the filter unchanged. Elements missing from the
        /// XML keep their current comparands.
        /// </summary>
        public void Deserialize(string serializationData)
        {
            if (string.IsNullOrEmpty(serializationData))
            {
                return;
            }

            using (var reader = new StringReader(serializationData))
            {
                var xml = new XmlTextReader(reader);
                // With no resolver, the reader does not fetch external DTDs or entities named in
                // the input.
                xml.XmlResolver = null;
                // Two reads advance past the XML declaration that XmlWriter.Create writes, landing
                // on the root element whose attribute is read next.
                if (!xml.Read() || !xml.Read())
                {
                    TraceTopics.ProcessAutomation.warning("ProcessMonitorFilter XML appears to be malformed.");
                    return;
                }

                // A root with no ActiveElements attribute gives null to TryParse, which fails, so
                // the method returns before anything is changed.
                int active = 0;
                if (!Int32.TryParse(xml.GetAttribute(xml_ActiveElements), out active))
                {
                    TraceTopics.ProcessAutomation.warning("Failed converting attribute {} into an integer for the element bitmask.", xml.GetAttribute(xml_ActiveElements));
                    return;
                }

                // The mask is taken as stored and is not checked against the comparands read
                // afterwards.
                _activeElements = (ProcessMonitorFilterElements)active;

                // Each start element is matched by name. Comparand elements are consumed inside
                // ElementData.Deserialize, so this loop normally sees only element-level tags.
                while (xml.Read())
                {
                    if (!xml.IsStartElement())
                    {
                        continue;
                    }

                    var elementData = GetElementDataByElementName(xml.Name);
                    if (elementData != null)
                    {
                        // A field present in the XML has its comparands replaced as a whole; the
                        // return value of its setter is not checked.
                        elementData.Deserialize(xml);
                    }
                    else
                    {
                        TraceTopics.ProcessAutomation.warning("Unknown filter element in XML: {}", xml.Name);
                    }
                }
            }
        }

        /// <summary>
        /// The element's enum name serves as both the field name in the expression and the XML
        /// element name, for example ProcessName in ProcessName = "a" and in &lt;ProcessName&gt;.
        /// </summary>
        private abstract class ElementData
        {
            #region XML_EntityNames

            private const string xml_Comparand = "Comparand";
            private const string xml_MatchString = "MatchString";
            private const string xml_ComparisonType = "ComparisonType";
            private const string xml_Enabled = "Enabled";
            
            #endregion XML_EntityNames

            /// <summary>
            /// These are public fields so the outer filter's lookups and mask tests can read them
            /// directly.
            /// </summary>
            public string _name;
            public ProcessMonitorFilterElements _element;

            /// <summary>
            /// Subclasses fill this list and read it when building the expression; only the setter
            /// and Clear replace its contents.
            /// </summary>
            protected List<ProcessMonitorFilterComparand> _comparands;

            public ElementData(ProcessMonitorFilterElements element)
            {
                _element = element;
                _name = element.ToString();
                _comparands = new List<ProcessMonitorFilterComparand>();
            }

            public void Clear()
            {
                _comparands.Clear();
            }

            public void Serialize(XmlWriter xml)
            {
                xml.WriteStartElement(_name);
                foreach (var comparand in _comparands)
                {
                    xml.WriteStartElement(xml_Comparand);
                    xml.WriteAttributeString(xml_MatchString, comparand.MatchString);
                    // The comparison type is written as its unsigned numeric value and Enabled as
                    // Boolean.ToString text, both of which Deserialize parses back with TryParse.
                    xml.WriteAttributeString(xml_ComparisonType, ((uint)comparand.ComparisonType).ToString());
                    xml.WriteAttributeString(xml_Enabled, comparand.Enabled.ToString());
                    xml.WriteEndElement();
                }

                xml.WriteEndElement();
            }

            public void Deserialize(XmlTextReader xml)
            {
                var dataList = new List<ProcessMonitorFilterComparand>();
                // An element with no comparands is written as an empty element. Without this
                // check, Read would move onto the next field's start tag, and the caller's
                // following Read would then skip that field.
                bool isEmpty = xml.IsEmptyElement;
                // Reads consecutive Comparand elements. The first node with another name ends the
                // list, and that node is then consumed by the caller's next Read.
                while (!isEmpty && xml.Read() && xml.Name == xml_Comparand)
                {
                    int comparisonType;
                    if (!Int32.TryParse(xml.GetAttribute(xml_ComparisonType), out comparisonType))
                    {
                        // A missing or unparsable type falls back to Equals, and a missing Enabled
                        // attribute to true.
                        comparisonType = (int)ProcessMonitorFilterComparisonType.Equals;
                    }

                    bool enabled;
                    if (!Boolean.TryParse(xml.GetAttribute(xml_Enabled), out enabled))
                    {
                        enabled = true;
                    }


                    // The match string is passed even when the attribute is missing, so such a
                    // comparand is stored with a null match string.
                    dataList.Add(new ProcessMonitorFilterComparand(xml.GetAttribute(xml_MatchString),
                        (ProcessMonitorFilterComparisonType)comparisonType, enabled));
                }

                // Goes through the virtual setter, so time values are normalised again on load.
                SetElementData(dataList);
            }

            public IList<ProcessMonitorFilterComparand> GetElementData()
            {
                return _comparands.AsReadOnly();
            }

            /// <summary>
            /// The base setter keeps every comparand verbatim, disabled ones included, and always
            /// reports success.
            /// </summary>
            public virtual bool SetElementData(List<ProcessMonitorFilterComparand> comparands)
            {
                Clear();
                _comparands.AddRange(comparands);
                return true;
            }

            /// <summary>
            /// Implementations append at most one parenthesised group and return whether the
            /// expression now holds any clause, which the caller passes to the next element.
            /// </summary>
            public abstract bool AddToFilterExpression(bool begun, StringBuilder expression);
        }

        private class StringBasedElementData : ElementData
        {
            public StringBasedElementData(ProcessMonitorFilterElements element)
                : base(element)
            {
            }

            public override bool AddToFilterExpression(bool begun, StringBuilder expression)
            {
                if (_comparands.Count == 0)
                {
                    TraceTopics.ProcessAutomation.status("Asked to include element {} in filter, but was provided no strings to match on.", _name);
                    return begun;
                }

                // Stays false while every comparand is disabled or gives no clause, so no
                // parentheses are opened and nothing is written for this element.
                bool appended = false;
                foreach (var comparand in _comparands)
                {
                    if (!comparand.Enabled)
                    {
                        continue;
                    }

                    string clause = null;

                    // Only the verb bits select the case; the modifier flags are tested inside
                    // each case.
                    switch (comparand.ComparisonType & ProcessMonitorFilterComparisonType.VerbMask)
                    {
                        case ProcessMonitorFilterComparisonType.Contains:
                            {
                                if ((comparand.ComparisonType & ProcessMonitorFilterComparisonType.CaseInsensitive) != 0)
                                {
                                    // Match strings are inserted between quotes exactly as given,
                                    // with no escaping.
                                    clause = String.Format("string_contains_nocase({0}, \"{1}\")", _name, comparand.MatchString);
                                }
                                else
                                {
                                    TraceTopics.ProcessAutomation.warning(
                                        "Oops, tried to do a case-sensitive contains search, but that's not implemented.");
                                }
                            }
                            break;

                        case ProcessMonitorFilterComparisonType.Equals:
                            {
                                // The version comparison takes priority over the case-insensitive
                                // flag when both are set.
                                if ((comparand.ComparisonType & ProcessMonitorFilterComparisonType.VersionCompare) != 0)
                                {
                                    clause = String.Format("version_compare({0}, \"{1}\") = 0", _name, comparand.MatchString);
                                }
                                else if ((comparand.ComparisonType & ProcessMonitorFilterComparisonType.CaseInsensitive) != 0)
                                {
                                    clause = String.Format("string_equals_nocase({0}, \"{1}\")", _name, comparand.MatchString);
                                }
                                else
                                {
                                    clause = String.Format("{0} = \"{1}\"", _name, comparand.MatchString);
                                }
                            }
                            break;

                        // Verbs other than Contains and Equals, such as GreaterThan, give no
                        // clause for text elements, and the comparand is skipped.
                        default:
                            break;
                    }

                    if (clause == null)
                    {
                        continue;
                    }

                    if (appended)
                    {
                        expression.Append(" OR ");
                    }
                    else
                    {
                        // Comparands for one element are ORed inside a single parenthesised group,
                        // for example (ProcessName = "a" OR ProcessName = "b").
                        expression.Append(begun ? " AND (" : "(");
                        appended = true;
                    }

                    expression.Append(clause);
                }

                if (appended)
                {
                    expression.Append(")");
                }

                // Returns true once any clause has been written by this or an earlier element.
                if (begun)
                {
                    return true;
                }

                // False is returned only when neither this element nor any earlier one has written
                // a clause.
                return appended;
            }
        }

        private class TimeBasedElementData : ElementData
        {
            public TimeBasedElementData(ProcessMonitorFilterElements element)
                : base(element)
            {
            }

            /// <summary>
            /// Each value is parsed and stored as UTC in round-trip "O" format. Unparsable values
            /// are dropped, and the call fails only when none of them parse.
            /// </summary>
            public override bool SetElementData(List<ProcessMonitorFilterComparand> comparands)
            {
                // Clearing first means a call with no parsable values still empties the element.
                Clear();

                DateTime result;
                foreach (var comparand in comparands)
                {
                    // TryParse uses the current culture. A value with no offset is taken as local
                    // time and shifted by the machine's UTC offset, and the "O" output for a UTC
                    // value ends in Z. Reloading that text parses back to the same instant, so a
                    // load does not shift stored times.
                    if (DateTime.TryParse(comparand.MatchString, out result))
                    {
                        _comparands.Add(new ProcessMonitorFilterComparand(result.ToUniversalTime().ToString("O"), comparand.ComparisonType, comparand.Enabled));
                    }
                    else
                    {
                        TraceTopics.ProcessAutomation.warning("Could not parse time value {} into a DateTime object.", comparand.MatchString);
                    }
                }

                // Unparsable values are dropped without stopping the loop; for example, one good
                // and one bad value leave one comparand and return true.
                return _comparands.Count > 0;
            }

            public override bool AddToFilterExpression(bool begun, StringBuilder expression)
            {
                if (_comparands.Count == 0)
                {
                    TraceTopics.ProcessAutomation.status("Asked to include element {} in filter, but was provided no strings to match on.", _name);
                    return begun;
                }

                bool appended = false;
                foreach (var comparand in _comparands)
                {
                    if (!comparand.Enabled)
                    {
                        continue;
                    }

                    // Only the verb bits matter here; modifier flags such as CaseInsensitive or
                    // VersionCompare have no effect on time comparisons.
                    string symbol = String.Empty;

                    switch (comparand.ComparisonType & ProcessMonitorFilterComparisonType.VerbMask)
                    {
                        case ProcessMonitorFilterComparisonType.Equals:
                            symbol = "=";
                            break;

                        case ProcessMonitorFilterComparisonType.GreaterThan:
                            symbol = ">";
                            break;

                        case ProcessMonitorFilterComparisonType.LessThan:
                            symbol = "<";
                            break;

                        default:
                            TraceTopics.ProcessAutomation.warning("Oops, don't know the symbol for the verb {}.", comparand.ComparisonType & ProcessMonitorFilterComparisonType.VerbMask);
                            // An unknown verb skips the comparand without opening a group, so no
                            // empty parentheses are written.
                            continue;
                    }

                    // Time comparands are ANDed, so a GreaterThan and a LessThan pair forms a
                    // range.
                    if (appended)
                    {
                        expression.Append(" AND ");
                    }
                    else
                    {
                        expression.Append(begun ? " AND (" : "(");
                        appended = true;
                    }

                    // The stored UTC text is placed inside abstime. For example, GreaterThan and
                    // LessThan comparands give (StartTime > abstime("…") AND StartTime <
                    // abstime("…")).
                    expression.Append(String.Format("{0} {1} abstime(\"{2}\")", _name, symbol, comparand.MatchString));
                }

                if (appended)
                {
                    expression.Append(")");
                }

                // As with text elements, true passes on an earlier element's clause even when this
                // element wrote nothing.
                if (begun)
                {
                    return true;
                }

                return appended;
            }
        }
    }
}
