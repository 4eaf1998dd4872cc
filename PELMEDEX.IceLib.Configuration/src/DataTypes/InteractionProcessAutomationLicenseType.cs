/*
 * License kinds; None is 0 and ProcessDesigner is 4 by implicit numbering.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	public enum InteractionProcessAutomationLicenseType
	{
		None,
		DirectRoutedWorkItems,
		GroupRoutedWorkItems,
		ProcessMonitor,
		ProcessDesigner
	}
}
