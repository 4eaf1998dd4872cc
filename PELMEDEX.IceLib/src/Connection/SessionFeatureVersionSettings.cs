/*
 * Tracks which protocol features, and at which integer version, the client offers and the server
 * reports for one session. The client table is fixed at construction and sent by
 * SetClientFeatureParameters as a count followed by (id, version) pairs. The server table is
 * rebuilt by each ReadServerFeatures call: it is cleared, seeded with version 1 for legacy
 * features the session manager's version is new enough to have, then overwritten by any pairs read
 * from the stream. Lookups return 0 for absent features, so absence reads as "version 0". Each
 * table is guarded by a lock on the dictionary itself, and readers copy it before tracing or
 * writing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using Version = System.Version;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Handles the recording and version checking of the supported client/server default versions.
    /// </summary>
    internal class SessionFeatureVersionSettings
    {
        /// <summary>
        /// Every access to this dictionary, and to the server dictionary below, locks on the
        /// dictionary instance itself.
        /// </summary>
        private readonly Dictionary<InternalSupportedClientFeature, int> _SupportedClientFeatures;
        private readonly Dictionary<InternalSupportedServerFeature, int> _SupportedServerFeatures;

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionFeatureVersionSettings"/> class.
        /// </summary>
        internal SessionFeatureVersionSettings()
        {
            // Each client feature is offered at version 1; this table is not changed after
            // construction.
            _SupportedClientFeatures = new Dictionary<InternalSupportedClientFeature, int>
                                           {
                                               {InternalSupportedClientFeature.SupportedClientFeature_UserStatusMessages, 1},
                                               {InternalSupportedClientFeature.SupportedClientFeature_MessageCompression, 1},
                                               {InternalSupportedClientFeature.SupportedClientFeature_PackedIntegers, 1},
                                               {InternalSupportedClientFeature.SupportedClientFeature_InteractiveUpdate, 1},
                                               {InternalSupportedClientFeature.SupportedClientFeature_LicenseFeatureUnavailableError, 1},
                                               {InternalSupportedClientFeature.SupportedClientFeature_FilePathEncode, 1}
                                           };
            // Stays empty until ReadServerFeatures fills it, so every server lookup before then
            // returns 0.
            _SupportedServerFeatures = new Dictionary<InternalSupportedServerFeature, int>();
        }

        /// <summary>
        /// Whether the supported version of the client feature is at least the specified version.
        /// </summary>
        public bool SupportsFeatureVersion(InternalSupportedClientFeature feature, int version)
        {
            // Because absent features report 0, a request for version 0 or lower returns true even
            // for an unsupported feature.
            return GetSupportedFeatureVersion(feature) >= version;
        }

        /// <summary>
        /// The supported version of the client feature, or 0 if it is not supported.
        /// </summary>
        public int GetSupportedFeatureVersion(InternalSupportedClientFeature feature)
        {
            lock (_SupportedClientFeatures)
            {
                // When the key is missing, TryGetValue leaves version at its default of 0, which
                // is the "not supported" result.
                _SupportedClientFeatures.TryGetValue(feature, out var version);
                return version;
            }
        }

        /// <summary>
        /// Whether the supported version of the server feature is at least the specified version.
        /// </summary>
        public bool SupportsFeatureVersion(InternalSupportedServerFeature feature, int version)
        {
            return GetSupportedFeatureVersion(feature) >= version;
        }

        /// <summary>
        /// The supported version of the server feature, or 0 if it is not supported.
        /// </summary>
        public int GetSupportedFeatureVersion(InternalSupportedServerFeature feature)
        {
            lock (_SupportedServerFeatures)
            {
                _SupportedServerFeatures.TryGetValue(feature, out var version);
                return version;
            }
        }

        /// <summary>
        /// Writes the supported client features and their versions.
        /// </summary>
        public void SetClientFeatureParameters(NotifierWriter writer)
        {
            using (var scope = TraceTopics.Session.scope())
            {
                Dictionary<InternalSupportedClientFeature, int> srcFeatures;
                lock (_SupportedClientFeatures)
                {
                    // Snapshot under the lock so that tracing and writing to the stream happen
                    // without holding it.
                    srcFeatures = new Dictionary<InternalSupportedClientFeature, int>(_SupportedClientFeatures);
                }

                // Debug output
                if (TraceTopics.Session.should_trace(I3Trace.TraceLevel_VerboseNote))
                {
                    var builder = new StringBuilder();
                    builder.Append("ClientFeatureParameters=[");
                    var isFirst = true;
                    foreach (var feature in srcFeatures)
                    {
                        var isDefined = Enum.IsDefined(typeof(InternalSupportedClientFeature), feature.Key);
                        // Keys outside the enum are shown as "Unknown (n)" rather than being
                        // dropped from the trace.
                        var name = isDefined ? Enum.GetName(typeof(InternalSupportedClientFeature), feature.Key) : $"Unknown ({feature.Key})";
                        if (!isFirst)
                        {
                            builder.Append(",");
                        }
                        isFirst = false;
                        builder.AppendFormat("{0}={1}", name, feature.Value);
                    }
                    builder.Append("]");
                    TraceTopics.Session.verbose("{}", builder.ToString());
                }

                // Wire layout is a 32-bit count followed by one (int id, int version) pair per
                // feature, in the snapshot's enumeration order.
                writer.Write(srcFeatures.Keys.Count);
                foreach (var feature in srcFeatures)
                {
                    writer.Write((int)feature.Key);
                    writer.Write(feature.Value);
                }
            }
        }

        /// <summary>
        /// Reads in the server features.
        /// </summary>
        public void ReadServerFeatures(NotifierReader reader, Version sessionManagerVersion)
        {
            using (var scope = TraceTopics.Session.scope())
            {
                Dictionary<InternalSupportedServerFeature, int> dstFeatures;
                lock (_SupportedServerFeatures)
                {
                    // Clearing first keeps features from an earlier read from surviving into this
                    // one.
                    _SupportedServerFeatures.Clear();

                    // Set any specific overrides based upon version
                    SetOverrideServerFeaturesInLock(sessionManagerVersion);

                    // No server features were sent.
                    if (reader.BaseStream.Position == reader.BaseStream.Length)
                    {
                        return;
                    }

                    // A count of zero or below makes the loop run no times and leaves only the
                    // overrides.
                    var numServerFeatures = reader.ReadInt32();
                    for (var i = 0; i < numServerFeatures; i++)
                    {
                        // Casting an int to the enum does not validate it, which is why IsDefined
                        // is checked below.
                        var serverFeature = (InternalSupportedServerFeature)reader.ReadInt32();
                        var version = reader.ReadInt32();
                        var isDefined = Enum.IsDefined(typeof(InternalSupportedServerFeature), serverFeature);

                        // Ids that are None, or that are not defined in the enum, are still
                        // read so the stream stays aligned, but they are dropped. If an id is
                        // repeated, the last version read wins.
                        if (serverFeature != InternalSupportedServerFeature.SupportedServerFeature_None)
                        {
                            if (isDefined)
                            {
                                _SupportedServerFeatures[serverFeature] = version;
                            }
                        }
                    }

                    // Copied under the lock so the trace below reads a stable set.
                    dstFeatures = new Dictionary<InternalSupportedServerFeature, int>(_SupportedServerFeatures);
                }

                // Debug output
                if (TraceTopics.Session.should_trace(I3Trace.TraceLevel_VerboseNote))
                {
                    var builder = new StringBuilder();
                    builder.Append("ServerFeatures=[");
                    var isFirst = true;
                    foreach (var feature in dstFeatures)
                    {
                        var isDefined = Enum.IsDefined(typeof(InternalSupportedServerFeature), feature.Key);
                        var name = isDefined ? Enum.GetName(typeof(InternalSupportedServerFeature), feature.Key) : $"Unknown ({feature.Key})";
                        if (!isFirst)
                        {
                            builder.Append(",");
                        }
                        isFirst = false;
                        builder.AppendFormat("{0}={1}", name, feature.Value);
                    }
                    builder.Append("]");
                    TraceTopics.Session.verbose("{}", builder.ToString());
                }
            }
        }

        /// <summary>
        /// Each threshold is the last session manager version that lacks the behaviour; a feature
        /// is granted only when the running version is strictly newer, as decided by
        /// CheckSessionManagerSupport.
        /// </summary>
        private static readonly Version _ResultCompressionUnsupportedIn = new Version(15, 4, 0, 0);
        private static readonly Version _DefaultsXmlWithoutAttributesUnsupportedIn = new Version(15, 1, 0, 68);
        private static readonly Version _NewDeleteFormatUnsupportedIn = new Version(15, 1, 0, 68);
        private static readonly Version _ValueListFilteringUnsupportedIn = new Version(15, 1, 0, 68);
        private static readonly Version _HttpsEmailUploadsUnsupportedIn = new Version(4, 2, 0, 1019);
        private static readonly Version _OptimizedQueueChangeColsUnsupportedIn = new Version(4, 4, 0, 272);
        private static readonly Version _CallbackRetriesUnsupportedIn = new Version(4, 5, 0, 216);
        private static readonly Version _OptimizedWatchesForStatusMessagesUnsupportedIn = new Version(4, 5, 0, 72);
        private static readonly Version _OptimizedWatchesForUserWorkgroupActivationUnsupportedIn = new Version(4, 5, 0, 76);

        /// <summary>
        /// Each key pairs a server feature with the version (always 1 here) to grant, and the value
        /// is its threshold. The dictionary is only enumerated, never looked up by key.
        /// </summary>
        private static readonly Dictionary<KeyValuePair<InternalSupportedServerFeature, int>, Version> _LegacyVersionCheckDetails =
            new Dictionary<KeyValuePair<InternalSupportedServerFeature, int>, Version>
                {
                    {new KeyValuePair<InternalSupportedServerFeature, int>(InternalSupportedServerFeature.SupportedServerFeature_CallbackRetries, 1), _CallbackRetriesUnsupportedIn},
                    {new KeyValuePair<InternalSupportedServerFeature, int>(InternalSupportedServerFeature.SupportedServerFeature_ConfigurationDefaults, 1), _DefaultsXmlWithoutAttributesUnsupportedIn},
                    {new KeyValuePair<InternalSupportedServerFeature, int>(InternalSupportedServerFeature.SupportedServerFeature_ConfigurationDeletes, 1), _NewDeleteFormatUnsupportedIn},
                    {new KeyValuePair<InternalSupportedServerFeature, int>(InternalSupportedServerFeature.SupportedServerFeature_ConfigurationResults, 1), _ResultCompressionUnsupportedIn},
                    {new KeyValuePair<InternalSupportedServerFeature, int>(InternalSupportedServerFeature.SupportedServerFeature_ConfigurationValueListFiltering, 1), _ValueListFilteringUnsupportedIn},
                    {new KeyValuePair<InternalSupportedServerFeature, int>(InternalSupportedServerFeature.SupportedServerFeature_EmailUploads, 1), _HttpsEmailUploadsUnsupportedIn},
                    {new KeyValuePair<InternalSupportedServerFeature, int>(InternalSupportedServerFeature.SupportedServerFeature_QueueChangeColumns, 1), _OptimizedQueueChangeColsUnsupportedIn},
                    {new KeyValuePair<InternalSupportedServerFeature, int>(InternalSupportedServerFeature.SupportedServerFeature_StatusMessages, 1), _OptimizedWatchesForStatusMessagesUnsupportedIn},
                    {new KeyValuePair<InternalSupportedServerFeature, int>(InternalSupportedServerFeature.SupportedServerFeature_UserWorkgroupActivations, 1), _OptimizedWatchesForUserWorkgroupActivationUnsupportedIn},
                };

        /// <summary>
        /// Must be called with the _SupportedServerFeatures lock held; ReadServerFeatures calls it
        /// inside that lock right after clearing.
        /// </summary>
        private void SetOverrideServerFeaturesInLock(Version sessionManagerVersion)
        {
            foreach (var detail in _LegacyVersionCheckDetails)
            {
                if (CheckSessionManagerSupport(sessionManagerVersion, detail.Value))
                {
                    _SupportedServerFeatures[detail.Key.Key] = detail.Key.Value;
                }
            }
        }

        /// <summary>
        /// Returns true when currentSMVersion is strictly newer than lastSMVersionNotSupported,
        /// with a comparison rule that depends on the threshold's major version.
        /// </summary>
        internal static bool CheckSessionManagerSupport(Version currentSMVersion, Version lastSMVersionNotSupported)
        {
            // First check with versions 15 or higher
            if (lastSMVersionNotSupported.Major >= 15)
            {
                return currentSMVersion > lastSMVersionNotSupported;
            }

            // First check major version
            if (currentSMVersion.Major > lastSMVersionNotSupported.Major)
            {
                return true;
            }

            // If major versions are equal, check minor versions
            if (currentSMVersion.Major == lastSMVersionNotSupported.Major)
            {
                if (currentSMVersion.Minor > lastSMVersionNotSupported.Minor)
                {
                    return true;
                }

                // If major/minor versions are equal then check revision
                if (currentSMVersion.Minor == lastSMVersionNotSupported.Minor
                    && currentSMVersion.Revision > lastSMVersionNotSupported.Revision)
                {
                    return true;
                }
            }

            // Reached for an older major, an older minor, or an equal major and minor with a
            // revision that is not higher.
            return false;
        }
    }
}
