namespace PELMEDEX.IceLib.People
{
    /// <summary>
    ///  Defines common access lists attribute values used by <see cref="UserAccess.GetAccessList"/>.
    /// </summary>
    public static class UserAccessListsAttributes
    {
        /// <summary>
        /// Determines if the user can view workgroup queues in Interaction Attendant.
        /// Queues can be viewed using the PELMEDEX.IceLib.Configuration API.
        /// </summary>
        public static readonly string ViewWorkgroupQueueList = "View Workgroup Queue List";

        /// <summary>
        /// Determines if the user can modify workgroup queues in Interaction Attendant.
        /// Use PELMEDEX.IceLib.Configuration API to modify queues.
        /// </summary>
        [System.Obsolete("ModifyWorkgroupQueueList is deprecated.  Use the more specific Record, Listen, Join, Coach, Pickup, Transfer, and Disconnect rights instead.")]
        public static readonly string ModifyWorkgroupQueueList = "Modify Workgroup Queue List";

        /// <summary>
        /// Determines if the user can view workgroups in Interaction Attendant. Workgroups can be viewed
        /// using the PELMEDEX.IceLib.Configuration API.
        /// </summary>
        public static readonly string ViewWorkgroupList = "View Workgroup List";

        /// <summary>
        /// Determines if the user can view user queues in Interaction Attendant.
        /// Queues can be viewed using the PELMEDEX.IceLib.Configuration API.
        /// </summary>
        public static readonly string ViewUserQueueList = "View User Queue List";

        /// <summary>
        /// Determines if the user can modify user queues in Interaction Attendant.
        /// Use the PELMEDEX.IceLib.Configuration API to modify queues.
        /// </summary>
        [System.Obsolete("ModifyUserQueueList is deprecated.  Use the more specific Record, Listen, Join, Coach, Pickup, Transfer, and Disconnect rights instead.")]
        public static readonly string ModifyUserQueueList = "Modify User Queue List";

        /// <summary>
        /// Determines if the user can view station queues in Interaction Attendant.
        /// Queues can be viewed using the PELMEDEX.IceLib.Configuration API.
        /// </summary>
        public static readonly string ViewStationQueueList = "View Station Queue List";

        /// <summary>
        /// Determines if the user can modify station queues in Interaction Attendant.
        /// Use the PELMEDEX.IceLib.Configuration API to modify queues.
        /// </summary>
        [System.Obsolete("ModifyStationQueueList is deprecated.  Use the more specific Record, Listen, Join, Coach, Pickup, Transfer, and Disconnect rights instead.")]
        public static readonly string ModifyStationQueueList = "Modify Station Queue List";

        /// <summary>
        /// Determines if the user can view line queues in Interaction Attendant.
        /// Queues can be viewed using the PELMEDEX.IceLib.Configuration API.
        /// </summary>
        public static readonly string ViewLineQueueList = "View Line Queue List";

        /// <summary>
        /// Determines if the user can modify line queues in Interaction Attendant.
        /// Use the PELMEDEX.IceLib.Configuration API to modify queues.
        /// </summary>
        [System.Obsolete("ModifyLineQueueList is deprecated.  Use the more specific Record, Listen, Join, Coach, Pickup, Transfer, and Disconnect rights instead.")]
        public static readonly string ModifyLineQueueList = "Modify Line Queue List";

        /// <summary>
        /// Determines if the user can activate other users' stations in Interaction Attendant.
        /// </summary>
        public static readonly string ActivateOthersList = "Activate Others";

        /// <summary>
        /// Determines if the user can activate his/her own stations in Interaction Attendant.
        /// </summary>
        public static readonly string ActivateSelfList = "Activate Self";

        /// <summary>
        /// Determines if the user can use Interaction Attendant's button bar. Buttons are 
        /// configured for the user using the Interaction Administrator.
        /// </summary>
        public static readonly string ClientButtonsList = "Client Buttons List";

        /// <summary>
        /// Determines if the user can modify his or her phone number classification list
        /// in Interaction Attendant.
        /// </summary>
        public static readonly string PhoneNumberClassificationList = "Classification List";

        /// <summary>
        /// Determines if the user has permission to modify the Forward list in the phone number 
        /// classification display of Interaction Attendant. 
        /// </summary>
        public static readonly string PhoneNumberClassificationForwardList = "Classifications_Forward";

        /// <summary>
        /// Determines if the user has permission to modify the Follow-Me list in the phone number 
        /// classification display of Interaction Attendant. 
        /// </summary>
        public static readonly string PhoneNumberClassificationFollowMeList = "Classifications_Follow-me";

