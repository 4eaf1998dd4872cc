using System;
using System.Collections.Generic;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Reporting.Interactions.Filters
{
    /// <summary>
    /// A filter that selects interactions matching a set of <see cref="InteractionSnapshotMediaType"/> to pass to the report server when making a <see cref="ReportingManager.GetInteractionSnapshots(ReportingOptions, CallListType, ReportingContext)"/> request.
    /// </summary>
    /// <example>
    /// <para>This example shows how to use a <see cref="MediaTypeFilter"/>. 
    /// In addition to specifying the media type.</para>
    /// <code>
    /// using System;
    /// using PELMEDEX.Alteon;
    /// using PELMEDEX.IceLib;
    /// using PELMEDEX.IceLib.Connection;
    /// using PELMEDEX.IceLib.Reporting.Interactions.Filters;
    /// 
    /// namespace PELMEDEX.IceLib.Reporting.Examples
    /// {
    ///     class MediaTypeFilterSample
    ///     {
    ///         static void Run()
    ///         {
    ///             // Configure our session
    ///             Session session = new Session();
    ///             SessionSettings settings = new SessionSettings();
    /// 
    ///             // Connection information
    ///             settings.ApplicationName = "MediaType Filter Example";
    ///             settings.EnforceServerCertificateValidation = false;
    ///             settings.IcServerHostName = "pureconnect-server";
    ///             settings.IcServerPort = Connection.DefaultPort;
    /// 
    ///             // Authentication information.
    ///             settings.AuthenticationInfo = new CICAuthenticationInfo("pureconnect-user", "password"); 
    /// 
    ///             // // Use this form to connect Windows Active Directory User
    ///             // settings.AuthenticationInfo = 
    ///             new ActiveDirectoryAuthenticationInfo("domain\\user-name", "pureconnect-user", "password");
    /// 
    ///             // // Use this form to connect Windows Integrated User (Windows Authentication is enabled with 
    ///             CIC Authentication Server).
    ///             // settings.AuthenticationInfo = new IntegratedWindowsAuthenticationInfo();
    /// 
    ///             // // Use this form to connect Windows RADIUS User.
    ///             // settings.AuthenticationInfo = 
    ///             new RadiusAuthenticationInfo("pureconnect-user", "password", "challenge-response");
    /// 
    ///             // // Use this form to connect Windows Smart Card User.
    ///             // settings.AuthenticationInfo = 
    ///             new SmartCardAuthenticationInfo("pin", new SmartCardTokenFactory());
    ///
    ///             // // Use this instead of new CICAuthenticationInfo() to connect 3rd party IDP user.
    ///             // settings.AuthenticationInfo = 
    ///             new ThirdPartyAuthenticationInfo("token", "sts-url", identityProvdierType, "app-location");
    ///        
    ///             // connect to session
    ///             session.ConnectAsync(settings);
    /// 
    ///             // Used to specify the ReportingOptions for GetInteractionSnapshots
    ///             ReportingOptions options = new ReportingOptions();
    /// 
    ///             // Used to specifiy a MediaTypeFilter
    ///             // Here we specify Call
    ///             List&lt;InteractionSnapshotMediaType&gt; list = new List&lt;InteractionSnapshotMediaType&gt;
    ///             ();
    ///             list.Add(InteractionSnapshotMediaType.Call);
    ///             MediaTypeFilter filter = new MediaTypeFilter(list);
    /// 
    ///             // Construct a new ReportingManager with our Session
    ///             ReportingManager report = new ReportingManager(session);
    /// 
    ///             // Add our Filter we constructed to the options and then call GetInteractionSnapshot.
    ///             options.Filters.Add(filter);
    /// 
    ///             // Call GetInteractionSnapshot
    ///             InteractionSnapshot interactionSnapshot = report.GetInteractionSnapshots(options, CallListType.Active);
    /// 
    ///             // Return everything out
    ///             Console.WriteLine("SiteId: {0}", interactionSnapshot.SiteId);
    ///             Console.WriteLine("SequenceNumber: {0}", interactionSnapshot.SequenceNumber);
    ///             Console.WriteLine("InteractionId: {0}", interactionSnapshot.InteractionId);
    ///             Console.WriteLine("Direction: {0}", interactionSnapshot.Direction.ToString());
    ///             Console.WriteLine("Disposition: {0}", interactionSnapshot.Disposition.ToString());
    ///             Console.WriteLine("InitiationTime: {0}", interactionSnapshot.InitiationTime);
    ///             Console.WriteLine("MediaType: {0}", interactionSnapshot.MediaType.ToString());
    ///             Console.WriteLine("Segment Log: {0}", interactionSnapshot.SegmentLog);
    ///             foreach (KeyValuePair&lt;string, string&gt; pair in interactionSnapshot.SummaryValues)
    ///             {
    ///                 Console.WriteLine("Summary Value: Key-&gt;{0}  Value-&gt;{1}", pair.Key, pair.Value);
    ///             }
    ///
    ///             Console.ReadKey();
    ///         }
    ///     }
    /// }
    /// </code> 
    /// </example>
    public class MediaTypeFilter : MultipleValueFilter<InteractionSnapshotMediaType>
    {
        #region Constants
        /// <summary>
        /// Defines the name of the MediaType filter.
        /// </summary>
        private const string _FilterName = "MEDIATYPE";
        #endregion

        /// <summary>
        /// Creates a new MediaType filter.
        /// </summary>
        /// <param name="mediaTypes">The set of media types to be used within this filter.</param>
        public MediaTypeFilter(IEnumerable<InteractionSnapshotMediaType> mediaTypes) 
            : base(_FilterName, mediaTypes)
        {
            // The base constructor has already enumerated and copied the values before this check
            // runs, so an undefined enum value is rejected only afterwards. The sequence is
            // enumerated a third time here.
            foreach (InteractionSnapshotMediaType mediaType in mediaTypes)
            {
                Guard.ArgumentIsValidEnumValue<InteractionSnapshotMediaType>(mediaType, "mediaType");
            }
        }

        /// <summary>
        /// Converts a single <see cref="InteractionSnapshotMediaType"/> into a string format that can be 
        /// used within the string representation of the filter.
        /// </summary>
        /// <param name="value">The media type to convert.</param>
        /// <returns>A string representation of the <see cref="InteractionSnapshotMediaType"/>.</returns>
        internal override string ConvertValueToString(InteractionSnapshotMediaType value)
        {
            // Any value not matched by a case below falls back to the same code as Invalid.
            string convertedValue = "255";

            // These codes must stay in step with the reverse switch in
            // InteractionSnapshot.ToInteractionSnapshotMediaType. If they drift apart, a filtered
            // request and its parsed rows would disagree about which media type is which. The
            // numbering skips 3, 9, 10 and 12 through 20.
            switch (value)
            {
                case (InteractionSnapshotMediaType.Invalid):
                    convertedValue = "255";
                    break;
                case (InteractionSnapshotMediaType.Call):
                    convertedValue = "0";
                    break;
                case (InteractionSnapshotMediaType.Chat):
                    convertedValue = "1";
                    break;
                case (InteractionSnapshotMediaType.Sms):
                    convertedValue = "2";
                    break;
                case (InteractionSnapshotMediaType.Generic):
                    convertedValue = "4";
                    break;
                case (InteractionSnapshotMediaType.Email):
                    convertedValue = "5";
                    break;
                case (InteractionSnapshotMediaType.Callback):
                    convertedValue = "6";
                    break;
                case (InteractionSnapshotMediaType.InstantQuestion):
                    convertedValue = "7";
                    break;
                case (InteractionSnapshotMediaType.WebCollaboration):
                    convertedValue = "8";
                    break;
                case (InteractionSnapshotMediaType.MonitoredObject):
                    convertedValue = "11";
                    break;
                case (InteractionSnapshotMediaType.Fax):
                    convertedValue = "21";
                    break;
                case (InteractionSnapshotMediaType.WorkflowItemObject):
                    convertedValue = "22";
                    break;
                case (InteractionSnapshotMediaType.SocialConversation):
                    convertedValue = "23";
                    break;
                case (InteractionSnapshotMediaType.SocialDirectMessage):
                    convertedValue = "24";
                    break;
            }

            return (convertedValue);
        }
    }
}
