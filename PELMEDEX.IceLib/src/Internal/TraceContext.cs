/*
 * Gives trace lines their context attributes. Each nested tracer type pairs one fixed attribute
 * name with a value from the caller and passes both to the ContextAttributeTracer base.
 * SessionIdFromSession reads the id from a Session, so callers holding a session do not need to
 * look it up.
 */
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// The context attributes that trace lines carry. Each is opened with <c>create</c> (or its
    /// constructor) in a <c>using</c> block and closed when the block ends.
    /// </summary>
    internal static class TraceContext
    {
        /// <summary>
        /// Opens the SessionId attribute for the given session; a null session traces as 0.
        /// </summary>
        public static ContextAttributeTracer SessionIdFromSession(Session session)
        {
            // The 0L literal makes the conditional's type long, so the attribute value is a boxed
            // long whether a session is given or not.
            return new SessionId(session == null ? 0L : session.SessionId);
        }

        internal sealed class SessionId : ContextAttributeTracer
        {
            /// <summary>
            /// The attribute name is fixed for each class; only the value comes from the caller.
            /// </summary>
            public SessionId(object sessionId) : base("SessionId", sessionId) { }

            /// <summary>
            /// create is a static factory that does the same as the constructor; it returns the
            /// base type, so callers need not name the nested type.
            /// </summary>
            public static ContextAttributeTracer create(object sessionId)
            {
                return new SessionId(sessionId);
            }
        }

        /// <summary>
        /// Follows the same pattern as SessionId, for a task id.
        /// </summary>
        internal sealed class IceLibTaskId : ContextAttributeTracer
        {
            public IceLibTaskId(object taskId) : base("IceLibTaskId", taskId) { }

            public static ContextAttributeTracer create(object taskId)
            {
                return new IceLibTaskId(taskId);
            }
        }

        internal sealed class InteractionId : ContextAttributeTracer
        {
            public InteractionId(object interactionId) : base("InteractionId", interactionId) { }

            public static ContextAttributeTracer create(object interactionId)
            {
                return new InteractionId(interactionId);
            }
        }

        internal sealed class ScopedQueueName : ContextAttributeTracer
        {
            public ScopedQueueName(object queueName) : base("ScopedQueueName", queueName) { }

            public static ContextAttributeTracer create(object queueName)
            {
                return new ScopedQueueName(queueName);
            }
        }

        internal sealed class AttributeMonitorId : ContextAttributeTracer
        {
            public AttributeMonitorId(object attributeMonitorId) : base("AttributeMonitorId", attributeMonitorId) { }

            public static ContextAttributeTracer create(object attributeMonitorId)
            {
                return new AttributeMonitorId(attributeMonitorId);
            }
        }
    }
}
