namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// This is the client configuration template that holds all client configuration templates.
	/// </summary>
	public class ClientConfigurationTemplateConfigurationList : DynamicConfigurationList<ClientConfigurationTemplateConfiguration, ClientConfigurationTemplateConfiguration.Property>
	{
		#region Public Constructors

		/// <summary>
		/// Constructs an instance of ClientConfigurationTemplateConfigurationList.
		/// </summary>
		/// <param name="configurationManager">The ConfigurationManager used to instantiate this object.</param>
		public ClientConfigurationTemplateConfigurationList(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		#endregion


	}
}
