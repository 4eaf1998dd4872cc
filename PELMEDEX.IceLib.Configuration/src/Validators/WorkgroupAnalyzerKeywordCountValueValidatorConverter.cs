using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
	/// <summary>
	/// Provider class that converts items between the wire protocol and the validator
	/// framework.
	/// </summary>
	class WorkgroupAnalyzerKeywordCountValueValidatorConverter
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
			// No settings are read from the node; only the id is used.
			return new WorkgroupAnalyzerKeywordCountValueValidator(validatorId);
		}
	}
}
