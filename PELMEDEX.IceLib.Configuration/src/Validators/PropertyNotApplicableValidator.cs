/*
 * Validator that accepts every input, whether undefined, a single value or a collection, and
 * supplies a localized error message that can name an object type.
 */
using System;
using System.Globalization;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// Used to determine whether or not a WireProtocol value should be valid since it doesn't actually effect the WireProtocol.
    /// </summary>
    public class PropertyNotApplicableValidator : Validator
    {
        internal PropertyNotApplicableValidator(string id) : base(id)
        {
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "PROPERTY_NOT_APPLICABLE_VALIDATOR_ERROR");
        }

        /// <summary>
        /// A null or empty objectType falls back to the plain message; otherwise the type fills the
        /// first placeholder of the resource string, formatted with the current culture.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            if (String.IsNullOrEmpty(objectType))
                return GetValidationIssueDisplayMessage(cultureInfo);

            return String.Format(Localization.LoadString(cultureInfo, "PROPERTY_NOT_APPLICABLE_VALIDATOR_ERROR_WITH_OBJECT_TYPE"), objectType); 
        }

        internal override bool ValidateNotDefined()
        {
            return true;
        }

        /// <summary>
        /// Any value, including null or empty, is accepted.
        /// </summary>
        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            return true;
        }

        /// <summary>
        /// Any collection passes without its items being examined.
        /// </summary>
        internal override bool ValidateWireProtocolValueCollection(System.Collections.Generic.ICollection<string> wireProtocolValueCollection)
        {
            return true;
        }

        public override string ToString()
        {
            return "[PropertyNotApplicable: Id='" + Id + "']";
        }
    }
}
