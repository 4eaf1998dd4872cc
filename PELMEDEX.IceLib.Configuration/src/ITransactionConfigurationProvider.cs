using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// The interface to use to encapsulate different configuration providers.
	/// </summary>
	internal interface ITransactionConfigurationProvider : IConfigurationProvider
	{
		/// <summary>
		/// Same delete as the base interface, but run inside the given transaction.
		/// </summary>
		Message DeleteObjects(InternalAdminObjectType objectType, ConfigurationId id, int transactionId);
	}
}
