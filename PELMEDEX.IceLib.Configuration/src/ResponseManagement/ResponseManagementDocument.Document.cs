/*
 * Holds a response management document: a title, an id, a server name, an ordered list of items
 * and a list of references to other documents, all stored as one XML element with guid, server,
 * title and optional description attributes. The Add, Remove and Clear methods throw unless the
 * document has been flagged editable through IEditableProvider, or unless ImportImpl is filling a
 * new document, which sets IgnoreEditable around its own Add calls. ReadFromXml and
 * CreateNewFromXml parse XML through ImportImpl. ExportImpl writes the document back, and
 * GetXmlRepresentation is the full export. FlagAsUnchanged stores a snapshot of that export, and
 * HasChanged compares against it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.ResponseManagement
{
    public class ResponseManagementDocument : IResponseManagementDocumentItemContainer, IDeepCloneable, IEditableProvider
    {
        #region Private Constants

        /// <summary>
        /// Root element name. ImportImpl looks for it at the top of the parsed XML; when the root
        /// has another name, the result is an empty document with a new id.
        /// </summary>
        private const string _NodeName = "I3_Response_Management_Document";
        private const string _TitleAttributeName = "title";
        private const string _ServerAttributeName = "server";
        private const string _GuidAttributeName = "guid";
        private const string _DescriptionAttributeName = "description";

        #endregion

        #region Private Fields

        /// <summary>
        /// Guards the two lists, the title, the parent link and the snapshot. Monitor locks are
        /// reentrant, so ExportImpl can read DocumentItems while it already holds this lock.
        /// </summary>
        private readonly object _SyncRoot = new object();
        /// <summary>
        /// Set only through IEditableProvider.FlagEditable. CheckIsEditable passes if either this
        /// flag or _IgnoreEditable is true.
        /// </summary>
        private bool _IsEditable;
        private bool _IgnoreEditable;

        private readonly List<ResponseManagementDocumentItem> _DocumentItems;
        private readonly List<ResponseManagementDocumentReference> _DocumentReferences;
        /// <summary>
        /// Read only for its Description, and only when exporting for an external file, so the
        /// parent's description becomes part of the GetXmlRepresentation text and of the HasChanged
        /// comparison.
        /// </summary>
        private ResponseManagementDocumentConfiguration _ParentConfigurationObject;
        /// <summary>
        /// Snapshot of GetXmlRepresentation taken by FlagAsUnchanged. It starts empty, and an
        /// export is never empty, so a new or imported document reports HasChanged as true until
        /// FlagAsUnchanged is called.
        /// </summary>
        private string _OriginalDocumentXml;

        #endregion

        #region Private Constructors

        /// <summary>
        /// Deep copy: the items are read back from the copied document's XML, so an edit to an
        /// item shows in one document only. References, which cannot be edited, are shared. The
        /// editable flags are not copied, so a clone starts out non-editable.
        /// </summary>
        private ResponseManagementDocument(ResponseManagementDocument copy)
        {
            Id = copy.Id;
            Title = copy.Title;
            ImportedDescription = copy.ImportedDescription;
            Server = copy.Server;

            // Exports the source without the declaration and re-imports it with an empty title,
            // which is an exact import, so item ids are kept. Only the items of that temporary
            // document are kept; its id and references are discarded.
            _DocumentItems = new List<ResponseManagementDocumentItem>(ImportImpl(copy.ExportImpl(false), string.Empty).DocumentItems);
            // Copies the list, but each reference object is shared with the source.
            _DocumentReferences = new List<ResponseManagementDocumentReference>(copy.DocumentReferences);
            _OriginalDocumentXml = copy._OriginalDocumentXml;
            _ParentConfigurationObject = copy._ParentConfigurationObject;
        }

        private ResponseManagementDocument()
        {
            // Format "B" wraps the GUID in braces; upper-casing gives the same form that
            // ResponseManagementDocumentReference uses for its ids.
            Id = Guid.NewGuid().ToString("B").ToUpper();
            Title = String.Empty;
            Server = String.Empty;
            _DocumentItems = new List<ResponseManagementDocumentItem>();
            _DocumentReferences = new List<ResponseManagementDocumentReference>();
            _OriginalDocumentXml = String.Empty;
        }

        #endregion

        #region Public Constructors

        public ResponseManagementDocument(string title) : this()
        {
            // A null or empty title is rejected here. ImportImpl uses the private constructor,
            // though, and can produce a document with an empty title when the XML has none.
            Guard.ArgumentNotNullOrEmptyString(title, _TitleAttributeName);

            Title = title;
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Links the document to its configuration object without the editable check.
        /// </summary>
        internal void SetParentResponseManagementDocument(ResponseManagementDocumentConfiguration parentConfigurationObject)
        {
            lock (_SyncRoot)
            {
                _ParentConfigurationObject = parentConfigurationObject;
            }
        }

        #endregion

        #region Public Properties

        public string Id { get; private set; }

        public string Title { get; private set; }

        /// <summary>
        /// Only ImportImpl and the clone constructor set it and only ExportImpl reads it, so the
        /// server attribute is carried from import to export unchanged.
        /// </summary>
        private string Server { get; set; }

        /// <summary>
        /// Set from the description attribute on import, and empty when that attribute is absent.
        /// Export never writes it back; the exported description comes from the parent
        /// configuration object.
        /// </summary>
        public string ImportedDescription { get; private set; }

        /// <summary>
        /// Returns a read-only wrapper over the live list, so later adds and removes show through
        /// it. The lock covers only creating the wrapper, not enumerating it.
        /// </summary>
        public ReadOnlyCollection<ResponseManagementDocumentItem> DocumentItems
        {
            get
            {
                ReadOnlyCollection<ResponseManagementDocumentItem> value;
                lock (_SyncRoot)
                {
                    value = _DocumentItems.AsReadOnly();
                }
                return value;
            }
        }

        public ReadOnlyCollection<ResponseManagementDocumentReference> DocumentReferences
        {
            get
            {
                ReadOnlyCollection<ResponseManagementDocumentReference> value;
                lock (_SyncRoot)
                {
                    value = _DocumentReferences.AsReadOnly();
                }
                return value;
            }
        }

        /// <summary>
        /// Re-exports the whole document on each call and compares it ordinally with the snapshot.
        /// Any change to item content, order, title or the parent's description counts, while an
        /// edit that is later undone counts as no change.
        /// </summary>
        public bool HasChanged
        {
            get
            {
                bool value;
                lock (_SyncRoot)
                {
                    value = (String.CompareOrdinal(_OriginalDocumentXml, GetXmlRepresentation()) != 0);
                }
                return value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// No duplicate or id check is made, so the same item can be added twice.
        /// </summary>
        public void AddDocumentItem(ResponseManagementDocumentItem documentItem)
        {
            Guard.ArgumentNotNull(documentItem, "documentItem");

            CheckIsEditable();

            lock (_SyncRoot)
            {
                _DocumentItems.Add(documentItem);
            }
        }

        /// <summary>
        /// Removes only the first item whose id matches; an unknown id is ignored without error.
        /// </summary>
        public void RemoveDocumentItem(string id)
        {
            Guard.ArgumentNotNullOrEmptyString(id, "id");

            CheckIsEditable();

            lock (_SyncRoot)
            {
                ResponseManagementDocumentItem documentItem = _DocumentItems.FirstOrDefault(d => (d.Id == id));
                if (documentItem == null)
                {
                    return;
                }

                _DocumentItems.Remove(documentItem);
            }
        }

        public void ClearDocumentItems()
        {
            CheckIsEditable();

            lock (_SyncRoot)
            {
                _DocumentItems.Clear();
            }
        }

        public void AddDocumentReference(ResponseManagementDocumentReference documentReference)
        {
            Guard.ArgumentNotNull(documentReference, "documentReference");

            CheckIsEditable();

            lock (_SyncRoot)
            {
                _DocumentReferences.Add(documentReference);
            }
        }

        public void RemoveDocumentReference(string id)
        {
            Guard.ArgumentNotNullOrEmptyString(id, "id");

            CheckIsEditable();

            lock (_SyncRoot)
            {
                ResponseManagementDocumentReference documentReference = _DocumentReferences.FirstOrDefault(d => (d.Id == id));
                if (documentReference == null)
                {
                    return;
                }

                _DocumentReferences.Remove(documentReference);
            }
        }

        public void ClearDocumentReferences()
        {
            CheckIsEditable();

            lock (_SyncRoot)
            {
                _DocumentReferences.Clear();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Throws InvalidOperationException with a localized message unless FlagEditable(true) was
        /// called or IgnoreEditable(true) is in force.
        /// </summary>
        private void CheckIsEditable()
        {
            if (!_IsEditable && !_IgnoreEditable)
            {
                throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("PROPERTY_SET_NOT_ALLOWED"));
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Changes the title without the editable check; a null or empty title is rejected.
        /// </summary>
        internal void SetTitle(string title)
        {
            Guard.ArgumentNotNullOrEmptyString(title, _TitleAttributeName);

            lock (_SyncRoot)
            {
                Title = title;
            }
        }

        /// <summary>
        /// After this call, HasChanged stays false until the exported XML differs from what it is
        /// at this moment.
        /// </summary>
        internal void FlagAsUnchanged()
        {
            lock (_SyncRoot)
            {
                _OriginalDocumentXml = GetXmlRepresentation();
            }
        }

        /// <summary>
        /// With exportForExternalFile true, the output gets the XML declaration and, when the
        /// parent has one, the description attribute. With false, both are left out; the clone
        /// constructor uses this form.
        /// </summary>
        internal string ExportImpl(bool exportForExternalFile)
        {
            string xmlOutput;
            lock (_SyncRoot)
            {
                var settings = new XmlWriterSettings
                {
                    Indent = true,

                    // NOTE: We use four spaces to identify formatting levels. This is to avoid problems
                    //  with the whitespace normalization between local files and content from the server.
                    //  This might have to go away once we do a better job at serialization locally and
                    //  remotely.
                    IndentChars = "    ",

                    // NOTE: Need to set this or Windows will not use standard new line characters.
                    NewLineChars = Environment.NewLine,
                    OmitXmlDeclaration = !exportForExternalFile
                };

                // Writes through a UTF-8 encoder without a byte order mark, so the decoded string
                // does not begin with a BOM character.
                using (var stream = new MemoryStream())
                using (var streamWriter = new StreamWriter(stream, new UTF8Encoding(false)))
                using (XmlWriter writer = XmlWriter.Create(streamWriter, settings))
                {
                    if (exportForExternalFile)
                    {
                        // For local files (at least).
                        writer.WriteProcessingInstruction("xml", "version=\"1.0\"");
                    }

                    // Attributes are written in the order guid, server, title, then description.
                    // All items are written before any reference.
                    writer.WriteStartElement(_NodeName);

                    writer.WriteAttributeString(_GuidAttributeName, Id);
                    writer.WriteAttributeString(_ServerAttributeName, Server);
                    writer.WriteAttributeString(_TitleAttributeName, Title);

                    if ((exportForExternalFile) &&
                        (_ParentConfigurationObject != null) &&
                        (!String.IsNullOrEmpty(_ParentConfigurationObject.Description.Value)))
                    {
                        writer.WriteAttributeString(_DescriptionAttributeName, _ParentConfigurationObject.Description.Value);
                    }

                    // Each item writes its own element. The DocumentItems getter takes the same
                    // lock again, which does not block because the lock is reentrant.
                    foreach (ResponseManagementDocumentItem documentItem in DocumentItems)
                    {
                        documentItem.Export(writer);
                    }

                    foreach (ResponseManagementDocumentReference documentReference in DocumentReferences)
                    {
                        documentReference.Export(writer);
                    }

                    writer.WriteEndElement();

                    // Flushing and closing push the buffered text into the MemoryStream before its
                    // buffer is read.
                    writer.Flush();

                    writer.Close();

                    // GetBuffer returns the whole underlying array, whose unused tail is zero
                    // bytes. Those bytes decode to NUL characters, which are trimmed off. For
                    // example, 300 bytes written into a 512-byte buffer leave 212 NULs to strip.
                    xmlOutput = UTF8Encoding.UTF8.GetString(stream.GetBuffer()).TrimEnd('\0');
                }
            }

            return xmlOutput;
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Full export, including the XML declaration and, where available, the parent's
        /// description. HasChanged and FlagAsUnchanged both use this form.
        /// </summary>
        public string GetXmlRepresentation()
        {
            return ExportImpl(true);
        }

        /// <summary>
        /// Returns an empty string when the download produces no document.
        /// </summary>
        private static string GetXmlRepresentationImpl(ConfigurationManager configurationManager, string documentId)
        {
            ResponseManagementDocument documentObj = ResponseManagementDocumentConfiguration.DownloadDocument(configurationManager, documentId);
            if (documentObj == null)
            {
                return string.Empty;
            }

            return documentObj.GetXmlRepresentation();
        }

        /// <summary>
        /// Fetches a document by id through the configuration manager after checking its session,
        /// and returns that document's full XML.
        /// </summary>
        public static string GetXmlRepresentation(ConfigurationManager configurationManager, string documentId)
        {
            Guard.ArgumentNotNull(configurationManager, "configurationManager");
            Guard.ArgumentNotNullOrEmptyString(documentId, _TitleAttributeName);

            configurationManager.Session.CheckSession();

            return GetXmlRepresentationImpl(configurationManager, documentId);
        }

        /// <summary>
        /// Builds a document from XML. An empty newTitle means an exact import: the guid, title and
        /// references are kept, and items are read with importExact true. A non-empty newTitle
        /// replaces the title, keeps the fresh id from the constructor, drops all references, and
        /// reads items with importExact false.
        /// </summary>
        private static ResponseManagementDocument ImportImpl(string documentXml, string newTitle)
        {
            var value = new ResponseManagementDocument();
            // The new document is not editable, so the Add calls below need this bypass. It is
            // switched off again before the document is returned.
            value.IgnoreEditable(true);

            using (var stringReader = new StringReader(documentXml))
            {
                bool importExact = string.IsNullOrEmpty(newTitle);

                // With XmlResolver null, no external DTDs or entities are fetched while parsing.
                var xmlReader = new XmlTextReader(stringReader) { XmlResolver = null };
                var xpathDocument = new XPathDocument(xmlReader);
                XPathNavigator navigator = xpathDocument.CreateNavigator();
                // Finds the root element by name from the document node. If it is absent, the
                // result is an empty document with a new id and an empty title.
                XPathNavigator documentNavigator = navigator.SelectSingleNode(_NodeName);
                if (documentNavigator != null)
                {
                    string server = documentNavigator.GetAttribute(_ServerAttributeName, string.Empty);

                    if (importExact)
                    {
                        string guid = documentNavigator.GetAttribute(_GuidAttributeName, string.Empty);
                        string title = documentNavigator.GetAttribute(_TitleAttributeName, string.Empty);
                        // A missing or empty guid attribute leaves the generated id in place.
                        if (!string.IsNullOrEmpty(guid))
                        {
                            value.Id = guid;
                        }
                        // The title is copied even when empty, because GetAttribute returns an
                        // empty string for a missing attribute.
                        value.Title = title;
                    }
                    else
                    {
                        value.Title = newTitle;
                    }

                    string description = documentNavigator.GetAttribute(_DescriptionAttributeName, string.Empty);
                    value.ImportedDescription = description;

                    value.Server = server;
                    // Children are matched by local name and keep their document order. Text,
                    // comments and elements with any other name match no branch and are skipped.
                    foreach (XPathNavigator itemNavigator in documentNavigator.SelectChildren(XPathNodeType.All))
                    {
                        string nodeName = itemNavigator.LocalName;
                        if (string.CompareOrdinal(nodeName, ResponseManagementCategoryDocumentItem.GetNodeName()) == 0)
                        {
                            ResponseManagementDocumentItem item = ResponseManagementCategoryDocumentItem.Read(itemNavigator, importExact);
                            if (item != null)
                            {
                                value.AddDocumentItem(item);
                            }
                        }
                        else if (string.CompareOrdinal(nodeName, ResponseManagementEntryDocumentItem.GetNodeName()) == 0)
                        {
                            ResponseManagementDocumentItem item = ResponseManagementEntryDocumentItem.Read(itemNavigator, importExact);
                            if (item != null)
                            {
                                value.AddDocumentItem(item);
                            }
                        }
                        else if (importExact && (string.CompareOrdinal(nodeName, ResponseManagementDocumentReference.GetNodeName()) == 0))
                        {
                            // This branch runs only in an exact import, so with a new title every
                            // reference is dropped.
                            ResponseManagementDocumentReference item = ResponseManagementDocumentReference.Read(itemNavigator);
                            if (item != null)
                            {
                                value.AddDocumentReference(item);
                            }
                        }
                    }
                }
            }

            value.IgnoreEditable(false);

            return value;
        }

        /// <summary>
        /// Exact import: keeps the document id, title, references and item ids found in the XML.
        /// </summary>
        public static ResponseManagementDocument ReadFromXml(string documentXml)
        {
            Guard.ArgumentNotNullOrEmptyString(documentXml, "documentXml");

            return ImportImpl(documentXml, string.Empty);
        }

        /// <summary>
        /// Copy under a new title with a new document id and no references; items are read with
        /// importExact false.
        /// </summary>
        public static ResponseManagementDocument CreateNewFromXml(string documentXml, string newTitle)
        {
            Guard.ArgumentNotNullOrEmptyString(documentXml, "documentXml");
            Guard.ArgumentNotNullOrEmptyString(newTitle, "newTitle");

            return ImportImpl(documentXml, newTitle);
        }

        #endregion

        #region IDeepCloneable Implementation

        /// <summary>
        /// Returns object, so callers cast the result back to ResponseManagementDocument.
        /// </summary>
        public object Clone()
        {
            return new ResponseManagementDocument(this);
        }

        #endregion

        #region IEditableProvider Implementation

        /// <summary>
        /// Not locked; it only sets the flag that CheckIsEditable reads.
        /// </summary>
        void IEditableProvider.FlagEditable(bool isEditable)
        {
            _IsEditable = isEditable;
        }

        bool IEditableProvider.IsEditable { get { return _IsEditable; } }

        // This will temporarily make any value editable to address the issue of throwing exceptions from within
        //  a static method.
        internal void IgnoreEditable(bool ignoreEditable)
        {
            _IgnoreEditable = ignoreEditable;
        }

        #endregion
    }
}
