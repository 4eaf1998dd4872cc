using System.Globalization;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// Validates whether or not an instance ID attribute value exists. It performs the validation similar to a 
    /// <see cref="ExistingInstanceIdValidator"/> but retrieves the ObjectTypes based on a parent attribute.
    /// </summary>
    public class ExistingInstanceIdWithAttributeValueValidator : Validator
    {
        /// <summary>
        /// Holds only an Id; every hook accepts any input.
        /// </summary>
        internal ExistingInstanceIdWithAttributeValueValidator(string id) : base(id)
        {
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "EXISTING_INSTANCE_ID_WITH_ATTRIBUTE_VALUE_VALIDATOR_ERROR");
        }

        /// <summary>
        /// An unset value passes.
        /// </summary>
        internal override bool ValidateNotDefined()
        {
            return true;
        }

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
            return "[ExistingInstanceIdWithAttributeValue: Id='" + Id + "']";
        }
    }
}
