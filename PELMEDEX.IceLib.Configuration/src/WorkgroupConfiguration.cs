/*
 * Provides named rights-query filters for workgroups as shared static instances, each carrying an
 * XML name string. A static constructor creates all sixteen once, before any of them is first
 * read, and the private setters keep them from being reassigned afterward.
 */
using System.Xml;

namespace PELMEDEX.IceLib.Configuration
{
	public partial class WorkgroupConfiguration
	{
		/// <summary>
		/// Each filter is typed to WorkgroupConfiguration, so it can only be used in queries over
		/// workgroup configurations; every caller gets the same instance.
		/// </summary>
		public static class Rights
		{
			public static RightsQueryFilter<WorkgroupConfiguration> View { get; private set; }
			public static RightsQueryFilter<WorkgroupConfiguration> Admin { get; private set; }
			public static RightsQueryFilter<WorkgroupConfiguration> RecordWorkgroupQueue { get; private set; }
			public static RightsQueryFilter<WorkgroupConfiguration> SnipWorkgroupQueue { get; private set; }
			public static RightsQueryFilter<WorkgroupConfiguration> ListenWorkgroupQueue { get; private set; }
			public static RightsQueryFilter<WorkgroupConfiguration> JoinWorkgroupQueue { get; private set; }
			public static RightsQueryFilter<WorkgroupConfiguration> CoachWorkgroupQueue { get; private set; }
			public static RightsQueryFilter<WorkgroupConfiguration> PickupWorkgroupQueue { get; private set; }
			public static RightsQueryFilter<WorkgroupConfiguration> PreviewEmailWorkgroupQueue { get; private set; }
			public static RightsQueryFilter<WorkgroupConfiguration> TransferWorkgroupQueue { get; private set; }
			public static RightsQueryFilter<WorkgroupConfiguration> DisconnectWorkgroupQueue { get; private set; }
			public static RightsQueryFilter<WorkgroupConfiguration> ViewWorkgroupQueueInSearch { get; private set; }
			public static RightsQueryFilter<WorkgroupConfiguration> ViewWorkgroupStatistics { get; private set; }
			public static RightsQueryFilter<WorkgroupConfiguration> ViewWorkgroupQueueList { get; private set; }
			public static RightsQueryFilter<WorkgroupConfiguration> ActivateSelf { get; private set; }
			public static RightsQueryFilter<WorkgroupConfiguration> ActivateOthers { get; private set; }

			/// <summary>
			/// Runs once, before the first access to any Rights member; no filter depends on
			/// another, so the assignment order here does not matter.
			/// </summary>
			static Rights()
			{
				// View and Admin use XML names that differ from their property names, while every
				// other filter's XML name matches its property name.
				View = new RightsQueryFilter<WorkgroupConfiguration> { Xml = @"ViewWorkgroupList" };
				Admin = new RightsQueryFilter<WorkgroupConfiguration> { Xml = @"AdminRightWorkgroupList" };
				RecordWorkgroupQueue = new RightsQueryFilter<WorkgroupConfiguration> { Xml = @"RecordWorkgroupQueue" };
				ListenWorkgroupQueue = new RightsQueryFilter<WorkgroupConfiguration> { Xml = @"ListenWorkgroupQueue" };
				JoinWorkgroupQueue = new RightsQueryFilter<WorkgroupConfiguration> { Xml = @"JoinWorkgroupQueue" };
				CoachWorkgroupQueue = new RightsQueryFilter<WorkgroupConfiguration> { Xml = @"CoachWorkgroupQueue" };
				PickupWorkgroupQueue = new RightsQueryFilter<WorkgroupConfiguration> { Xml = @"PickupWorkgroupQueue" };
				TransferWorkgroupQueue = new RightsQueryFilter<WorkgroupConfiguration> { Xml = @"TransferWorkgroupQueue" };
				DisconnectWorkgroupQueue = new RightsQueryFilter<WorkgroupConfiguration> { Xml = @"DisconnectWorkgroupQueue" };
				ViewWorkgroupQueueInSearch = new RightsQueryFilter<WorkgroupConfiguration> { Xml = @"ViewWorkgroupQueueInSearch" };
				ViewWorkgroupStatistics = new RightsQueryFilter<WorkgroupConfiguration> { Xml = @"ViewWorkgroupStatistics" };
				ViewWorkgroupQueueList = new RightsQueryFilter<WorkgroupConfiguration> { Xml = @"ViewWorkgroupQueueList" };
				PreviewEmailWorkgroupQueue = new RightsQueryFilter<WorkgroupConfiguration> { Xml = @"PreviewEmailWorkgroupQueue" };
				ActivateSelf = new RightsQueryFilter<WorkgroupConfiguration> { Xml = @"ActivateSelf" };
				ActivateOthers = new RightsQueryFilter<WorkgroupConfiguration> { Xml = @"ActivateOthers" };
				SnipWorkgroupQueue = new RightsQueryFilter<WorkgroupConfiguration> { Xml = @"SnipWorkgroupQueue" };
			}
		}
	}
}
