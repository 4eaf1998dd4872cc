/*
 * Helper contract for ordered watched objects that merges in a newer object and reports the
 * changed properties. It also exposes a wrapper object and an id, and updates child objects in the
 * cache.
 */
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
	internal interface IOrderedWatchedObjectHelper<TObjectEntry, TPropertyEnum>
		where TObjectEntry : ConfigurationObject
		where TPropertyEnum : struct
	{
		/// <summary>
		/// newObject is typed as object, so each implementer has to cast it.
		/// </summary>
		Collection<TPropertyEnum> HelperMergeDiff(object newObject);

		TObjectEntry GetWrapperObject();

		ConfigurationId Id { get; }

		void UpdateChildObjectsInCache(IConfigurationWatcher<TObjectEntry, TPropertyEnum> watcher, IOrderedWatchedObjectHelper<TObjectEntry, TPropertyEnum> newEntry);
	}
}
