/*
 * Checks the length of a text value against an optional inclusive minimum and maximum, and builds
 * localized messages that describe those limits. The converter reads the Min and Max child nodes
 * of the validator's XML node. It keeps each one that parses as an integer and leaves the other
 * side open. At least one limit must result, or construction throws.
 */
using System;
using System.Globalization;
using System.Xml.XPath;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// A string must have a minimum and/or a maximum length.
    /// </summary>
    public class StringLengthValidator : Validator
    {
        // Instance members
        private readonly int? _MinimumValue;
        private readonly int? _MaximumValue;

        #region Constructor

        /// <summary>
        /// With both limits null it throws ArgumentNullException. So each instance has at least one
        /// limit, and the message methods can pick a format from which one is null.
        /// </summary>
        internal StringLengthValidator(string id, int? minimumValue, int? maximumValue)
            : base(id)
        {
            if (minimumValue == null && maximumValue == null)
            {
                throw new ArgumentNullException("minimumValue");
            }

            _MinimumValue = minimumValue;
            _MaximumValue = maximumValue;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        public int? MinimumValue
        {
            get { return _MinimumValue; }
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        public int? MaximumValue
        {
            get { return _MaximumValue; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// A null minimum selects the maximum-only text and a null maximum the minimum-only text.
        /// Otherwise both limits fill placeholders 0 and 1.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            if (_MinimumValue == null)
            {
                return string.Format(Localization.LoadString(cultureInfo, "STRING_LENGTH_VALIDATOR_ERROR_FORMAT_MAX"),
                    _MaximumValue);
            }

            if (_MaximumValue == null)
            {
                return string.Format(Localization.LoadString(cultureInfo, "STRING_LENGTH_VALIDATOR_ERROR_FORMAT_MIN"),
                    _MinimumValue);
            }

            return string.Format(Localization.LoadString(cultureInfo, "STRING_LENGTH_VALIDATOR_ERROR_FORMAT_MIN_MAX"),
                _MinimumValue, _MaximumValue);
        }

        /// <summary>
        /// Falls back to the plain message for a null or empty objectType. Otherwise it appends the
        /// object type as the last format argument.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            if (string.IsNullOrEmpty(objectType))
            {
                return GetValidationIssueDisplayMessage(cultureInfo);
            }

            if (_MinimumValue == null)
            {
                return string.Format(Localization.LoadString(cultureInfo, "STRING_LENGTH_VALIDATOR_ERROR_FORMAT_MAX_WITH_OBJECT_TYPE"),
                    _MaximumValue, objectType);
            }

            if (_MaximumValue == null)
            {
                return string.Format(Localization.LoadString(cultureInfo, "STRING_LENGTH_VALIDATOR_ERROR_FORMAT_MIN_WITH_OBJECT_TYPE"),
                    _MinimumValue, objectType);
            }

            return string.Format(Localization.LoadString(cultureInfo, "STRING_LENGTH_VALIDATOR_ERROR_FORMAT_MIN_MAX_WITH_OBJECT_TYPE"),
                _MinimumValue, _MaximumValue, objectType);
        }

        internal override bool ValidateNotDefined()
        {
            return true;
        }

        /// <summary>
        /// Length counts UTF-16 code units. wireProtocolValue must not be null, because Length is
        /// read without a check.
        /// </summary>
        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            // Inclusive on both sides: with minimum 2 and maximum 5, "abc" (length 3) returns
            // true, "abcdef" (6) fails the maximum, and "" (0) fails the minimum and returns
            // false.
            if (_MinimumValue == null || (wireProtocolValue.Length >= _MinimumValue.GetValueOrDefault() && _MinimumValue != null))
            {
                if (_MaximumValue != null)
                {
                    return (wireProtocolValue.Length <= _MaximumValue.Value);
                }
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Displays the Id, MinValue and MaxValue property values.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "[StringLength: Id='" + Id + "', Min='" + _MinimumValue + "', Max='" + _MaximumValue + "']";
        }
    }

    internal class StringLengthValidatorConverter : ValidatorConverter
    {
        /// <summary>
        /// The -1 starting values never reach the validator, because a limit that is missing or not
        /// an integer is passed as null. For example, Min 3 with no Max node gives a minimum-only
        /// check.
        /// </summary>
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            bool minimumValueFound = false;
            int minimumValue = -1;
            XPathNavigator minimumValueNode = validatorNode.SelectSingleNode("Min");
            if (minimumValueNode != null)
            {
                string minimumValueString = minimumValueNode.Value;
                minimumValueFound = int.TryParse(minimumValueString, out minimumValue);
            }

            bool maximumValueFound = false;
            int maximumValue = -1;
            XPathNavigator maximumValueNode = validatorNode.SelectSingleNode("Max");
            if (maximumValueNode != null)
            {
                string maximumValueString = maximumValueNode.Value;
                maximumValueFound = int.TryParse(maximumValueString, out maximumValue);
            }

            Validator validator;
            validator = new StringLengthValidator(validatorId, minimumValueFound ? (int?)minimumValue : null,
                                                               maximumValueFound ? (int?)maximumValue : null);

            return validator;
        }
    }
}
