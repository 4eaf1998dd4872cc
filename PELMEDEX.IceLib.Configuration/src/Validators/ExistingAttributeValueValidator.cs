/*
 * Holds a class type name and an attribute name for an existing-value check. It accepts undefined
 * values and single values and rejects every collection. Both names must be non-null at
 * construction, and the error message names only the class type.
 */
using System;
using System.Globalization;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// Validates whether or not an attribute value for a specific class exists in Configuration Manager.
    /// </summary>
    public class ExistingAttributeValueValidator : Validator
    {
        /// <summary>
        /// Non-null; it is substituted into the error message and shown by ToString.
        /// </summary>
        private readonly string _ClassTypeName;
        /// <summary>
        /// Non-null; it appears only in ToString output.
        /// </summary>
        private readonly string _AttributeName;

        internal ExistingAttributeValueValidator(string id, string classTypeName, string attributeName) : base(id)
        {
            PELMEDEX.Guard.ArgumentNotNull(classTypeName, "classTypeName");
            PELMEDEX.Guard.ArgumentNotNull(attributeName, "attributeName");
            
            _ClassTypeName = classTypeName;
            _AttributeName = attributeName;
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            string displayMessage = Localization.LoadString(cultureInfo, "EXISTING_ATTRIBUTEVALUE_VALIDATOR_ERROR_FORMAT");

            // Formatting uses the invariant culture, so only the resource lookup depends on
            // cultureInfo.
            return String.Format(CultureInfo.InvariantCulture, displayMessage, _ClassTypeName);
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
        /// Collections are always rejected, regardless of their content.
        /// </summary>
        internal override bool ValidateWireProtocolValueCollection(System.Collections.Generic.ICollection<string> wireProtocolValueCollection)
        {
            return false;
        }

        public override string ToString()
        {
            return "[ExistingAttributeValue: Id='" + Id + "', Class='" + _ClassTypeName +
                "', Attribute='" + _AttributeName + "']";
        }
    }
}
