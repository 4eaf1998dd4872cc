using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELMEDEX.Collections;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.ResponseManagement
{
    /// <summary>
    /// Base class for items that can be inside a Response Management document.
    /// </summary>
    public abstract class ResponseManagementDocumentItem
    {
        #region Properties

        /// <summary>
        /// Gets the ID of the <see cref="ResponseManagementDocumentItem"/>.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Gets the title of the <see cref="ResponseManagementDocumentItem"/>.
        /// </summary>
        public string Title { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of a response management document item.
        /// </summary>
        /// <param name="title">The title of the document item.</param>
        protected ResponseManagementDocumentItem(string title)
        {
            // Title is required: the guard rejects null or empty, and its error uses the attribute
            // name as the parameter name.
            Guard.ArgumentNotNullOrEmptyString(title, TitleAttributeName);

            // A fresh id is braced uppercase Guid text; imported items can replace it later with
            // SetId.
            Id = Guid.NewGuid().ToString("B").ToUpper(CultureInfo.CurrentCulture);
            Title = title;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Sets the ID of the <see cref="ResponseManagementDocumentItem"/> to a specific value.
        /// </summary>
        /// <param name="id">The ID to set this <see cref="ResponseManagementDocumentItem"/> ID to.</param>
        internal void SetId(string id)
        {
            Guard.ArgumentNotNullOrEmptyString(id, "id");

            Id = id;
        }

        /// <summary>
        /// Exports this document item as Xml to a specified <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> to receive the Xml for this document.</param>
        internal void Export(XmlWriter writer)
        {
            writer.WriteStartElement(NodeName);
            writer.WriteAttributeString(GuidAttributeName, Id);
            writer.WriteAttributeString(TitleAttributeName, Title);

            // Subclass content is written before child items so it appears ahead of them within
            // the element.
            WriteAdditionalXmlContent(writer);

            // Containers export their children recursively, giving nested elements that mirror the
            // category tree.
            var container = this as IResponseManagementDocumentItemContainer;
            if (container != null)
            {
                // DocumentItems is read once here, so changes made during export do not affect
                // this pass.
                foreach (var d in container.DocumentItems) { d.Export(writer); }
            }

            writer.WriteEndElement();
        }

        #endregion

        #region Other methods

        /// <summary>
        /// Writes any additional Xml properties.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> to receive any additional properties</param>
        internal virtual void WriteAdditionalXmlContent(XmlWriter writer)
        {
        }

        /// <summary>
        /// Returns the title of the <see cref="ResponseManagementDocumentItem"/> 
        /// </summary>
        /// <returns>The title of the <see cref="ResponseManagementDocumentItem"/>.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Item: {0}", Title);
        }

        #endregion

        #region Members

        internal const string TitleAttributeName = "title";
        internal const string GuidAttributeName = "guid";

        #endregion

        /// <summary>
        /// Gets the node name for this document item.
        /// </summary>
        internal abstract string NodeName { get;}
    }

    /// <summary>
    /// Contains the details of a response management category.
    /// </summary>
    /// <remarks>
    /// A category can contain other categories and entries.
    /// </remarks>
    public class ResponseManagementCategoryDocumentItem : ResponseManagementDocumentItem, IResponseManagementDocumentItemContainer
    {
        #region Properties

        /// <summary>
        /// Gets the list of document items in this category.
        /// </summary>
        public ReadOnlyCollection<ResponseManagementDocumentItem> DocumentItems
        {
            get
            {
                ReadOnlyCollection<ResponseManagementDocumentItem> documentItems;

                // The lock only guards creating the wrapper; AsReadOnly wraps the live list, so
                // later adds and removes show through it.
                lock (_DocumentItems)
                {
                    documentItems = _DocumentItems.AsReadOnly();
                }

                return documentItems;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of a category.
        /// </summary>
        /// <param name="title">The title of the category.</param>
        public ResponseManagementCategoryDocumentItem(string title)
            : base(title)
        {
            _DocumentItems = new List<ResponseManagementDocumentItem>();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Adds a document item to this category.
        /// </summary>
        /// <param name="documentItem">The <see cref="ResponseManagementDocumentItem"/> to add.</param>
        public void AddDocumentItem(ResponseManagementDocumentItem documentItem)
        {
            Guard.ArgumentNotNull(documentItem, "documentItem");

            lock (_DocumentItems)
            {
                _DocumentItems.Add(documentItem);
            }
        }

        /// <summary>
        /// Removes a document item from this category.
        /// </summary>
        /// <param name="id">The ID of the <see cref="ResponseManagementDocumentItem"/> to remove.</param>
        public void RemoveDocumentItem(string id)
        {
            Guard.ArgumentNotNullOrEmptyString(id, "id");

            lock (_DocumentItems)
            {
                // Only the first item with a matching id is removed, and only direct children are
                // searched; an unknown id does nothing.
                var documentItem = _DocumentItems.FirstOrDefault(d => d.Id == id);

                if (documentItem == null)
                {
                    return;
                }

                _DocumentItems.Remove(documentItem);
            }
        }

        /// <summary>
        /// Clears the list of document items in this category.
        /// </summary>
        public void ClearDocumentItems()
        {
            lock (_DocumentItems)
            {
                _DocumentItems.Clear();
            }
        }

        #endregion

        #region Other methods

        /// <summary>
        /// Returns the title of the <see cref="ResponseManagementCategoryDocumentItem"/>.
        /// </summary>
        /// <returns>The title of the <see cref="ResponseManagementCategoryDocumentItem"/>.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Category: {0}", Title);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Gets the document item node name for categories.
        /// </summary>
        /// <returns>The document item node name for categories.</returns>
        internal static string GetNodeName()
        {
            return _NodeName;
        }

        /// <summary>
        /// Reads a category document item from a <see cref="XPathNavigator"/>.
        /// </summary>
        /// <param name="itemNavigator">The <see cref="XPathNavigator"/> to read from.</param>
        /// <param name="importExact">Indicates whether the import should attempt to do an "exact" import.</param>
        /// <returns>A <see cref="ResponseManagementDocumentItem"/> read from this node.</returns>
        internal static ResponseManagementDocumentItem Read(XPathNavigator itemNavigator, bool importExact)
        {
            // A missing title attribute gives an empty string, which makes the constructor's guard
            // throw.
            var title = itemNavigator.GetAttribute(TitleAttributeName, string.Empty);

            var item = new ResponseManagementCategoryDocumentItem(title);

            // Without importExact, or when the guid attribute is empty, the item keeps its newly
            // generated id.
            if (importExact)
            {
                var guid = itemNavigator.GetAttribute(GuidAttributeName, string.Empty);
                if (!string.IsNullOrEmpty(guid))
                {
                    item.SetId(guid);
                }
            }

            // Children are read in document order; nodes that are neither categories nor entries,
            // including text and comments, are skipped.
            foreach (XPathNavigator childNode in itemNavigator.SelectChildren(XPathNodeType.All))
            {
                var nodeName = childNode.LocalName;
                if (string.CompareOrdinal(nodeName, GetNodeName()) == 0)
                {
                    var docItem = Read(childNode, importExact);
                    if (docItem != null)
                    {
                        item.AddDocumentItem(docItem);
                    }
                }
                else if (string.CompareOrdinal(nodeName, ResponseManagementEntryDocumentItem.GetNodeName()) == 0)
                {
                    var docItem = ResponseManagementEntryDocumentItem.Read(childNode, importExact);
                    if (docItem != null)
                    {
                        item.AddDocumentItem(docItem);
                    }
                }
            }

            return item;
        }

        #endregion

        #region Members

        const string _NodeName = "ResMgt_Node";
        readonly List<ResponseManagementDocumentItem> _DocumentItems;

        #endregion

        /// <summary>
        /// Gets the node name for this document item.
        /// </summary>
        internal override string NodeName => _NodeName;
    }
}
