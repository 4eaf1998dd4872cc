/*
 * Creates an ExistingInstanceIdWithAttributeValueValidator from the validator id alone. The node's
 * contents are never read, so only validatorId reaches the constructor.
 */
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class ExistingInstanceIdWithAttributeValueValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            Validator validator = new ExistingInstanceIdWithAttributeValueValidator(validatorId);

            return validator;
        }
    }
}
