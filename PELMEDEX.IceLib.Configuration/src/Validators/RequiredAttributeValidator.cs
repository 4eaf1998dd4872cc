/*
 * Marks an attribute as required. Its checks return false when the attribute is not defined and
 * when a collection of values is given, and true for any single value. The converter ignores the
 * content of the validator's XML node and only passes on its id. Messages come from localized
 * resources, with a variant that includes the object type.
 */
using System.Globalization;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// An attribute is required to exist.
    /// </summary>
    public class RequiredAttributeValidator : Validator
    {
        #region Constructor

        internal RequiredAttributeValidator(string id)
            : base(id)
        {
        }

        #endregion

        #region Public methods

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "REQUIRED_ATTRIBUTE_VALIDATOR_ERROR");
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            if (string.IsNullOrEmpty(objectType))
            {
                return GetValidationIssueDisplayMessage(cultureInfo);
            }

            return string.Format(Localization.LoadString(cultureInfo, "REQUIRED_ATTRIBUTE_VALIDATOR_ERROR_WITH_OBJECT_TYPE"),
                objectType);
        }

        /// <summary>
        /// Returns false, unlike the range, length and pattern validators, which return true here.
        /// </summary>
        internal override bool ValidateNotDefined()
        {
            return false;
        }

        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            return true;
        }

        /// <summary>
        /// Any collection, empty or not, is reported as failing; only a single value passes.
        /// </summary>
        internal override bool ValidateWireProtocolValueCollection(System.Collections.Generic.ICollection<string> wireProtocolValueCollection)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Displays the Id property value.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "[RequiredAttribute: Id='" + Id + "']";
        }
    }

    internal class RequiredAttributeValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            Validator validator;
            validator = new RequiredAttributeValidator(validatorId);

            return validator;
        }
    }
}
