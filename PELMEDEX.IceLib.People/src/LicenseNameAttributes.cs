namespace PELMEDEX.IceLib.People
{
  /// <summary>
  /// Contains constants used to query specific licenses.
  /// </summary>
  public static class LicenseNameAttributes
  {
    /// <summary>
    /// Name of the license for the Tracker product.
    /// </summary>
    public static readonly string TrackerAccess = @"I3_ACCESS_TRACKER";

    /// <summary>
    /// Name of the license for the Web Client Operator Edition product.
    /// </summary>
    public static readonly string OperatorClientAccess = @"I3_ACCESS_INTERACTION_CLIENT_OPERATOR_EDITION";

    /// <summary>
    /// Name of the license for the Optimizer product.
    /// </summary>
    public static readonly string OptimizerAccess = @"I3_ACCESS_OPTIMIZER";

    /// <summary>
    /// Name of the feature version for EIC.
    /// </summary>
    public static readonly string EICFeatureVersion = @"I3_FEATURE_VERSION_EIC";

    /// <summary>
    /// Name of the feature version for CIC.
    /// </summary>
    public static readonly string CICFeatureVersion = @"I3_FEATURE_VERSION_CIC";

    /// <summary>
    /// Name of the feature version for SIC.
    /// </summary>
    public static readonly string SICFeatureVersion = @"I3_FEATURE_VERSION_SIC";

    /// <summary>
    /// Name of the feature version for Communite.
    /// </summary>
    public static readonly string CommuniteFeatureVersion = @"I3_FEATURE_VERSION_COMMUNITE";

    /// <summary>
    /// Name of the license for the base features of Recorder.
    /// </summary>
    public static readonly string RecorderBaseFeature = @"I3_FEATURE_RECORDER_BASE";

    /// <summary>
    /// Name of the license for the advanced features of Recorder.
    /// </summary>
    public static readonly string RecorderAdvancedFeature = @"I3_FEATURE_RECORDER_ADVANCED";

    /// <summary>
    /// Name of the license for using the supervisor report assistant.
    /// </summary>
    public static readonly string ReportAssistantSupervisorPluginAccess = @"I3_ACCESS_REPORT_ASSISTANT_SUPERVISOR_PLUGIN";
  }
}
