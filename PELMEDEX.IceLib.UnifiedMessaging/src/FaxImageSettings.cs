using System;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>
	/// A combinable flag set. All = 1 | 2 | 8 = 11 leaves out Center (4).
	/// </summary>
	[Flags]
	public enum FaxImageSettings
	{
		None = 0,
		FitToPage = 1,
		MaintainAspectRatio = 2,
		Center = 4,
		AddAllFrames = 8,
		All = 11
	}
}
