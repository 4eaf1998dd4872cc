using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Reporting.Internal;

namespace PELMEDEX.IceLib.Reporting.Interactions.Details
{
    /// <summary>
    /// Represents an interaction instance.
    /// </summary>
    public class Interaction
    {
        /// <summary>
        /// Every property reads through to this snapshot, so the object reflects the snapshot's
        /// current values.
        /// </summary>
        private readonly InteractionSnapshot _interactionSnapshot;

        /// <summary>
        /// Creates a new instance of the Interaction class.
        /// </summary>
        /// <param name="interactionSnapshot">An instance of an InteractionSnapshot to use as the interaction.</param>
        public Interaction(InteractionSnapshot interactionSnapshot)
        {
            PELMEDEX.Guard.ArgumentNotNull(interactionSnapshot, "interactionSnapshot");

            _interactionSnapshot = interactionSnapshot;
        }

        /// <summary>
        /// The Interaction id.
        /// </summary>
        public string InteractionId { get { return _interactionSnapshot.InteractionId; } }

        /// <summary>
        /// UTC time of the interaction's creation.
        /// </summary>
        public DateTime UtcTime { get { return _interactionSnapshot.InitiationTime; } }

        /// <summary>
        /// Xml containing all the interaction information.
        /// </summary>
        internal string SegmentLog { get { return _interactionSnapshot.SegmentLog; } }

        /// <summary>
        /// Direction of the interaction.
        /// </summary>
        public InteractionSnapshotDirection Direction { get { return _interactionSnapshot.Direction; } }

        /// <summary>
        /// Summary values of interaction available from the server snapshot.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Parameters { get { return _interactionSnapshot.SummaryValues; } }

        /// <summary>
        /// Interaction ID of the interaction snapshot.
        /// The interaction ID is not unique across all interaction snapshots, but
        /// by combining the InteractionIdKey, SiteId, and SequenceNumber, the unique interaction is
        /// identified.
        /// </summary>
        public string InteractionIdKey { get { return _interactionSnapshot.InteractionIdKey; } }

        /// <summary>
        /// Site ID of the interaction snapshot. The site ID combined with the interaction ID and the
        /// sequence number makes up a unique interaction.
        /// </summary>
        public int SiteId { get { return _interactionSnapshot.SiteId; } }

        /// <summary>
        /// Sequence number of the interaction snapshot. Normally 1, if there is failover or the interaction becomes in recovery mode,
        /// this number could be greater than 1. The site ID combined with the interaction ID and the
        /// sequence number makes up a unique interaction.
        /// </summary>
        public int SequenceNumber { get { return _interactionSnapshot.SequenceNumber; } }

        /// <summary>
        /// Disposition of the interaction.
        /// </summary>
        public InteractionSnapshotDisposition DispositionType { get { return _interactionSnapshot.Disposition; } }

        /// <summary>
        /// Media type of the interaction.
        /// </summary>
        public InteractionSnapshotMediaType MediaType { get { return _interactionSnapshot.MediaType; } }

        /// <summary>
        /// Collection of interaction segments for the interaction.
        /// </summary>
        /// <remarks>
        /// The segment log used for the interaction must be in XML format.
        /// String formats are currently not supported.
        /// </remarks>
        public IEnumerable<InteractionSegment> Segments
        {
            // The format is judged only by the first non-whitespace character; anything not
            // starting with '<' yields no segments.
            get
            {
                Func<Interaction, IEnumerable<InteractionSegment>> parser = null;

                if (SegmentLog.TrimStart().StartsWith("<"))
                {
                    parser = SegmentXmlParser.GetInteractionSegments;
                }

                if (parser == null)
                {
                    // Logs the three keys that together identify the interaction, plus the raw
                    // log, because the ID alone is not unique.
                    TraceTopics.Reporting.error("SegmentLog format could not be determined for InteractionIdKey {}, SiteId {}, SequenceNumber {}\nSegmentLog = {}",
                        InteractionIdKey, SiteId, SequenceNumber, SegmentLog);
                    return Enumerable.Empty<InteractionSegment>();
                }

                // Parsed segments are cached per interaction, so repeated reads of Segments and
                // the derived party collections don't parse again.
                return Memoizer.GetCachedValue(parser, this);
            }
        }

        /// <summary>
        /// Collection of "LocalParty" names found in segment "Local Party" parameters.
        /// </summary>
        public IEnumerable<LocalParty> LocalParties { get { return Segments.SelectMany(s => s.LocalParties); } }

        /// <summary>
        /// Collection of conference parties found in segment "ConferenceParties" parameters.
        /// </summary>
        public IEnumerable<ConferenceParty> ConferenceParties { get { return Segments.SelectMany(s => s.ConferenceParties); } }

        /// <summary>
        /// Collection of events that occurred for the interaction.
        /// </summary>
        public IEnumerable<InteractionEvent> Events
        {
            // Events are computed from Segments and cached per interaction in the same way.
            get
            {
                Func<Interaction, IEnumerable<InteractionEvent>> eventGetter = InteractionEvent.GetInteractionEvents;
                return Memoizer.GetCachedValue(eventGetter, this);
            }
        }

    }
}
