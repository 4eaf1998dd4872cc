namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// List class for RoleConfiguration objects. Supports standard list
	/// operations.
	/// </summary>
	public class RoleConfigurationList : EditableConfigurationList<RoleConfiguration, RoleConfiguration.Property>
	{
		#region Internal methods

		/// <summary>
		/// Create Object List constructor
		/// </summary>
		/// <param name="configurationManager"></param>
		public RoleConfigurationList(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		internal override RoleConfiguration CreateObjectImpl()
		{
			// New roles always start from an empty RoleConfigurationCacheData, so a created object
			// has no server id until it is committed.
			return Create<RoleConfigurationCacheData>();
		}

		#endregion
	}
}
