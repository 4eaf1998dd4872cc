/*
 * Specification predicates: the untyped form tests any object, and the generic form adds a typed
 * overload.
 */
namespace PELMEDEX.Patterns.Specification
{
	public interface ISpecification
	{
		#region IsSatisfiedBy

		bool IsSatisfiedBy(object entity);

		#endregion
	}

	public interface ISpecification<T> : ISpecification
	{
		#region IsSatisfiedBy

		bool IsSatisfiedBy(T entity);

		#endregion
	}
}
