using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Callbacks raised by a watch, one for each kind of change to the watched objects.
	/// </summary>
	internal interface IConfigurationWatcher<TConfigurationObject, TPropertyEnum>
		where TConfigurationObject : ConfigurationObject
		where TPropertyEnum : struct
	{
		void OnConfigurationObjectsAdded(ReadOnlyCollection<TConfigurationObject> objectsAdded);

		/// <summary>
		/// Maps each changed object to the properties that changed on it.
		/// </summary>
		void OnConfigurationObjectsChanged(IDictionary<TConfigurationObject, ReadOnlyCollection<TPropertyEnum>> objectsChanged);

		void OnConfigurationObjectsRemoved(ReadOnlyCollection<TConfigurationObject> objectsRemoved);

		/// <summary>
		/// Return the List of all the children watchers. Used for debug purposes. Can be setter
		/// to help in memory management when watchers leveraging watchers are no longer in use.
		/// </summary>
		List<object> ChildWatchers { get; set; }
    }
}
