/*
 * These are speech recognition action codes: Commit is 2 and Test is 4, each its own bit.
 */
namespace PELMEDEX.IceLib.Internal
{
  internal static class InternalNameSpeechRecognitionAction
  {
    public const int eNameSpeechRecognitionActionCommit = 2;
    public const int eNameSpeechRecognitionActionTest = 4;
  }
}
