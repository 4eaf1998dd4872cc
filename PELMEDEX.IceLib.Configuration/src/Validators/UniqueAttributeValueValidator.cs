/*
 * Represents a rule that an attribute value be unique, with the attribute type taken from the Type
 * child node of the validator's XML node. Its checks return true for every input and never compare
 * values, so no method here decides uniqueness. The stored type appears only in ToString, and the
 * messages come from localized resources.
 */
using System;
using System.Globalization;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// An attribute value must be unique.
    /// </summary>
    public class UniqueAttributeValueValidator : Validator
    {
        /// <summary>
        /// The attribute type.
        /// </summary>
        private readonly string _AttributeType;

        #region Constructor

        /// <summary>
        /// attributeType is stored as given, with no null check. The converter passes String.Empty
        /// when the Type node is missing.
        /// </summary>
        internal UniqueAttributeValueValidator(string id, string attributeType)
            : base(id)
        {
            _AttributeType = attributeType;
        }

        #endregion

        #region Public methods

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "UNIQUE_ATTRIBUTE_VALUE_VALIDATOR_ERROR");
        }

        /// <summary>
        /// Uses the object-type message only when objectType is non-empty; otherwise it falls back
        /// to the plain message.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            if (string.IsNullOrEmpty(objectType))
            {
                return GetValidationIssueDisplayMessage(cultureInfo);
            }

            return string.Format(Localization.LoadString(cultureInfo, "UNIQUE_ATTRIBUTE_VALUE_VALIDATOR_ERROR_WITH_OBJECT_TYPE"),
                objectType);
        }

        internal override bool ValidateNotDefined()
        {
            return true;
        }

        /// <summary>
        /// Accepts every single value; the collection overload below likewise accepts every
        /// collection, including empty ones.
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
        /// Displays the Id and attribute type values.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Shows the attribute type under the label Value.
            return "[UniqueAttributeValue: Id='" + Id + "', Value='" + _AttributeType + "']";
        }
    }

    internal class UniqueAttributeValueValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            string attributeType = String.Empty;
            XPathNavigator attributeTypeValueNode = validatorNode.SelectSingleNode("Type");
            if (attributeTypeValueNode != null)
            {
                attributeType = attributeTypeValueNode.Value;
            }

            Validator validator;
            validator = new UniqueAttributeValueValidator(validatorId, attributeType);

            return validator;
        }
    }
}
