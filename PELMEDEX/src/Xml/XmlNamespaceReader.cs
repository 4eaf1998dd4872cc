/*
 * Reads XML while reporting one namespace URI as another. Any non-attribute node whose namespace
 * equals the old URI reports the new one. The xsi and xsd prefixes always resolve to the XML
 * Schema instance and schema URIs.
 */
using System.Xml;

namespace PELMEDEX.Xml
{
	public class XmlNamespaceReader : XmlTextReader
	{
		private string m_OldNamespaceUri;
		private string m_NewNamespaceUri;

		public XmlNamespaceReader()
			: base()
		{
		}

		public XmlNamespaceReader(System.IO.TextReader reader)
			: base(reader)
		{
		}

		public XmlNamespaceReader(System.IO.TextReader reader, string oldNamespaceUri, string newNamespaceUri)
			: base(reader)
		{
			m_OldNamespaceUri = oldNamespaceUri;
			m_NewNamespaceUri = newNamespaceUri;
		}

		public override string LookupNamespace(string prefix)
		{
			if (prefix == "xsi")
				return "http://www.w3.org/2001/XMLSchema-instance";
			else if (prefix == "xsd")
				return "http://www.w3.org/2001/XMLSchema";
			else
				return base.LookupNamespace(prefix);
		}

		public override string NamespaceURI
		{
			get
			{
				// Attributes keep their own namespace URI even when it matches the old one.
				if (this.NodeType != XmlNodeType.Attribute && base.NamespaceURI == m_OldNamespaceUri)
				{
					// this is the namespace be need to replace
					return m_NewNamespaceUri;
				}

				return base.NamespaceURI;
			}
		}
	}
}
