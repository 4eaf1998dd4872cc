using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.Validators;
using System;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// ManagedSharedStationAppearanceConfiguration provides data and methods for 
	/// managing ManagedSharedStationAppearance configuration data.
	/// </summary>
	/// <remarks>
	/// ManagedSharedStationAppearanceConfiguration objects are not instantiated directly, they are created through 
	/// calls on the ManagedSharedStationAppearanceConfigurationList object. ManagedSharedStationAppearanceConfiguration provides all 
	/// configurable properties as well as standard properties for commit/rollback, validation, and setting information.
	/// </remarks>
	/// <seealso cref="PELMEDEX.IceLib.Configuration.ManagedSharedStationAppearanceConfigurationList" />
	internal class ManagedSharedStationAppearanceConfiguration
		: EditableListConfigurationObject<ManagedSharedStationAppearanceConfiguration.Property>
	{
		#region Private Properties

		/// <summary>
		/// The only reference to this object's cached values. It is replaced as a whole through the
		/// CacheData setter rather than being edited field by field.
		/// </summary>
		private ManagedSharedStationAppearanceConfigurationCacheData _CacheData;

		/// <summary>
		/// Built once in the constructor around this instance, so it outlives any later swap of the
		/// cache data.
		/// </summary>
		private readonly StandardProperties<ManagedSharedStationAppearanceConfiguration, Property> _StandardProperties;

		#endregion

		#region Internal Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		internal ManagedSharedStationAppearanceConfiguration(ManagedSharedStationAppearanceConfigurationCacheData cacheData)
			: base(cacheData.ConfigurationManager, cacheData.Id)
		{
			// Every public property reads through this field, so the object is only usable once it
			// has been assigned.
			_CacheData = cacheData;
			// Passing this, rather than the cache data, lets the standard properties still see the
			// current cache after CacheData is replaced.
			_StandardProperties = new StandardProperties<ManagedSharedStationAppearanceConfiguration, Property>(this);
		}

		#endregion

		#region Internal Properties

		/// <summary>
		/// Typed access to the cache data, so internal callers can skip the cast from ICacheData.
		/// </summary>
		internal ManagedSharedStationAppearanceConfigurationCacheData ManagedSharedStationAppearanceConfigurationCacheData
		{
			get { return _CacheData; }
		}

		internal override ICacheData CacheData
		{
			get { return _CacheData; }
			// The lock is taken on the old cache object, not on this instance, and the cast throws
			// InvalidCastException if any other ICacheData type is assigned.
			set { lock (_CacheData) { _CacheData = (ManagedSharedStationAppearanceConfigurationCacheData) value; } }
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// CallsPerLineKey property.
		/// </summary>
		public GeneralConfigurationProperty<Property, int> CallsPerLineKey
		{
			// Each property getter returns the property object held in the cache, keyed by its
			// enum member, instead of a copy of the value.
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.CallsPerLineKey); }
		}

		/// <summary>
		/// Extension property.
		/// </summary>
		public GeneralConfigurationProperty<Property, string> Extension
		{
			// Extension is the only property here that IsValid does not check.
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Extension); }
		}

		/// <summary>
		/// LineKeys property.
		/// </summary>
		public GeneralConfigurationProperty<Property, int> LineKeys
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.LineKeys); }
		}

		/// <summary>
		/// Order property.
		/// </summary>
		public GeneralConfigurationProperty<Property, int> Order
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.Order); }
		}

		/// <summary>
		/// RingSet property.
		/// </summary>
		public GeneralConfigurationProperty<Property, ConfigurationId> RingSet
		{
			// RingSet holds a ConfigurationId that refers to another configuration object, not an
			// inline value.
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.RingSet); }
		}

		/// <summary>
		/// SharedStationId property.
		/// </summary>
		public GeneralConfigurationProperty<Property, ConfigurationId> SharedStationId
		{
			// SharedStationId is left out of IsValid, so no check on it runs here.
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.SharedStationId); }
		}

		/// <summary>
		/// StandardProperties property.
		/// </summary>
		public StandardProperties<ManagedSharedStationAppearanceConfiguration, Property> StandardProperties
		{
			get { return _StandardProperties; }
		}

		/// <summary>
		/// PropertiesChanged property.
		/// </summary>
		public ReadOnlyCollection<Property> PropertiesChanged
		{
			// Gives a read-only wrapper over the cache's list of changed properties, so callers
			// cannot add or remove entries.
			get { return _CacheData.PropertiesChanged.AsReadOnly(); }
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Method used for validation
		/// </summary>
		/// <param name="validationIssue"></param>
		/// <returns></returns>
		internal override bool IsValid(out Validator validationIssue)
		{
			// The checks short-circuit in order, so validationIssue holds the first failure found.
			// The base checks run first, then CallsPerLineKey, LineKeys, Order and RingSet.
			if ((base.IsValid(out validationIssue))
				&& (CallsPerLineKey.IsValidImpl(out validationIssue))
				&& (LineKeys.IsValidImpl(out validationIssue))
				&& (Order.IsValidImpl(out validationIssue))
				&& (RingSet.IsValidImpl(out validationIssue))
				)
			{
				// Every check passed. validationIssue keeps whatever the last check set.
				return true;
			}
			// Reached when any check fails. validationIssue describes that first failure.
			return false;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Override of the virtual Commit method. Required to allow
		/// proper checking to occur related to required properties.
		/// ManagedSharedStationAppearanceConfiguration objects are saved programmatically via 
		/// a call to  ManagedSharedStationAppearanceConfigurationList.Save().
		/// </summary>
		/// <exception cref="System.NotSupportedException">SUB_ENTRY_COMMIT_NOT_SUPPORTED</exception>
		public override void Commit()
		{
			// Always throws. Changes to this object are saved only through the owning list's Save.
			throw new NotSupportedException(Localization.LoadString(CacheData.ConfigurationManager.Session, "SUB_ENTRY_COMMIT_NOT_SUPPORTED"));
		}

		#endregion

		#region Public Enumerations and NestedTypes
		/// <summary>
		/// This class defines a set of properties that query on Rights for the 
		/// ManagedSharedStationAppearanceConfiguration object. This contains the new rights
		/// object model for both TIC and ConfigMgr
		/// </summary>
		/// <example>
		/// The follow example demonstrates how to query by right using the new rights model
		/// used by Administrator 7.0 and later. TIC tasks also use these new rights.
		/// 
		/// <code>
		/// Session session = new Session();
		/// session.Connect(new HostEndpoint("localhost"));
		///
		/// ConfigurationManager configurationManager = new ConfigurationManager(session);
		/// ManagedSharedStationAppearanceConfigurationList managedSharedStationAppearanceConfigurationList = new ManagedSharedStationAppearanceConfigurationList(configurationManager);
		/// managedSharedStationAppearanceConfigurationList.QueryRights(ManagedSharedStationAppearanceConfiguration.Rights.Admin, session.UserID.Id);
		/// managedSharedStationAppearanceConfigurationList.ReadAll();
		///
		/// foreach (ManagedSharedStationAppearanceConfiguration obj in managedSharedStationAppearanceConfigurationList)
		/// {
		///	Console.WriteLine($"ManagedSharedStationAppearanceConfiguration: {obj.Id.DisplayName}");
		/// }
		///	</code>
		///	See the <see cref="PELMEDEX.IceLib.Configuration.ConfigurationObject.QueryRights(PELMEDEX.IceLib.Configuration.RightsQueryFilter,System.String)" />
		///	method for more details.
		/// </example>
		/// <seealso cref="PELMEDEX.IceLib.Configuration.RightsQueryFilter" />
		/// <seealso cref="PELMEDEX.IceLib.Configuration.ConfigurationObject.QueryRights(PELMEDEX.IceLib.Configuration.RightsQueryFilter,System.String)" />
		public static class Rights
		{
			/// <summary>
			/// An administrator is allowed to administer the role. This means they can add permissions, revoke permissions, etc.
			/// Will return ManagedSharedStationAppearanceConfiguration where the specified user has Admin right.
			/// </summary>
			/// <example>
			/// The following example demonstrates how to use these rights in a query.
			///
			/// <code>
			///	managedSharedStationAppearanceConfigurationList.QueryRights(ManagedSharedStationAppearanceConfiguration.Rights.Admin, session.UserID.Id);
			///	</code>
			///	See the <see cref="PELMEDEX.IceLib.Configuration.ConfigurationObject.QueryRights(PELMEDEX.IceLib.Configuration.RightsQueryFilter,System.String)" />
			///	method for more details.
			/// </example>
			/// <seealso cref="PELMEDEX.IceLib.Configuration.RightsQueryFilter" />
			/// <seealso cref="PELMEDEX.IceLib.Configuration.ConfigurationObject.QueryRights(PELMEDEX.IceLib.Configuration.RightsQueryFilter,System.String)" />
			public static RightsQueryFilter<ManagedSharedStationAppearanceConfiguration> Admin { get; private set; }

			/// <summary>
			/// Will return ManagedSharedStationAppearanceConfiguration where the specified user has View right.
			/// </summary>
			/// <example>
			/// The following example demonstrates how to use these rights in a query.
			///
			/// <code>
			///	managedSharedStationAppearanceConfigurationList.QueryRights(ManagedSharedStationAppearanceConfiguration.Rights.View, session.UserID.Id);
			///	</code>
			///	See the <see cref="PELMEDEX.IceLib.Configuration.ConfigurationObject.QueryRights(PELMEDEX.IceLib.Configuration.RightsQueryFilter,System.String)" />
			///	method for more details.
			/// </example>
			/// <seealso cref="PELMEDEX.IceLib.Configuration.RightsQueryFilter" />
			/// <seealso cref="PELMEDEX.IceLib.Configuration.ConfigurationObject.QueryRights(PELMEDEX.IceLib.Configuration.RightsQueryFilter,System.String)" />
			public static RightsQueryFilter<ManagedSharedStationAppearanceConfiguration> View { get; private set; }

			/// <summary>
			/// Runs once per AppDomain, before Admin or View is first read.
			/// </summary>
			static Rights()
			{
				// The Xml string names the right as the server expects it in a rights query.
				// Changing it changes which objects are returned.
				Admin = new RightsQueryFilter<ManagedSharedStationAppearanceConfiguration>
				{
					Xml = "AdminRight"
				};

				// Uses the same pattern as Admin, but selects objects on which the user has the
				// View right.
				View = new RightsQueryFilter<ManagedSharedStationAppearanceConfiguration>
				{
					Xml = "ViewRight"
				};
			}
		}

		/// <summary>
		/// Properties available for the ManagedSharedStationAppearanceConfiguration. All of the 
		/// read/write properties can be used for filtering or sorting. Sorting 
		/// and filtering are defined using the lists' ReadFilter and ReadRange 
		/// properties.
		/// </summary>
		/// <seealso cref="PELMEDEX.IceLib.Configuration.EditableConfigurationList" />
		public enum Property
		{
			/// <summary>
			/// int - CallsPerLineKey property.
			/// </summary>
			CallsPerLineKey,

			/// <summary>
			/// string - Extension property.
			/// </summary>
			Extension,

			/// <summary>
			/// int - LineKeys property.
			/// </summary>
			LineKeys,

			/// <summary>
			/// int - Order property.
			/// </summary>
			Order,

			/// <summary>
			/// ConfigurationId - RingSet property.
			/// </summary>
			RingSet,

			/// <summary>
			/// ConfigurationId - SharedStationId property.
			/// </summary>
			SharedStationId,

			/// <summary>
			/// These explicit values carry on straight after the five implicit members plus
			/// Extension. Inserting a member above this point would collide with them.
			/// </summary>
			DisplayName = 6,

			/// <summary>
			/// Id is numbered directly after DisplayName. The two must stay distinct from the
			/// implicit members.
			/// </summary>
			Id = 7,

			/// <summary>
			/// The standard properties start at 3000 so that per-type members never overlap them.
			/// </summary>
			StandardProperties_DateCreated = 3000,

			/// <summary>
			/// The standard property numbers run in sequence from 3000 and must match the values
			/// StandardProperties uses.
			/// </summary>
			StandardProperties_DateLastModified = 3001,

			/// <summary>
			/// Part of the standard property numbers from 3000; see the note on DateLastModified.
			/// </summary>
			StandardProperties_Notes = 3002,

			/// <summary>
			/// The last of the standard properties. This enum never reaches the SIP range that
			/// starts at 5000.
			/// </summary>
			StandardProperties_CustomAttributes = 3003
		}
		#endregion
	}
}
