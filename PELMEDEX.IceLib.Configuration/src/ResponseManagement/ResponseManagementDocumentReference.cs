/*
 * Refers to another document by title and id. It is written as an empty element with guid and
 * title attributes, and ResponseManagementDocument reads it back only during an exact import.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.ResponseManagement
{
    public class ResponseManagementDocumentReference
    {
        #region Private Constants

        private const string _NodeName = "ResMgt_RefDoc";
        private const string _TitleAttributeName = "title";
        private const string _GuidAttributeName = "guid";

        #endregion

        #region Internal Methods

        internal static string GetNodeName()
        {
            return _NodeName;
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Each reference starts with a new upper-case GUID in braces; Read overwrites it when the
        /// XML supplies a guid.
        /// </summary>
        public ResponseManagementDocumentReference(string title)
        {
            Guard.ArgumentNotNullOrEmptyString(title, _TitleAttributeName);

            Id = Guid.NewGuid().ToString("B").ToUpper();
            Title = title;
        }

        #endregion

        #region Public Properties

        public string Id { get; private set; }

        public string Title { get; private set; }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Rejects a null or empty id; the GUID format is not checked.
        /// </summary>
        internal void SetId(string id)
        {
            Guard.ArgumentNotNullOrEmptyString(id, "id");

            Id = id;
        }

        internal void Export(XmlWriter writer)
        {
            writer.WriteStartElement(_NodeName);
            writer.WriteAttributeString(_GuidAttributeName, Id);
            writer.WriteAttributeString(_TitleAttributeName, Title);
            writer.WriteEndElement();
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Reference: {0}", Title);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// A missing title attribute comes back as an empty string, which the constructor's title
        /// guard rejects, so Read does not return null. A missing or empty guid keeps the generated
        /// id.
        /// </summary>
        internal static ResponseManagementDocumentReference Read(XPathNavigator itemNavigator)
        {
            string title = itemNavigator.GetAttribute(_TitleAttributeName, string.Empty);

            var reference = new ResponseManagementDocumentReference(title);

            string guid = itemNavigator.GetAttribute(_GuidAttributeName, string.Empty);
            if (!string.IsNullOrEmpty(guid))
            {
                reference.SetId(guid);
            }

            return reference;
        }

        #endregion
    }
}
