/*
 * Turns an interaction's segments into transfer events. GetInteractionEvents picks the segments
 * whose end code names a local or a remote transfer, and times each event from the first segment's
 * server time. The private constructor means events are only ever made by that method.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELMEDEX.IceLib.Reporting.Interactions.Details
{
    /// <summary>
    /// Interaction event that occurred for an interaction. 
    /// </summary>
    public class InteractionEvent
    {
        internal static IEnumerable<InteractionEvent> GetInteractionEvents(Interaction interaction)
        {
            // An interaction with no segments gives no events, and this check keeps the First()
            // call below from throwing.
            if (!interaction.Segments.Any())
            {
                return Enumerable.Empty<InteractionEvent>();
            }

            // The first segment's server time is time zero for every event.
            var interactionStartTime = interaction.Segments.First().ServerTime;

            // Both spellings of each end code match. Union yields the local transfers first,
            // ordered by time, and then the remote transfers, ordered by time.
            return
                Enumerable.Empty<InteractionEvent>().Union(
                    (from s in interaction.Segments
                     where s.EndCode == "LocalTransfer" || s.EndCode == "Local Transfer"
                     select new InteractionEvent(GetTimeFromInteractionStart(s, interactionStartTime), InteractionEventType.LocalTransfer, "Local Transfer")).OrderBy(e => e.TimeFromInteractionStart)).Union(
                        (from s in interaction.Segments
                         where s.EndCode == "RemoteTransfer" || s.EndCode == "Remote Transfer"
                         select new InteractionEvent(GetTimeFromInteractionStart(s, interactionStartTime), InteractionEventType.RemoteTransfer, "Remote Transfer")).OrderBy(e => e.TimeFromInteractionStart));
        }

        private static int GetTimeFromInteractionStart(InteractionSegment interactionSegment, DateTime interactionStartTime)
        {
            // The event falls at the end of its segment. For example, a segment starting 3,000 ms
            // after the first one, with a Duration of 1,500, gives 4,500. The cast drops any
            // fraction of a millisecond.
            return (int)(interactionSegment.ServerTime - interactionStartTime).TotalMilliseconds + interactionSegment.Duration;
        }

        private InteractionEvent(int timeFromInteractionStart, InteractionEventType eventType, string name)
        {
            TimeFromInteractionStart = timeFromInteractionStart;
            EventType = eventType;
            Name = name;
        }

        /// <summary>
        /// Time since the beginning of the interaction that this event occurred (milliseconds).
        /// </summary>
        public int TimeFromInteractionStart { get; private set; }

        /// <summary>
        /// Interaction event type.
        /// </summary>
        public InteractionEventType EventType { get; private set; }

        /// <summary>
        /// Event name.
        /// </summary>
        public string Name { get; private set; }
    }
}
