/*
 * Attribute value kinds; None is 0 and Enumeration is 3.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal enum ManagedPhoneAttributeType
	{
		None,

		String,

		Boolean,

		Enumeration
	}
}
