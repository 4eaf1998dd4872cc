/*
 * Wraps a lambda expression as a specification: the Expression setter compiles it once into a
 * delegate, and IsSatisfiedBy runs that delegate, turning any exception it raises into false.
 */
using System;
using System.Linq.Expressions;

using PELMEDEX.Extensions;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class ExpressionSpecification<T> : ISpecification<T>
	{
		private Expression<Func<T, bool>> _expression = null;
		/// <summary>
		/// Assigned only together with _expression in the setter, so both fields describe the same
		/// predicate.
		/// </summary>
		private Func<T, bool> _specificationFunc = null;

		#region Constructors

		public ExpressionSpecification(Expression<Func<T, bool>> expression)
		{
			this.Expression = expression;
		}

		#endregion

		#region ISpecification Implementation

		public bool IsSatisfiedBy(T entity)
		{
			bool result = false;
			
			try
			{
				result = _specificationFunc(entity);
			}
			catch {}

			return result;
		}

		#endregion

		#region Properties

		public Expression<Func<T, bool>> Expression
		{ 
			get
			{ 
				return _expression; 
			}
			set
			{
				// This runs before either field is assigned, so a rejected value cannot leave the
				// expression and its compiled delegate out of step.
				value.ThrowIfNull(() => this.Expression);
				_expression = value;
				// Compilation happens on each assignment, and IsSatisfiedBy only invokes the
				// result.
				_specificationFunc = value.Compile();
			}
		}


		#endregion

		#region Untyped ISpecification Implementation

		public bool IsSatisfiedBy(object entity)
		{
			return this.IsSatisfiedByObject(entity);
		}

		#endregion
	}
}
