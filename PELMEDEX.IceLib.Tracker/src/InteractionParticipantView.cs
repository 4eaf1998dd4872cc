/*
 * Holds one participant row as a mutable set of properties, each a plain getter and setter over
 * its own private field with no checks, conversion or events. The parameterless constructor sets
 * nothing, so every member starts out null until code fills it, and the nullable value types keep
 * an unfilled number, date or flag apart from zero, the minimum DateTime or false. Equals is not
 * overridden, so two instances holding the same values still compare as different objects.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// One participant of an interaction segment: who took part, in which role, for how long,
    /// whether it was recorded and how it ended.
    /// </summary>
    public class InteractionParticipantView
    {
        private string _LastName;
        private string _FirstName;
        private string _MiddleName;
        private string _OrganizationName;
        private string _OrganizationId;
        private string _InteractionParticipantId;
        private string _IndividualId;
        /// <summary>
        /// Kept as a raw number; nothing here maps it to a named role or checks its range.
        /// </summary>
        private long? _Role;
        private DateTime? _StartDateTime;
        /// <summary>
        /// Duration and the two recording offsets are stored as given: this class states no unit
        /// for them, does not relate them to Duration and does not check that the stop offset
        /// follows the start offset.
        /// </summary>
        private long? _Duration;
        private string _CallIdKey;
        private bool? _IsRecorded;
        private long? _RecordingStartOffset;
        private long? _RecordingStopOffset;
        private string _InteractionAddressValue;
        private string _DisplayName;
        private string _StationName;
        /// <summary>
        /// The property below shares its name with its enum type. C# binds that name to the type
        /// where a type is expected and to the property in expressions, so this field and other
        /// members can still name the enum.
        /// </summary>
        private HowEnded? _HowEnded;
        private string _WrapUpCode;
        /// <summary>
        /// Stored as given; no member here applies it to StartDateTime.
        /// </summary>
        private long? _DateOffset;

        public InteractionParticipantView() { }

        public string LastName
        {
            get { return _LastName; }
            set { _LastName = value; }
        }

        public string FirstName
        {
            get { return _FirstName; }
            set { _FirstName = value; }
        }

        public string MiddleName
        {
            get { return _MiddleName; }
            set { _MiddleName = value; }
        }

        public string OrganizationName
        {
            get { return _OrganizationName; }
            set { _OrganizationName = value; }
        }

        public string OrganizationId
        {
            get { return _OrganizationId; }
            set { _OrganizationId = value; }
        }

        public string InteractionParticipantId
        {
            get { return _InteractionParticipantId; }
            set { _InteractionParticipantId = value; }
        }

        public string IndividualId
        {
            get { return _IndividualId; }
            set { _IndividualId = value; }
        }

        public long? Role
        {
            get { return _Role; }
            set { _Role = value; }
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

        public string CallIdKey
        {
            get { return _CallIdKey; }
            set { _CallIdKey = value; }
        }

        public bool? IsRecorded
        {
            get { return _IsRecorded; }
            set { _IsRecorded = value; }
        }

        public long? RecordingStartOffset
        {
            get { return _RecordingStartOffset; }
            set { _RecordingStartOffset = value; }
        }

        public long? RecordingStopOffset
        {
            get { return _RecordingStopOffset; }
            set { _RecordingStopOffset = value; }
        }

        public string InteractionAddressValue
        {
            get { return _InteractionAddressValue; }
            set { _InteractionAddressValue = value; }
        }

        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        public string StationName
        {
            get { return _StationName; }
            set { _StationName = value; }
        }

        public HowEnded? HowEnded
        {
            get { return _HowEnded; }
            set { _HowEnded = value; }
        }

        public string WrapUpCode
        {
            get { return _WrapUpCode; }
            set { _WrapUpCode = value; }
        }

        public long? DateOffset
        {
            get { return _DateOffset; }
            set { _DateOffset = value; }
        }
    }
}
