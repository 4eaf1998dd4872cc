namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Represents attributes for exchanging data about a workgroup with the Interaction Center Server.
    /// </summary>
    public static class WorkgroupAttributes
    {
        /// <summary>
        ///  The Extension for the object. 1 - 32 digits.
        /// </summary>
        public static readonly string Extension = "Extension";

        /// <summary>
        ///  Indicates whether the workgroup has been configured to have queue.
        /// </summary>
        public static readonly string HasQueue = "Has Queue";

        /// <summary>
        ///  Indicates whether the workgroup can have mailbox. A read-only attribute. 
        ///  This property relies on corresponding cache value in Stations (CS) Configuration server. 
        ///  When a user is added to a workgroup in Stations, the cached value is set to false. 
        ///  When a user is deleted from the workgroup, the cached value is set to true.
        /// </summary>
        public static readonly string HasMailbox = @"\%HasMailBox";

        /// <summary>
        ///  The style for managing the workgroup queue, MostAvailable or RoundRobin.
        /// </summary>
        public static readonly string QueueType = "Queue Management Style";

        /// <summary>
        /// Determines whether the workgroup should make use of activation.
        /// </summary>
        public static readonly string HasActivation = @"\%HasActivation";

        /// <summary>
        ///  Determine whether the queue is active.
        /// </summary>
        public static readonly string IsActive = "Active";

        /// <summary>
        ///  Determine whether the wrap-up is active. If wrap-up is active, 
        ///  the server will display the wrap-up dialog to agents when they 
        ///  end an interaction, and users won't be able to move to the ready state 
        ///  until they specify some wrap-up codes. 
        /// </summary>
        public static readonly string IsWrapUpActive = "Wrap-up Active";

        /// <summary>
        ///  The Supervisor usernames for the workgroup.
        ///  This list is read-only, but you can modify the individual 
        ///  settings on the associated user objects.
        /// </summary>
        public static readonly string Supervisors = "Supervisors";

        /// <summary>
        ///  The members of the workgroup.
        ///  This list is read-only, but you can modify the 
        ///  individual settings on the associated user objects.
        /// </summary>
        public static readonly string Members = "Users";

        /// <summary>
        ///  The active members of the workgroup.
        ///  This list is read-only.
        /// </summary>
        public static readonly string ActiveMembers = "Active Members";

        /// <summary>
        ///  The amount of time the wrap-up codes are displayed after an interaction with no response from the agent.
        /// </summary>
        public static readonly string WrapUpClientTimeout = "Wrap-up Client Wait";

        /// <summary>
        ///  A comma delimited list of codes to use for Wrap-up. Refer to the Administrator documentation for more information.
        /// </summary>
        public static readonly string WrapUpCodes = @"\%WrapUpCodes";

        /// <summary>
        ///  The ring to use when a call interaction is in queue and pending delivery or presentation to an agent.
        /// </summary>
        public static readonly string RingToneForCalls = "Workgroup Ring Sound";

        /// <summary>
        ///  The ring to use when a message interaction is in the workgroup queue and pending delivery or presentation to an agent.
        /// </summary>
        public static readonly string RingToneForEmails = "Workgroup Email Sound";

        /// <summary>
        ///  The ring to use when a chat interaction is in queue and pending delivery or presentation to an agent.
        /// </summary>
        public static readonly string RingToneForChats = "Workgroup Chat Sound";

        /// <summary>
        ///  The ring to use when any other interaction is in queue and pending delivery or presentation to an agent.
        /// </summary>
        public static readonly string RingToneForOtherInteractions = "Workgroup Other Sound";

        /// <summary>
        ///  Indicates whether the workgroup can receive any kind of work item.
        /// </summary>
        internal static readonly string CanReceiveWorkItems = "Workgroup Can Receive Work Items";

        /// <summary>
        ///  The list of outbound mailboxes to use as the source of outbound mail data.
        /// </summary>
        public static readonly string AcdRoutingOutboundMailboxes = "ACD Routing Outbound Mailboxes";

        /// <summary>
        /// The maximum chat response time for a workgroup.
        /// </summary>
        public static readonly string MaximumChatResponseTime = "MaximumChatResponseTime";
    }
}
