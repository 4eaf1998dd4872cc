using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace PELMEDEX.Xml
{
    /// <summary>
    /// Xml to Xml Tranformer class.
    /// </summary>
	public static class XsltTransformer
	{
        /// <summary>
        /// Transforms the specified XML.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <param name="xslt">The XSLT.</param>
        /// <returns></returns>
		public static string Transform(string xml, string xslt)
		{
			var results = string.Empty;
			StringWriter sw = null;
			XmlTextWriter xmlWriter = null;
			var xdoc = new XmlDocument();
			var xslDoc = new XmlDocument();
			// Null resolvers keep both documents from fetching external DTDs or entities while
			// loading.
			xdoc.XmlResolver = null;
			xslDoc.XmlResolver = null;
			XslCompiledTransform transform = null;
			try
			{
				xdoc.LoadXml(xml);
				xslDoc.LoadXml(xslt);
				sw = new StringWriter();
				xmlWriter = new XmlTextWriter(sw);

				//XslCompiledTransform is the replacement for XslTransform,
				//and can accept a reference to msxsl namespace.
				transform = new XslCompiledTransform(false);
                // Loading without XsltSettings uses the defaults, which leave script blocks and
                // document() disabled.
                transform.Load(xslDoc);
				transform.Transform(xdoc, xmlWriter);
				// The result is read from the string writer before the writers are closed below.
				results = sw.GetStringBuilder().ToString();
			}
			finally
			{
				if (xmlWriter != null)
					xmlWriter.Close();
				if (sw != null)
					sw.Dispose();
				// Temporary files from compiling the stylesheet are deleted even when the
				// transform throws.
				if (transform != null)
					transform.TemporaryFiles.Delete();
			}

			return results;
		}
	}
}
