/*
 * Builds an InvalidCharacterValidator from a validator's XML configuration node, taking its
 * forbidden characters from the text of a "value" child.
 */
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class InvalidCharacterValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            // A missing "value" element leaves no forbidden characters, so the validator accepts
            // everything.
            string invalidCharacters = string.Empty;
            // The relative path matches only direct children, and only the first match is used.
            XPathNavigator characterStringNode = validatorNode.SelectSingleNode("value");
            if (characterStringNode != null)
                invalidCharacters = characterStringNode.Value;

            return new InvalidCharacterValidator(validatorId, invalidCharacters);
        }
    }
}
