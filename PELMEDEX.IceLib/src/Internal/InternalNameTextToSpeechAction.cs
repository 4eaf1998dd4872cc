/*
 * These are text-to-speech action codes: Commit is 2 and Preview is 4, each its own bit.
 */
namespace PELMEDEX.IceLib.Internal
{
  internal static class InternalNameTextToSpeechAction
  {
    public const int eNameTextToSpeechActionCommit = 2;
    public const int eNameTextToSpeechActionPreview = 4;
  }
}
