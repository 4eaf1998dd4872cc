/*
 * Builds a PropertyNotApplicableValidator from the validator id only; nothing inside the node is
 * read.
 */
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class PropertyNotApplicableValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            Validator validator = new PropertyNotApplicableValidator(validatorId);

            return validator;
        }
    }
}
