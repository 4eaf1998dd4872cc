/*
 * Builds an AudioProtocolValidator from a validator node using only its id; the node's content is
 * not read.
 */
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class AudioProtocolValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            Validator validator = new AudioProtocolValidator(validatorId);

            return validator;
        }
    }
}
