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
    /// <para>This example shows how to use a <see cref="MaxRowsFilter"/>. 
    /// In addition to specifying a max rows value.</para>
    /// <code>
    /// using System;
    /// using PELMEDEX.Alteon;
    /// using PELMEDEX.IceLib;
    /// using PELMEDEX.IceLib.Connection;
    /// using PELMEDEX.IceLib.Reporting.Interactions.Filters;
    /// 
    /// namespace PELMEDEX.IceLib.Reporting.Examples
    /// {
    ///     class MaxRowsFilterSample
    ///     {
    ///         static void Run()
    ///         {
    ///             // Configure our session
    ///             Session session = new Session();
    ///             SessionSettings settings = new SessionSettings();
    /// 
    ///             // Connection information
    ///             settings.ApplicationName = "MaxRows Filter Example";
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
    ///             // Used to specify a MaxRowsFilter
    ///             // Here we specify 1
    ///             MaxRowsFilter filter = new MaxRowsFilter(1);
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
    public class MaxRowsFilter : SingleValueFilter<int>
    {
        /// <summary>
        /// This is the column name the report server expects. Changing it stops the row limit from
        /// being applied by the server.
        /// </summary>
        private const string _FilterName = "MAXROWS";
        /// <summary>
        /// The parameterless constructor uses this value, and its summary text repeats the same
        /// number of 50, so the two must change together.
        /// </summary>
        private const int _DefaultMaxRows = 50;

        /// <summary>
        /// Initializes a <see cref="Filters.MaxRowsFilter"/> using the default value of 50.
        /// </summary>
        public MaxRowsFilter()
            : base(_FilterName, _DefaultMaxRows)
        {

        }

        /// <summary>
        /// Initializes a <see cref="Filters.MaxRowsFilter"/> using a value specified
        /// by the caller.
        /// </summary>
        /// <param name="maxRows">The max number of rows to return from the report
        /// server.  This number must be greater than or equal to zero.</param>
        public MaxRowsFilter(int maxRows)
            : base(_FilterName, maxRows)
        {
            // The base constructor has already stored the value when this guard runs. Zero is
            // taken, as the parameter docs say.
            Guard.ArgumentIsNonNegative(maxRows, "maxRows");
        }
    }
}
