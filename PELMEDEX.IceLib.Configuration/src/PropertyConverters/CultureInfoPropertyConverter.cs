/*
 * Converts between a culture name on the wire and a CultureInfo. Writing emits Name, so the
 * invariant culture, whose name is empty, round-trips as an empty string.
 */
using System.Globalization;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class CultureInfoPropertyConverter :
        SingleValuePropertyConverter<CultureInfo, string>
    {
        #region IPropertyConverter Members

        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, ref CultureInfo item)
        {
            // An unrecognised name makes the constructor throw CultureNotFoundException instead of
            // returning false.
            item = new CultureInfo(wireProtocolValue);
            return true;
        }

        protected override string ItemToWireProtocol(CultureInfo item)
        {
            string wireValue = item.Name;

            return wireValue;
        }
        #endregion
    }
}
