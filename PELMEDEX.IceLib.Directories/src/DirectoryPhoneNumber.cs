/*
 * Read-only view of one phone number from a directory entry: the number, extension, whether the
 * extension is auto-dialed, its display and dial forms, and the contact property it came from. The
 * fields are internal so that code in this assembly, such as EditableDirectoryPhoneNumber, can
 * write them while the public surface only reads.
 */
using PELMEDEX.IceLib.Internal;
using System.Diagnostics.CodeAnalysis;

namespace PELMEDEX.IceLib.Directories
{
    public class DirectoryPhoneNumber
    {
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "IceLib compat")]
        internal string _PhoneNumber;
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "IceLib compat")]
        internal string _Extension;
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "IceLib compat")]
        internal bool _AutodialExtension;
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "IceLib compat")]
        internal string _DisplayString;
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "IceLib compat")]
        internal string _DialString;
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "IceLib compat")]
        internal ContactProperty _ContactProperty;
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "IceLib compat")]
        internal bool _IsEmpty;

        /// <summary>
        /// Builds the empty placeholder: every string is empty, the property is None and IsEmpty is
        /// true.
        /// </summary>
        internal DirectoryPhoneNumber()
        {
            _PhoneNumber = string.Empty;
            _Extension = string.Empty;
            _AutodialExtension = false;
            _DisplayString = string.Empty;
            _DialString = string.Empty;
            _ContactProperty = ContactProperty.None;
            _IsEmpty = true;
        }
        /// <summary>
        /// Stores the values as given, null included, and marks the number non-empty even when
        /// every string passed is empty, as in EditableDirectoryPhoneNumber's parameterless
        /// constructor.
        /// </summary>
        internal DirectoryPhoneNumber(string phoneNumber, string extension, bool autoDialExtension, string displayString,
                string dialString, ContactProperty contactProperty)
        {
            _PhoneNumber = phoneNumber;
            _Extension = extension;
            _AutodialExtension = autoDialExtension;
            _DisplayString = displayString;
            _DialString = dialString;
            _ContactProperty = contactProperty;
            _IsEmpty = false;
        }

        /// <summary>
        /// Tells which constructor built the object, not whether its strings hold text.
        /// </summary>
        public bool IsEmpty
        {
            get { return _IsEmpty; }
        }
        public string PhoneNumber
        {
            get { return _PhoneNumber; }
        }
        public string Extension
        {
            get { return _Extension; }
        }
        public bool AutodialExtension
        {
            get { return _AutodialExtension; }
        }
        public string DisplayString
        {
            get { return _DisplayString; }
        }
        public string DialString
        {
            get { return _DialString; }
        }
        public ContactProperty ContactProperty
        {
            get { return _ContactProperty; }
        }
        /// <summary>
        /// Returns the display form, which is null if the constructor was given null for it.
        /// </summary>
        public override string ToString()
        {
            return DisplayString;
        }
    }
}
