/*
 * These are client feature codes with implicit values from 0 (None) to 6 (FilePathEncode);
 * inserting or reordering members renumbers every member after them.
 */
namespace PELMEDEX.IceLib.Internal
{
  internal enum InternalSupportedClientFeature
  {
    SupportedClientFeature_None,
    SupportedClientFeature_MessageCompression,
    SupportedClientFeature_UserStatusMessages,
    SupportedClientFeature_PackedIntegers,
    SupportedClientFeature_InteractiveUpdate,
    SupportedClientFeature_LicenseFeatureUnavailableError,
    SupportedClientFeature_FilePathEncode
  }
}
