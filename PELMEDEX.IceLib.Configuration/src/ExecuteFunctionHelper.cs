/*
 * Builds an execute_function XML request from a function name, protocol version, session language
 * and optional named parameter values, then sends it to a configuration provider and parses the
 * reply's result elements into a read-only dictionary of ExecuteFunctionResult. Execute goes
 * through ExecuteImpl, which calls ConstructXmlString, then one provider, then XmlStringToResults.
 * The constructors only fix which provider, version and grouping attribute a helper uses, so one
 * instance can run the same function many times. Grouping by a custom attribute changes how each
 * result's attributes and values are filled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// TPropertyEnum is never used for values here; it is only passed through as the type argument
    /// of the provider's ExecuteFunction call.
    /// </summary>
    internal class ExecuteFunctionHelper<TPropertyEnum> where TPropertyEnum : struct
    {

        #region Private fields

        private readonly ConfigurationManager _ConfigurationManager;
        private readonly string _FunctionName;
        private readonly string _XmlProtocolVersionNumber;
        private readonly IConfigurationProvider _Provider;
        private readonly ParameterizedConfigurationProviderBase _ParameterizedProvider;
        private readonly string _GroupResultsByAttribute;
        private readonly InstanceId _InstanceId = new InstanceId();

        #endregion

        #region Public constructors

        /// <summary>
        /// Base constructor that the others chain to: the protocol version defaults to "1", and the
        /// parameterized provider defaults to the manager's own. A null or empty
        /// groupResultsByAttribute means results are keyed by their "name" attribute.
        /// </summary>
        public ExecuteFunctionHelper(ConfigurationManager configurationManager, string functionName, string groupResultsByAttribute)
        {
            Guard.ArgumentNotNull(configurationManager, "configurationManager");
            Guard.ArgumentNotNull(functionName, "functionName");
            
            _ConfigurationManager = configurationManager;
            _FunctionName = functionName;
            _XmlProtocolVersionNumber = "1";
            _ParameterizedProvider = _ConfigurationManager.ParameterizedConfigurationProvider;
            _GroupResultsByAttribute = groupResultsByAttribute;
        }

        /// <summary>
        /// When an IConfigurationProvider is set, ExecuteImpl uses it ahead of the parameterized
        /// provider, which still holds the manager's default.
        /// </summary>
        public ExecuteFunctionHelper(ConfigurationManager configurationManager, string functionName, IConfigurationProvider provider, string groupResultsByAttribute)
            : this(configurationManager, functionName, groupResultsByAttribute)
        {
            Guard.ArgumentNotNull(provider, "provider");

            _Provider = provider;
        }

        /// <summary>
        /// Replaces the manager's default parameterized provider; _Provider stays null, so this
        /// provider is the one used.
        /// </summary>
        public ExecuteFunctionHelper(ConfigurationManager configurationManager, string functionName, ParameterizedConfigurationProviderBase provider, string groupResultsByAttribute)
            : this(configurationManager, functionName, groupResultsByAttribute)
        {
            Guard.ArgumentNotNull(provider, "provider");

            _ParameterizedProvider = provider;
        }

        public ExecuteFunctionHelper(ConfigurationManager configurationManager, string functionName, string xmlProtocolVersionNumber, string groupResultsByAttribute)
            : this(configurationManager, functionName, groupResultsByAttribute)
        {
            Guard.ArgumentNotNull(xmlProtocolVersionNumber, "xmlProtocolVersionNumber");

            _XmlProtocolVersionNumber = xmlProtocolVersionNumber;
        }

        public ExecuteFunctionHelper(ConfigurationManager configurationManager, string functionName, string xmlProtocolVersionNumber, IConfigurationProvider provider, string groupResultsByAttribute)
            : this(configurationManager, functionName, xmlProtocolVersionNumber, groupResultsByAttribute)
        {
            Guard.ArgumentNotNull(provider, "provider");

            _Provider = provider;
        }

        public ExecuteFunctionHelper(ConfigurationManager configurationManager, string functionName, string xmlProtocolVersionNumber, ParameterizedConfigurationProviderBase provider, string groupResultsByAttribute)
            : this(configurationManager, functionName, xmlProtocolVersionNumber, groupResultsByAttribute)
        {
            Guard.ArgumentNotNull(provider, "provider");

            _ParameterizedProvider = provider;
        }

        #endregion

        #region Execute methods and implementation

        /// <summary>
        /// Executes the function that was configured in the constructor
        /// against the configuration provider.
        /// The <see cref="ExecuteFunctionResult"/> objects returned
        /// are group by the "name" attribute for the result
        /// as returned in the provider.
        /// </summary>
        /// <returns>The results of the function, indexed by name.</returns>
        private IDictionary<string, ExecuteFunctionResult> ExecuteImpl(ExecuteFunctionParameters parameters)
        {
            string xmlString = ConstructXmlString(parameters);

            string resultString = String.Empty;

            // _Provider takes priority. If neither provider is set, resultString stays empty and
            // an empty dictionary is returned.
            if(_Provider != null)
            {
                resultString = _Provider.ExecuteFunction<TPropertyEnum>(xmlString);
            }
            else if(_ParameterizedProvider != null)
            {
                resultString = _ParameterizedProvider.ExecuteFunction<TPropertyEnum>(
                    new ExecuteFunctionConfigurationParameters(
                        _ConfigurationManager, xmlString, _FunctionName)).Result;
            }
            
            return XmlStringToResults(resultString);
        }

        public IDictionary<string, ExecuteFunctionResult> Execute()
        {
            // A null parameters object makes ConstructXmlString write an empty parameters element.
            return ExecuteImpl(null);
        }

        public IDictionary<string, ExecuteFunctionResult> Execute(ExecuteFunctionParameters parameters)
        {
            Guard.ArgumentNotNull(parameters, "parameters");

            return ExecuteImpl(parameters);
        }

        #endregion

        #region Private methods

        private string ConstructXmlString(ExecuteFunctionParameters parameters)
        {
            string xmlString;

            using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
            {
                var xmlSettings = new XmlWriterSettings();
                xmlSettings.OmitXmlDeclaration = true;

                using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, xmlSettings))
                {
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("execute_function");
                    xmlWriter.WriteAttributeString(
                        "version", _XmlProtocolVersionNumber);
                    // The language attribute is the session culture's name, so the same request
                    // can differ between sessions.
                    xmlWriter.WriteAttributeString(
                        "language", _ConfigurationManager.Session.CultureInfo.Name);
                    xmlWriter.WriteAttributeString("name", _FunctionName);

                    xmlWriter.WriteStartElement("parameters");

                    if (parameters != null)
                    {
                        // Each key becomes one parameter element and each of its values a separate
                        // value child, in the order they were added.
                        foreach (var parameter in parameters.Parameters)
                        {
                            xmlWriter.WriteStartElement("parameter");
                            xmlWriter.WriteAttributeString("name", parameter.Key);

                            foreach (var value in parameter.Value)
                            {
                                xmlWriter.WriteStartElement("value");
                                xmlWriter.WriteValue(value);
                                xmlWriter.WriteEndElement();
                            }

                            xmlWriter.WriteEndElement();
                        }
                    }

                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                }

                // Read only after the XmlWriter is disposed, since disposing flushes its buffered
                // output into the StringWriter.
                xmlString = stringWriter.ToString();
            }

            return xmlString;
        }

        /// <summary>
        /// Keys results by the grouping attribute, which is "name" unless one was given. Default
        /// mode: &lt;result name="a"
        /// type="x"&gt;&lt;value&gt;1&lt;/value&gt;&lt;value&gt;2&lt;/value&gt;&lt;/result&gt;
        /// gives results["a"] with Values [1, 2] and Attributes {type: x}. Grouped by "group":
        /// &lt;result group="g" name="n"&gt;&lt;value&gt;v&lt;/value&gt;&lt;/result&gt; gives
        /// results["g"] with Attributes {n: v} and no Values.
        /// </summary>
        private IDictionary<string, ExecuteFunctionResult> XmlStringToResults(string resultsXml)
        {
            var results = new Dictionary<string, ExecuteFunctionResult>();

            if (!string.IsNullOrEmpty(resultsXml))
            {
                using (var stringReader = new StringReader(resultsXml))
                using (var xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    string attributeToGroupResultsBy = "name";

                    bool groupByAttributeSpecified = !string.IsNullOrEmpty(_GroupResultsByAttribute);
                    if (groupByAttributeSpecified)
                    {
                        attributeToGroupResultsBy = _GroupResultsByAttribute;
                    }

                    var document = new XPathDocument(xmlReader);
                    XPathNavigator navigator = document.CreateNavigator();
                    XPathNodeIterator iterator =
                        navigator.Select("//results/result");
                    var valuesByKey = new Dictionary<string, Collection<string>>();

                    foreach (XPathNavigator node in iterator)
                    {
                        // GetAttribute returns an empty string when the attribute is missing, so
                        // all results without it are merged under the "" key.
                        var resultKey = node.GetAttribute(attributeToGroupResultsBy, String.Empty);
                        // This collection becomes the entry's Values when the key is new; for a
                        // repeated key, the entry's existing collection is reused.
                        Collection<string> currentResultObject;
                        if (!valuesByKey.TryGetValue(resultKey, out currentResultObject))
                        {
                            currentResultObject = new Collection<string>();
                            valuesByKey[resultKey] = currentResultObject;
                            results[resultKey] = new ExecuteFunctionResult()
                                                     {Values = currentResultObject, Attributes = new Dictionary<string, string>()};
                        }

                        // A clone is moved across the attributes so that node stays on the result
                        // element for the later value selections.
                        XPathNavigator attributeNode = node.Clone();
                        var attributes = new Dictionary<string, string>();

                        // Loop through the attributes to add
                        if (attributeNode.HasAttributes)
                        {
                            bool hasAttribute = attributeNode.MoveToFirstAttribute();
                            while (hasAttribute)
                            {
                                string attributeName = attributeNode.Name;
                                // The grouping attribute is skipped because it is already the
                                // dictionary key. The comparison is case-sensitive.
                                if(string.Compare(attributeName, attributeToGroupResultsBy, StringComparison.InvariantCulture) != 0)
                                {
                                    string attributeValue = attributeNode.Value;
                                    if (!groupByAttributeSpecified)
                                    {
                                        attributes[attributeName] = attributeValue;   
                                    }
                                    else
                                    {
                                        // Maintain the old behavior of gettnig the parent element's value
                                        // as the value for the attribute.
                                        XPathNavigator valueNode = node.SelectSingleNode("value");
                                        string valueNodeValue = valueNode != null ? valueNode.Value : null;
                                        if (valueNodeValue != null)
                                        {
                                            // In grouped mode the attribute's value, not its name,
                                            // becomes the key, and it maps to the first value
                                            // child's text. The attribute is dropped when no value
                                            // child exists.
                                            attributes[attributeValue] = valueNodeValue;
                                        }
                                    }
                                }

                                hasAttribute = attributeNode.MoveToNextAttribute();
                            }
                        }

                        foreach (var attribute in attributes)
                        {
                            // AddAttribute overwrites existing keys, so for a repeated result key
                            // a later result's attribute wins. AddAttribute requires a non-empty
                            // key.
                            results[resultKey].AddAttribute(attribute);    
                        }


                        // Loop through the values to add
                        // Do this only if we're not grouping by a 
                        // different attribute (old behavior).
                        if (!groupByAttributeSpecified)
                        {
                            // Values are appended to the collection shared with the result entry,
                            // so repeated keys accumulate values from every matching result.
                            XPathNodeIterator valueIterator = node.Select("value");

                            foreach (XPathNavigator valueNode in valueIterator)
                            {
                                var value = valueNode.Value;
                                currentResultObject.Add(value);
                            }
                        }
                    }
                }
            }

            // Wrapping the dictionary keeps callers from adding or removing entries.
            return new PELMEDEX.IceLib.Internal.ReadOnlyDictionary<string, ExecuteFunctionResult>(results);
        }

        #endregion
    }
}
