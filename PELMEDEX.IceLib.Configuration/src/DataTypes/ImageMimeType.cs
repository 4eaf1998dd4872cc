/*
 * Image formats; None is 0 and is the default value.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	public enum ImageMimeType
	{
		None,

		Tiff,

		Jpeg,

		Png
	}
}
