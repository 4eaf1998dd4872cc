using System.Globalization;

namespace PELMEDEX.IceLib.Configuration.Validators
{
	/// <summary>
	/// Specifies an object that represents a valid format validator that deals with a valid format.
	/// </summary>
	public class ValidFormatValidator : Validator
	{
		#region Private members

		/// <summary>
		/// The pattern is kept only for ToString; no validation step here applies it.
		/// </summary>
		private readonly string _RegularExpression = string.Empty;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes an instance of the <see cref="ValidFormatValidator"/> object.
		/// </summary>
		/// <param name="id">Unique identifier for this validator.</param>
		/// <param name="regularExpression">The regular expression associated with this validator.</param>
		internal ValidFormatValidator(string id, string regularExpression)
			: base(id)
		{
			// Null is rejected; the converter passes an empty string when no Regex element exists.
			Guard.ArgumentNotNull(regularExpression, "regularExpression");
			this._RegularExpression = regularExpression;
		}
		#endregion

		#region Overrides

		internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
		{
			return Localization.LoadString(cultureInfo, "VALID_FORMAT_VALIDATOR_ERROR");
		}

		internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
		{
			// A null or empty object type falls back to the generic message.
			if (string.IsNullOrEmpty(objectType))
			{
				return this.GetValidationIssueDisplayMessage(cultureInfo);
			}

			return string.Format(Localization.LoadString(cultureInfo, "VALID_FORMAT_VALIDATOR_ERROR_WITH_OBJECT_TYPE"), objectType);
		}

		/// <summary>
		/// An undefined value is accepted.
		/// </summary>
		internal override bool ValidateNotDefined()
		{
			return true;
		}

		/// <summary>
		/// Every value passes here, whatever the pattern holds.
		/// </summary>
		internal override bool ValidateWireProtocolValue(string wireProtocolValue)
		{
			return true;
		}

		public override string ToString()
		{
			return "[ValidFormat: Id='" + this.Id + "', Regex='" + this._RegularExpression + "']";
		}
		#endregion
	}
}