        /// <summary>
        /// Determines if the user can modify his or her account code list in 
        /// Interaction Attendant.
        /// </summary>
        public static readonly string AccountCodesList = "Account Codes List";

        /// <summary>
        /// Determines if the user can modify administrator-created status messages.
        /// </summary>
        public static readonly string StatusMessages = "Status Messages";

        /// <summary>
        /// Determines if the user has viewing access rights for shift trading in CIC client.
        /// </summary>
        public static readonly string OptimizerViewShiftTrading = "OptimizerViewShiftTrading";

        /// <summary>
        /// Determines if the user can modify (has both view and modify) access rights for 
        /// shift trading in the CIC client.
        /// </summary>
        public static readonly string OptimizerModifyShiftTrading = "OptimizerModifyShiftTrading";

        /// <summary>
        /// No longer used, same as <see cref="OptimizerSchedulingUnitsModifyViewAll"/>.
        /// </summary>
        [System.Obsolete("OptimizerSchedulingUnitsList is no longer used.")]
        public static readonly string OptimizerSchedulingUnitsList = "View Scheduling Unit List";

        /// <summary>
        /// Determines if a user has both viewing and modifying ACL permissions to setup and
        /// access Optimizer-supervisor features. This ACL pertains to the modification of supervisor 
        /// functions in Optimizer that deal with the Adherence Monitor.
        /// </summary>
        public static readonly string OptimizerSchedulingUnitsModifyViewAll = "View-Modify Optimizer All";

        /// <summary>
        /// Determines if the user can view Real Time Adherence for SUs in CIC 
        /// </summary>        
        public static readonly string OptimizerViewRealTimeAdherence = "ViewOptimizerSchedulingUnitsRTA";

        /// <summary>
        /// Determines if the user can modify Real Time Adherence Rules and Exceptions
        /// </summary>		
        public static readonly string OptimizerModifyRealTimeAdherence = "ModifyOptimizerSchedulingUnitsRTA";

        /// <summary>
        /// Determines if the user can view Intraday Monitoring for SUs in CIC 
        /// </summary>        
        public static readonly string OptimizerViewIntradayMonitoring = "ViewOptimizerIntradayMonitoring";

        /// <summary>
        /// Determines if the user can view the Schedule Preferences
        /// </summary>        
        public static readonly string OptimizerViewSchedulePreferences = "ViewOptimizerSchedulePreferences";

        /// <summary>
        /// Determines if the user has viewing access rights for a scheduling unit configuration in CIC client.
        /// </summary>
        public static readonly string OptimizerViewSchedulingUnitConfiguration = "ViewOptimizerSchedulingUnitConfiguration";

        /// <summary>
        /// Determines if the user has modifying access rights for a scheduling unit configuration in CIC client.
        /// </summary>
        public static readonly string OptimizerModifySchedulingUnitConfiguration = "ModifyOptimizerSchedulingUnitConfiguration";

        /// <summary>
        /// Determines if the user has viewing access rights for an agent's constraints in CIC client.
        /// </summary>
        public static readonly string OptimizerViewAgentConstraints = "ViewOptimizerAgentConstraints";

        /// <summary>
        /// Determines if the user has modifying access rights for an agent's constraints in CIC client.
        /// </summary>
        public static readonly string OptimizerModifyAgentConstraints = "ModifyOptimizerAgentConstraints";

        /// <summary>
        /// Determines if the user has creation access rights for an agent's constraints in CIC client.
        /// </summary>
        public static readonly string OptimizerCreateAgentConstraints = "CreateOptimizerAgentConstraints";

        /// <summary>
        /// Determines if the user has deletion access rights for an agent's constraints in CIC client.        
        /// </summary>
        public static readonly string OptimizerDeleteAgentConstraints = "DeleteOptimizerAgentConstraints";

        /// <summary>
        /// Determines if the user has viewing access rights for agent groups in CIC client.
        /// </summary>
        public static readonly string OptimizerViewAgentGroups = "ViewOptimizerAgentGroups";

        /// <summary>
        /// Determines if the user has modifying access rights for agent groups in CIC client.
        /// </summary>
        public static readonly string OptimizerModifyAgentGroups = "ModifyOptimizerAgentGroups";

        /// <summary>
        /// Determines if the user has creation access rights for agent groups in CIC client.
        /// </summary>
        public static readonly string OptimizerCreateAgentGroups = "CreateOptimizerAgentGroups";

        /// <summary>        
        /// Determines if the user has deletion access rights for agent groups in CIC client.
        /// </summary>
        public static readonly string OptimizerDeleteAgentGroups = "DeleteOptimizerAgentGroups";

