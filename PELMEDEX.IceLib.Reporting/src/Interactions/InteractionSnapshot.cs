using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Data;
using PELMEDEX.Diagnostics;
using System.Data;

namespace PELMEDEX.IceLib.Reporting.Interactions
{
    /// <summary>
    /// This class represents a snapshot of an ineraction. It contains important information about
    /// the interaction.
    /// </summary>
    /// <example>
    /// <para>This example shows how to use a <see cref="InteractionSnapshot"/>.</para>
    /// <code>
    /// using System;
    /// using PELMEDEX.Alteon;
    /// using PELMEDEX.IceLib;
    /// using PELMEDEX.IceLib.Connection;
    /// using PELMEDEX.IceLib.Reporting.Interactions.Filters;;
    /// 
    /// namespace PELMEDEX.IceLib.Reporting.Examples
    /// {
    ///     class InteractionSnapshotSample
    ///     {
    ///         static void Run()
    ///         {
    ///             // Configure our session
    ///             Session session = new Session();
    ///             SessionSettings settings = new SessionSettings();
    /// 
    ///             // Connection information
    ///             settings.ApplicationName = "InteractionSnapshot Example";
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
    ///             // Specifies whether the site is active or not
    ///             bool activeSite;
    /// 
    ///             // Construct a new ReportingManager with our Session
    ///             ReportingManager report = new ReportingManager(session);
    /// 
    ///             // Call GetCurrentSiteIdAsync
    ///             Console.WriteLine("Calling GetCurrentSiteIdAsync");
    ///             Console.WriteLine("SiteId {0}", report.GetCurrentSiteId(1,out activeSite));
    /// 
    ///             // Call GetInteractionSnapshot
    ///             InteractionSnapshot interactionSnapshot = 
    ///             report.GetInteractionSnapshot(InteractionSnapshot.StubInteractionIdKey, 1, 1);
    /// 
    ///             // Return everything out
    ///             Console.WriteLine("Calling GetInteractionSnapshot");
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
    public class InteractionSnapshot
    {
        #region Columns 

        /// <summary>
        /// These names are looked up first exactly as written, then in upper case, so "SiteID" also
        /// matches a column named "SITEID". Column names in any other casing are not found.
        /// </summary>
        private const string _SiteIdColumnName              = "SiteID";
        private const string _SequenceNumberColumnName      = "SeqNo";
        private const string _InteractionIdColumnName       = "InteractionID";
        private const string _InteractionIdKeyColumnName    = "InteractionIDKey";
        private const string _DirectionColumnName           = "Direction";
        private const string _DispositionColumnName         = "Disposition";
        private const string _MediaTypeColumnName           = "MediaType";
        private const string _StartDateTimeColumnName       = "StartDateTimeUTC";
        private const string _SegmentLogColumnName          = "SegmentLog";
        /// <summary>
        /// Only this column is rewritten when the row is read, to strip blank lines. It is not
        /// copied into a property of its own and is reachable only through SummaryValues.
        /// </summary>
        private const string _CallEventLogColumnName        = "CallEventLog";

        #endregion

