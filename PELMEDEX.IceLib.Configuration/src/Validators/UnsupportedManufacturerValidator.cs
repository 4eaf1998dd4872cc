using System.Globalization;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// Validator to validate a Manufacturer property.
    /// </summary>
    internal class UnsupportedManufacturerValidator : Validator
    {
        #region Constructor

        /// <summary>
        /// Carries no settings. Every check passes.
        /// </summary>
        internal UnsupportedManufacturerValidator(string id)
            : base(id)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets a message that describes why the validation failed.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            // Uses the WORD_VALUE message keys rather than keys named after this class.
            return Localization.LoadString(cultureInfo, "WORD_VALUE_VALIDATOR_ERROR");
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            if (string.IsNullOrEmpty(objectType))
            {
                return GetValidationIssueDisplayMessage(cultureInfo);
            }

            return string.Format(Localization.LoadString(cultureInfo, "WORD_VALUE_VALIDATOR_ERROR_WITH_OBJECT_TYPE"),
                objectType);
        }

        /// <summary>
        /// Whether to validate the value if it is not defined.
        /// </summary>
        internal override bool ValidateNotDefined()
        {
            return true;
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            return true;
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        internal override bool ValidateWireProtocolValueCollection(System.Collections.Generic.ICollection<string> wireProtocolValueCollection)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Displays the Id property value.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "[Unsupported Manufacturer: Id='" + Id + "']";
        }
    }

    internal class UnsupportedManufacturerValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            Validator validator;
            validator = new UnsupportedManufacturerValidator(validatorId);

            return validator;
        }
    }
}
