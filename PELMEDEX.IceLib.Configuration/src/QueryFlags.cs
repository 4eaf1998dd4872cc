/*
 * Bit flags for queries that combine with a bitwise or, so setting both flags gives 0x03.
 */
using System;

namespace PELMEDEX.IceLib.Configuration
{
	[Flags]
	internal enum QueryFlags
	{
		None = 0,

		ExpandGroupedIds = 0x01,

		CollapseEffectiveValues = 0x02
	}
}
