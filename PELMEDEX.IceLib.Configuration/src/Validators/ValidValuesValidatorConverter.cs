using System.Collections.Generic;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
	/// <summary>
	/// Provider class that converts items between the wire protocol and the validator
	/// framework.
	/// </summary>
	class ValidValuesValidatorConverter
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
			// Every value element is kept in document order, including empty and duplicate texts.
			List<string> validValues = new List<string>();

			XPathNodeIterator valueNodes = validatorNode.Select("value");
			foreach (XPathNavigator valueNode in valueNodes)
			{
				validValues.Add(valueNode.Value);
			}

			// Zero value elements give an empty list, producing a validator that accepts nothing.
			return new ValidValuesValidator(validatorId, validValues.AsReadOnly());
		}
	}
}
