/*
 * Tab kinds; None is 0, followed by Options and AdvancedOptions.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal enum ManagedPhoneGroupTabType
	{
		None,

		Options,

		AdvancedOptions
	}
}
