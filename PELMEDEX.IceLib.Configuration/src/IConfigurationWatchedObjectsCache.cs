/*
 * Receives watch notifications as raw XML strings, with one method for updates and one for
 * removals.
 */
using PELMEDEX.IceLib.Configuration.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration
{
	internal interface IConfigurationWatchedObjectsCache
	{
		void HandleObjectsUpdatedMessage(string xmlString);

		void HandleObjectsRemovedMessage(string xmlString);
	}
}
