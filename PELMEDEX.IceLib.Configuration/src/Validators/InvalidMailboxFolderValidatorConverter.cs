/*
 * Creates an InvalidMailboxFolderValidator from the validator id; the node's content is not
 * consulted.
 */
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class InvalidMailboxFolderValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            Validator validator = new InvalidMailboxFolderValidator(validatorId);

            return validator;
        }
    }
}
