/*
 * ODBC subtypes start with DB2 at 0, while Db2 is 1 in ICDataSourceSubType, so their numbers
 * differ by one.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal enum OdbcSubType
	{
		DB2,

		Informix,

		Ingres,

		Oracle,

		Access,

		MSSql,

		Sybase,

		Other
	}
}
