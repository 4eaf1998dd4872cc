/*
 * Prompt actions; None is 0 and PlayAnswer is 6.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal enum PromptAction
	{
		None,

		Record,

		Play,

		Commit,

		Clear,

		Cancel,

		PlayAnswer
	}
}
