using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// ManagedSharedStationTemplateAppearanceConfigurationList provides a way to query ManagedSharedStationTemplateAppearanceConfiguration object 
	/// and perform operations on them.
	/// </summary>
	/// <example>
	/// The following example demonstrates how to instantiate a <c>ManagedSharedStationTemplateAppearanceConfigurationList</c>
	/// object to obtain a list of ManagedSharedStationTemplateAppearanceConfiguration instances.
	/// 
	/// <code>
	///	Session session = new Session();
	///	session.Connect(new HostEndpoint(host), userSettings);
	///
	///	ConfigurationManager configurationManager = new ConfigurationManager(session);
	///	ManagedSharedStationTemplateAppearanceConfigurationList managedSharedStationTemplateAppearanceConfigurationList = new ManagedSharedStationTemplateAppearanceConfigurationList(configurationManager);
	///	managedSharedStationTemplateAppearanceConfigurationList.ReadAll();
	///
	///	foreach (ManagedSharedStationTemplateAppearanceConfiguration config in managedSharedStationTemplateAppearanceConfigurationList)
	///	{
	///		Console.WriteLine("DisplayName = " + config.Id.DisplayName);
	///	}
	///
	///	session.Disconnect();
	///	</code>
	/// </example>
	internal class ManagedSharedStationTemplateAppearanceConfigurationList
		: EditableConfigurationList<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property>
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="configurationManager">ConfigurationManager</param>
		public ManagedSharedStationTemplateAppearanceConfigurationList(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		/// <summary>
		/// Internal implementation.  Used to create ConfigurationObjectStatus.New ManagedSharedStationTemplateAppearanceConfiguration objects.
		/// </summary>
		/// <returns>The new ManagedSharedStationTemplateAppearanceConfiguration object</returns>
		internal override ManagedSharedStationTemplateAppearanceConfiguration CreateObjectImpl()
		{
			// Creates a new object on fresh cache data of the matching type. The object's
			// CacheData setter casts to this same type.
			return Create<ManagedSharedStationTemplateAppearanceConfigurationCacheData>();
		}
	}
}
