/*
 * Maps a validator entry from the XML configuration to an ExtensionValidator, passing along just
 * the validator id supplied by the caller.
 */
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class ExtensionValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            // No settings come from the node.
            return new ExtensionValidator(validatorId);
        }
    }
}
