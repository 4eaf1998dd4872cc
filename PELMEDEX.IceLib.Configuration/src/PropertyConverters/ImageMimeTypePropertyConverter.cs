/*
 * Maps ImageMimeType members to the standard TIFF, JPEG and PNG media type strings. The protected
 * overrides forward to public Impl methods so that the collection converter can reuse the same
 * lookups and fallbacks. Unknown text reads as None with a warning. Unregistered members, None
 * among them, are written as an empty string.
 */
using DataTypes = PELMEDEX.IceLib.Configuration.DataTypes;
using TraceTopic = PELMEDEX.IceLib.Internal.TraceTopics;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class ImageMimeTypePropertyConverter :
        EnumAsStringPropertyConverter<DataTypes.ImageMimeType>
    {
        #region Constants

        private const string _DefaultWireValue = "";
        private const string _TiffWireValue = "image/tiff";
        private const string _JpegWireValue = "image/jpeg";
        private const string _PngWireValue = "image/png";

        #endregion

        #region public ImageMimeTypePropertyConverter()

        public ImageMimeTypePropertyConverter()
        {
            // Only these three pairs exist. Supporting another format needs a new constant and a
            // line here, and the collection converter picks it up as well.
            AddEnumMapping(DataTypes.ImageMimeType.Jpeg, _JpegWireValue);
            AddEnumMapping(DataTypes.ImageMimeType.Png, _PngWireValue);
            AddEnumMapping(DataTypes.ImageMimeType.Tiff, _TiffWireValue);
        }

        #endregion

        #region EnumAsStringPropertyConverter<ImageMimeType> Members

        protected override DataTypes.ImageMimeType WireProtocolToEnum(string wireProtocolValue)
        {
            return WireProtocolToEnumImpl(wireProtocolValue);
        }

        protected override string EnumToWireProtocol(DataTypes.ImageMimeType enumValue)
        {
            return EnumToWireProtocolImpl(enumValue);
        }

        public DataTypes.ImageMimeType WireProtocolToEnumImpl(string wireProtocolValue)
        {
            DataTypes.ImageMimeType enumValue;

            // Whether "IMAGE/PNG" matches depends on the base class's comparison. An unregistered
            // type such as "image/gif" yields None.
            if (TryGetEnumValue(wireProtocolValue, out enumValue) == false)
            {
                TraceTopic.Configuration.warning("Read unknown value for ImageMimeType. Using ImageMimeType.None. Value:{}", wireProtocolValue);
                enumValue = DataTypes.ImageMimeType.None;
            }

            return enumValue;
        }

        public string EnumToWireProtocolImpl(DataTypes.ImageMimeType enumValue)
        {
            string wireValue;

            // None is not registered, so writing it, or an integer cast to the enum, produces the
            // empty default.
            if (TryGetWireProtocolValue(enumValue, out wireValue) == false)
            {
                TraceTopic.Configuration.warning("Tried to convert unknown value for ImageMimeType. Using '{}'. Value:{}", _DefaultWireValue, enumValue);
                wireValue = _DefaultWireValue;
            }

            return wireValue;
        }
        #endregion
    }
}
