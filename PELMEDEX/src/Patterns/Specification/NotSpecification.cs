namespace PELMEDEX.Patterns.Specification
{
    using System;

    /// <summary>
    /// Not specification.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class NotSpecification<T> : ISpecification<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotSpecification{T}" /> class.
        /// </summary>
        /// <param name="x">The x.</param>
        public NotSpecification(ISpecification<T> x)
        {
            // Stored as given; a null target fails only when evaluated.
            Target = x;
        }

        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        /// <value>The target.</value>
        public ISpecification<T> Target { get; set; }

        /// <summary>
        /// Is Satisfied by the specified candidate.
        /// </summary>
        /// <param name="candidate">The candidate.</param>
        /// <returns>
        /// Returns a bool value
        /// </returns>
        public bool IsSatisfiedBy(T candidate)
        {
            // Returns the inverse of Target for every candidate, so any exception from Target
            // propagates unchanged.
            return !Target.IsSatisfiedBy(candidate);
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
            // Goes through IsSatisfiedByObject rather than calling Target directly.
            return this.IsSatisfiedByObject(entity);
        }
    }

    /// <summary>
    /// Non-generic form; serializing it also serializes Target, and a null Target fails only on
    /// evaluation.
    /// </summary>
    [Serializable]
    public class NotSpecification : ISpecification
    {
        public NotSpecification(ISpecification x)
        {
            Target = x;
        }

        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        /// <value>The target.</value>
        public ISpecification Target { get; set; }

        #region ISpecification Members

        public bool IsSatisfiedBy(object candidate)
        {
            return !Target.IsSatisfiedBy(candidate);
        }

        #endregion
    }
}