        /// <summary>
        /// Determines if the user has viewing access rights for schedule data in CIC client.
        /// </summary>
        public static readonly string OptimizerViewSchedules = "ViewOptimizerSchedules";

        /// <summary>
        /// Determines if the user has modifying access rights for schedule data in CIC client.
        /// </summary>
        public static readonly string OptimizerModifySchedules = "ModifyOptimizerSchedules";

        /// <summary>
        /// Determines if the user has creation access rights for schedule data in CIC client.
        /// </summary>
        public static readonly string OptimizerCreateSchedules = "CreateOptimizerSchedules";

        /// <summary>        
        /// Determines if the user has deletion access rights for schedule data in CIC client.
        /// </summary>
        public static readonly string OptimizerDeleteSchedules = "DeleteOptimizerSchedules";

        /// <summary>
        /// Determines if the user has viewing access rights for shifts in CIC client.
        /// </summary>
        public static readonly string OptimizerViewShifts = "ViewOptimizerShifts";

        /// <summary>
        /// Determines if the user has modifying access rights for shifts in CIC client.
        /// </summary>
        public static readonly string OptimizerModifyShifts = "ModifyOptimizerShifts";

        /// <summary>
        /// Determines if the user has creation access rights for shifts in CIC client.
        /// </summary>
        public static readonly string OptimizerCreateShifts = "CreateOptimizerShifts";

        /// <summary>        
        /// Determines if the user has deletion access rights for shifts in CIC client.
        /// </summary>
        public static readonly string OptimizerDeleteShifts = "DeleteOptimizerShifts";

        /// <summary>
        /// Determines if the user has viewing access rights for forecasts in CIC client.
        /// </summary>
        public static readonly string OptimizerViewForecasts = "ViewOptimizerForecasts";

        /// <summary>
        /// Determines if the user has modifying access rights for forecasts in CIC client.
        /// </summary>
        public static readonly string OptimizerModifyForecasts = "ModifyOptimizerForecasts";

        /// <summary>
        /// Determines if the user has creation access rights for forecasts in CIC client.
        /// </summary>
        public static readonly string OptimizerCreateForecasts = "CreateOptimizerForecasts";

        /// <summary>        
        /// Determines if the user has deletion access rights for forecasts in CIC client.
        /// </summary>
        public static readonly string OptimizerDeleteForecasts = "DeleteOptimizerForecasts";

        /// <summary>        
        /// Determines if the user has viewing access rights for time off requests in CIC client.
        /// </summary>
        public static readonly string OptimizerViewTimeOffRequests = "ViewOptimizerTimeOffRequests";

        /// <summary>
        /// Determines if the user has modifying access rights for time off requests in CIC client.
        /// </summary>
        public static readonly string OptimizerModifyTimeOffRequests = "ModifyOptimizerTimeOffRequests";

        /// <summary>
        /// Determines if the user has creation access rights for time off requests in CIC client.
        /// </summary>
        public static readonly string OptimizerCreateTimeOffRequests = "CreateOptimizerTimeOffRequests";

        /// <summary>        
        /// Determines if the user has deletion access rights for time off requests in CIC client.
        /// </summary>
        public static readonly string OptimizerDeleteTimeOffRequests = "DeleteOptimizerTimeOffRequests";

        /// <summary>
        /// Determines if the user has viewing access rights for shift rotations in CIC client.
        /// </summary>
        public static readonly string OptimizerViewShiftRotations = "ViewOptimizerShiftRotations";

        /// <summary>
        /// Determines if the user has modifying access rights for shift rotations in CIC client.
        /// </summary>
        public static readonly string OptimizerModifyShiftRotations = "ModifyOptimizerShiftRotations";

        /// <summary>
        /// Determines if the user has creation access rights for shift rotations in CIC client.
        /// </summary>
        public static readonly string OptimizerCreateShiftRotations = "CreateOptimizerShiftRotations";

        /// <summary>
        /// Determines if the user has deletion access rights for shift rotations in CIC client.
        /// </summary>
        public static readonly string OptimizerDeleteShiftRotations = "DeleteOptimizerShiftRotations";

        /// <summary>
        /// This access list determines if the user subscribed to the <see cref="UserAccess.AccessListChanged" /> 
        /// event receives the individual statistics for other users.
        /// </summary>
        public static readonly string ViewIndividualStats = "View Individual Statistics";

        /// <summary>
        /// This access list allows you to determine whether or not a user can log in with another 
        /// user's credentials.
        /// </summary>
        public static readonly string ChangeUserStatus = "Change User Status";

