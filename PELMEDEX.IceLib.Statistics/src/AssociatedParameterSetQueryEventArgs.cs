using System;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// When a <see cref="AssociatedParameterSetValue"/> is added or removed from cache we notify all
    /// graphs and metric sets caching them with a this event args.
    /// </summary>

    public class AssociatedParameterSetQueryEventArgs : EventArgs
    {
        /// <summary>
        /// A parameter set instance that was added.
        /// </summary>
        public ReadOnlyCollection<AssociatedParameterSetValue> Added { get; internal set; }

        /// <summary>
        /// A parameter set instance that was updated.
        /// </summary>
        public ReadOnlyCollection<AssociatedParameterSetValue> Updated { get; internal set; }

        /// <summary>
        /// A parameter set instance that was removed.
        /// </summary>
        public ReadOnlyCollection<AssociatedParameterSetValue> Removed { get; internal set; }
    }
}
