/*
 * Creates a CharacterDelimitedValueValidator carrying only the validator id; nothing under the
 * node is consulted.
 */
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class CharacterDelimitedValueValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            Validator validator = new CharacterDelimitedValueValidator(validatorId);

            return validator;
        }
    }
}
