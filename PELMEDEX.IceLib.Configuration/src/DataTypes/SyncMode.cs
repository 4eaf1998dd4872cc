/*
 * Sync modes; NotSync is 0 and therefore the default value.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	internal enum SyncMode
	{
		NotSync,

		SyncDynamic,

		SyncAll
	}
}
