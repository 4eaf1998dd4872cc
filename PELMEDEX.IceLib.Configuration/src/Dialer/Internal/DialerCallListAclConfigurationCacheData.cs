using System.Collections.Generic;
using System.Linq;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
	/// <summary>
	/// Contains specific cache data and properties for the DialerCallListAclConfiguration objects.
	/// </summary>
	internal class DialerCallListAclConfigurationCacheData : CacheData<DialerCallListAclConfiguration, DialerCallListAclConfiguration.Property>
	{
		#region Public Functions

		/// <summary>
		/// No server keys are mapped, so no server property has a typed definition here.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<DialerCallListAclConfiguration.Property>> LazyInitializePropertyCollection()
		{
			Dictionary<string, ConfigurationPropertyDefinition<DialerCallListAclConfiguration.Property>> results = new Dictionary<string, ConfigurationPropertyDefinition<DialerCallListAclConfiguration.Property>>();

			// Each call still returns a new empty dictionary rather than a shared one.
			return results;
		}


		/// <summary>
		/// Create new instance.
		/// </summary>
		public DialerCallListAclConfigurationCacheData() : base(LazyInitializePropertyCollection())
		{

		}


		/// <summary>
		/// Create new instance and copy values from the passed in object.
		/// </summary>
		/// <param name="copy">Instance to copy values from.</param>
		public DialerCallListAclConfigurationCacheData(DialerCallListAclConfigurationCacheData copy) : base(copy)
		{

		}


		/// <summary>
		/// Will create the wrapper object for this internal class.
		/// </summary>
		/// <returns>Returns the wrapper object created for this class.</returns>
		public override DialerCallListAclConfiguration GetWrapperObject()
		{
			// The wrapper wraps this instance directly.
			return new DialerCallListAclConfiguration(this);
		}


		/// <summary>
		/// Will clone the current object.
		/// </summary>
		/// <returns>Returns the cloned object.</returns>
		public override object Clone()
		{
			// Uses the copy constructor to duplicate the cached values.
			return new DialerCallListAclConfigurationCacheData(this);
		}

		#endregion
	}
}
