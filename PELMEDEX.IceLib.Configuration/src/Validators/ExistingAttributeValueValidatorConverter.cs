/*
 * Reads the class type name from the node's "type" child and the attribute name from its "Name"
 * child, then builds an ExistingAttributeValueValidator.
 */
using System;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class ExistingAttributeValueValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            // A missing child leaves an empty string rather than null, so construction succeeds
            // even without it.
            string classTypeName = String.Empty;
            XPathNavigator classTypeNameNode = validatorNode.SelectSingleNode("type");
            if (classTypeNameNode != null)
                classTypeName = classTypeNameNode.Value;

            string attributeName = String.Empty;
            XPathNavigator attributeNameNode = validatorNode.SelectSingleNode("Name");
            if (attributeNameNode != null)
                attributeName = attributeNameNode.Value;

            Validator validator = new ExistingAttributeValueValidator(validatorId, classTypeName, attributeName);

            return validator;
        }
    }
}
