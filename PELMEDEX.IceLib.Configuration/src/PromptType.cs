/*
 * Prompt kinds, numbered 0 to 3 in declaration order.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal enum PromptType
	{
		// Default
		None,

		Personal,

		FeedbackSurvey,

		Custom
	}
}
