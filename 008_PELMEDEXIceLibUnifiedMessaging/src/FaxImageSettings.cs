using System;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>
	/// A combinable flag set. The values skip 4, so All = 1 | 2 | 8 = 11.
	/// </summary>
	[Flags]
	public enum FaxImageSettings
	{
		None = 0,
		FitToPage = 1,
		MaintainAspectRatio = 2,
		AddAllFrames = 8,
		All = 11
	}
}
