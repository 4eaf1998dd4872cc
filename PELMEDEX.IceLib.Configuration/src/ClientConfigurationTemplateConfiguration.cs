using System;
using PELMEDEX.IceLib.Configuration.PropertyConverters;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Subclass of ConfigurationObject representing a Client Configuration Template.
	/// </summary>
	public class ClientConfigurationTemplateConfiguration : ListConfigurationObject
	{
		#region Public Static Types

		/// <summary>
		/// Defines the names of the Configuration properties available for this type.
		/// </summary>
		public enum Property
		{
			/// <summary>
			/// String ConfigurationId.
			/// </summary>
			AccessControlGroupAssignment,

			/// <summary>
			/// String Configuration Value.
			/// </summary>
			DisplayName,

			/// <summary>
			/// String representation of the ConfigurationId object.
			/// </summary>
			Id,

			/// <summary>
			/// System.DateTime DateCreated Property
			/// </summary>
			StandardProperties_DateCreated = 3000,

			/// <summary>
			/// System.DateTime DateLastModified Property
			/// </summary>
			StandardProperties_DateLastModified = 3001,

			/// <summary>
			/// string Notes Property
			/// </summary>
			StandardProperties_Notes = 3002,

			/// <summary>
			/// Dictionary&lt;string, string&gt; CustomAttributes Property
			/// </summary>
			StandardProperties_CustomAttributes = 3003
		}

		/// <summary>
		/// Contains query filter templates for limiting the type of objects returned when
		/// querying.
		/// </summary>
		public static class Rights
		{
			#region Private Fields

			/// <summary>
			/// Private object containing Admin query information.
			/// </summary>
			private static RightsQueryFilter<ClientConfigurationTemplateConfiguration> _Admin;

			/// <summary>
			/// Private object containing View query information.
			/// </summary>
			private static RightsQueryFilter<ClientConfigurationTemplateConfiguration> _View;

			#endregion

			#region Public Properties

			/// <summary>
			/// Returns a query filter that limits objects to those which the user has administrative rights.
			/// </summary>
			public static RightsQueryFilter<ClientConfigurationTemplateConfiguration> Admin
			{
				get { return _Admin; }
			}

			/// <summary>
			/// Returns a query filter that limits objects to those which the user has view rights.
			/// </summary>
			public static RightsQueryFilter<ClientConfigurationTemplateConfiguration> View
			{
				get { return _View; }
			}

			#endregion

			#region Constructors

			/// <summary>
			/// Static constructor.
			/// </summary>
			static Rights()
			{
				// The filters are built once per AppDomain in the static constructor and are
				// shared by every caller; the Xml value is the name sent to the server.
				_Admin = new RightsQueryFilter<ClientConfigurationTemplateConfiguration>()
				{
					Xml = "AdminRightClientConfigTemplates"
				};

				_View = new RightsQueryFilter<ClientConfigurationTemplateConfiguration>()
				{
					Xml = "ViewRight"
				};
			}

			#endregion
		}

		#endregion

		#region Private Fields

		/// <summary>
		/// Reference to this object used for easy manipulation.
		/// </summary>
		private ClientConfigurationTemplateConfigurationCacheData _CacheData;

		/// <summary>
		/// Aggregate of the standard properties of this object.
		/// </summary>
		private readonly StandardProperties<ClientConfigurationTemplateConfiguration, Property> _StandardProperties;

		#endregion

		#region Internal Constructor

		/// <summary>
		/// Creates an instance of ClientConfigurationTemplateConfiguration from AdminObjectType.ClientConfigurationTemplate.
		/// </summary>
		/// <param name="cacheData">Cached server-side data expected to be of type ClientConfigurationTemplateConfigurationCacheData.</param>
		internal ClientConfigurationTemplateConfiguration(ClientConfigurationTemplateConfigurationCacheData cacheData)
			: base(cacheData.Id)
		{
			_CacheData = cacheData;
			// Created once per object and reused by the StandardProperties getter.
			_StandardProperties = new StandardProperties<ClientConfigurationTemplateConfiguration, Property>(this);
		}

		#endregion

		#region Internal CacheData Property

		/// <summary>
		/// Gets and sets the internal cacheData, which shouldn't be used outside the library.
		/// </summary>
		internal override ICacheData CacheData
		{
			get { return _CacheData; }
			// The lock is taken on the old cache data object and the field is then replaced, so
			// two setters running together may lock different objects. A null current value makes
			// lock throw ArgumentNullException, and a value of another ICacheData type makes the
			// cast throw InvalidCastException.
			set { lock (_CacheData) { _CacheData = (ClientConfigurationTemplateConfigurationCacheData)value; } }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Property representing the ConfigurationId of the Access Control Group (AdminObjectType.GroupAssignment)
		/// to which this client configuration is assigned.
		/// </summary>
		public GeneralConfigurationProperty<Property, ConfigurationId> AccessControlGroupAssignment
		{
			// The property wrapper is read from the current cache data each time, so it reflects
			// any cache data that has since been swapped in.
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.AccessControlGroupAssignment); }
		}

        /// <summary>
		/// Property containing aggregate information for the current properties.
        /// </summary>
		public StandardProperties<ClientConfigurationTemplateConfiguration, Property> StandardProperties
		{
			get { return _StandardProperties; }
		}

		#endregion
	}
}
