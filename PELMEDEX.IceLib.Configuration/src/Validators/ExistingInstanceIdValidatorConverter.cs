/*
 * Builds an ExistingInstanceIdValidator whose object types come from the node's "Key" child.
 */
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class ExistingInstanceIdValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            // Without a Key child the object types are the empty string, which yields the generic
            // error message.
            string keyValue = string.Empty;
            XPathNavigator keyValueNode = validatorNode.SelectSingleNode("Key");
            if (keyValueNode != null)
                keyValue = keyValueNode.Value;

            Validator validator = new ExistingInstanceIdValidator(validatorId, keyValue);

            return validator;
        }
    }
}
