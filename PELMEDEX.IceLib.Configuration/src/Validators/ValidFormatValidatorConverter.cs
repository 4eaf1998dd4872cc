using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
	/// <summary>
	/// Provider class that converts items between the wire protocol and the validator
	/// framework.
	/// </summary>
	class ValidFormatValidatorConverter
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
			// Defaults to an empty pattern so a missing Regex element still builds a validator.
			string regex = string.Empty;

			XPathNavigator regexNode = validatorNode.SelectSingleNode("Regex");
			if (regexNode != null)
			{
				regex = regexNode.Value;
			}

			return new ValidFormatValidator(validatorId, regex);
		}
	}
}
