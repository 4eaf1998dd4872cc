using System;
using System.Globalization;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// Represents a monitor on an interaction in Customer Interaction Center (CIC).
	/// </summary>
    public class MonitorInteraction : Interaction
    {
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorInteraction"/> class.
        /// </summary>
        /// <param name="interactionsManager">The <see cref="InteractionsManager"/> used to
        /// manage the interaction.</param>
        /// <param name="interactionId">The <see cref="InteractionId"/> for the interaction.</param>
        public MonitorInteraction(InteractionsManager interactionsManager, InteractionId interactionId)
            : base(interactionsManager, interactionId)
        {
        }

        #endregion

        #region Internal Constructors

        internal MonitorInteraction(InteractionsManager interactionsManager, InteractionId interactionId, InteractionCache cache)
            : base(interactionsManager, interactionId, cache)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the InteractionId of the monitored interaction.
        /// </summary>
        public InteractionId MonitoredInteractionId
        {
            get
            {
                using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
                using (TraceContext.InteractionId.create(InteractionId.WireId))
                {
                    try
                    {
                        // An unset attribute yields an InteractionId of 0 instead of throwing.
                        string attrVal = GetWatchedStringAttributeImpl(AttributeKey.MonitoredObjectId);
                        return String.IsNullOrEmpty(attrVal)
                            ? new InteractionId(0)
                            : new InteractionId(Convert.ToUInt32(attrVal, CultureInfo.InvariantCulture));
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="InteractionType"/> of the monitored interaction.
        /// </summary>
        /// <value>The <see cref="InteractionType"/> of the monitored interaction.</value>
        public InteractionType MonitoredInteractionType
        {
            get
            {
                using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
                using (TraceContext.InteractionId.create(InteractionId.WireId))
                {
                    try
                    {
                        string attrVal = GetWatchedStringAttributeImpl(AttributeKey.TargetMediaType);
                        // The raw media-type text is mapped by the base class conversion.
                        return ToInteractionType(attrVal);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        #endregion
    }
}
