/*
 * Validator that accepts a wire value only when it exactly matches one entry of a list fixed at
 * construction, and can print that list for diagnostics.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;

namespace PELMEDEX.IceLib.Configuration.Validators
{
	/// <summary>
	/// Specifies an object that represents a valid values validator that deals with valid values.
	/// </summary>
	public class ValidValuesValidator : Validator
	{
		#region Private Members
		/// <summary>
		/// Set once by the constructor after Guard.ArgumentNotNull has checked it. An empty list is
		/// allowed, and then every wire value fails.
		/// </summary>
		private readonly ReadOnlyCollection<string> _ValidValues;
		#endregion

		#region Public properties
		public ReadOnlyCollection<string> ValidValues
		{
			get
			{
				return this._ValidValues;
			}
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes an instance of the <see cref="ValidValuesValidator"/> object.
		/// </summary>
		/// <param name="id">Unique identifier for this validator.</param>
		/// <param name="validValues">Contains the valid values for this validator.</param>
		internal ValidValuesValidator(string id, ReadOnlyCollection<string> validValues)
			: base(id)
		{
			Guard.ArgumentNotNull(validValues, "validValues");
			this._ValidValues = validValues;
		}
		#endregion

		#region Overrides

		internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
		{
			return Localization.LoadString(cultureInfo, "VALIDVALUES_VALIDATOR_ERROR");
		}

		internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
		{
			if (string.IsNullOrEmpty(objectType))
			{
				return this.GetValidationIssueDisplayMessage(cultureInfo);
			}

			return string.Format(Localization.LoadString(cultureInfo, "VALIDVALUES_VALIDATOR_ERROR_WITH_OBJECT_TYPE"), objectType);
		}

		/// <summary>
		/// An undefined value passes this validator. Only values that are present are checked
		/// against the list.
		/// </summary>
		internal override bool ValidateNotDefined()
		{
			return true;
		}

		/// <summary>
		/// The comparison is ordinal and case-sensitive, and the loop stops at the first match. For
		/// example, with the list {"Yes","No"}, "Yes" passes and "yes" fails. CompareOrdinal treats
		/// two nulls as equal, so a null value matches only a null entry.
		/// </summary>
		internal override bool ValidateWireProtocolValue(string wireProtocolValue)
		{
			bool valid = false;

			foreach (string validValue in this._ValidValues)
			{
				// Check strings exact match.
				if (string.CompareOrdinal(wireProtocolValue, validValue) == 0)
				{
					valid = true;
					break;
				}
			}

			return valid;
		}

		public override string ToString()
		{
			// Example: Id "v1" with values {"a","b"} gives "[ValidValues: Id='v1',
			// Values='a','b']". An empty list gives "[ValidValues: Id='v1', Values=]".
			StringBuilder sb = new StringBuilder("[ValidValues: Id='");
			sb.Append(this.Id);
			sb.Append("', Values=");

			// This flag puts a comma before every item except the first.
			bool notFirst = false;

			foreach (string item in this._ValidValues)
			{
				if (notFirst)
				{
					sb.Append(",'");
				}
				else
				{
					sb.Append("'");
				}

				sb.Append(item);
				sb.Append("'");

				notFirst = true;
			}

			sb.Append("]");

			return sb.ToString();
		}
		#endregion
	}
}
