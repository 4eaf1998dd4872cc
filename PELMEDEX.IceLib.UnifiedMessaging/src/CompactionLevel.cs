/*
 * Declares two internal compaction values, CompactData (0) and CompactDataAndPath (1).
 */
namespace PELMEDEX.IceLib.UnifiedMessaging
{
	internal enum CompactionLevel
	{
		CompactData,
		CompactDataAndPath
	}
}
