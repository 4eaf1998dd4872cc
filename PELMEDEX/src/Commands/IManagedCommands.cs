/*
 * A registry of command items keyed by name. Create builds an item from name, title and
 * description, optionally with an image, and Remove, Contains, TryGetValue and the indexer work by
 * name. Added and Removed events announce changes, and Items exposes the set read-only.
 */
using System.Collections.ObjectModel;
using PELMEDEX.ResourcesCommon;

namespace PELMEDEX.Commands
{
    public interface IManagedCommands
    {
        ICommandItem Create(string name, string title, string description);

        ICommandItem Create(string name, string title, string description, IImageContainer image);

        event GenericEventHandler<ICommandItem> Added;

        event GenericEventHandler<ICommandItem> Removed;

        bool Remove(string name);

        ICommandItem this[string name] { get; }

        ReadOnlyCollection<ICommandItem> Items { get; }

        bool Contains(string name);

        bool TryGetValue(string name, out ICommandItem foundItem);
    }
}
