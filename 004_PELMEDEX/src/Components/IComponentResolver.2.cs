using System;
using System.Collections.Generic;

namespace PELMEDEX.Components
{
    public interface IComponentResolver
    {
        /// <summary>
        /// Try pattern: returns false instead of a component when none is found.
        /// </summary>
        bool TryResolve(ComponentAlias componentAlias, out object component);

        IEnumerable<TComponent> ResolveAll<TComponent>(ComponentAlias componentAlias) where TComponent : class;

        ComponentNotifier<TComponent> ResolveNotify<TComponent>(ComponentAlias componentAlias) where TComponent : class;

        bool IsRegistered(ComponentAlias componentAlias);

        bool HasBeenActivated(ComponentAlias componentAlias);

        event EventHandler<UnhandledResolveEventArgs> UnhandledResolve;
    }
}
