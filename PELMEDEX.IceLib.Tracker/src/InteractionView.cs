/*
 * Carries one interaction row as a mutable property bag whose setters store values unchanged, with
 * nothing derived, checked or raised. The two sides use parallel members that differ only by the
 * suffix 1 or 2, so code that fills or reads one side has a matching member for the other. Nothing
 * here fills one side from the other or ties either side to a role in the interaction. A new
 * instance has every member null.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Flat row of an interaction search: the segment and its two sides (1 and 2), each with name,
    /// IC user, station, organization, display name and interaction address.
    /// </summary>
    public class InteractionView
    {
        private string _Id;
        /// <summary>
        /// TypeId and Type are held separately and are not kept in step: setting one leaves the
        /// other as it was.
        /// </summary>
        private long? _ConferenceId;
        private long? _TypeId;
        private string _Type;
        /// <summary>
        /// The property shares its name with the enum type. C# binds the name to the type where a
        /// type is expected and to the property in expressions, so both stay usable here.
        /// </summary>
        private SegmentTypes? _SegmentTypes;
        private DateTime? _StartDateTime;
        private long? _Duration;
        /// <summary>
        /// Kept apart from StartDateTime; the getter returns it unchanged and nothing here combines
        /// the two.
        /// </summary>
        private long? _DateOffset;
        private string _LastName1;
        private string _FirstName1;
        /// <summary>
        /// The user id is held as a string, unlike the numeric ids above. Empty and null stay
        /// distinct because the setter stores the value exactly as given.
        /// </summary>
        private string _ICUserId1;
        private string _StationName1;
        private string _OrganizationName1;
        private string _DisplayName1;
        private string _InteractionAddressValue1;
        private string _LastName2;
        private string _FirstName2;
        private string _ICUserId2;
        private string _StationName2;
        private string _OrganizationName2;
        private string _DisplayName2;
        private string _InteractionAddressValue2;

        /// <summary>
        /// Sets no field, so a row that is built here and then only partly filled keeps null in
        /// every member it skips, including the value-type ones.
        /// </summary>
        public InteractionView() { }

        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public long? ConferenceId
        {
            get { return _ConferenceId; }
            set { _ConferenceId = value; }
        }

        public long? TypeId
        {
            get { return _TypeId; }
            set { _TypeId = value; }
        }

        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public SegmentTypes? SegmentTypes
        {
            get { return _SegmentTypes; }
            set { _SegmentTypes = value; }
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

        public long? DateOffset
        {
            get { return _DateOffset; }
            set { _DateOffset = value; }
        }

        public string LastName1
        {
            get { return _LastName1; }
            set { _LastName1 = value; }
        }

        public string FirstName1
        {
            get { return _FirstName1; }
            set { _FirstName1 = value; }
        }

        public string ICUserId1
        {
            get { return _ICUserId1; }
            set { _ICUserId1 = value; }
        }

        public string StationName1
        {
            get { return _StationName1; }
            set { _StationName1 = value; }
        }

        public string OrganizationName1
        {
            get { return _OrganizationName1; }
            set { _OrganizationName1 = value; }
        }

        public string DisplayName1
        {
            get { return _DisplayName1; }
            set { _DisplayName1 = value; }
        }

        public string InteractionAddressValue1
        {
            get { return _InteractionAddressValue1; }
            set { _InteractionAddressValue1 = value; }
        }

        public string LastName2
        {
            get { return _LastName2; }
            set { _LastName2 = value; }
        }

        public string FirstName2
        {
            get { return _FirstName2; }
            set { _FirstName2 = value; }
        }

        public string ICUserId2
        {
            get { return _ICUserId2; }
            set { _ICUserId2 = value; }
        }

        public string StationName2
        {
            get { return _StationName2; }
            set { _StationName2 = value; }
        }

        public string OrganizationName2
        {
            get { return _OrganizationName2; }
            set { _OrganizationName2 = value; }
        }

        public string DisplayName2
        {
            get { return _DisplayName2; }
            set { _DisplayName2 = value; }
        }

        public string InteractionAddressValue2
        {
            get { return _InteractionAddressValue2; }
            set { _InteractionAddressValue2 = value; }
        }
    }
}