        /// <summary>        
        /// This access list determines if the user can activate individual users' stations.
        /// </summary>
        public static readonly string ActivateUser = "Activate User";

        /// <summary>        
        /// This access list determines if the user has permissions to record interactions
        /// in a user's queue.
        /// </summary>
        public static readonly string RecordUserQueue = "Record User Queue";

        /// <summary>
        /// This access list determines if the user has permissions to record interactions
        /// in a user's queue without triggering a beep.
        /// </summary>
        public static readonly string SnipUserQueue = "Snip User Queue";

        /// <summary>
        /// This access list determines if the user has permissions to listen to 
        /// interactions in a user's queue.
        /// </summary>
        public static readonly string ListenUserQueue = "Listen User Queue";

        /// <summary>
        /// This access list determines if the user has permissions to join
        /// interactions in a user's queue.
        /// </summary>
        public static readonly string JoinUserQueue = "Join User Queue";

        /// <summary>
        /// This access list determines if the user has permissions to coach agents
        /// on interactions in a user's queue.
        /// </summary>
        public static readonly string CoachUserQueue = "Coach User Queue";

        /// <summary>
        /// This access list determines if the user has permissions to pick up
        /// interactions in a user's queue.
        /// </summary>
        public static readonly string PickupUserQueue = "Pickup User Queue";

        /// <summary>
        /// This access list determines if the user has permissions to preview an email sent to a user's queue.
        /// </summary>
        public static readonly string PreviewEmailUserQueue = "PreviewEmailUserQueue";

        /// <summary>
        /// This access list determines if the user has permissions to transfer
        /// to a user's queue.
        /// </summary>
        public static readonly string TransferUserQueue = "Transfer User Queue";

        /// <summary>
        /// This access list determines if the user has permissions to disconnect
        /// interactions in a user's queue.
        /// </summary>
        public static readonly string DisconnectUserQueue = "Disconnect User Queue";

        /// <summary>
        /// This access list determines if the user has permissions to record interactions
        /// in a line's queue.
        /// </summary>
        public static readonly string RecordLineQueue = "Record Line Queue";

        /// <summary>
        /// This access list determines if the user has permissions to listen to interactions
        /// in a line's queue.
        /// </summary>
        public static readonly string ListenLineQueue = "Listen Line Queue";

        /// <summary>
        /// This access list determines if the user has permissions to join interactions
        /// in a line's queue.
        /// </summary>
        public static readonly string JoinLineQueue = "Join Line Queue";

        /// <summary>
        /// This access list determines if the user has permissions to coach agents with 
        /// interactions in a line's queue.
        /// </summary>
        public static readonly string CoachLineQueue = "Coach Line Queue";

        /// <summary>
        /// This access list determines if the user has permissions to pick up interactions
        /// in a line's queue.
        /// </summary>
        public static readonly string PickupLineQueue = "Pickup Line Queue";

        /// <summary>
        /// This access list determines if the user has permissions to transfer interactions
        /// to a line's queue.
        /// </summary>
        public static readonly string TransferLineQueue = "Transfer Line Queue";

        /// <summary>
        /// This access list determines if the user has permissions to disconnect interactions
        /// in a line's queue.
        /// </summary>
        public static readonly string DisconnectLineQueue = "Disconnect Line Queue";

        /// <summary>
        /// This access list determines if the user has permissions to record interactions without triggering a
        /// beep in a line's queue.
        /// </summary>
        public static readonly string SnipLineQueue = "Snip Line Queue";

        /// <summary>
        /// This access list determines if a user is subscribed to the
        /// <see cref="UserAccess.AccessListChanged" /> event will receive the
        /// statistics for a particular workgroup.
        /// </summary>
        public static readonly string ViewWorkgroupStatistics = "View Workgroup Statistics";

        /// <summary>
        /// This access list determines if the user has permissions to record interactions
        /// in a workgroup's queue.
        /// </summary>
        public static readonly string RecordWorkgroupQueue = "Record Workgroup Queue";

        /// <summary>
        /// This access list determines if the user has permissions to listen to 
        /// interactions in a workgroup's queue.
        /// </summary>
        public static readonly string ListenWorkgroupQueue = "Listen Workgroup Queue";

        /// <summary>
        /// This access list determines if the user has permissions to join 
        /// interactions in a workgroup's queue.
        /// </summary>
        public static readonly string JoinWorkgroupQueue = "Join Workgroup Queue";

