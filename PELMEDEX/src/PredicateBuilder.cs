namespace PELMEDEX
{
    using System;

    /// <summary>
    /// Used to build predicates that are based off of flags and their resulting values.
    /// </summary>
    /// <typeparam name="TPredicateItem">The type that will be passed into the predicate
    /// delegate that is built.</typeparam>
    /// <typeparam name="TFlagsEnum">The total flags that the predicate builder is built off of.</typeparam>
    public class PredicateBuilder<TPredicateItem, TFlagsEnum>
        where
            TFlagsEnum :
                /* enum - does not work, not supported by CLR */
                struct
    {
        #region Instance Fields
        /// <summary>
        /// Null until a default is given or a matching OrIf or AndIf supplies a predicate;
        /// ToPredicate can return null if neither happens.
        /// </summary>
        private Predicate<TPredicateItem> m_Result;
        private readonly int m_TotalFlags;
        #endregion

        #region Construction
        #region ---- Public ----

        /// <summary>
        /// Initializes a new instance of the PredicateBuilder class.
        /// </summary>
        /// <param name="totalFlags">The set of flags that the predicate switches on to
        /// determine whether or not it will include a predicate based on the known values
        /// in those flags.</param>
        public PredicateBuilder(TFlagsEnum totalFlags)
        {
            // Flags are held as an int, so the enum's values must fit in Int32; Convert.ToInt32
            // throws OverflowException for larger underlying values.
            m_TotalFlags = Convert.ToInt32(totalFlags);
        }

        /// <summary>
        /// Initializes a new instance of the PredicateBuilder class.
        /// </summary>
        /// <param name="totalFlags">The set of flags that the predicate switches on to
        /// determine whether or not it will include a predicate based on the known values
        /// in those flags.</param>
        /// <param name="defaultValue">Sets the beginning default value for the predicate.  This
        /// is the value that will be used against the first if if none of the if statements
        /// evaluate to true.</param>
        public PredicateBuilder(TFlagsEnum totalFlags, bool defaultValue)
            : this(totalFlags)
        {
            // The starting predicate ignores the item; with true, later OrIf calls cannot change
            // the outcome, and with false, later AndIf calls cannot.
            m_Result = item => defaultValue;
        }
        #endregion
        #endregion

        #region Instance Properties
        #region ---- Private ----

        /// <summary>
        /// A flag matches when all of its bits are set in the total flags, so a combined flag needs
        /// every one of its bits, and a zero flag always matches. For example, totals 0x5 match
        /// flag 0x4 but not 0x6.
        /// </summary>
        private bool Matches(TFlagsEnum currentFlag)
        {
            int enumAsInt = Convert.ToInt32(currentFlag);

            return (m_TotalFlags & enumAsInt) == enumAsInt;
        }
        #endregion
        #endregion

        #region Instance Methods
        #region ---- Public ----

        /// <summary>
        /// Logically ors <paramref name="predicate"/> to the final predicate if
        /// <paramref name="flag"/> is a valid, defined flag of the total flags.
        /// </summary>
        /// <param name="flag">The flag to compare against the total flags.</param>
        /// <param name="predicate">The predicate to or if <paramref name="flag"/> is
        /// valid against the total flags.</param>
        /// <returns>The instance of the predicate builder.</returns>
        public PredicateBuilder<TPredicateItem, TFlagsEnum> OrIf(
            TFlagsEnum flag,
            Predicate<TPredicateItem> predicate)
        {
            if (Matches(flag))
            {
                m_Result = Predicates<TPredicateItem>.Or(m_Result, predicate);
            }

            return this;
        }

        /// <summary>
        /// Logically ors the predicate that <paramref name="predicateGenerator"/> will generate
        /// to the final predicate if <paramref name="flag"/> is a valid, defined flag of the
        /// total flags.
        /// </summary>
        /// <param name="flag">The flag to compare against the total flags.</param>
        /// <param name="predicateGenerator">If <paramref name="flag"/> is valid against the
        /// total flags, the predicate generator will be invoked to generate a predicate that will
        /// be logically ored to the final predicate.</param>
        /// <returns>The instance of the predicate builder.</returns>
        public PredicateBuilder<TPredicateItem, TFlagsEnum> OrIf(
            TFlagsEnum flag,
            PredicateGenerator<TPredicateItem> predicateGenerator)
        {
            if (Matches(flag))
            {
                // The generator is only invoked when the flag matches, so expensive predicate
                // construction is skipped for unset flags.
                m_Result = Predicates<TPredicateItem>.Or(m_Result, predicateGenerator());
            }

            return this;
        }

        /// <summary>
        /// Logically ands <paramref name="predicate"/> to the final predicate if
        /// <paramref name="flag"/> is a valid, defined flag of the total flags.
        /// </summary>
        /// <param name="flag">The flag to compare against the total flags.</param>
        /// <param name="predicate">The predicate to and if <paramref name="flag"/> is
        /// valid against the total flags.</param>
        /// <returns>The instance of the predicate builder.</returns>
        public PredicateBuilder<TPredicateItem, TFlagsEnum> AndIf(
            TFlagsEnum flag,
            Predicate<TPredicateItem> predicate)
        {
            if (Matches(flag))
            {
                // Calls are folded left to right, so the order of AndIf and OrIf calls sets the
                // grouping: OrIf(a) then AndIf(b) gives (a || b) && b.
                m_Result = Predicates<TPredicateItem>.And(m_Result, predicate);
            }

            return this;
        }

        /// <summary>
        /// Logically ands the predicate that <paramref name="predicateGenerator"/> will generate
        /// to the final predicate if <paramref name="flag"/> is a valid, defined flag of the
        /// total flags.
        /// </summary>
        /// <param name="flag">The flag to compare against the total flags.</param>
        /// <param name="predicateGenerator">If <paramref name="flag"/> is valid against the
        /// total flags, the predicate generator will be invoked to generate a predicate that will
        /// be logically anded to the final predicate.</param>
        /// <returns>The instance of the predicate builder.</returns>
        public PredicateBuilder<TPredicateItem, TFlagsEnum> AndIf(
            TFlagsEnum flag,
            PredicateGenerator<TPredicateItem> predicateGenerator)
        {
            if (Matches(flag))
            {
                m_Result = Predicates<TPredicateItem>.And(m_Result, predicateGenerator());
            }

            return this;
        }

        /// <summary>
        /// Converts this predicate builder to a predicate.
        /// </summary>
        /// <returns>A predicate that is built from the appended flags and predicates.</returns>
        public Predicate<TPredicateItem> ToPredicate()
        {
            return m_Result;
        }
        #endregion

        #region ---- Public Static ----

        /// <summary>
        /// Provides an easy static way to call <see cref="ToPredicate">ToPredicate</see> on
        /// <paramref name="source"/>.
        /// </summary>
        /// <param name="source">The predicate builder to automatically call ToPredicate on.</param>
        /// <returns>The same as if <see cref="ToPredicate">ToPredicate</see> were called on
        /// <paramref name="source"/>.</returns>
        public static implicit operator Predicate<TPredicateItem>(PredicateBuilder<TPredicateItem, TFlagsEnum> source)
        {
            // Returns null when nothing has been combined; a null source throws
            // NullReferenceException here.
            return source.ToPredicate();
        }
        #endregion
        #endregion
    }
}
