using System;
using System.Collections.Generic;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Reporting.Interactions.Filters
{
    /// <summary>
    /// A filter that selects interactions by their last workgroup to pass to the report server when 
    /// making <see cref="ReportingManager.GetInteractionSnapshots(ReportingOptions, CallListType, ReportingContext)"/> 
    /// requests.
    /// </summary>
    /// <example>
    /// <para>This example shows how to use a <see cref="LastWorkgroupFilter"/>. In addition to specifying a workgroup value.</para>
    /// <code>
    /// using System;
    /// using PELMEDEX.Alteon;
    /// using PELMEDEX.IceLib;
    /// using PELMEDEX.IceLib.Connection;
    /// using PELMEDEX.IceLib.Reporting.Interactions.Filters;
    /// 
    /// namespace PELMEDEX.IceLib.Reporting.Examples
    /// {
    ///     class LastWorkgroupFilterSample
    ///     {
    ///         static void Run()
    ///         {
    ///             // Configure our session
    ///             Session session = new Session();
    ///             SessionSettings settings = new SessionSettings();
    /// 
    ///             // Connection information
    ///             settings.ApplicationName = "LastWorkGroup Filter Example";
    ///             settings.EnforceServerCertificateValidation = false;
    ///             settings.IcServerHostName = "pureconnect-server";
    ///             settings.IcServerPort = Connection.DefaultPort;
    /// 
    ///             // Authentication information.
    ///             settings.AuthenticationInfo = new CICAuthenticationInfo("pureconnect-user", "password"); 
    /// 
    ///             // // Use this form to connect Windows Active Directory User.
    ///             // settings.AuthenticationInfo = 
    ///             new ActiveDirectoryAuthenticationInfo("domain\\user-name", "pureconnect-user", "password");
    /// 
    ///             // // Use this form to connect Windows Integrated User (Windows Authentication is enabled with 
    ///             CIC Authentication Server)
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
    ///             // Used to specify a LastWorkgroupFilter
    ///             // Here we specify a workgroup name
    ///             LastWorkgroupFilter filter = new LastWorkgroupFilter("WorkGroup Name");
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
    public class LastWorkgroupFilter : SingleValueFilter<string>
    {
        /// <summary>
        /// The server matches filters by this exact name, so renaming the constant changes which
        /// column the filter targets even though the class name says last workgroup.
        /// </summary>
        private const string _FilterName = "WORKGROUPID";

        /// <summary>
        /// Creates a new <see cref="LastWorkgroupFilter"/> with the specific workgroup.
        /// </summary>
        /// <param name="workgroup">The workgroup to be selected.</param>
        public LastWorkgroupFilter(string workgroup)
            : base(_FilterName, workgroup)
        {
        }
    }
}
