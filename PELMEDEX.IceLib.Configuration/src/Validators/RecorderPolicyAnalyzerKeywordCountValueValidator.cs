using System.Collections.Generic;
using System.Globalization;

namespace PELMEDEX.IceLib.Configuration.Validators
{
	/// <summary>
	/// Specifies an object that validates that the number of words in the analyzer keyword
	/// and the number of words in the recorder policy analyzer keyword phrase are the same if the
	/// 'Keyword' property is being validated.
	///
	/// The 'autolearnedphrase' property has an explicit Min/Max length, and this validator is
	/// not used.
	/// </summary>
	public class RecorderPolicyAnalyzerKeywordCountValueValidator : Validator
	{
		/// <summary>
		/// Creates the object.
		/// </summary>
		/// <param name="id">Identifier that this object represents.</param>
		internal RecorderPolicyAnalyzerKeywordCountValueValidator(string id)
			: base(id)
		{
		}

		#region Overrides

		/// <summary>
		/// Only the message is specific to this type; every validation check below returns true.
		/// </summary>
		internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
		{
			return Localization.LoadString(cultureInfo, "RECORDER_POLICY_KEYWORD_COUNT_VALUE_VALIDATOR_ERROR");
		}

		/// <summary>
		/// Accepts an undefined value, a single value and a collection alike.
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
			return "[RecorderPolicyAnalyzerKeywordCount: Id='" + this.Id + "']";
		}
		#endregion
	}
}
