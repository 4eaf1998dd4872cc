namespace PELMEDEX.IceLib.Configuration {
	/// <summary>
	/// Represents a list of RecordingBeepToneConfiguration objects on the server
	/// </summary>
	public class RecordingBeepToneConfigurationList : EditableConfigurationList<RecordingBeepToneConfiguration, RecordingBeepToneConfiguration.Property> {
		/// <summary>
		/// Public Constructor
		/// </summary>
		/// <param name="configurationManager">Configuration manager instance</param>
		public RecordingBeepToneConfigurationList(ConfigurationManager configurationManager)
			: base(configurationManager) {
		}

		internal override RecordingBeepToneConfiguration CreateObjectImpl() {
			// New entries are created with this type's cache data, which ties them to
			// RecordingBeepToneConfiguration.
			return Create<RecordingBeepToneConfigurationCacheData>();
		}
	}
}
