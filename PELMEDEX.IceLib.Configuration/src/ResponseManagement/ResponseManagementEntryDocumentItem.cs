/*
 * Represents a response entry: a typed value (file, text or URL) with a title, an optional
 * shortcut and a list of distinct keywords. The value is written as the element's text, and the
 * keywords as a nested keywords element with one keyword element each. Read parses the same shape.
 * The two Convert methods map the type attribute between the enum and fixed, case-sensitive
 * strings. All keyword reads and writes lock on the keyword list itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.ResponseManagement
{
    public class ResponseManagementEntryDocumentItem : ResponseManagementDocumentItem
    {
        #region Private Constants

        private const string _NodeName = "ResMgt_Item";
        private const string _EntryTypeAttributeName = "type";
        private const string _ShortcutAttributeName = "shortcut";
        private const string _KeywordsNodeName = "keywords";
        private const string _KeywordNodeName = "keyword";

        #endregion

        #region Internal Constants

        /// <summary>
        /// These are compared ordinally, so "Text" or "url" in the XML matches nothing and converts
        /// to None.
        /// </summary>
        private const string _FileDocumentItemType = "File";
        private const string _TextDocumentItemType = "text";
        private const string _UrlDocumentItemType = "URL";

        #endregion

        #region Private Fields

        /// <summary>
        /// Also serves as the lock object for every keyword read and write.
        /// </summary>
        private readonly List<string> _Keywords;

        #endregion

        #region Internal Methods

        internal static new string GetNodeName()
        {
            return _NodeName;
        }

        #endregion

        #region Internal Properties

        internal override string NodeName
        {
            get { return _NodeName; }
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Only this constructor takes a shortcut, which must be non-null but may be empty. The
        /// other constructors leave Shortcut unset.
        /// </summary>
        public ResponseManagementEntryDocumentItem(ResponseManagementEntryDocumentItemType entryType, string title, string value, string shortcut)
            : base(title)
        {
            Guard.ArgumentIsValidEnumValue<ResponseManagementEntryDocumentItemType>(entryType, "entryType");
            Guard.ArgumentNotNull(value, "value");
            Guard.ArgumentNotNull(shortcut, _ShortcutAttributeName);

            EntryType = entryType;
            Value = value;
            Shortcut = shortcut;

            _Keywords = new List<string>();
        }

        /// <summary>
        /// Value must be non-null. An empty string is allowed, and it is what the two-argument
        /// constructor passes.
        /// </summary>
        public ResponseManagementEntryDocumentItem(ResponseManagementEntryDocumentItemType entryType, string title, string value)
            : base(title)
        {
            Guard.ArgumentIsValidEnumValue<ResponseManagementEntryDocumentItemType>(entryType, "entryType");
            Guard.ArgumentNotNull(value, "value");

            EntryType = entryType;
            Value = value;

            _Keywords = new List<string>();
        }

        public ResponseManagementEntryDocumentItem(ResponseManagementEntryDocumentItemType entryType, string title)
            : this(entryType, title, String.Empty)
        {
        }

        #endregion

        #region Public Properties

        public ResponseManagementEntryDocumentItemType EntryType { get; private set; }

        /// <summary>
        /// A read-only wrapper over the live list, so later keyword changes show through it.
        /// </summary>
        public ReadOnlyCollection<string> Keywords
        {
            get
            {
                ReadOnlyCollection<string> value;
                lock (_Keywords)
                {
                    value = _Keywords.AsReadOnly();
                }
                return value;
            }
        }

        public string Shortcut { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Returns Value unchanged when it is null or empty. Otherwise it renders Value to plain
        /// text with trailing newlines removed.
        /// </summary>
        public string PlainTextValue
        {
            get
            {
                string originalValue = Value;

                if (!string.IsNullOrEmpty(Value))
                {
                    var textRenderer = new PlainTextRenderer();
                    textRenderer.RemoveTrailingNewlines = true;
                    originalValue = textRenderer.Render(Value).ToString();
                }
                return originalValue;
            }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Maps the XML type string to the enum. Any other string, including null or the empty
        /// string from a missing attribute, becomes None with a warning. For example, "URL" gives
        /// Url, while "Url" gives None.
        /// </summary>
        public static ResponseManagementEntryDocumentItemType ConvertEntryTypeFromXmlValue(string value)
        {
            ResponseManagementEntryDocumentItemType result = ResponseManagementEntryDocumentItemType.None;
            if (String.CompareOrdinal(value, _FileDocumentItemType) == 0)
            {
                result = ResponseManagementEntryDocumentItemType.File;
            }
            else if (String.CompareOrdinal(value, _TextDocumentItemType) == 0)
            {
                result = ResponseManagementEntryDocumentItemType.Text;
            }
            else if (String.CompareOrdinal(value, _UrlDocumentItemType) == 0)
            {
                result = ResponseManagementEntryDocumentItemType.Url;
            }
            else
            {
                TraceTopics.Configuration.warning(@"Could not convert value '{}' to a valid ResponseManagementEntryDocumentItemType, using ResponseManagementEntryDocumentItemType.None.",
                    value);
            }

            return result;
        }

        /// <summary>
        /// Inverse of the conversion above. None or any undefined value gives an empty string and a
        /// warning, so an export can carry type="", which reads back as None.
        /// </summary>
        public static string ConvertEntryTypeToXmlValue(ResponseManagementEntryDocumentItemType documentItemType)
        {
            string value = string.Empty;
            switch (documentItemType)
            {
                case ResponseManagementEntryDocumentItemType.File:
                    value = _FileDocumentItemType;
                    break;

                case ResponseManagementEntryDocumentItemType.Text:
                    value = _TextDocumentItemType;
                    break;

                case ResponseManagementEntryDocumentItemType.Url:
                    value = _UrlDocumentItemType;
                    break;

                default:
                    // The default return value is correct for this case of defective data.
                    TraceTopics.Configuration.warning(@"Could not convert ResponseManagementEntryDocumentItemType from value: '{}'.",
                        documentItemType);
                    break;
            }

            return value;
        }

        #endregion

        #region Public Methods

        public void ClearKeywords()
        {
            lock (_Keywords)
            {
                _Keywords.Clear();
            }
        }

        /// <summary>
        /// Duplicates are skipped using the list's default string equality, which is
        /// case-sensitive, so "Billing" and "billing" are both kept.
        /// </summary>
        public void AddKeyword(string keyword)
        {
            Guard.ArgumentNotNull(keyword, _KeywordNodeName);

            lock (_Keywords)
            {
                if (!_Keywords.Contains(keyword))
                {
                    _Keywords.Add(keyword);
                }
            }
        }

        /// <summary>
        /// An absent keyword is a no-op.
        /// </summary>
        public void RemoveKeyword(string keyword)
        {
            Guard.ArgumentNotNull(keyword, _KeywordNodeName);

            lock (_Keywords)
            {
                _Keywords.Remove(keyword);
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}", EntryType, Title);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Both attributes must be written before WriteValue, because writing text closes the start
        /// tag and no more attributes can follow. The keywords element comes after the text and is
        /// left out entirely when there are no keywords.
        /// </summary>
        internal override void WriteAdditionalXmlContent(XmlWriter writer)
        {
            writer.WriteAttributeString(_EntryTypeAttributeName, ConvertEntryTypeToXmlValue(EntryType));
            writer.WriteAttributeString(_ShortcutAttributeName, Shortcut);
            writer.WriteValue(Value);

            lock (_Keywords)
            {
                if (_Keywords.Count > 0)
                {
                    writer.WriteStartElement(_KeywordsNodeName);
                    foreach (var keyword in _Keywords)
                    {
                        writer.WriteStartElement(_KeywordNodeName);
                        writer.WriteValue(keyword);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Reads the type, title and shortcut attributes, each empty when missing, then the value
        /// and keywords, and builds the item through the four-argument constructor.
        /// </summary>
        internal static new ResponseManagementDocumentItem Read(XPathNavigator itemNavigator, bool importExact)
        {
            ResponseManagementEntryDocumentItemType entryType = ConvertEntryTypeFromXmlValue(itemNavigator.GetAttribute(_EntryTypeAttributeName, string.Empty));
            string title = itemNavigator.GetAttribute(TitleAttributeName, string.Empty);
            string shortcut = itemNavigator.GetAttribute(_ShortcutAttributeName, string.Empty);

            XPathNavigator valueNavigator = itemNavigator.Clone();
            // Takes the first text child as the value and stops there. For <ResMgt_Item
            // type="text">Hi<keywords>...</keywords></ResMgt_Item> the value is "Hi"; an item with
            // no text child gets an empty value.
            bool more = valueNavigator.MoveToFirstChild();
            string value = string.Empty;
            while (more)
            {
                if (valueNavigator.NodeType == XPathNodeType.Text)
                {
                    value = valueNavigator.Value;
                    break;
                }

                more = valueNavigator.MoveToNext();
            }

            var item = new ResponseManagementEntryDocumentItem(entryType, title, value, shortcut);

            // Keywords are optional.
            XPathNavigator keywordsNavigator = itemNavigator.SelectSingleNode(_KeywordsNodeName);
            if (keywordsNavigator != null)
            {
                // Only keyword elements directly inside keywords are read. Empty ones are skipped,
                // and repeats collapse through AddKeyword.
                XPathNodeIterator keywordsIterator = keywordsNavigator.SelectChildren(_KeywordNodeName, string.Empty);
                bool moveNext = keywordsIterator.MoveNext();
                while (moveNext)
                {
                    if (keywordsIterator.Current != null)
                    {
                        string keyword = keywordsIterator.Current.Value;
                        if (!string.IsNullOrEmpty(keyword))
                        {
                            item.AddKeyword(keyword);
                        }
                    }
                    moveNext = keywordsIterator.MoveNext();
                }
            }

            // With importExact false, the guid attribute is ignored and the item keeps the id it
            // was given at construction.
            if (importExact)
            {
                // Optional when using new titles.
                string guid = itemNavigator.GetAttribute(GuidAttributeName, string.Empty);
                if (!string.IsNullOrEmpty(guid))
                {
                    item.SetId(guid);
                }
            }

            return item;
        }

        #endregion
    }
}
