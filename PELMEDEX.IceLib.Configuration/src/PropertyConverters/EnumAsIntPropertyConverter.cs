/*
 * Base for enums carried as integers on the wire. Subclasses supply both mappings, reading always
 * reports success, and writing formats the number with the invariant culture, so -5 is written as
 * "-5" whatever the thread culture.
 */
using System.Globalization;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal abstract class EnumAsIntPropertyConverter<TEnum> :
        SingleValuePropertyConverter<TEnum, int> where TEnum : struct
    {
        #region Abstract Members

        protected abstract TEnum WireProtocolToEnum(int wireProtocolValue);
        protected abstract int EnumToWireProtocol(TEnum enumValue);

        #endregion

        #region IPropertyConverter Members

        protected override bool WireProtocolToItem(int wireProtocolValue, XPathNavigator valueNodeForAttributes, ref TEnum item)
        {
            item = WireProtocolToEnum(wireProtocolValue);
            return true;
        }

        protected override string ItemToWireProtocol(TEnum item)
        {
            // Any range check or fallback for unknown values belongs in the subclass's
            // EnumToWireProtocol.
            int wireValue = EnumToWireProtocol(item);
            string wireValueText = wireValue.ToString(CultureInfo.InvariantCulture);

            return wireValueText;
        }
        #endregion
    }
}
