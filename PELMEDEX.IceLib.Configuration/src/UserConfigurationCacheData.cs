using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{	
	/// <summary>
	/// Cache data item for the user definitions cache. Describes the properties in a user
	/// definition within the cache.
	/// </summary>
	internal partial class UserConfigurationCacheData : CacheData<UserConfiguration, UserConfiguration.Property>
	{
		/// <summary>
		/// The property table comes from LazyInitializePropertyCollection, which this partial class
		/// declares elsewhere; each new instance gets the table that call returns.
		/// </summary>
		public UserConfigurationCacheData() : base(LazyInitializePropertyCollection())
		{
		}

		public UserConfigurationCacheData(UserConfigurationCacheData copy) : base(copy)
		{
		}

		public override UserConfiguration GetWrapperObject()
		{
			return new UserConfiguration(this);
		}
		
		/// <summary>
		/// Clone goes through the copy constructor, so the copy keeps this concrete type rather
		/// than the base CacheData type.
		/// </summary>
		public override object Clone()
		{
			return new UserConfigurationCacheData(this);
		}
	}
}
