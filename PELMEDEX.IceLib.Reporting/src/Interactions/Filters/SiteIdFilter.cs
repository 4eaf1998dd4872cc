using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Reporting.Interactions.Filters
{
    /// <summary>
    /// A filter that selects interactions from the report server when making a <see cref="ReportingManager.GetInteractionSnapshots(ReportingOptions, CallListType, ReportingContext)"/> request.
    /// </summary>
    /// <example>
    /// <para>This example shows how to use a <see cref="SiteIdFilter"/>. 
    /// In addition to specifying a site ID.</para>
    /// <code>
    /// using System;
    /// using PELMEDEX.Alteon;
    /// using PELMEDEX.IceLib;
    /// using PELMEDEX.IceLib.Connection;
    /// using PELMEDEX.IceLib.Reporting.Interactions.Filters;
    /// 
    /// namespace PELMEDEX.IceLib.Reporting.Examples
    /// {
    ///     class SiteIdFilterSample
    ///     {
    ///         static void Run()
    ///         {
    ///             // Configure our session
    ///             Session session = new Session();
    ///             SessionSettings settings = new SessionSettings();
    /// 
    ///             // Connection information
    ///             settings.ApplicationName = "Site ID Filter Example";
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
    ///             // Used to specifiy a SiteIdFilter
    ///             // Here we specify 1
    ///             SiteIdFilter filter = new SiteIdFilter(1);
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
    public class SiteIdFilter : SingleValueFilter<int>
    {
        #region Constants
        /// <summary>
        /// Defines the name of the SiteId filter.
        /// </summary>
        private const string _FilterName = "SITEID";

        /// <summary>
        /// Defines the default site id.
        /// </summary>
        private const int _DefaultSiteId = 1;
        #endregion

        /// <summary>
        /// Initializes a <see cref="SiteIdFilter"/> using the default value of 1.
        /// </summary>
        public SiteIdFilter()
            : base(_FilterName, _DefaultSiteId)
        {
        }

        /// <summary>
        /// Initializes a <see cref="SiteIdFilter"/> using a value specified
        /// by the caller.
        /// </summary>
        /// <param name="siteId">The site id to link a filter for. This value may range between 0 and 999.</param>
        public SiteIdFilter(int siteId)
            : base(_FilterName, siteId)
        {
            // This overload has no manager, so the all-sites value of -1 is never accepted here.
            // Only the manager overload allows it.
            Guard.ArgumentInRange(siteId, "siteId", 0, 999);
        }

        /// <summary>
        /// Initializes a <see cref="SiteIdFilter"/> using a value specified
        /// by the caller.
        /// </summary>
        /// <param name="manager">The <see cref="ReportingManager"/> that is initializing this filter.</param>
        /// <param name="siteId">The site id to link a filter for. This value may range between 0 and 999 or the value -1 if
        /// <see cref="ReportingManager.SupportsAllSites"/> is true.</param>
        public SiteIdFilter(ReportingManager manager, int siteId)
            : base(_FilterName, siteId)
        {
            // -1 is accepted only when the manager reports SupportsAllSites. Otherwise the allowed
            // range is the same 0 to 999 used by the other constructor.
            int low = manager.SupportsAllSites ? -1 : 0;
            // The manager is dereferenced above without a null check, so passing null throws a
            // NullReferenceException instead of an argument exception.
            Guard.ArgumentInRange(siteId, "siteId", low, 999);
        }
    }
}
