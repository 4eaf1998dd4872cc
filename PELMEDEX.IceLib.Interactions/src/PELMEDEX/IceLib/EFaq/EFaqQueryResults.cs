/*
 * Turns the XML string returned by an e-FAQ query into a results object. The constructor stores
 * the server cache, query text, options and raw XML, then parses the XML immediately, so the query
 * id and entry list are set before the object is handed out. Parsing reads the query-id attribute
 * of the RESULTS element. It builds one entry per RESULT element that has an ENTRY child with a
 * non-empty id, taking the grade from the RESULT and the question and answer markup from the
 * ENTRY. The server wrapper is created from the cache only when it is first asked for.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.EFaq
{
    /// <summary>
    /// Handles the results of a e-FAQ query, including parsing the results.
    /// </summary>
    public class EFaqQueryResults
    {
        #region XML tags and attributes for parsing
        /// <summary>
        /// These are the element and attribute names the parser matches; XPath name tests are
        /// case-sensitive, so they must match the reply XML exactly.
        /// </summary>
        const string _TagResults = "RESULTS";
        const string _TagResult = "RESULT";
        const string _TagEntry = "ENTRY";
        const string _TagQuestion = "QUESTION";
        const string _TagAnswer = "ANSWER";

        const string _AttributeQueryId = "query-id";
        const string _AttributeId = "id";
        const string _AttributeGrade = "grade";
        #endregion

        readonly EFaqServerCache _EFaqServerCache;
        /// <summary>
        /// Not readonly because the EFaqServer property fills it lazily.
        /// </summary>
        EFaqServer _EFaqServer;

        /// <summary>
        /// Set by ParseXml to the parsed query-id. It is -1 if the attribute is missing or not a
        /// whole number, and it stays 0 if the XML has no RESULTS element.
        /// </summary>
        long _QueryId;
        readonly string _QueryString;
        readonly EFaqQueryOptions _QueryOptions;
        readonly string _Xml;
        readonly List<EFaqEntry> _Entries = new List<EFaqEntry>();

        /// <summary>
        /// The query and options are kept only to be reported back; parsing does not read them.
        /// Malformed XML makes the XPathDocument constructor throw, so construction fails instead
        /// of yielding an empty result.
        /// </summary>
        internal EFaqQueryResults(EFaqServerCache eFaqServerCache, 
                string query, EFaqQueryOptions options, string xml)
        {
            _EFaqServerCache = eFaqServerCache;
            _QueryString = query;
            _QueryOptions = options;
            _Xml = xml;
            ParseXml();            
        }

        #region External Properties
        
        /// <summary>
        /// Gets the Id assigned to the query by the Server.
        /// </summary>
        public long QueryId 
        {
            get { return _QueryId; }
        }

        /// <summary>
        /// The query string that was used to return this result set.
        /// </summary>
        public string QueryString
        {
            get { return _QueryString; }
        }

        /// <summary>
        /// Gets the EfaqServer object that was queried.
        /// </summary>
        public EFaqServer EFaqServer 
        {
            get
            {
                // The wrapper is created on first access and then reused, so repeated reads return
                // the same object even though the cache builds a new one on every call.
                if (_EFaqServer == null)
                {
                    _EFaqServer = _EFaqServerCache.GetWrapperObject();
                }
                return _EFaqServer;
            }
        }
        
        /// <summary>
        /// Gets the entries that satisfied the query.  Entries are sorted 
        /// by relevance.
        /// </summary>
        public ReadOnlyCollection<EFaqEntry> Entries 
        {
            // Wraps the list on each call without copying it; entries appear in the order their
            // RESULT elements occur in the XML.
            get { return _Entries.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the set of options used in the query that generated 
        /// these results.
        /// </summary>
        public EFaqQueryOptions QueryOptions
        {
            get { return _QueryOptions; }
        }

        #endregion

        #region Internal Properties
        internal string Xml
        {
            get { return _Xml; }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Fills _QueryId and _Entries from _Xml. A missing RESULTS element only logs an error and
        /// leaves the entry list empty.
        /// </summary>
        private void ParseXml()
        {
            StringReader xmlStringReader = new StringReader(_Xml);
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            // DTDs are skipped, and with no resolver no external entities or documents are fetched
            // while loading.
            xmlReaderSettings.DtdProcessing = DtdProcessing.Ignore;
            xmlReaderSettings.XmlResolver = null;
            XPathDocument xmlXPathDocument = new XPathDocument(XmlReader.Create(xmlStringReader, xmlReaderSettings));

            XPathNavigator root = xmlXPathDocument.CreateNavigator();

            // Selects the first RESULTS element anywhere in the document.
            string resultsSelector = string.Format("//{0}", _TagResults);
            XPathNavigator resultsNavigator = root.SelectSingleNode(resultsSelector);

            if (resultsNavigator != null)
            {
                string strQueryId = resultsNavigator.GetAttribute(_AttributeQueryId, string.Empty);

                // GetAttribute returns an empty string for a missing attribute, which fails
                // TryParse; for example, both query-id="abc" and no attribute at all give -1.
                if (!long.TryParse(strQueryId, out _QueryId))
                {
                    TraceTopics.Interactions.verbose(
                        "Found Results unparseable node with QueryId='{}'.  Using -1", strQueryId);
                    _QueryId = -1;
                }
                else
                {
                    TraceTopics.Interactions.verbose("Found Results node with QueryId='{}'", _QueryId);
                }
                
                // Because the path begins with //, the search runs from the document root, so it
                // matches RESULT elements anywhere in the document, not only those under this
                // RESULTS node.
                string resultSelector = string.Format("//{0}", _TagResult);
                XPathNodeIterator resultIterator = resultsNavigator.Select(resultSelector);
                
                if (resultIterator != null)
                {
                    foreach (XPathNavigator entryNavigator in resultIterator)
                    {
                        string entrySelector = string.Format("{0}", _TagEntry);
                        // Only the first ENTRY child of each RESULT is used; a RESULT with no
                        // ENTRY is skipped without a trace.
                        XPathNavigator entry = entryNavigator.SelectSingleNode(entrySelector);

                        if (entry != null)
                        {
                            string id = entry.GetAttribute(_AttributeId, string.Empty);
                            string question = string.Empty;
                            string answer = string.Empty;

                            // The grade comes from the RESULT element, not from ENTRY. It is
                            // parsed under the current culture, and any failure, such as a missing
                            // or empty attribute, gives 0.0.
                            string strGrade = entryNavigator.GetAttribute(_AttributeGrade, string.Empty);

                            double grade;

                            if (!double.TryParse(strGrade, out grade))
                            {
                                // this is a bad sign, something is wrong with the XML..
                                TraceTopics.Interactions.verbose(
                                    "Found Results unparseable node with Grade='{}'.  Using 0.0", strGrade);
                                grade = 0.0;
                            }
                            else
                            {
                                TraceTopics.Interactions.verbose("Found Results node with Grade='{}'", grade);
                            }

                            string questionSelector = string.Format("{0}", _TagQuestion);
                            XPathNavigator questionNavigator = entry.SelectSingleNode(questionSelector);

                            if (questionNavigator != null)
                            {
                                // InnerXml keeps child markup and entity escapes, so the question
                                // and answer text can contain tags. A missing QUESTION or ANSWER
                                // leaves an empty string.
                                question = questionNavigator.InnerXml;
                            }

                            string answerSelector = string.Format("{0}", _TagAnswer);
                            XPathNavigator answerNavigator = entry.SelectSingleNode(answerSelector);

                            if (answerNavigator != null)
                            {
                                answer = answerNavigator.InnerXml;
                            }

                            // The check avoids formatting possibly long question and answer text
                            // when verbose tracing is off.
                            if (TraceTopics.Interactions.should_trace(I3Trace.TraceLevel_VerboseNote))
                            {
                                TraceTopics.Interactions.verbose(
                                    "Found Entry with Id='{}', Question='{}', and Answer='{}'",
                                    id, question, answer);
                            }

                            // Entries without an id are dropped with an error trace, so Entries
                            // can hold fewer items than there are RESULT elements.
                            if (!string.IsNullOrEmpty(id))
                            {
                                EFaqEntry result = new EFaqEntry(this);
                                result.Id = id;
                                result.Grade = grade;
                                result.Question = question;
                                result.Answer = answer;

                                _Entries.Add(result);
                            }
                            else
                            {
                                TraceTopics.Interactions.error("Results Xml entry contains no entryId.");
                            }
                        }
                    }
                }
            }
            else
            {
                TraceTopics.Interactions.error("Results Xml contains no Results node!");
            }
        }
        #endregion
    }
}
