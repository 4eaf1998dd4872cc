namespace PELMEDEX.IceLib.Configuration {
	/// <summary>
	/// Represents a list of QueueColumnConfiguration objects on the server
	/// </summary>
	public class QueueColumnConfigurationList : EditableConfigurationList<QueueColumnConfiguration, QueueColumnConfiguration.Property> {
		/// <summary>
		/// Public Constructor
		/// </summary>
		/// <param name="configurationManager">Configuration manager instance</param>
		public QueueColumnConfigurationList(ConfigurationManager configurationManager)
			: base(configurationManager) {
		}

		/// <summary>
		/// New entries are created with this type's cache data, which ties them to
		/// QueueColumnConfiguration.
		/// </summary>
		internal override QueueColumnConfiguration CreateObjectImpl() {
			return Create<QueueColumnConfigurationCacheData>();
		}
	}
}
