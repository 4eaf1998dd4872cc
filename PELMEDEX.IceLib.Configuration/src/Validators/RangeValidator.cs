/*
 * Checks that a configuration value, given as text, parses as a 32-bit integer inside an optional
 * inclusive minimum and maximum, and produces localized messages that name the allowed range. The
 * converter reads the Min and Max child nodes of a validator's XML node. It turns each one that
 * parses as an integer into a bound and leaves the other side open. The resource keys are the same
 * ones the float range validator uses, so both kinds report ranges with the same texts.
 */
using System;
using System.Xml.XPath;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// A value must have a minimum and/or a maximum value.
    /// </summary>
    public class RangeValidator : Validator
    {
        // Instance members
        private readonly int? _MinimumValue;
        private readonly int? _MaximumValue;

        #region Constructor

        /// <summary>
        /// Rejects the case of no bounds at all with an ArgumentNullException. Afterwards at least
        /// one of the two fields has a value, which is why the message methods can read .Value on
        /// one field once the other is known to be null.
        /// </summary>
        internal RangeValidator(string id, int? minimumValue, int? maximumValue)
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
        /// A null minimum selects the maximum-only format and a null maximum selects the
        /// minimum-only one. Otherwise both bounds fill placeholders 0 and 1.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(System.Globalization.CultureInfo cultureInfo)
        {
            if (_MinimumValue == null)
            {
                return string.Format(Localization.LoadString(cultureInfo, "RANGE_VALIDATOR_ERROR_FORMAT_MAX"),
                    _MaximumValue.Value);
            }

            if (_MaximumValue == null)
            {
                return string.Format(Localization.LoadString(cultureInfo, "RANGE_VALIDATOR_ERROR_FORMAT_MIN"),
                    _MinimumValue.Value);
            }

            return string.Format(Localization.LoadString(cultureInfo, "RANGE_VALIDATOR_ERROR_FORMAT_MIN_MAX"),
                _MinimumValue.Value, _MaximumValue.Value);
        }

        /// <summary>
        /// A null or empty objectType falls back to the message without an object type. Otherwise
        /// the object type is the last format argument, after the bound values.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(System.Globalization.CultureInfo cultureInfo, string objectType)
        {
            if (string.IsNullOrEmpty(objectType))
            {
                return GetValidationIssueDisplayMessage(cultureInfo);
            }

            if (_MinimumValue == null)
            {
                return string.Format(Localization.LoadString(cultureInfo, "RANGE_VALIDATOR_ERROR_FORMAT_MAX_WITH_OBJECT_TYPE"),
                    _MaximumValue.Value, objectType);
            }

            if (_MaximumValue == null)
            {
                return string.Format(Localization.LoadString(cultureInfo, "RANGE_VALIDATOR_ERROR_FORMAT_MIN_WITH_OBJECT_TYPE"),
                    _MinimumValue.Value, objectType);
            }

            return string.Format(Localization.LoadString(cultureInfo, "RANGE_VALIDATOR_ERROR_FORMAT_MIN_MAX_WITH_OBJECT_TYPE"),
                _MinimumValue.Value, _MaximumValue.Value, objectType);
        }

        internal override bool ValidateNotDefined()
        {
            return true;
        }

        /// <summary>
        /// int.TryParse here uses the current culture and the integer number style. So "7.0", "abc"
        /// or a number beyond the int range is rejected rather than rounded or clamped.
        /// </summary>
        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            int actualValue;
            if (int.TryParse(wireProtocolValue, out actualValue))
            {
                // Inclusive on both sides: with minimum 1 and maximum 10, "10" returns true, "11"
                // fails the maximum check and "0" fails the minimum check.
                if (_MinimumValue == null || (_MinimumValue != null && actualValue >= _MinimumValue.Value))
                {
                    if (_MaximumValue != null)
                    {
                        return (actualValue <= _MaximumValue.Value);
                    }
                    return true;
                }
                return false;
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
            return "[Range: Id='" + Id + "', Min='" + _MinimumValue + "', Max='" + _MaximumValue + "']";
        }
    }

    internal class RangeValidatorConverter : ValidatorConverter
    {
        /// <summary>
        /// The -1 starting values never become bounds, because the found flags decide what is
        /// passed. A Min of "x" or a missing Max is passed as null, and if both end up null the
        /// constructor throws.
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
            validator = new RangeValidator(validatorId, minimumValueFound ? (int?)minimumValue : null,
                                                        maximumValueFound ? (int?)maximumValue : null);

            return validator;
        }
    }
}
