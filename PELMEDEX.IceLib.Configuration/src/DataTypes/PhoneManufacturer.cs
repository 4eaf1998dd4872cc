/*
 * Manufacturers are given explicit numbers 0 to 3, so reordering the members keeps their values.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	internal enum PhoneManufacturer
	{
		Polycom = 0,
		Cisco = 1,
		Generic = 2,
		Aastra = 3
	}
}
