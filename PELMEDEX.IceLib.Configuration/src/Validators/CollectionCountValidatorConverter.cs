/*
 * Reads the optional Min and Max child elements of the validator node as integers and builds a
 * CollectionCountValidator from them.
 */
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class CollectionCountValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            bool hasMin = false;
            int min = -1;

            XPathNavigator minValueNode = validatorNode.SelectSingleNode("Min");
            if (minValueNode != null)
            {
                string minValue = minValueNode.Value;
                // A Min that is absent or rejected by int.TryParse leaves hasMin false, so that
                // bound becomes null rather than -1.
                hasMin = int.TryParse(minValue, out min);
            }

            bool hasMax = false;
            int max = -1;

            XPathNavigator maxValueNode = validatorNode.SelectSingleNode("Max");
            if (maxValueNode != null)
            {
                string maxValue = maxValueNode.Value;
                hasMax = int.TryParse(maxValue, out max);
            }

            // If neither bound parsed, the CollectionCountValidator constructor throws
            // ArgumentNullException.
            Validator validator = new CollectionCountValidator(validatorId, hasMin ? min : (int?)null, hasMax ? max : (int?)null);

            return validator;
        }
    }
}
