/*
 * An InteractionCache on which starting, changing or stopping attribute watches always throws
 * InvalidOperationException, with a message localized for the manager's session.
 */
using System;

using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    internal class MonitoredInteractionAttributesCache : InteractionCache
    {
        public MonitoredInteractionAttributesCache(InteractionsManager interactionsManager, InteractionId interactionId)
            : base(interactionsManager, interactionId)
        {
        }

        /// <summary>
        /// The message comes from Localization.LoadString, so it is null when the resource set
        /// cannot be found.
        /// </summary>
        protected override Action StartWatchingImpl(AttributeKey[] attributeNames)
        {
            throw new InvalidOperationException( 
                Localization.LoadString(InteractionsManager.Session, 
                "COMMONERROR_INVALID_OPERATION_ON_ATTRIBUTE_MONITOR_BASED_OBJECT") );
        }

        /// <summary>
        /// Both adding and removing watched attributes are refused, whatever removeOnly says.
        /// </summary>
        protected override Action ChangeWatchedAttributesImpl(AttributeKey[] attributeNames, bool removeOnly)
        {
            throw new InvalidOperationException( 
                Localization.LoadString(InteractionsManager.Session, 
                "COMMONERROR_INVALID_OPERATION_ON_ATTRIBUTE_MONITOR_BASED_OBJECT") );
        }

        /// <summary>
        /// Stopping is refused too, so no watch can be torn down through this cache.
        /// </summary>
        protected override void StopWatchingImpl()
        {
            throw new InvalidOperationException( 
                Localization.LoadString(InteractionsManager.Session, 
                "COMMONERROR_INVALID_OPERATION_ON_ATTRIBUTE_MONITOR_BASED_OBJECT") );
        }
    }
}
