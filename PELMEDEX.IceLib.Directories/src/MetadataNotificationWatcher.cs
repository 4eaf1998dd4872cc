/*
 * Holds an arbitrary watcher object, set once when constructed and read-only afterwards.
 */
namespace PELMEDEX.IceLib.Directories
{
    class MetadataNotificationWatcher
    {
        public object Watcher { get; private set; }

        public MetadataNotificationWatcher(object watcher)
        {
            Watcher = watcher;
        }
    }
}
