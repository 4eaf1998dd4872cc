/*
 * Rejects wire protocol values that contain any character from a configured set. It checks single
 * values and, value by value, whole collections. A null or empty set, or an empty value, is always
 * accepted, so the validator does nothing until characters are configured. Error messages come
 * from resources and can name an object type.
 */
using System.Globalization;
using System.Linq;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// Validates a wire protocol value string to ensure that InvalidCharacters are not contained in the string.
    /// </summary>
    public class InvalidCharacterValidator : Validator
    {
        /// <summary>
        /// Each character in this string is forbidden, and null or empty disables the check. The
        /// constructor stores it without validation.
        /// </summary>
        private readonly string _InvalidCharacters;

        /// <summary>
        /// Constructs an InvalidCharacterValidator object.
        /// </summary>
        /// <param name="id">Id of the InvalidCharacterValidator.</param>
        /// <param name="invalidCharacters">InvalidCharacters used to validate string.</param>
        public InvalidCharacterValidator(string id, string invalidCharacters)
            : base(id)
        {
            _InvalidCharacters = invalidCharacters;
        }

        /// <summary>
        /// Invalid characters associated with this validator.
        /// </summary>
        public string InvalidCharacters
        {
            get
            {
                return _InvalidCharacters;
            }
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "INVALID_CHARACTER_VALIDATOR_ERROR");
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            if (string.IsNullOrEmpty(objectType))
                return GetValidationIssueDisplayMessage(cultureInfo);

            return System.String.Format(Localization.LoadString(cultureInfo, "INVALID_CHARACTER_VALIDATOR_ERROR_WITH_OBJECT_TYPE"), objectType);
        }

        internal override bool ValidateNotDefined()
        {
            return true;
        }

        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            if (string.IsNullOrEmpty(_InvalidCharacters) ||
                string.IsNullOrEmpty(wireProtocolValue))
                return true;

            return _InvalidCharacters.All(character => wireProtocolValue.IndexOf(character) == -1);
        }

        /// <summary>
        /// Stops at the first rejected value, and an empty collection passes. A null element also
        /// passes, because ValidateWireProtocolValue accepts null.
        /// </summary>
        internal override bool ValidateWireProtocolValueCollection(System.Collections.Generic.ICollection<string> wireProtocolValueCollection)
        {
            foreach (string wireProtocolValue in wireProtocolValueCollection)
            {
                if (!ValidateWireProtocolValue(wireProtocolValue))
                    return false;
            }

            return true;
        }

        public override string ToString()
        {
            return "[InvalidCharacter: Id='" + Id + "']";
        }
    }
}
