using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Cached state of one configuration object; Clone comes from IDeepCloneable and must copy
	/// everything so a clone can be edited on its own.
	/// </summary>
	internal interface ICacheData : IDeepCloneable
	{
		ConfigurationManager ConfigurationManager { get; }

		InternalAdminObjectType AdminObjectType { get; }

		ConfigurationId Id { get; }

		/// <summary>
		/// OriginalId and GetOriginalCacheData keep the state as loaded, which Changed is judged
		/// against.
		/// </summary>
		ConfigurationId OriginalId { get; }

		ICacheData GetOriginalCacheData();

		/// <summary>
		/// Commit makes the current values the new baseline, so Changed is expected to read false
		/// afterwards.
		/// </summary>
		void Commit();

		bool Changed { get; }

		bool IsNewObject { get; }

		IConfigurationProvider ConfigurationProvider { get; }

		ParameterizedConfigurationProviderBase ParameterizedConfigurationProvider { get; }

		/// <summary>
		/// Takes the id as a string, so the server-assigned id can be applied once a new object is
		/// created.
		/// </summary>
		void SetConfigurationId(string idString);

		void SetTransactionId(int transactionId);
		
		int TransactionId { get; }

		/// <summary>
		/// Used to set the DisplayName.  This is exceptional because DisplayName generally has
		/// a configuration boundary.  We need to set the DisplayName to null, state the 
		/// object didn't change, and reset the DisplayName from the server, so that the Changed
		/// flag works correctly once we reset the DisplayName so that it is incremental.
		/// </summary>
		void SetDisplayName(string displayName);
	}
}
