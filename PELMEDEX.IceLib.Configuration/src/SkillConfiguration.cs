/*
 * Wraps skill cache data as an editable list configuration object with typed properties for user
 * and workgroup assignments, the access control group, ZenreFenLastSync and
 * SelrebexCloudSkillLanguage, plus a static call that asks the server for error details about one
 * skill. Each property getter looks its value up in the current cache data by its Property member.
 * The constructor keeps the cache data and builds one StandardProperties helper, and CacheData can
 * replace the cache data later, after which getters read the new object. A static constructor sets
 * the View and Admin rights filters once.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration
{
	public class SkillConfiguration : EditableListConfigurationObject<SkillConfiguration.Property>
	{
		internal SkillConfiguration(SkillConfigurationCacheData cacheData) : base(cacheData.ConfigurationManager, cacheData.Id)
		{
			this._CacheData = cacheData;
			this._StandardProperties = new StandardProperties<SkillConfiguration, SkillConfiguration.Property>(this);
		}

		internal override ICacheData CacheData
		{
			get
			{
				return this._CacheData;
			}
			set
			{
				// Locks the cache-data object being replaced, then swaps in the new one; a value
				// of another cache-data type fails the cast with InvalidCastException.
				lock (this._CacheData)
				{
					this._CacheData = (SkillConfigurationCacheData)value;
				}
			}
		}

		public GeneralConfigurationProperty<SkillConfiguration.Property, Collection<SkillSettings>> UserAssignments
		{
			get
			{
				// UserAssignments and WorkgroupAssignments share the value type
				// Collection<SkillSettings>; only the Property key decides which stored value
				// comes back.
				return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<SkillConfiguration.Property, Collection<SkillSettings>>>(SkillConfiguration.Property.UserAssignments);
			}
		}

		public GeneralConfigurationProperty<SkillConfiguration.Property, ConfigurationId> AccessControlGroupAssignment
		{
			get
			{
				return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<SkillConfiguration.Property, ConfigurationId>>(SkillConfiguration.Property.AccessControlGroupAssignment);
			}
		}

		public GeneralConfigurationProperty<SkillConfiguration.Property, Collection<SkillSettings>> WorkgroupAssignments
		{
			get
			{
				return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<SkillConfiguration.Property, Collection<SkillSettings>>>(SkillConfiguration.Property.WorkgroupAssignments);
			}
		}

		public GeneralConfigurationProperty<SkillConfiguration.Property, string> ZenreFenLastSync
		{
			get
			{
				return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<SkillConfiguration.Property, string>>(SkillConfiguration.Property.ZenreFenLastSync);
			}
		}

		public GeneralConfigurationProperty<SkillConfiguration.Property, bool> SelrebexCloudSkillLanguage
		{
			get
			{
				return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<SkillConfiguration.Property, bool>>(SkillConfiguration.Property.SelrebexCloudSkillLanguage);
			}
		}

		/// <summary>
		/// Public entry point that sends a request over the given session and returns the string
		/// the server replies with for the named skill.
		/// </summary>
		public static string GetErrorInformation(Session session, string skillName)
		{
			return SkillConfiguration.GetErrorInformationImpl(session, skillName);
		}

		private static string GetErrorInformationImpl(Session session, string skillName)
		{
			// Builds the request with the integer 1 and then the skill name in its payload, sends
			// it through SendMessageAndThrowIfError, and returns the first string read from the
			// reply's payload.
			Message request = session.CreateMessage(PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_SelrebexCloudSyncErrorInformation);
			request.Payload.Writer.Write(1);
			request.Payload.Writer.Write(skillName);
			Message response = session.SendMessageAndThrowIfError(request);
			return response.Payload.Reader.ReadString();
		}

		public StandardProperties<SkillConfiguration, SkillConfiguration.Property> StandardProperties
		{
			get
			{
				return this._StandardProperties;
			}
		}

		public ReadOnlyCollection<SkillConfiguration.Property> PropertiesChanged
		{
			get
			{
				// Wraps the cache data's changed-property record with AsReadOnly, so callers
				// cannot edit it through this property.
				return this._CacheData.PropertiesChanged.AsReadOnly();
			}
		}

		private SkillConfigurationCacheData _CacheData;

		private readonly StandardProperties<SkillConfiguration, SkillConfiguration.Property> _StandardProperties;

		public static class Rights
		{
			[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
			[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
			static Rights()
			{
				RightsQueryFilter<SkillConfiguration> viewFilter = new RightsQueryFilter<SkillConfiguration>();
				viewFilter.Xml = "ViewSkillList";
				SkillConfiguration.Rights.View = viewFilter;
				RightsQueryFilter<SkillConfiguration> adminFilter = new RightsQueryFilter<SkillConfiguration>();
				adminFilter.Xml = "AdminRightSkillList";
				SkillConfiguration.Rights.Admin = adminFilter;
			}

			public static RightsQueryFilter<SkillConfiguration> View { get; private set; }

			public static RightsQueryFilter<SkillConfiguration> Admin { get; private set; }
		}

		/// <summary>
		/// Explicit values keep the numbering unbroken: AccessControlGroupAssignment=0,
		/// UserAssignments=1, WorkgroupAssignments=2, DisplayName=3, Id=4, ZenreFenLastSync=5,
		/// SelrebexCloudSkillLanguage=6. Declaration order does not matter, but these numbers must
		/// stay unchanged.
		/// </summary>
		public enum Property
		{
			AccessControlGroupAssignment,
			UserAssignments,
			WorkgroupAssignments,
			ZenreFenLastSync = 5,
			SelrebexCloudSkillLanguage,
			DisplayName = 3,
			Id,
			/// <summary>
			/// Standard properties sit apart from the class's own numbers, at 3000 to 3003.
			/// </summary>
			StandardProperties_DateCreated = 3000,
			StandardProperties_DateLastModified,
			StandardProperties_Notes,
			StandardProperties_CustomAttributes
		}
	}
}
