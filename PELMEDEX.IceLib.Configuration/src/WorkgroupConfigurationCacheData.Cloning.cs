namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	///		Internal class used to store the type info and a dictionary of the properties and their values for Workgroup.
	/// </summary>
	internal partial class WorkgroupConfigurationCacheData : CacheData<WorkgroupConfiguration, WorkgroupConfiguration.Property>
	{
		/// <summary>
		/// Copy constructor used by Clone; the base class does the copying of the property
		/// dictionary.
		/// </summary>
		public WorkgroupConfigurationCacheData(WorkgroupConfigurationCacheData copy)
			: base(copy)
		{
		}

        /// <summary>
        /// Each call builds a new wrapper around this same cache data.
        /// </summary>
        public override WorkgroupConfiguration GetWrapperObject()
		{
            return new WorkgroupConfiguration(this);
        }

		public override object Clone()
		{
			return new WorkgroupConfigurationCacheData(this);
		}
	}
}
