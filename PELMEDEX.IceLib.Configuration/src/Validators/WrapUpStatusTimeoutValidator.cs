using System.Collections.Generic;
using System.Globalization;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
	/// <summary>
	/// Internal, unlike its siblings, and defined in the same file as its converter.
	/// </summary>
	internal class WrapUpStatusTimeoutValidator : Validator
	{
		/// <summary>
		/// Creates the object.
		/// </summary>
		/// <param name="id">Identifier that this object represents.</param>
		internal WrapUpStatusTimeoutValidator(string id)
			: base(id)
		{
		}

		#region Overrides

		internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
		{
			return Localization.LoadString(cultureInfo, "WRAP_UP_STATUS_TIMEOUT_VALIDATOR_ERROR");
		}

		/// <summary>
		/// Accepts an undefined value, a single value and a collection alike; only the message is
		/// specific.
		/// </summary>
		internal override bool ValidateNotDefined()
		{
			return true;
		}

		internal override bool ValidateWireProtocolValue(string wireProtocolValue)
		{
			return true;
		}

		/// <summary>
		/// Every collection passes, empty or not.
		/// </summary>
		internal override bool ValidateWireProtocolValueCollection(ICollection<string> wireProtocolValueCollection)
		{
			return true;
		}

		public override string ToString()
		{
			return "[WrapUpStatusTimeout: Id='" + this.Id + "']";
		}
		#endregion
	}

		/// <summary>
	/// Provider class that converts items between the wire protocol and the validator
	/// framework.
	/// </summary>
	class WrapUpStatusTimeoutValidatorConverter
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
			return new WrapUpStatusTimeoutValidator(validatorId);
		}
	}
}
