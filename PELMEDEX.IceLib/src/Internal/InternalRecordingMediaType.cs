/*
 * These members take implicit values 0, 1 and 2 in declaration order, so reordering them changes
 * their numbers.
 */
namespace PELMEDEX.IceLib.Internal
{
  internal enum InternalRecordingMediaType
  {
    PrimaryRecordingMedia,
    ScreenRecording,
    EmailAttachment
  }
}
