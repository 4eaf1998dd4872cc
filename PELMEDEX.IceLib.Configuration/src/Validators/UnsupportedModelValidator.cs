using System.Globalization;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// Validator to validate a Model property.
    /// </summary>
    internal class UnsupportedModelValidator : Validator
    {
        #region Constructor

        /// <summary>
        /// Carries no settings, and every check passes.
        /// </summary>
        internal UnsupportedModelValidator(string id)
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
            // Has no object-type overload of its own, so the object-type message comes from the
            // base class.
            return Localization.LoadString(cultureInfo, "UNSUPPORTED_MODEL_VALIDATOR_ERROR");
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
            return "[Unsupported Model: Id='" + Id + "']";
        }
    }

    internal class UnsupportedModelValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            Validator validator;
            validator = new UnsupportedModelValidator(validatorId);

            return validator;
        }
    }
}
