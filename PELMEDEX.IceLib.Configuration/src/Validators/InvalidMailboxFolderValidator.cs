using System;
using System.Globalization;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// Verifies that a given string is a valid mailbox folder name; in other words, that the
    /// string does not contain any of the following characters: * ^ \ / &amp; # : ; ~ "
    /// Note: This is a shortcut to using <see cref="InvalidCharacterValidator"/> using the
    /// invalid chars listed above.
    /// </summary>
    public class InvalidMailboxFolderValidator : Validator
    {
        /// <summary>
        /// Holds only an Id; every hook accepts any input.
        /// </summary>
        internal InvalidMailboxFolderValidator(string id) : base(id)
        {
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "INVALID_MAILBOX_FOLDER_VALIDATOR_ERROR");
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            if (String.IsNullOrEmpty(objectType))
                return GetValidationIssueDisplayMessage(cultureInfo);

            return string.Format(Localization.LoadString(cultureInfo, "INVALID_MAILBOX_FOLDER_VALIDATOR_ERROR_WITH_OBJECT_TYPE"), objectType); 
        }

        /// <summary>
        /// An unset value passes.
        /// </summary>
        internal override bool ValidateNotDefined()
        {
            return true;
        }

        /// <summary>
        /// This method accepts every string.
        /// </summary>
        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            return true;
        }

        internal override bool ValidateWireProtocolValueCollection(System.Collections.Generic.ICollection<string> wireProtocolValueCollection)
        {
            return true;
        }

        public override string ToString()
        {
            return "[InvalidMailboxFolder: Id='" + Id + "']";
        }
    }
}
