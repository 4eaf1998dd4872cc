using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Validators
{
	/// <summary>
	/// Specifies an object that represents a group of validators.
	/// </summary>
	public class ValidationGroupValidator
		: Validator
	{
		/// <summary>
		/// Specifies the logical operator in which validations are performed.
		/// </summary>
		public enum ValidationLogicalOperator
		{
			/// <summary>
			/// Specifies a logical 'and'.  When performing validation actions, all
			/// child validators must be true.
			/// </summary>
			And,

			/// <summary>
			/// Specifies a logical 'or'.  When performing validation actions, at least
			/// one child validator must be true.
			/// </summary>
			Or,
		}

		#region Private Members
		/// <summary>
		/// Shared with the caller; the group keeps the collection it is given and exposes it
		/// through ChildValidatorList.
		/// </summary>
		private readonly ReadOnlyCollection<Validator> _ChildValidatorList;
		private readonly ValidationLogicalOperator _ValidationOperator;
		#endregion

		#region Constructors

		/// <summary>
		/// Creates the object.
		/// </summary>
		/// <param name="id">Identifier that this object represents.</param>
		/// <param name="childValidators">List of child validators.</param>
		/// <param name="validationOperator">Specifies the logic in
		/// which validations are performed.</param>
		internal ValidationGroupValidator(string id,
			ReadOnlyCollection<Validator> childValidators,
			ValidationLogicalOperator validationOperator)
			: base(id)
		{
			this._ChildValidatorList = childValidators;
			this._ValidationOperator = validationOperator;
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets the read only list of child validators that is included
		/// in this validation group.
		/// </summary>
		public ReadOnlyCollection<Validator> ChildValidatorList
		{
			get
			{
				return this._ChildValidatorList;
			}
		}

		/// <summary>
		/// Gets the validation logical operator for this validation group.
		/// </summary>
		public ValidationLogicalOperator ValidationOperator
		{
			get
			{
				return this._ValidationOperator;
			}
		}
		#endregion

		#region Overrides

		/// <summary>
		/// Each child message is prefixed with a newline, so the result starts with a line break;
		/// an empty group yields an empty string.
		/// </summary>
		internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
		{
			// Concatenate the individual text of each child validator.
			return this._ChildValidatorList.Aggregate(string.Empty, (str, obj) => str + Environment.NewLine + obj.GetValidationIssueDisplayMessage(cultureInfo));
		}

		internal override bool ValidateNotDefined()
		{
			return this.PerformValidationAction(obj => obj.ValidateNotDefined());
		}

		internal override bool ValidateWireProtocolValue(string wireProtocolValue)
		{
			return this.PerformValidationAction(obj => obj.ValidateWireProtocolValue(wireProtocolValue));
		}

		internal override bool ValidateWireProtocolValueCollection(ICollection<string> wireProtocolValueCollection)
		{
			return this.PerformValidationAction(obj => obj.ValidateWireProtocolValueCollection(wireProtocolValueCollection));
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Performs the validation action given, returning whether the action was valid
		/// given the child validator list, and the validation action.
		/// 
		/// Example: This actually performs the equivalent of either a.Any(predicate) or a.All(predicate).
		/// </summary>
		/// <param name="predicate">Predicate to perform on the child validators.</param>
		/// <returns>True if the validation action succeeds and false otherwise.</returns>
		private bool PerformValidationAction(Func<Validator, bool> predicate)
		{
			// With And, an empty child list validates as true; with Or, an empty list validates as
			// false.
			if (this._ValidationOperator == ValidationLogicalOperator.And)
			{
				// Equivalent to a.All(predicate);
				return this._ChildValidatorList.All(predicate);
			}

			// All and Any stop at the first deciding child, so later children's predicates may
			// never run.
			if (this._ValidationOperator == ValidationLogicalOperator.Or)
			{
				// Equivalent to a.Any(predicate);
				return this._ChildValidatorList.Any(predicate);
			}

			// Reached only for an operator value outside the two enum members, which then fails
			// every validation.
			return false;
		}
		#endregion
	}
}
