using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Read-Write directory phone number.
    /// </summary>
    public class EditableDirectoryPhoneNumber : DirectoryPhoneNumber
    {
        /// <summary>
        /// Creates a new editable directory phone number.
        /// </summary>
        public EditableDirectoryPhoneNumber()
            : base("", "", false, "", "", ContactProperty.None)
        {
        }

        /// <summary>
        /// Creates a new editable directory phone number based on the specified phone number.
        /// </summary>
        /// <param name="directoryPhoneNumber">The directory phone number.</param>
        public EditableDirectoryPhoneNumber(DirectoryPhoneNumber directoryPhoneNumber)
            : base(directoryPhoneNumber == null ? "" : directoryPhoneNumber.PhoneNumber,
                    directoryPhoneNumber == null ? "" : directoryPhoneNumber.Extension,
                    directoryPhoneNumber != null && directoryPhoneNumber.AutodialExtension,
                    directoryPhoneNumber == null ? "" : directoryPhoneNumber.DisplayString,
                    directoryPhoneNumber == null ? "" : directoryPhoneNumber.DialString,
                    directoryPhoneNumber == null ? ContactProperty.None : directoryPhoneNumber.ContactProperty)
        {
            // Runs only after the base constructor, which is why that call swaps null for empty
            // values. The null check then still throws.
            PELMEDEX.Guard.ArgumentNotNull(directoryPhoneNumber, "directoryPhoneNumber");
        }

        /// <summary>
        /// Gets or sets the phone number. For example: 5551234567
        /// </summary>
        /// <value>The phone number.</value>
        public new string PhoneNumber
        {
            // Changing the number or extension does not update DisplayString or DialString, which
            // stay as they were set when the object was built.
            get { return _PhoneNumber; }
            set { _PhoneNumber = value; }
        }
        /// <summary>
        /// Gets or sets the extension. For example: 1234.
        /// </summary>
        /// <value>The extension.</value>
        public new string Extension
        {
            get { return _Extension; }
            set { _Extension = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the extension should be dialed immediately.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the extension should be dialed immediately; otherwise, <c>false</c>.
        /// </value>
        public new bool AutodialExtension
        {
            get { return _AutodialExtension; }
            set { _AutodialExtension = value; }
        }
        /// <summary>
        /// Gets the display string. For example: (555) 555-1234 x1234.
        /// </summary>
        /// <value>The display string.</value>
        public new string DisplayString
        {
            get { return base.DisplayString; }
        }
        /// <summary>
        /// Gets the dial string. For example: "5551234567p1234".
        /// </summary>
        /// <value>The dial string.</value>
        public new string DialString
        {
            get { return base.DialString; }
        }
    }
}
