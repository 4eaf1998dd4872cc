/*
 * Form kinds; None is 0, Custom is 1 and Simple is 2.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	public enum SecureInputFormType
	{
		None,

		Custom,

		Simple
	}
}
