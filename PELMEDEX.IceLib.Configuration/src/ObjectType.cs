/*
 * Object kinds; None is 0 and the default value, and LineGroup is 4.
 */
namespace PELMEDEX.IceLib.Configuration
{
	public enum ObjectType
	{
		None,

		Acg,

		Workgroup,

		FeedbackSurveyGroup,

		LineGroup
	}
}
