using System;

using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Object that defines the set of Interaction Monitor attributes that can be accessed through an
    /// <see cref="InteractionMonitor"/> object.
    /// </summary>
    public abstract class MonitorInteractionAttributeName : InteractionAttributeName
    {
        #region Constructors

        /// <summary>
        /// Only this assembly can derive from it; the class exists to expose the static name
        /// fields.
        /// </summary>
        internal MonitorInteractionAttributeName() : base() { }

        #endregion

        #region Public Fields

        /// <summary>
        /// States the name of the MonitoredInteractionId attribute. It defines the InteractionId
        /// of the interaction monitored by the <see cref="MonitorInteraction"/>.
        /// </summary>
        public static readonly String MonitoredInteractionId = AttributeKey.MonitoredObjectId.Name;

        /// <summary>
        /// States the name of the MonitoredInteractionType attribute. It defines the media type
        /// of the interaction monitored by the <see cref="MonitorInteraction"/>.
        /// </summary>
        public static readonly String MonitoredInteractionType = AttributeKey.TargetMediaType.Name;

        #endregion
    }
}
