namespace PELMEDEX.IceLib.Configuration {
	/// <summary>
	/// Represents a list of ReportLogConfiguration objects on the server
	/// </summary>
	public class ReportLogConfigurationList : DynamicConfigurationList<ReportLogConfiguration, ReportLogConfiguration.Property> {
		/// <summary>
		/// Public Constructor
		/// </summary>
		/// <param name="configurationManager">Configuration manager instance</param>
		public ReportLogConfigurationList(ConfigurationManager configurationManager)
			: base(configurationManager) {
		}
	}
}
