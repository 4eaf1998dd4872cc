/*
 * Data source kinds; None is 0 and is the default value.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	public enum ICDataSourceType
	{
		None,

		Jdbc,

		JdbcOdbc,

		Ldap,

		Mapi,

		Odbc,

		WhitePages
	}
}
