/*
 * Validator that accepts every input, whether undefined, a single value or a collection, and
 * supplies localized error text, with or without an object type, plus a debug string.
 */
using System;
using System.Globalization;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    public class CharacterDelimitedValueValidator : Validator
    {
        internal CharacterDelimitedValueValidator(string id) : base(id)
        {
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "CHARACTER_DELIMITED_VALUE_VALIDATOR_ERROR");
        }

        /// <summary>
        /// When objectType is null or empty this falls back to the plain message; otherwise the
        /// type fills the resource string's first placeholder, formatted with the current culture
        /// since no format provider is passed.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            if (String.IsNullOrEmpty(objectType)) 
                return GetValidationIssueDisplayMessage(cultureInfo);

            return String.Format(Localization.LoadString(cultureInfo, "CHARACTER_DELIMITED_VALUE_VALIDATOR_ERROR_WITH_OBJECT_TYPE"), objectType); 
        }

        internal override bool ValidateNotDefined()
        {
            return true;
        }

        /// <summary>
        /// Returns true whatever the value, including null.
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
            return "[CharacterDelimited: Id='" + Id + "']";
        }
    }
}
