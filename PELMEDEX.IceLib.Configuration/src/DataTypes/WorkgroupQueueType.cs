/*
 * Queue kinds; None is set explicitly to 0 and the rest follow from it, ending with Acd at 5.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	public enum WorkgroupQueueType
	{
		None = 0,

		Custom,

		GroupRing,

		Sequential,

		RoundRobin,

		Acd
	}
}
