using System.IO;
using System.Text;
using System.Xml;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// A string reader for XML text that leaves out the characters XML 1.0 does not allow (such as
    /// control characters or unpaired surrogates), so that mail text holding them can still be
    /// deserialized instead of failing the whole document.
    /// </summary>
    internal sealed class XmlSanitizingStringReader : StringReader
    {
        public XmlSanitizingStringReader(string xml)
            : base(Sanitize(xml))
        {
        }

        private static string Sanitize(string xml)
        {
            if (xml == null)
            {
                return string.Empty;
            }

            StringBuilder result = null;
            for (int i = 0; i < xml.Length; i++)
            {
                char c = xml[i];
                int length = 1;
                bool isValid = XmlConvert.IsXmlChar(c);
                if (!isValid && i + 1 < xml.Length && XmlConvert.IsXmlSurrogatePair(xml[i + 1], c))
                {
                    isValid = true;
                    length = 2;
                }

                if (!isValid)
                {
                    // The builder is made at the first bad character, so clean text is not copied.
                    if (result == null)
                    {
                        result = new StringBuilder(xml, 0, i, xml.Length);
                    }
                }
                else if (result != null)
                {
                    result.Append(xml, i, length);
                }
                i += length - 1;
            }
            return result == null ? xml : result.ToString();
        }
    }
}
