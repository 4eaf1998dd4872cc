/*
 * Event data for a configuration watch, carrying the affected objects as a read-only collection;
 * the constructor is internal, so only code in this assembly creates it.
 */
using System;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
    public class ConfigurationWatchEventArgs<TConfigurationObject> : EventArgs
        where TConfigurationObject : ConfigurationObject
    {
        private readonly ReadOnlyCollection<TConfigurationObject> _ObjectsAffected;

        internal ConfigurationWatchEventArgs(ReadOnlyCollection<TConfigurationObject> objectsAffected)
        {
            // The collection is stored as given, so a null argument comes back unchanged from
            // ObjectsAffected.
            _ObjectsAffected = objectsAffected;
        }

        public ReadOnlyCollection<TConfigurationObject> ObjectsAffected
        {
            get { return _ObjectsAffected; }
        }
    }
}
