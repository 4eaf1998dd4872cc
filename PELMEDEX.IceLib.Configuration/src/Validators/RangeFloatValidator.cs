/*
 * Checks that a configuration value, received as text, parses as a float within an optional
 * inclusive minimum and maximum, and builds localized messages that describe the allowed range.
 * The converter reads the bounds from the Min and Max child nodes of a validator's XML node and
 * constructs the validator, and the bounds do not change after that. A bound that is absent or
 * fails invariant-culture parsing is stored as null, which leaves that side open. At least one
 * bound must be present, or construction throws.
 */
using System;
using System.Globalization;
using System.Xml.XPath;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// A value must have a minimum and/or a maximum value.
    /// </summary>
    public class RangeFloatValidator : Validator
    {
        // Instance members
        private readonly float? _MinimumValue;
        private readonly float? _MaximumValue;

        #region Constructor

        /// <summary>
        /// At least one bound is required: when both are null an ArgumentNullException is thrown.
        /// So every instance has a minimum, a maximum, or both, and the message methods rely on
        /// this when they choose a format.
        /// </summary>
        internal RangeFloatValidator(string id, float? minimumValue, float? maximumValue)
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
        public float? MinimumValue
        {
            get { return _MinimumValue; }
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        public float? MaximumValue
        {
            get { return _MaximumValue; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Chooses one of three resource formats by which bound is missing. A null minimum gives
        /// the maximum-only text and a null maximum gives the minimum-only text. Otherwise both
        /// bounds are formatted into placeholders 0 and 1.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            if (_MinimumValue == null)
            {
                return string.Format(Localization.LoadString(cultureInfo, "RANGE_VALIDATOR_ERROR_FORMAT_MAX"),
                    _MaximumValue);
            }

            if (_MaximumValue == null)
            {
                return string.Format(Localization.LoadString(cultureInfo, "RANGE_VALIDATOR_ERROR_FORMAT_MIN"),
                    _MinimumValue);
            }

            return string.Format(Localization.LoadString(cultureInfo, "RANGE_VALIDATOR_ERROR_FORMAT_MIN_MAX"),
                _MinimumValue, _MaximumValue);
        }

        /// <summary>
        /// Falls back to the plain message when objectType is null or empty. Otherwise it makes the
        /// same choice of bounds and appends the object type as the last format argument.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            if (string.IsNullOrEmpty(objectType))
            {
                return GetValidationIssueDisplayMessage(cultureInfo);
            }

            if (_MinimumValue == null)
            {
                return string.Format(Localization.LoadString(cultureInfo, "RANGE_VALIDATOR_ERROR_FORMAT_MAX_WITH_OBJECT_TYPE"),
                    _MaximumValue, objectType);
            }

            if (_MaximumValue == null)
            {
                return string.Format(Localization.LoadString(cultureInfo, "RANGE_VALIDATOR_ERROR_FORMAT_MIN_WITH_OBJECT_TYPE"),
                    _MinimumValue, objectType);
            }

            return string.Format(Localization.LoadString(cultureInfo, "RANGE_VALIDATOR_ERROR_FORMAT_MIN_MAX_WITH_OBJECT_TYPE"),
                _MinimumValue, _MaximumValue, objectType);
        }

        internal override bool ValidateNotDefined()
        {
            return true;
        }

        /// <summary>
        /// Parses with NumberStyles.Float and the invariant culture, so "1.5" is read the same way
        /// whatever the current culture is. A value such as "1,5" fails to parse and is rejected.
        /// </summary>
        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            float actualValue;
            if (float.TryParse(wireProtocolValue, NumberStyles.Float, CultureInfo.InvariantCulture, out actualValue))
            {
                // Both bounds are inclusive. With minimum 0 and maximum 2, "2" passes both checks
                // and returns true, "2.1" passes the minimum but fails the maximum, and "-0.5"
                // fails here and returns false. A parsed NaN fails any bound that is present,
                // because every comparison with NaN is false.
                if (_MinimumValue == null || (actualValue >= _MinimumValue.GetValueOrDefault() && _MinimumValue != null))
                {
                    if (_MaximumValue != null)
                    {
                        return (actualValue <= _MaximumValue.GetValueOrDefault() && _MaximumValue != null);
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
            return "[RangeFloat: Id='" + Id + "', Min='" + _MinimumValue + "', Max='" + _MaximumValue + "']";
        }
    }

    internal class RangeFloatValidatorConverter : ValidatorConverter
    {
        /// <summary>
        /// An unparsable Min or Max is treated exactly like a missing one. If neither node yields a
        /// number, the constructor call below throws.
        /// </summary>
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            bool minimumValueFound = false;
            float minimumValue = 0f;
            XPathNavigator minimumValueNode = validatorNode.SelectSingleNode("Min");
            if (minimumValueNode != null)
            {
                string minimumValueString = minimumValueNode.Value;
                minimumValueFound = float.TryParse(minimumValueString, NumberStyles.Float, CultureInfo.InvariantCulture, out minimumValue);
            }

            bool maximumValueFound = false;
            float maximumValue = 0f;
            XPathNavigator maximumValueNode = validatorNode.SelectSingleNode("Max");
            if (maximumValueNode != null)
            {
                string maximumValueString = maximumValueNode.Value;
                maximumValueFound = float.TryParse(maximumValueString, NumberStyles.Float, CultureInfo.InvariantCulture, out maximumValue);
            }

            Validator validator;
            validator = new RangeFloatValidator(validatorId, minimumValueFound ? new float?(minimumValue) : null,
                                                             maximumValueFound ? new float?(maximumValue) : null);

            return validator;
        }
    }
}
