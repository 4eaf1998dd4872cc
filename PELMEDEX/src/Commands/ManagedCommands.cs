using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using PELMEDEX;
using PELMEDEX.Collections;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.Commands
{
    /// <summary>
    /// Registry of commands keyed by name. It turns collection Add and Remove notifications into
    /// the Added and Removed events.
    /// </summary>
    internal class ManagedCommands : IManagedCommands
    {
        private INotifyingKeyedCollection<string, ICommandItem> _Commands;

        internal ManagedCommands()
        {
            // Keyed by each item's Name, so Remove, Contains, TryGetValue and the indexer all look
            // up by command name. Every member here goes through the Synchronized wrapper rather
            // than the inner collection.
            _Commands = NotifyingKeyedCollection<string, ICommandItem>.Synchronized(new NotifyingKeyedCollection<string, ICommandItem>(item => item.Name));
            // This subscription is the only source of the Added and Removed events; Create and
            // Remove do not raise them directly.
            _Commands.CollectionChanged += Commands_CollectionChanged;
        }
        
        /// <summary>
        /// Creates a new command and returns a handle to the <see cref="ICommandItem"/>.
        /// </summary>
        /// <param name="name">The unique name of the command.</param>
        /// <param name="title">The title of the command.</param>
        /// <param name="description">The description of the command.</param>
        /// <returns>The <see cref="ICommandItem"/> handle upon success.</returns>
        public ICommandItem Create(string name, string title, string description)
        {
            return Create(name, title, description, null);
        }

        /// <summary>
        /// Creates a new command and returns a handle to the <see cref="ICommandItem"/>.
        /// </summary>
        /// <param name="name">The unique name of the command.</param>
        /// <param name="title">The title of the command.</param>
        /// <param name="description">The description of the command.</param>
        /// <param name="image">The image of the command.</param>
        /// <returns>The <see cref="ICommandItem"/> handle upon success.</returns>
        public ICommandItem Create(string name, string title, string description, PELMEDEX.ResourcesCommon.IImageContainer image)
        {
            try
            {
                return CreateInternal(name, title, description, image);
            }
            catch (Exception error)
            {
                // The failure is logged with the name that was asked for, then rethrown with
                // throw; so the original stack trace is kept.
                CommonTraceTopics.Common.Exception(error, "Exception creating command. Name='{}'", name);
                throw;
            }
        }

        /// <summary>
        /// Raised when an <see cref="ICommandItem"/> is added.
        /// </summary>
        public event GenericEventHandler<ICommandItem> Added;
        /// <summary>
        /// Raised when an <see cref="ICommandItem"/> is removed.
        /// </summary>
        public event GenericEventHandler<ICommandItem> Removed;

        /// <summary>
        /// Removes a command with the specified name from the manager.
        /// </summary>
        /// <param name="name">The name of the command to remove.</param>
        /// <returns>true if the named command was removed; otherwise false.</returns>
        public bool Remove(string name)
        {
            // When an item is actually removed, the Removed event is raised through
            // Commands_CollectionChanged.
            return _Commands.Remove(name);
        }

        /// <summary>
        /// Gets the <see cref="PELMEDEX.Commands.ICommandItem"/> with the specified name.
        /// </summary>
        /// <value>null if the command is not found.</value>
        public ICommandItem this[string name]
        {
            get
            {
                ICommandItem foundItem;
                // An unknown name returns null here instead of throwing.
                if (_Commands.TryGetValue(name, out foundItem))
                {
                    return foundItem;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the read-only collection of commands managed.
        /// </summary>
        public ReadOnlyCollection<ICommandItem> Items
        {
            // A snapshot copy: commands added or removed later do not show up in a list already
            // returned.
            get { return _Commands.ToList().AsReadOnly(); }
        }

        /// <summary>
        /// Checks if a command with the specified name is managed.
        /// </summary>
        /// <param name="name">Name of the command to check.</param>
        /// <returns>true if the name is managed; otherwise false.</returns>
        public bool Contains(string name)
        {
            return _Commands.ContainsKey(name);
        }

        /// <summary>
        /// Tries the get value.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="foundItem">The found item.</param>
        /// <returns></returns>
        public bool TryGetValue(string name, out ICommandItem foundItem)
        {
            return _Commands.TryGetValue(name, out foundItem);
        }

        private void Commands_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    OnCommandsAdded(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    OnCommandsRemoved(e.OldItems);
                    break;
                // Replace, Move and Reset raise no event; only Add and Remove are reported to
                // subscribers.
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    break;
                default:
                    // Any other action value is treated as impossible.
                    Assumes.Unreachable();
                    break;
            }
        }

        private void OnCommandsRemoved(IList o)
        {
            foreach (ICommandItem command in o)
            {
                EventsHelper.Raise(Removed, command);
            }
        }

        private void OnCommandsAdded(IList o)
        {
            foreach (ICommandItem command in o)
            {
                EventsHelper.Raise(Added, command);
            }
        }

        private ICommandItem CreateInternal(string name, string title, string description, PELMEDEX.ResourcesCommon.IImageContainer image)
        {
            // A null or empty name is rejected before an item is built, so the key selector never
            // sees one.
            Guard.ArgumentNotNullOrEmptyString(name, "name");

            CommandItem item = new CommandItem(name, title, description, image, CommandState.Enabled);
            // A command rejected here makes Create throw InvalidOperationException; the exception
            // is also logged by Create before it propagates.
            if (_Commands.Contains(item))
            {
                throw new InvalidOperationException("Command already exists in collection.");
            }

            // Adding raises CollectionChanged, so Added fires before Create returns the item.
            _Commands.Add(item);          
            CommonTraceTopics.Common.Note("Created Command Name='{}', Title='{}', Description='{}', Image={}", name, title, description, image);
            return item;
        }
    }
}
