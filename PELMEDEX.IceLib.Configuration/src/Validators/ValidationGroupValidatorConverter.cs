using System;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
	/// <summary>
	/// Provider class that converts items between the wire protocol and the validator
	/// framework.
	/// </summary>
	internal class ValidationGroupValidatorConverter
		: ValidatorConverter
	{
		/// <summary>
		/// Converts an item from an XML wire format to a specific validator instance.
		/// </summary>
		/// <param name="validatorId">ID for the validator, found in the wire message or
		/// generated from the message.</param>
		/// <param name="validatorNode">The wire node that defines the validation.</param>
		/// <returns>Returns a specific validator instance.</returns>
		protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
		{
			// The operator must come from a Condition child element; a missing one makes the whole
			// group fail to convert.
			XPathNavigator conditionNode = validatorNode.SelectSingleNode("Condition");

			ValidationGroupValidator.ValidationLogicalOperator valOp;

			if (conditionNode != null)
			{
				// Matching is case-insensitive and ordinal, so "OR", "Or" and "or" all select Or.
				if (string.Compare(conditionNode.Value, "or", System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					valOp = ValidationGroupValidator.ValidationLogicalOperator.Or;
				}
				else if (string.Compare(conditionNode.Value, "and", System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					valOp = ValidationGroupValidator.ValidationLogicalOperator.And;
				}
				else
				{
					// Any other Condition text is rejected rather than defaulted, and the message
					// shows the offending node's inner XML.
					throw new System.InvalidOperationException(string.Format(
						Localization.LoadStringWithThreadCulture("INVALID_XML_RECEIVED"),
						conditionNode.InnerXml));
				}
			}
			else
			{
				throw new System.InvalidOperationException(string.Format(
					Localization.LoadStringWithThreadCulture("INVALID_XML_RECEIVED"),
					validatorNode.InnerXml));
			}

			// Nested validator elements are parsed through the registry, so groups may contain
			// groups; the list is null when no child converts.
			return new ValidationGroupValidator(validatorId,
				ValidatorMetadataRegistry.GetValidatorsFromWire(validatorNode), valOp);
		}
	}
}
