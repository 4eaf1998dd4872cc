/*
 * Phone provisioning states; None is 0 and NotConnected is 6.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	internal enum ManagedPhoneStatus
	{
		None,

		Unprovisioned,

		Current,

		ReloadRequired,

		ReloadScheduled,

		Reloading,

		NotConnected
	}
}
