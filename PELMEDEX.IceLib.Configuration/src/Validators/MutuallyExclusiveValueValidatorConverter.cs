/*
 * Collects each "Attribute" child of the validator node into a name-to-value map, then builds a
 * MutuallyExclusiveValueValidator from it. The name comes from the "name" attribute and the value
 * from the "value" child.
 */
using System.Collections.Generic;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class MutuallyExclusiveValueValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            foreach (var attributeNode in validatorNode.Select("Attribute"))
            {
                XPathNavigator navigator = (XPathNavigator) attributeNode;
                string attributeName = navigator.GetAttribute("name", string.Empty);
                XPathNavigator contentNode = navigator.CreateNavigator().SelectSingleNode("value");
                // An Attribute without a value child is skipped; if every one is skipped, the map
                // is empty and the validator's constructor throws.
                if (contentNode == null)
                    continue;

                string contentValue = contentNode.Value;
                // Duplicate names overwrite: two entries named "A" with values "1" then "2" leave
                // "A" mapped to "2".
                attributes[attributeName] = contentValue;
            }

            Validator validator = new MutuallyExclusiveValueValidator(validatorId, attributes);

            return validator;
        }
    }
}
