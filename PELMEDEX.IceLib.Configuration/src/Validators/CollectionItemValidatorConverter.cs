/*
 * Builds a CollectionItemValidator whose item validators are the ones declared beneath the given
 * node.
 */
using System.Collections.ObjectModel;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class CollectionItemValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            Validator validator = null;

            // We're also going to allow nested item validators.
            ReadOnlyCollection<Validator> nestedItemValidators = ValidatorMetadataRegistry.GetValidatorsFromWire(validatorNode);
            // When ValidatorMetadataRegistry returns null for the node, no validator is built and
            // null is returned to the caller.
            if (nestedItemValidators != null)
                validator = new CollectionItemValidator(validatorId, nestedItemValidators);

            return validator;
        }
    }
}
