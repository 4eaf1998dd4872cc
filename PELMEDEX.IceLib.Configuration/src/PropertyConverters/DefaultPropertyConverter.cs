/*
 * Passes a wire value through unchanged when reading, for properties whose wire type and item type
 * are the same, and formats it with the invariant culture when writing.
 */
using System;
using System.Globalization;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class DefaultPropertyConverter<TValue> :
        SingleValuePropertyConverter<TValue, TValue>
    {
        #region IPropertyConverter Members

        protected override bool WireProtocolToItem(TValue wireProtocolValue, XPathNavigator valueNodeForAttributes, ref TValue item)
        {
            item = wireProtocolValue;
            return true;
        }

        protected override string ItemToWireProtocol(TValue item)
        {
            // Invariant formatting writes 1.5 as "1.5" under any thread culture, and a null item
            // becomes an empty string.
            string wireValue = Convert.ToString(item, CultureInfo.InvariantCulture);

            return wireValue;
        }
        #endregion
    }
}
