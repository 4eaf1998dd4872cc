/*
 * Result codes for applying a template to phones; None is 0 and the default value, and Success is
 * 1.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	internal enum ApplyTemplateToPhonesResultType
	{
		None,

		Success,

		TemplateDoesNotExist,

		PhoneDoesNotExist,

		PhoneManufacturerDoesNotMatch,

		PhoneModelDoesNotMatch,

		PhoneTypeDoesNotMatch,

		NoRightsToPhone,

		DsError,
	}
}
