/*
 * Builds a Validator from a validator type name and its XML node.
 */
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
	internal interface IValidatorConverter
	{
		Validator ConvertValueFromWire(string validatorType, XPathNavigator validatorNode);
	}
}
