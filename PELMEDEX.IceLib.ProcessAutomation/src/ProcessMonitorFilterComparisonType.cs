using System;

namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Specifies the filter comparison type for process monitor.
	/// </summary>
	[Flags]
	internal enum ProcessMonitorFilterComparisonType
	{
		/// <summary>
		/// Case sensitive comparison.
		/// </summary>
		CaseSensitive = 0,

		/// <summary>
		/// Case insensitive comparison.
		/// </summary>
		CaseInsensitive = 1,

		/// <summary>
		/// RegEx comparison.
		/// </summary>
		RegEx = 2,

		/// <summary>
		/// Version comparison.
		/// </summary>
		VersionCompare = 4, // a|b|c|d versus w|x|y|z

		// MODIFIERS
		/// <summary>
		/// Modifier mask.
		/// </summary>
		ModifierMask = 0x0FFFF, // this lets adding more and keep within a dword

		/// <summary>
		/// Contains comparison.
		/// </summary>
		Contains = 0x010000, // mod set

		/// <summary>
		/// Starts with comparison.
		/// </summary>
		StartsWith = 0x020000, // mod set

		/// <summary>
		/// Ends with comparison.
		/// </summary>
		EndsWith = 0x040000, // mod set

		/// <summary>
		/// Equals comparison.
		/// </summary>
		Equals = 0x080000, // mod set

		/// <summary>
		/// Greater than comparison.
		/// </summary>
		GreaterThan = 0x100000, // mod set

		/// <summary>
		/// Less than comparison.
		/// </summary>
		LessThan = 0x200000, // mod set

		// VERBS (should be extendible too with another mask, leaving top bit unused)
		/// <summary>
		/// Verb mask.
		/// </summary>
		VerbMask = 0x7FFF0000, // ignore top bit
	}
}
