/*
 * Collects the criteria for a process instance search and turns them into an XML search
 * definition. Callers set any mix of free text, definition ID, instance ID, a start-time window
 * and the test-process flag. They can ask IsEmpty whether any criterion is set, then call ToXml to
 * get the SEARCH_DEF text. Both IsEmpty and ToXml treat an empty string or DateTime.MinValue as
 * unset.
 */
using System;
using System.Xml;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    internal class ProcessInstanceSearchSettings
    {
        /// <summary>
        /// This is a fixed 24-hour pattern with whole seconds and no zone marker. The DateTime is
        /// formatted as it is held, with no conversion to UTC.
        /// </summary>
        static readonly string _IonUtcMinFormat = "yyyy-MM-dd HH:mm:ss";

        string _ProcessDefinitionId = string.Empty;
        string _ProcessInstanceId = string.Empty;
        string _FreeText = string.Empty;
        DateTime _StartTime = DateTime.MinValue;
        /// <summary>
        /// MinValue means no bound: IsEmpty skips it and ToXml writes an empty element for it. A
        /// bound explicitly set to MinValue therefore looks the same as no bound.
        /// </summary>
        DateTime _EndTime = DateTime.MinValue;
        bool _ExcludeTestProcesses;

        /// <summary>
        /// Free Text to search in the "DATA_VALUES" column
        /// </summary>
        public string FreeText
        {
            get { return _FreeText; }
            set { _FreeText = value; }
        }

        /// <summary>
        /// Process Definition ID to search 
        /// </summary>
        public string ProcessDefinitionId
        {
            get { return _ProcessDefinitionId; }
            set { _ProcessDefinitionId = value; }
        }

        /// <summary>
        /// Process Instance ID to search
        /// </summary>
        public string ProcessInstanceId
        {
            get { return _ProcessInstanceId; }
            set { _ProcessInstanceId = value; }
        }

        /// <summary>
        /// The date/time to be used as the lower end of an ProcessInstance start time boundary
        /// </summary>
        public DateTime StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value; }
        }

        /// <summary>
        /// The date/time to be used as the upper end of an ProcessInstance start time boundary
        /// </summary>
        public DateTime EndTime
        {
            get { return _EndTime; }
            set { _EndTime = value; }
        }

        /// <summary>
        /// Gets or sets whether to exclude test processes.
        /// </summary>
        public bool ExcludeTestProcesses
        {
            get { return _ExcludeTestProcesses; }
            set { _ExcludeTestProcesses = value; }
        }

        #region Helper Methods

        internal string ProcessInstanceSearchScopeToString()
        {
            // The scope is fixed, so the TYPE element reads FREE_TEXT whatever criteria are set.
            return "FREE_TEXT";
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Returns true if no search criteria are set
        /// </summary>
        public bool IsEmpty()
        {

            // Null and empty strings both count as unset. ExcludeTestProcesses is not checked, so
            // settings with only that flag set still report as empty.
            if (!String.IsNullOrEmpty(_FreeText))
                return false;

            if (!String.IsNullOrEmpty(_ProcessDefinitionId))
                return false;

            if (!String.IsNullOrEmpty(_ProcessInstanceId))
                return false;

            if (_StartTime != DateTime.MinValue)
                return false;

            if (_EndTime != DateTime.MinValue)
                return false;

            return true;
        }

        internal string ToXml()
        {
            using (ScopeTrace scope = TraceTopics.ProcessAutomation.scope())
            {
                try
                {
                    string result;

                    TraceTopics.ProcessAutomation.status("Creating search XML");

                    // Output is indented and has no XML declaration, so the result begins directly
                    // with SEARCH_DEF even though WriteStartDocument is called.
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.NewLineOnAttributes = true;
                    settings.OmitXmlDeclaration = true;

                    using (System.IO.StringWriter stringWriter = new System.IO.StringWriter())
                    {
                        using (XmlWriter writer = XmlWriter.Create(stringWriter, settings))
                        {
                            writer.WriteStartDocument();

                            writer.WriteStartElement("SEARCH_DEF");
                            // All eight child elements are written even when their criteria are
                            // unset; unused ones carry empty text.
                            writer.WriteElementString("SEARCHED_OBJECT", "WORKFLOW");
                            writer.WriteElementString("TYPE", ProcessInstanceSearchScopeToString());
                            writer.WriteElementString("VALUE", _FreeText);
                            writer.WriteElementString("PROCESS_DEF_ID", _ProcessDefinitionId);
                            writer.WriteElementString("PROCESS_INSTANCE_ID", _ProcessInstanceId);
                            // InvariantCulture keeps the digits and separators fixed whatever the
                            // thread culture is, so the output matches _IonUtcMinFormat exactly.
                            writer.WriteElementString("START_TIME", (_StartTime == DateTime.MinValue) ? "" : _StartTime.ToString(_IonUtcMinFormat, System.Globalization.CultureInfo.InvariantCulture));
                            writer.WriteElementString("END_TIME", (_EndTime == DateTime.MinValue) ? "" : _EndTime.ToString(_IonUtcMinFormat, System.Globalization.CultureInfo.InvariantCulture));
                            // The flag is written as the words yes or no, not true or false.
                            writer.WriteElementString("EXCLUDE_TEST_PROCESSES", _ExcludeTestProcesses ? "yes" : "no");
                            writer.WriteEndElement();

                            writer.WriteEndDocument();
                            writer.Flush();
                        }

                        // The buffer is read only after the XmlWriter has been flushed and
                        // disposed, so it holds the complete document.
                        result = stringWriter.ToString();
                    }

                    TraceTopics.ProcessAutomation.note("Created search XML: XML=\n{}", result);

                    return result;
                }
                catch (Exception ex)
                {
                    TraceTopics.ProcessAutomation.exception(ex);
                    // The failure is traced and then rethrown with throw; so callers get the
                    // original exception and stack trace. The trace scope closes on both the
                    // return path and the throw path.
                    throw;
                }
            }
        }
        #endregion

    }
}
