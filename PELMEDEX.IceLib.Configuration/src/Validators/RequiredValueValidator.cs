/*
 * Marks a value as required, with the same outcomes as the required-attribute check. It returns
 * false when nothing is defined, false for any collection of values, and true for any single
 * value. The converter builds it from the id alone and reads nothing else from the XML node.
 * Messages come from localized resources, with an object-type variant when one is given.
 */
using System.Globalization;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// A value is required to exist.
    /// </summary>
    public class RequiredValueValidator : Validator
    {
        #region Constructor

        internal RequiredValueValidator(string id)
            : base(id)
        {
        }

        #endregion

        #region Public methods

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "REQUIRED_VALUE_VALIDATOR_ERROR");
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            if (string.IsNullOrEmpty(objectType))
            {
                return GetValidationIssueDisplayMessage(cultureInfo);
            }

            return string.Format(Localization.LoadString(cultureInfo, "REQUIRED_VALUE_VALIDATOR_ERROR_WITH_OBJECT_TYPE"),
                objectType);
        }

        /// <summary>
        /// Returns false, where the range, length and pattern validators return true.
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
        /// Any collection fails, whatever its contents or size.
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
            return "[RequiredValue: Id='" + Id + "']";
        }
    }

    internal class RequiredValueValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            Validator validator;
            validator = new RequiredValueValidator(validatorId);

            return validator;
        }
    }
}
