/*
 * Creates an ExistingLanguageValuesValidator using only the validator id; no child elements of the
 * node are read.
 */
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class ExistingLanguageValuesValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            Validator validator = new ExistingLanguageValuesValidator(validatorId);

            return validator;
        }
    }
}
