/*
 * Reads the "MultipleOf" child element as an integer and builds a MultipleOfValidator from it.
 */
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class MultipleOfValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            XPathNavigator multipleOfNode = validatorNode.SelectSingleNode("MultipleOf");
            int multipleOf = 0;
            bool success = false;
            
            if (multipleOfNode != null)
                success = int.TryParse(multipleOfNode.Value, out multipleOf);

            Validator validator = new MultipleOfValidator(validatorId, success ? multipleOf : (int?)null);

            return validator;
        }
    }
}