        /// <summary>
        /// This access list determines if the user has permissions to coach agents on 
        /// interactions in a workgroup's queue.
        /// </summary>
        public static readonly string CoachWorkgroupQueue = "Coach Workgroup Queue";

        /// <summary>
        /// This access list determines if the user has permissions to pick up interactions 
        /// in a workgroup's queue.
        /// </summary>
        public static readonly string PickupWorkgroupQueue = "Pickup Workgroup Queue";

        /// <summary>
        /// This access list determines if the user has permissions to make a silent record of interactions
        /// in a workgroup's queue.
        /// </summary>
        public static readonly string SnipWorkgroupQueue = "Snip Workgroup Queue";

        /// <summary>
        /// This access list determines if the user has permissions to preview an email sent to a workgroup's queue.
        /// </summary>
        public static readonly string PreviewEmailWorkgroupQueue = "PreviewEmailWorkgroupQueue";

        /// <summary>
        /// This access list determines if the user has permissions to transfer interactions 
        /// to a workgroup's queue.
        /// </summary>
        public static readonly string TransferWorkgroupQueue = "Transfer Workgroup Queue";

        /// <summary>
        /// This access list determines if the user has permissions to disconnect interactions 
        /// in a workgroup's queue.
        /// </summary>
        public static readonly string DisconnectWorkgroupQueue = "Disconnect Workgroup Queue";

        /// <summary>
        /// This access list determines if the user has permissions to see workgroup queues in the Search client.
        /// </summary>
        public static readonly string ViewInSearchWorkgroupQueue = "View Workgroup Queue in Search";

        /// <summary>
        /// This access list determines if the user has permissions to record interactions 
        /// in a station's queue.
        /// </summary>
        public static readonly string RecordStationQueue = "Record Station Queue";

        /// <summary>
        /// This access list determines if the user has permissions to make a silent record of interactions
        /// in a station's queue.
        /// </summary>
        public static readonly string SnipStationQueue = "Snip Station Queue";

        /// <summary>
        /// This access list determines if the user has permissions to listen to interactions 
        /// in a station's queue.
        /// </summary>
        public static readonly string ListenStationQueue = "Listen Station Queue";

        /// <summary>
        /// This access list determines if the user has permissions to join interactions 
        /// in a station's queue.
        /// </summary>
        public static readonly string JoinStationQueue = "Join Station Queue";

        /// <summary>
        /// This access list determines if the user has permissions to coach agents with 
        /// interactions in a station's queue.
        /// </summary>
        public static readonly string CoachStationQueue = "Coach Station Queue";

        /// <summary>
        /// This access list determines if the user has permissions to pick up interactions 
        /// in a station's queue.
        /// </summary>
        public static readonly string PickupStationQueue = "Pickup Station Queue";

        /// <summary>
        /// This access list determines if the user has permissions to transfer interactions 
        /// to a station's queue.
        /// </summary>
        public static readonly string TransferStationQueue = "Transfer Station Queue";

        /// <summary>
        /// This access list determines if the user has permissions to disconnect interactions 
        /// in a station's queue.
        /// </summary>
        public static readonly string DisconnectStationQueue = "Disconnect Station Queue";

        /// <summary>
        /// This access list determines if the user has permissions to make a login 
        /// of a station queue using the Search client.
        /// </summary>
        public static readonly string LoginStations = "Login Station";

        /// <summary>
        /// This access list determines if the user has permissions to see station queues in the Search client.
        /// </summary>
        public static readonly string ViewInSearchStationQueue = "View Station Queue In Search";

        /// <summary>
        /// This access list determines if the user has permissions to see attendant profiles in the Search client.
        /// </summary>
        public static readonly string ViewAttendantProfilesInSearch = "View Attendant Profiles In Search";

        /// <summary>
        /// This access list determines if the user has permissions to see General Directories in the &quot;Search&quot; client.
        /// </summary>
        public static readonly string ViewGeneralDirectories = "View General Directories";

        /// <summary>
        /// Determines if the user has view permissions in CIC client for station groups under the 
        /// CIC server object.
        /// </summary>
        public static readonly string ViewStationGroups = "View Station Groups";

        /// <summary>
        /// Determines if the user can modify permissions in CIC client for station groups under the 
        /// CIC server object.  
        /// </summary>
        public static readonly string ModifyStationGroups = "Modify Station Groups";

        /// <summary>
        /// Determines if the user has permissions in CIC client for User and Statistic columns that apply
        /// to the Status column. For example, the Workstation Status column is a group of columns.
        /// </summary>
        public static readonly string ViewStatusColumns = "View Status Columns";
    }
}
