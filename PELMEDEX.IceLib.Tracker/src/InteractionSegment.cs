/*
 * A mutable data holder with one property over each private backing field. Each property only gets
 * and sets its field, with no validation and no side effects. Most setters are public so callers
 * can fill a segment field by field. ModifyDateTime and Version have internal setters, so outside
 * this assembly they are read-only and only library code can assign them.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// The tracker's record of one interaction segment. Every field is nullable, so "not returned"
    /// is distinct from a default value.
    /// </summary>
    public class InteractionSegment
    {
        /// <summary>
        /// Strings hold null until a value is assigned, and an empty string is stored as given, so
        /// both null and "" must be handled where these are read.
        /// </summary>
        private string _Id;
        private long? _TypeId;
        private string _PreviousInteractionId;
        private string _NextInteractionId;
        private long? _ConferenceId;
        private bool? _IsPrivate;
        private string _SegmentLog;
        /// <summary>
        /// The nullable wrapper means SegmentTypes is a value type. The property shares its name
        /// with that type, which C# allows, and inside this class a bare SegmentTypes is resolved
        /// by context.
        /// </summary>
        private SegmentTypes? _SegmentTypes;
        private DateTime? _InteractionInstantiatedDateTime;
        /// <summary>
        /// Date-time values are stored exactly as assigned. No time-zone or Kind conversion happens
        /// here, so any normalisation is up to whoever sets them.
        /// </summary>
        private DateTime? _StartDateTime;
        private long? _Duration;
        private long? _Direction;
        private string _Workgroup;
        private string _EmailSubject;
        private long? _EmailPriority;
        private string _EmailCc;
        private string _AccountCode;
        private long? _DateOffset;
        private long? _SiteId;
        private string _ApplicationIncidentId;
        private DateTime? _ModifyDateTime;
        private long? _Version;

        /// <summary>
        /// Leaves every field null. A new segment therefore reports every field as not returned
        /// until something assigns it.
        /// </summary>
        public InteractionSegment() { }

        /// <summary>
        /// Setters such as this one store the value unchanged. No trimming, no format check and no
        /// cross-field consistency rule is applied anywhere in the class.
        /// </summary>
        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public long? TypeId
        {
            get { return _TypeId; }
            set { _TypeId = value; }
        }

        public string PreviousInteractionId
        {
            get { return _PreviousInteractionId; }
            set { _PreviousInteractionId = value; }
        }

        public string NextInteractionId
        {
            get { return _NextInteractionId; }
            set { _NextInteractionId = value; }
        }

        public long? ConferenceId
        {
            get { return _ConferenceId; }
            set { _ConferenceId = value; }
        }

        public bool? IsPrivate
        {
            get { return _IsPrivate; }
            set { _IsPrivate = value; }
        }

        public string SegmentLog
        {
            get { return _SegmentLog; }
            set { _SegmentLog = value; }
        }

        public SegmentTypes? SegmentTypes
        {
            get { return _SegmentTypes; }
            set { _SegmentTypes = value; }
        }

        public DateTime? InteractionInstantiatedDateTime
        {
            get { return _InteractionInstantiatedDateTime; }
            set { _InteractionInstantiatedDateTime = value; }
        }

        public DateTime? StartDateTime
        {
            get { return _StartDateTime; }
            set { _StartDateTime = value; }
        }

        public long? Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }

        public long? Direction
        {
            get { return _Direction; }
            set { _Direction = value; }
        }

        public string Workgroup
        {
            get { return _Workgroup; }
            set { _Workgroup = value; }
        }

        public string EmailSubject
        {
            get { return _EmailSubject; }
            set { _EmailSubject = value; }
        }

        public long? EmailPriority
        {
            get { return _EmailPriority; }
            set { _EmailPriority = value; }
        }

        public string EmailCc
        {
            get { return _EmailCc; }
            set { _EmailCc = value; }
        }

        public string AccountCode
        {
            get { return _AccountCode; }
            set { _AccountCode = value; }
        }

        public long? DateOffset
        {
            get { return _DateOffset; }
            set { _DateOffset = value; }
        }

        public long? SiteId
        {
            get { return _SiteId; }
            set { _SiteId = value; }
        }

        public string ApplicationIncidentId
        {
            get { return _ApplicationIncidentId; }
            set { _ApplicationIncidentId = value; }
        }

        /// <summary>
        /// The internal setter makes this read-only to code outside the assembly. Assigning it from
        /// an external caller will not compile.
        /// </summary>
        public DateTime? ModifyDateTime
        {
            get { return _ModifyDateTime; }
            internal set { _ModifyDateTime = value; }
        }

        /// <summary>
        /// Like ModifyDateTime, the setter is internal, so external callers can read the version
        /// but not change it.
        /// </summary>
        public long? Version
        {
            get { return _Version; }
            internal set { _Version = value; }
        }
    }
}
