/*
 * Holds the maximum number of references allowed to an object, read from the Max child node of the
 * validator's XML node, and formats localized messages that state this limit. Its value checks
 * accept every input. So no method here enforces the limit; it is exposed only through
 * MaximumReferenceCount and the messages.
 */
using System;
using System.Globalization;
using System.Xml.XPath;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// An object has a maximum number of allowed references.
    /// </summary>
    public class ReferenceCountValidator : Validator
    {
        // Instance members
        private readonly int? _MaximumReferenceCount;

        #region Constructor

        /// <summary>
        /// A null count throws ArgumentNullException, so the message methods can read
        /// _MaximumReferenceCount.Value without a check.
        /// </summary>
        internal ReferenceCountValidator(string id, int? maxReferenceCount)
            : base(id)
        {
            if (maxReferenceCount == null)
            {
                throw new ArgumentNullException("maxReferenceCount");
            }

            _MaximumReferenceCount = maxReferenceCount;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the maximum number of allowed references.
        /// </summary>
        public int? MaximumReferenceCount
        {
            get { return _MaximumReferenceCount; }
        }

        #endregion

        #region Public methods

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return string.Format(Localization.LoadString(cultureInfo, "REFERENCE_COUNT_VALIDATOR_ERROR"),
                _MaximumReferenceCount.Value);
        }

        /// <summary>
        /// Uses the object-type variant of the message only when objectType is non-empty; otherwise
        /// it falls back to the plain message.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            if (string.IsNullOrEmpty(objectType))
            {
                return GetValidationIssueDisplayMessage(cultureInfo);
            }

            return string.Format(Localization.LoadString(cultureInfo, "REFERENCE_COUNT_VALIDATOR_ERROR_WITH_OBJECT_TYPE"),
                _MaximumReferenceCount.Value, objectType);
        }

        internal override bool ValidateNotDefined()
        {
            return true;
        }

        /// <summary>
        /// Returns true for every single value without inspecting it; the collection overload below
        /// does the same.
        /// </summary>
        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            return true;
        }

        internal override bool ValidateWireProtocolValueCollection(System.Collections.Generic.ICollection<string> wireProtocolValueCollection)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Displays the ReferenceCount property value.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "[ReferenceCountValidator: Max Reference Count='" + _MaximumReferenceCount + "']";
        }
    }

    internal class ReferenceCountValidatorConverter : ValidatorConverter
    {
        /// <summary>
        /// A missing Max node, or one that does not parse as an integer, gives null, and the
        /// constructor then throws. For example, a Max of "5" produces a limit of 5.
        /// </summary>
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            bool maximumValueFound = false;
            int maximumValue = 0;
            XPathNavigator maximumValueConstraintNode = validatorNode.SelectSingleNode("Max");
            if (maximumValueConstraintNode != null)
            {
                string maximumValueConstraintValue = maximumValueConstraintNode.Value;
                maximumValueFound = int.TryParse(maximumValueConstraintValue, out maximumValue);
            }

            Validator validator;
            validator = new ReferenceCountValidator(validatorId, maximumValueFound ? (int?)maximumValue : null);

            return validator;
        }
    }
}
