/*
 * Validator that accepts undefined values, single values and collections alike, and contributes a
 * localized error message and a debug string carrying its id.
 */
using System.Globalization;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// Validates whether or not a BotLanguageInformation ObjectId exists in Configuration Manager.
    /// </summary>
    public class ExistingLanguageValuesValidator : Validator
    {
        internal ExistingLanguageValuesValidator(string id) : base(id)
        {
        }

        /// <summary>
        /// The message comes from a single resource key, with no placeholders filled.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "EXISTING_LANGUAGEVALUES_VALIDATOR_ERROR");
        }

        internal override bool ValidateNotDefined()
        {
            return true;
        }

        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            return true;
        }

        /// <summary>
        /// Returns true for any collection, including an empty one.
        /// </summary>
        internal override bool ValidateWireProtocolValueCollection(System.Collections.Generic.ICollection<string> wireProtocolValueCollection)
        {
            return true;
        }

        public override string ToString()
        {
            return "[ExistingLanguageValues: Id='" + Id + "']";
        }
    }
}
