/*
 * Result limit modes; DynamicLimit is 0 and therefore the default value.
 */
namespace PELMEDEX.IceLib.Configuration
{
	public enum QueryResultLimit
	{
		DynamicLimit,

		Unlimited
	}
}
