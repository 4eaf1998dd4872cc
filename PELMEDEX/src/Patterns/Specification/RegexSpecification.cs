/*
 * Matches strings against a regular expression, which is given directly or built from a pattern; a
 * null string or any matching error gives false.
 */
using System;
using System.Text.RegularExpressions;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class RegexSpecification
		 : ISpecification<string>
	{
		#region Constructors

		public RegexSpecification(Regex regex)
		{
			this.Regex = regex;
		}

		/// <summary>
		/// A null or invalid pattern throws here, when the specification is built, not later during
		/// matching.
		/// </summary>
		public RegexSpecification(string pattern)
			: this(new Regex(pattern)) { }

		#endregion

		#region ISpecification<T> Implementation

		public bool IsSatisfiedBy(string entity)
		{
			bool result = false;

			try
			{
				if(entity != null)
				{
					result = Regex.IsMatch(entity);
				}
			}
			catch {}

			return result;
		}

		#endregion

		#region Untyped ISpecification Implementation

		public bool IsSatisfiedBy(object entity)
		{
			// Convert.ChangeType turns int 42 into "42" and leaves null as null, which then gives
			// false; it runs outside any try, so its exceptions reach the caller.
			string value = (string)Convert.ChangeType(entity, typeof(string));
			return this.IsSatisfiedBy(value);
		}

		#endregion

		#region Properties

		public Regex Regex { get; set; }

		#endregion
	}
}
