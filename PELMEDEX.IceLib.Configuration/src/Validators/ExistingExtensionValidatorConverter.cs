/*
 * Turns a validator entry from the XML configuration into an ExistingExtensionValidator, carrying
 * over only the id it was given.
 */
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class ExistingExtensionValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            // No settings are read from the node.
            return new ExistingExtensionValidator(validatorId);
        }
    }
}
