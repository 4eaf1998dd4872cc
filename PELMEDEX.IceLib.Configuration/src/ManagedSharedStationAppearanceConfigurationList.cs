using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// ManagedSharedStationAppearanceConfigurationList provides a way to query ManagedSharedStationAppearanceConfiguration object 
	/// and perform operations on them.
	/// </summary>
	/// <example>
	/// The following example demonstrates how to instantiate a <c>ManagedSharedStationAppearanceConfigurationList</c>
	/// object to obtain a list of ManagedSharedStationAppearanceConfiguration instances.
	/// 
	/// <code>
	///	Session session = new Session();
	///	session.Connect(new HostEndpoint(host), userSettings);
	///
	///	ConfigurationManager configurationManager = new ConfigurationManager(session);
	///	ManagedSharedStationAppearanceConfigurationList managedSharedStationAppearanceConfigurationList = new ManagedSharedStationAppearanceConfigurationList(configurationManager);
	///	managedSharedStationAppearanceConfigurationList.ReadAll();
	///
	///	foreach (ManagedSharedStationAppearanceConfiguration config in managedSharedStationAppearanceConfigurationList)
	///	{
	///		Console.WriteLine("DisplayName = " + config.Id.DisplayName);
	///	}
	///
	///	session.Disconnect();
	///	</code>
	/// </example>
	internal class ManagedSharedStationAppearanceConfigurationList
		: EditableConfigurationList<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property>
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="configurationManager">ConfigurationManager</param>
		public ManagedSharedStationAppearanceConfigurationList(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		/// <summary>
		/// Internal implementation.  Used to create ConfigurationObjectStatus.New ManagedSharedStationAppearanceConfiguration objects.
		/// </summary>
		/// <returns>The new ManagedSharedStationAppearanceConfiguration object</returns>
		internal override ManagedSharedStationAppearanceConfiguration CreateObjectImpl()
		{
			// Creates a new object on fresh cache data of the matching type. The object's
			// CacheData setter casts to this same type.
			return Create<ManagedSharedStationAppearanceConfigurationCacheData>();
		}
	}
}
