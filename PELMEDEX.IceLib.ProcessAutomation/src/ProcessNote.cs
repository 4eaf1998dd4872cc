/*
 * Holds one note tied to a user and a moment in time. The timestamp string is parsed once in the
 * constructor with the format in ProcessManager._IsoDateTimeFormatDefaults under the invariant
 * culture. Two notes are equal when their user ids and texts match without regard to case and
 * their timestamps match exactly.
 */
using System;
using System.Globalization;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    internal class ProcessNote
    {
        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="dateTime">In ISO-8601 UTC format as "yyyyMMddThhmmssZ" (no clock tick detail)</param>
        /// <param name="note"></param>
        internal ProcessNote(string userId, string dateTime, string note)
        {
            _UserId = userId;
            // ParseExact throws a FormatException when the string does not match the expected
            // format, and an ArgumentNullException when it is null, so no note is ever built with
            // a bad timestamp.
            _DateTime = DateTime.ParseExact(dateTime, ProcessManager._IsoDateTimeFormatDefaults,
                CultureInfo.InvariantCulture, DateTimeStyles.None);
            _Note = note;
        }

        // Parameters
        internal string _UserId = string.Empty;
        internal DateTime _DateTime = DateTime.MinValue;
        internal string _Note = string.Empty;

        #region Interface

        public string UserId
        {
            get { return _UserId; }
        }

        public string Note
        {
            get { return _Note; }
        }

        public DateTime DateTime
        {
            get { return _DateTime; }
        }

        #endregion

        #region overrides

        public override bool Equals(object obj)
        {
            var pn = obj as ProcessNote;
            if (pn == null)
                return false;

            // Compare with ignoreCase true makes "Bob" and "bob" equal, and the DateTime
            // inequality compares ticks, so two notes one second apart are never equal.
            if (string.Compare(_UserId, pn._UserId, true) != 0 ||
                _DateTime != pn._DateTime ||
                string.Compare(_Note, pn._Note, true) != 0)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return _UserId.GetHashCode() ^ _DateTime.GetHashCode() ^ _Note.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("Associated Interaction: userId={0}, time={1}, userId={2}",
                _UserId, _DateTime, _Note);
        }

        #endregion
    }
}
