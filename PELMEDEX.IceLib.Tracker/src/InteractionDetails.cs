/*
 * Bundles an InteractionSegment with three lists: participant views, annotation views and tracker
 * attribute views. Only this assembly can build it, and it is the payload of
 * GetInteractionDetailsCompletedEventArgs. Each list is exposed only as a new read-only wrapper on
 * every access.
 */
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Tracker
{
    public class InteractionDetails
    {
        private readonly InteractionSegment _InteractionSegment;
        private readonly Collection<InteractionParticipantView> _ParticipantViews;
        private readonly Collection<AnnotationView> _AnnotationViews;
        private readonly Collection<TrackerAttributeView> _TrackerAttributeViews;

        public InteractionSegment InteractionSegment
        {
            get
            {
                return _InteractionSegment;
            }
        }

        public ReadOnlyCollection<InteractionParticipantView> ParticipantViews
        {
            get
            {
                // Each access wraps the stored list in a new ReadOnlyCollection. Callers cannot
                // add or remove items, and a null list passed to the constructor makes this getter
                // throw ArgumentNullException.
                return new ReadOnlyCollection<InteractionParticipantView>(_ParticipantViews);
            }
        }

        public ReadOnlyCollection<AnnotationView> AnnotationViews
        {
            get
            {
                return new ReadOnlyCollection<AnnotationView>(_AnnotationViews);
            }
        }

        public ReadOnlyCollection<TrackerAttributeView> TrackerAttributeViews
        {
            get
            {
                return new ReadOnlyCollection<TrackerAttributeView>(_TrackerAttributeViews);
            }
        }

        private InteractionDetails() { }

        /// <summary>
        /// Stores the references without copying or null checks. Later changes to the passed
        /// Collection objects show through the read-only views.
        /// </summary>
        internal InteractionDetails(InteractionSegment interactionSegment,
                                   Collection<InteractionParticipantView> participantViews,
                                   Collection<AnnotationView> annotationViews, 
                                   Collection<TrackerAttributeView> trackerAttributeViews)
        {
            _InteractionSegment = interactionSegment;
            _ParticipantViews = participantViews;
            _AnnotationViews = annotationViews;
            _TrackerAttributeViews = trackerAttributeViews;
        }
    }
}
