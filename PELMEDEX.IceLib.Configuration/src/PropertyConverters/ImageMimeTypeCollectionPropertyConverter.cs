/*
 * Converts each element of an image MIME type collection through a new
 * ImageMimeTypePropertyConverter, using its public Impl methods because its overrides are
 * protected. Each call rebuilds the three mappings.
 */
using System.Xml.XPath;
using DataTypes = PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class ImageMimeTypeCollectionPropertyConverter :
        CollectionPropertyConverter<DataTypes.ImageMimeType>
    {
        #region IPropertyConverter Members

        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, out DataTypes.ImageMimeType item)
        {
            // This always reports success: an unknown type such as "image/gif" becomes
            // ImageMimeType.None with a warning instead of being skipped.
            item = new ImageMimeTypePropertyConverter().WireProtocolToEnumImpl(wireProtocolValue);
            return true;
        }

        protected override string ItemToWireProtocol(DataTypes.ImageMimeType item)
        {
            return new ImageMimeTypePropertyConverter().EnumToWireProtocolImpl(item);
        }

        #endregion
    }
}
