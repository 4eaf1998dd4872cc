using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Configuration.DataTypes;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
	/// <summary>
	///  Provides access to the ReportMasterConfiguration items.
	/// </summary>
	/// <remarks>
	/// Use a ReportMasterConfigurationList instance to query, create, and delete configuration objects<br/>by using the CreateObject, CreateObjectAndRefresh, CreateObjectByObjectId,<br/>DeleteObject, and GetConfigurationByObjectId methods.<br/><br/>See Also: <ul><li><see cref="ConfigurationObject"/></li></ul></remarks>
	public class ReportMasterConfigurationList : EditableConfigurationList<ReportMasterConfiguration, ReportMasterConfiguration.Property> 
	{
		/// <summary>
		/// Created on the first read of ConfigurationProvider and reused after that, so one list
		/// holds at most one provider for its lifetime.
		/// </summary>
		private ReportMasterConfigurationProvider _Provider;
		internal override IConfigurationProvider ConfigurationProvider
		{
			// The provider takes the session held by the ConfigurationManager at the moment of
			// this first read; a session change on the manager afterwards does not reach a
			// provider that already exists. Without a thread lock, two threads reading at once can
			// each build a provider, and the last assignment is the one kept.
			get { return _Provider ?? (_Provider = new ReportMasterConfigurationProvider(this.ConfigurationManager.Session)); }
		}

		/// <summary>
		/// Constructor that takes a ConfigurationManager instance.
		/// </summary>
		/// <remarks>
		/// Use this constructor when instantiating a configuration list object.
		/// </remarks>
		/// <param name="configurationManager">The ConfigurationManager instance to be used by the ConfigurationList instance.</param>
		public ReportMasterConfigurationList(ConfigurationManager configurationManager) : base(configurationManager)
		{		
		}
		
		/// <summary>
		/// Each new report definition starts from a fresh cache data object, so it carries its own
		/// property table and shares no field state with other definitions in the list.
		/// </summary>
		internal override ReportMasterConfiguration CreateObjectImpl()
		{
			// The list and the cache data each build their own provider from the same session, so
			// a new object does not reuse the list's provider instance.
			return this.Create<ReportMasterConfigurationCacheData>();
		}
	}
}
