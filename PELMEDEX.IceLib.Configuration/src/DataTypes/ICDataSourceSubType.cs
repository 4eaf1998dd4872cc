/*
 * Data source subtypes numbered from zero; None is 0, so an unassigned field of this type reads
 * None.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	public enum ICDataSourceSubType
	{
		None,

		Db2,

		Informix,

		Ingres,

		Oracle,

		MsAccess,

		MsSql,

		Sybase,

		Other,

		IPlanet,

		OpenLdap,

		ActiveDirectory,

		MsOutlook,

		MsExchange,

		PELMEDEXTextFile,

		ThinkDirectMarketing,

		RediConnect
	}
}
