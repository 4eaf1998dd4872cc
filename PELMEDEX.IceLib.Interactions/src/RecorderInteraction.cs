using System;
using System.Globalization;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents a recorder interaction.
    /// </summary>
    public class RecorderInteraction : Interaction
    {
        /// <summary>
        /// Constructs a RecorderInteraction instance.
        /// </summary>
        /// <param name="interactionsManager">The interactions manager to which the new interaction belongs.</param>
        /// <param name="interactionId">The interaction ID.</param>
        public RecorderInteraction(InteractionsManager interactionsManager, InteractionId interactionId)
            : base(interactionsManager, interactionId)
        {
        }

        /// <summary>
        /// Constructs a RecorderInteraction instance.
        /// </summary>
        /// <param name="interactionsManager">The interactions manager to which the new interaction belongs.</param>
        /// <param name="interactionId">The interaction ID.</param>
        /// <param name="cache">Cached interaction.</param>
        internal RecorderInteraction(InteractionsManager interactionsManager, InteractionId interactionId, InteractionCache cache)
            : base(interactionsManager, interactionId, cache)
        {
        }

        /// <summary>
        /// The interaction id of the interaction that the recorder interaction is recording.
        /// </summary>
        public InteractionId RecordedInteractionId
        {
            get
            {
                using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
                using (TraceContext.InteractionId.create(InteractionId.WireId))
                {
                    try
                    {
                        string recordedInteractionId = GetWatchedStringAttributeImpl(AttributeKey.RecordedObjectId);
                        if (string.IsNullOrEmpty(recordedInteractionId))
                        {
                            // A missing or empty attribute gives InteractionId 0 instead of an
                            // error.
                            return new InteractionId(0);
                        }
                        // Parsed with invariant culture as an unsigned 32-bit number. Text that is
                        // not numeric, or is too large, throws and is traced and thrown again.
                        return new InteractionId(Convert.ToUInt32(recordedInteractionId, CultureInfo.InvariantCulture));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, "Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The media type of the interaction that the recorder interaction is recording.
        /// </summary>
        public InteractionType RecordedInteractionType
        {
            get
            {
                using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
                using (TraceContext.InteractionId.create(InteractionId.WireId))
                {
                    try
                    {
                        // The raw attribute string goes through ToInteractionType; an empty value
                        // is passed in as it is.
                        string recordedTargetInteractionType = GetWatchedStringAttributeImpl(AttributeKey.TargetMediaType);

                        return ToInteractionType(recordedTargetInteractionType);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, "Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The file where the recorder interaction in recording the parent interaction media.
        /// </summary>
        public String RecordedFileName
        {
            get
            {
                using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
                using (TraceContext.InteractionId.create(InteractionId.WireId))
                {
                    try
                    {
                        return GetWatchedStringAttributeImpl(AttributeKey.RecordFileName);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, "Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Interaction attribute names
    /// </summary>
    public abstract class RecorderInteractionAttributeName : InteractionAttributeName
    {
        /// <summary>
        /// With an internal constructor, no type outside this assembly can derive from this class.
        /// The class only exists to hold attribute name constants.
        /// </summary>
        internal RecorderInteractionAttributeName() { }
        /// <summary>
        /// The interaction id of the interaction that the recorder interaction is recording.
        /// </summary>
        public static readonly string RecordedInteractionId = AttributeKey.RecordedObjectId.Name;
        /// <summary>
        /// The media type of the interaction that the recorder interaction is recording.
        /// </summary>
        public static readonly string RecordedInteractionType = AttributeKey.TargetMediaType.Name;
        /// <summary>
        /// The file where the recorder interaction in recording the parent interaction media.
        /// </summary>
        public static readonly string RecordedFileName = AttributeKey.RecordFileName.Name;
    }
}
