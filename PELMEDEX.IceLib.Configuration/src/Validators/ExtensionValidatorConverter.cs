using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class ExtensionValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            // No settings come from the node.
            Validator validator = new ExtensionValidator(validatorId);
            return validator;
        }
    }
}