        #region Properties
        /// <summary>
        /// Gets the segment log of the current interaction.
        /// </summary>
        public string SegmentLog
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Gets the direction of this interaction.
        /// </summary>
        public InteractionSnapshotDirection Direction
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Gets the disposition of this interaction.
        /// </summary>
        public InteractionSnapshotDisposition Disposition
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Gets the initiation time of the current interaction.
        /// </summary>
        public DateTime InitiationTime
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Gets the interaction ID of this interaction.
        /// </summary>
        public string InteractionId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the universal identifier of the current interaction.
        /// </summary>
        public string InteractionIdKey
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Gets the type of media in this interaction.
        /// </summary>
        public InteractionSnapshotMediaType MediaType
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Gets the unique sequence ID of this interaction.
        /// </summary>
        public int SequenceNumber
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Gets the unique 3 digit site ID of where this interaction resides within a 
        /// multi-site SIC Server environment.
        /// </summary>
        public int SiteId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets summary for the interaction.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> SummaryValues
        {
            // This is a lazy LINQ query over the source row, not a copy. Each enumeration re-reads
            // the row's current columns and values, so it depends on the DataRow staying alive and
            // unchanged.
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// Initializes the snapshot using a data row from <see cref="CallListInteractionsPresenceInfo"/>.
        /// </summary>
        /// <param name="row">The row containing the call to create a snapshot for.</param>
        internal InteractionSnapshot(DataRow row)
        {
            // Every column of the row is exposed through the query built next, including columns
            // that are not mapped to a property.
            Guard.ArgumentNotNull(row, "row");

            //linq query the row returning it as a dict to easily parse
            IEnumerable<KeyValuePair<string, string>> summaryValues = row.Table.Columns.OfType<DataColumn>().Select(c => ToKeyValuePair(c, row));

            //try to build the data
            try
            {
                // A column that is missing comes back as an empty string, and int.Parse then
                // throws a FormatException. SiteID, SeqNo, Direction, Disposition and MediaType
                // must therefore all be present and numeric, or the whole snapshot fails.
                SiteId = int.Parse(GetSummaryValue(_SiteIdColumnName, summaryValues));
                SequenceNumber = int.Parse(GetSummaryValue(_SequenceNumberColumnName, summaryValues));
                InteractionId = GetSummaryValue(_InteractionIdColumnName, summaryValues);
                InteractionIdKey = GetSummaryValue(_InteractionIdKeyColumnName, summaryValues);
                Direction = ToInteractionSnapshotDirection(int.Parse(GetSummaryValue(_DirectionColumnName, summaryValues)));
                Disposition = ToInteractionSnapshotDisposition(int.Parse(GetSummaryValue(_DispositionColumnName, summaryValues)));
                MediaType = ToInteractionSnapshotMediaType(int.Parse(GetSummaryValue(_MediaTypeColumnName, summaryValues)));
                // An unparsable or missing start time falls back to DateTime.MinValue instead of
                // throwing, unlike the numeric columns above.
                InitiationTime = Internal.Conversions.ConvertToDateTime(GetSummaryValue(_StartDateTimeColumnName, summaryValues), DateTime.MinValue);
                SegmentLog = GetSummaryValue(_SegmentLogColumnName, summaryValues);
                // This is assigned last, so it is set only if every parse above succeeded. On
                // failure the constructor throws anyway.
                SummaryValues = summaryValues;
            }
            catch (Exception e)
            {
                // The exception is logged and then rethrown with `throw;`, which keeps the
                // original stack trace. No partly built snapshot escapes.
                PELMEDEX.IceLib.Internal.TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Missing keys return an empty string, never null. Each call enumerates the lazy sequence
        /// again, which rebuilds every pair, including the cleanup of the call event log.
        /// </summary>
        private static string GetSummaryValue(string key, IEnumerable<KeyValuePair<string, string>> summaryValue)
        {
            //quit if we find the value
            KeyValuePair<string, string> value = summaryValue.Where(kvp => kvp.Key == key).FirstOrDefault();
            // A real column always has a non-null name, so a match never equals the default pair.
            // The default pair only appears when nothing was found.
            if (!value.Equals(default(KeyValuePair<string, string>)))
            {
                return value.Value;
            }

            //try again with upper
            string upperKey = key.ToUpperInvariant();
            // This second pass catches servers that report column names in upper case. Names in
            // other mixed casing still fall through to the empty result.
            value = summaryValue.Where(kvp => kvp.Key == upperKey).FirstOrDefault();
            if (!value.Equals(default(KeyValuePair<string, string>)))
            {
                return value.Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Unknown codes map to Invalid rather than throwing, so a new server media type reads as
        /// Invalid. This must mirror MediaTypeFilter.ConvertValueToString.
        /// </summary>
        private static InteractionSnapshotMediaType ToInteractionSnapshotMediaType(int mediaType)
        {
            InteractionSnapshotMediaType ret = InteractionSnapshotMediaType.Invalid;
            switch(mediaType)
            {
                case 255:
                    ret = InteractionSnapshotMediaType.Invalid;
                    break;
                case 0:
                    ret = InteractionSnapshotMediaType.Call;
                    break;
                case 1:
                    ret = InteractionSnapshotMediaType.Chat;
                    break;
                case 2:
                    ret = InteractionSnapshotMediaType.Sms;
                    break;
                case 4:
                    ret = InteractionSnapshotMediaType.Generic;
                    break;
                case 5:
                    ret = InteractionSnapshotMediaType.Email;
                    break;
                case 6:
                    ret = InteractionSnapshotMediaType.Callback;
                    break;
                case 7:
                    ret = InteractionSnapshotMediaType.InstantQuestion;
                    break;
                case 8:
                    ret = InteractionSnapshotMediaType.WebCollaboration;
                    break;
                case 11:
                    ret = InteractionSnapshotMediaType.MonitoredObject;
                    break;
                case 21:
                    ret = InteractionSnapshotMediaType.Fax;
                    break;
                case 22:
                    ret = InteractionSnapshotMediaType.WorkflowItemObject;
                    break;
                case 23:
                    ret = InteractionSnapshotMediaType.SocialConversation;
                    break;
                case 24:
                    ret = InteractionSnapshotMediaType.SocialDirectMessage;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Only 1 to 3 are recognised. Any other code, including 0, becomes Unknown.
        /// </summary>
        private static InteractionSnapshotDirection ToInteractionSnapshotDirection(int direction)
        {
            InteractionSnapshotDirection ret = InteractionSnapshotDirection.Unknown;
            switch (direction)
            {
                case 1:
                    ret = InteractionSnapshotDirection.Inbound;
                    break;
                case 2:
                    ret = InteractionSnapshotDirection.Outbound;
                    break;
                case 3:
                    ret = InteractionSnapshotDirection.Intercom;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Codes outside 0 to 7 become Unknown, the same result as code 0.
        /// </summary>
        private static InteractionSnapshotDisposition ToInteractionSnapshotDisposition(int disposition)
        {
            InteractionSnapshotDisposition ret = InteractionSnapshotDisposition.Unknown;
            switch (disposition)
            {
                case 0:
                    ret = InteractionSnapshotDisposition.Unknown;
                    break;
                case 1:
                    ret = InteractionSnapshotDisposition.NeverConnected;
                    break;
                case 2:
                    ret = InteractionSnapshotDisposition.RemoteDisconnectDuringDelaySegment;
                    break;
                case 3:
                    ret = InteractionSnapshotDisposition.LocalDisconnectDuringDelaySegment;
                    break;
                case 4:
                    ret = InteractionSnapshotDisposition.RemoteDisconnectDuringAlertSegment;
                    break;
                case 5:
                    ret = InteractionSnapshotDisposition.LocalDisconnectDuringAlertSegment;
                    break;
                case 6:
                    ret = InteractionSnapshotDisposition.RemoteDisconnectDuringConnectSegment;
                    break;
                case 7:
                    ret = InteractionSnapshotDisposition.LocalDisconnectDuringConnectSegment;
                    break;
            }

            return ret;
        }

        private static KeyValuePair<string, string> ToKeyValuePair(DataColumn dataColumn, DataRow dataRow)
        {
            // The call log needs to be cleaned up a bit since its a multi-line string with various entries from the report
            // server. We need to concat it together.
            if (string.Compare(dataColumn.ColumnName, _CallEventLogColumnName, StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Splitting on the individual characters CR and LF with RemoveEmptyEntries removes
                // blank lines and mixed line endings alike. For example, "a\r\n\r\nb" becomes "a"
                // and "b", joined by a single newline. DBNull becomes an empty string through
                // ToString.
                string value = string.Join(Environment.NewLine, dataRow[dataColumn].ToString().Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                return new KeyValuePair<string, string>(dataColumn.ColumnName, value);
            }
            return new KeyValuePair<string, string>(dataColumn.ColumnName, dataRow[dataColumn].ToString());
        }
    }
}
