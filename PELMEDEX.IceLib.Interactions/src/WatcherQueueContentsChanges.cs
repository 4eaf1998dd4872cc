using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Watchers of a specific InteractionQueue object.
    /// </summary>
    internal class WatcherQueueContentsChanges
    {
        /// <summary>
        /// Maps each watching InteractionQueue to the changes accumulated for it during one batch
        /// of updates.
        /// </summary>
        private readonly Dictionary<InteractionQueue, QueueContentsChanges> _WatcherQueueContentsChanges = new Dictionary<InteractionQueue, QueueContentsChanges>();
        private readonly List<WatcherQueueContentsChangesPostEventActionDelegate> _PostEventActions = new List<WatcherQueueContentsChangesPostEventActionDelegate>();

        /// <summary>
        /// All watcher queue contents changes.
        /// </summary>
        public Dictionary<InteractionQueue, QueueContentsChanges> AllChanges { get { return _WatcherQueueContentsChanges; } }

        /// <summary>
        /// Retrieves the queue contents changed arguments for the queue watcher.
        /// If the changes to not yet exist, then a new queue contents changes structure
        /// is created for that watcher.
        /// </summary>
        /// <param name="watcher">Queue watcher.</param>
        /// <returns>Queue contents changed event args.</returns>
        public QueueContentsChanges GetWatcherChanges(InteractionQueue watcher)
        {
            QueueContentsChanges existingChanges;
            // Creates an entry lazily on first access, so only watchers that actually received
            // changes appear in AllChanges.
            if (!_WatcherQueueContentsChanges.TryGetValue(watcher, out existingChanges))
            {
                existingChanges = new QueueContentsChanges();
                _WatcherQueueContentsChanges[watcher] = existingChanges;
            }
            return existingChanges;
        }

        /// <summary>
        /// Method called after building the changes lists.
        /// </summary>
        public delegate void WatcherQueueContentsChangesPostEventActionDelegate();

        /// <summary>
        /// Adds a post event action to be invoked later.
        /// </summary>
        /// <param name="action">Action to invoke later after changes are built.</param>
        public void AddPostEventAction(WatcherQueueContentsChangesPostEventActionDelegate action)
        {
            _PostEventActions.Add(action);
        }

        /// <summary>
        /// Performs the post event actions. These actions were added via the
        /// AddPostEventAction method.
        /// </summary>
        public void PerformPostEventActions()
        {
            // Actions run in the order they were added. The list is never cleared, so calling this
            // method again repeats every action, and an action that throws stops the ones after
            // it.
            foreach (WatcherQueueContentsChangesPostEventActionDelegate action in _PostEventActions)
            {
                action();
            }
        }
    }
}
