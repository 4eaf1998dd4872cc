/*
 * Checks that a configuration value matches a regular expression pattern, which is read from the
 * Regex child node of the validator's XML node, and supplies localized failure messages. The
 * pattern is kept as text and compiled again each time a value is checked. Any error from
 * compiling or matching is traced and counted as a failed check.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// A value must match the regular expression.
    /// </summary>
    public class RegularExpressionValidator : Validator
    {
        /// <summary>
        /// Gets the regular expression.
        /// </summary>
        public string RegularExpression
        {
            get { return _RegularExpression; }
        }
        // Instance members
        private readonly string _RegularExpression = string.Empty;

        #region Constructor

        internal RegularExpressionValidator(string id, string regularExpression)
            : base(id)
        {
            PELMEDEX.Guard.ArgumentNotNull(regularExpression, "regularExpression");

            _RegularExpression = regularExpression;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The plain message does not name the pattern; only the object-type variant adds detail,
        /// namely the object type.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "REGULAR_EXPRESSION_VALIDATOR_ERROR");
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            if (string.IsNullOrEmpty(objectType))
            {
                return GetValidationIssueDisplayMessage(cultureInfo);
            }

            return string.Format(Localization.LoadString(cultureInfo, "REGULAR_EXPRESSION_VALIDATOR_ERROR_WITH_OBJECT_TYPE"),
                objectType);
        }

        internal override bool ValidateNotDefined()
        {
            return true;
        }

        /// <summary>
        /// IsMatch searches anywhere in the value unless the pattern itself is anchored, so a
        /// pattern of "[0-9]+" accepts "ab12". Singleline lets "." match newline characters too.
        /// </summary>
        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            try
            {
                Regex regEx = new Regex(_RegularExpression, RegexOptions.Singleline);
                return regEx.IsMatch(wireProtocolValue);
            }
            catch (Exception e)
            {
                // An invalid pattern or a null value makes Regex throw. The exception is traced
                // together with the pattern, and the value is rejected instead of the error
                // propagating.
                TraceTopics.Configuration.exception(e, "RegularExpression='{}'", _RegularExpression);
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Displays the Id and Regex property values.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "[RegularExpression: Id='" + Id + "', Regex='" + _RegularExpression + "']";
        }
    }

    internal class RegularExpressionValidatorConverter : ValidatorConverter
    {
        /// <summary>
        /// A missing Regex node leaves the pattern as String.Empty rather than null.
        /// </summary>
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            string value = String.Empty;
            XPathNavigator valueNode = validatorNode.SelectSingleNode("Regex");
            if (valueNode != null)
            {
                value = valueNode.Value;
            }

            Validator validator;
            validator = new RegularExpressionValidator(validatorId, value);

            return validator;
        }
    }
}
