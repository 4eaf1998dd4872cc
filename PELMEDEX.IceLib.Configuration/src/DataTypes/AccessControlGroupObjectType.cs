/*
 * Enumerates configuration object kinds, numbered implicitly from zero in declaration order, so
 * AccountCode is 0 and is also the default value.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	public enum AccessControlGroupObjectType
	{
		AccountCode,

		ClientConfigurationTemplate,

		IpPhone,

		IpPhoneProxyGroup,

		IpPhoneRingSet,

		IpPhoneTemplate,

		KeywordSet,

		Layout,

		Location,

		PasswordPolicy,

		Role,

		Schedule,

		Skill,

		Station,

		StationGroup,

		StationTemplate,

		InteractionProcessorTable,

		User,

		Workgroup,

		WrapUpCode,

		WrapUpCategory,

		/// <summary>
		/// ImageResource is last at 21; inserting a member above it renumbers every later member.
		/// </summary>
		ImageResource
	}
}
