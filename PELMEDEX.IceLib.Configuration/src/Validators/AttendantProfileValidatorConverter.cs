/*
 * Builds an AttendantProfileValidator from the validator id alone and ignores the rest of the
 * node.
 */
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class AttendantProfileValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            return new AttendantProfileValidator(validatorId);
        }
    }
}
