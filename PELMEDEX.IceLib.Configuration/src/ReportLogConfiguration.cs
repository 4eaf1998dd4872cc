using System.ComponentModel;
using PELMEDEX.IceLib.Configuration;

namespace PELMEDEX.IceLib.Configuration {
	/// <summary>
	/// This object will be stored in a list in the configuration manager
	/// </summary>
	public class ReportLogConfiguration : ListConfigurationObject {
		public enum Property {
			/// <summary>
			/// This type has only a name, an id and the standard properties, which are fixed at
			/// 3000 to 3003.
			/// </summary>
			DisplayName,
			Id,
			StandardProperties_DateCreated = 3000,
			StandardProperties_DateLastModified = 3001,
			StandardProperties_Notes = 3002,
			StandardProperties_CustomAttributes = 3003,
		}

		/// <summary>
		/// Queries for rights on the ReportLogConfiguration
		/// </summary>
		public static class Rights {
			/// <summary>Admin Right to this configuration object</summary>
			public static RightsQueryFilter<ReportLogConfiguration> Admin { get; private set; }

			/// <summary>Gets whether this object has View rights</summary>
			public static RightsQueryFilter<ReportLogConfiguration> View { get; private set; }

			static Rights() {
				// The filters are built once, in the static constructor, and each is identified by
				// its Xml name.
				Admin = new RightsQueryFilter<ReportLogConfiguration>() {
					Xml = "AdminRightReportLogList"
				};

				View = new RightsQueryFilter<ReportLogConfiguration>() {
					Xml = "ViewRight"
				};
			}
		}

		#region Private Members
		/// <summary>Underlying cache data</summary>
		private ReportLogConfigurationCacheData _CacheData;

		/// <summary>
		/// Backing standard properties object
		/// </summary>
		private readonly StandardProperties<ReportLogConfiguration, Property> _StandardProperties;
		#endregion

		#region Internal constructors
		/// <summary>
		/// Internal constructor
		/// </summary>
		/// <param name="cacheData">Cache data that will be instantiated within the object</param>
		internal ReportLogConfiguration(ReportLogConfigurationCacheData cacheData)
			: base(cacheData.Id) {
			// Unlike the editable types, the base here takes only the id. The cache data is set
			// before StandardProperties is given this instance.
			_CacheData = cacheData;
			_StandardProperties = new StandardProperties<ReportLogConfiguration, Property>(this);
		}
		#endregion

		#region internal Members
		/// <summary>
		/// Underlying cache data object
		/// </summary>
		internal override ICacheData CacheData {
			get { return _CacheData; }
			set {
				// The lock is on the cache data instance being replaced.
				lock(_CacheData)
					_CacheData = (ReportLogConfigurationCacheData)value;
			}
		}
		#endregion

		#region Public Properties
		
		/// <summary>
		/// Retrieves the standard properties collection
		/// </summary>
		public StandardProperties<ReportLogConfiguration, Property> StandardProperties {
			get { return _StandardProperties; }
		}
		#endregion
	}
}
