/*
 * Builds an AnalyzerWordValueValidator from the validator id alone and ignores the rest of the
 * node.
 */
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class AnalyzerWordValueValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            return new AnalyzerWordValueValidator(validatorId);
        }
    }
}
