namespace PELMEDEX.Patterns.Specification
{
    using System;

    /// <summary>
    /// Specification for OR clause.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class OrSpecification<T> : ISpecification<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrSpecification{T}" /> class.
        /// </summary>
        /// <param name="lhs">The LHS.</param>
        /// <param name="rhs">The RHS.</param>
        public OrSpecification(ISpecification<T> lhs, ISpecification<T> rhs)
        {
            Lhs = lhs;
            Rhs = rhs;
        }

        /// <summary>
        /// Gets or sets the LHS.
        /// </summary>
        /// <value>The LHS.</value>
        public ISpecification<T> Lhs { get; set; }

        /// <summary>
        /// Gets or sets the RHS.
        /// </summary>
        /// <value>The RHS.</value>
        public ISpecification<T> Rhs { get; set; }

        /// <summary>
        /// Is Satisfied by the specified candidate.
        /// </summary>
        /// <returns>
        /// Returns a bool value
        /// </returns>
        /// <param name="candidate"></param>
        public bool IsSatisfiedBy(T candidate)
        {
            // Rhs is evaluated only when Lhs fails, so a passing Lhs skips Rhs and any exception
            // it would raise.
            return Lhs.IsSatisfiedBy(candidate) || Rhs.IsSatisfiedBy(candidate);
        }

        /// <summary>
        /// Determines whether [is satisfied by] [the specified entity].
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>
        ///   <c>true</c> if [is satisfied by] [the specified entity]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsSatisfiedBy(object entity)
        {
            // Goes through IsSatisfiedByObject rather than calling Lhs and Rhs directly.
            return this.IsSatisfiedByObject(entity);
        }

    }

    /// <summary>
    /// Non-generic form with the same short-circuit rule. Null sides are accepted and fail only on
    /// evaluation, and serializing it also serializes both sides.
    /// </summary>
    [Serializable]
    public class OrSpecification : ISpecification
    {
        public OrSpecification(ISpecification lhs, ISpecification rhs)
        {
            Lhs = lhs;
            Rhs = rhs;
        }

        /// <summary>
        /// Gets or sets the LHS.
        /// </summary>
        /// <value>The LHS.</value>
        public ISpecification Lhs { get; set; }

        /// <summary>
        /// Gets or sets the RHS.
        /// </summary>
        /// <value>The RHS.</value>
        public ISpecification Rhs { get; set; }

        #region ISpecification Members

        public bool IsSatisfiedBy(object candidate)
        {
            return Lhs.IsSatisfiedBy(candidate) || Rhs.IsSatisfiedBy(candidate);
        }

        #endregion
    }
}
