using System;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Defines an alert condition that compares two strings.
    /// </summary>
    [CLSCompliant(true)]
    public class StringCondition : AlertCondition
    {
        /// <summary>
        /// Creates a new instance of the condition with the given comparison and string.
        /// </summary>
        /// <param name="comparison"><see cref="AlertConditionComparison"/> for the condition.</param>
        /// <param name="text">Text for the condition.</param>
        internal StringCondition(AlertConditionComparison comparison, string text)
        {
            // The text is stored as given; only the public factories reject null.
            Comparison = comparison;
            Text = text;
        }

        /// <summary>
        /// Creates an instance that checks for when a value is equal to the given text.
        /// </summary>
        /// <param name="text">Text that a given value will be equal to.</param>
        /// <returns>Instance that checks for when a value is equal to the given 
        /// text.</returns>
        public static StringCondition CreateEqualToCondition(string text)
        {
            // A null text is refused because HelperMergeDiff calls Text.Equals, which would throw
            // on null.
            Guard.ArgumentNotNull(text, "text");

            return new StringCondition(AlertConditionComparison.EqualTo, text);
        }

        /// <summary>
        /// Creates an instance that checks for when a value is not equal to the given 
        /// text.
        /// </summary>
        /// <param name="text">Text that a given value will not be equal to.</param>
        /// <returns>Instance that checks for when a value is not equal to the given 
        /// text.</returns>
        public static StringCondition CreateNotEqualToCondition(string text)
        {
            // The null check keeps Text non-null for merging and hashing.
            Guard.ArgumentNotNull(text, "text");

            return new StringCondition(AlertConditionComparison.NotEqualTo, text);
        }

        /// <summary>
        /// Creates an instance that checks for when a value contains the given 
        /// string.
        /// </summary>
        /// <param name="text">Text that must be contained in a given value.</param>
        /// <returns>Instance that checks for when a value contains the given 
        /// string.</returns>
        public static StringCondition CreateContainsCondition(string text)
        {
            // An empty text is allowed here; only null is refused.
            Guard.ArgumentNotNull(text, "text");

            return new StringCondition(AlertConditionComparison.Contains, text);
        }

        /// <summary>
        /// Creates an instance that checks for when a value does not contain the given 
        /// string.
        /// </summary>
        /// <param name="text">Text that must be contained in a given value.</param>
        /// <returns>Instance that checks for when a value does not contain the given 
        /// string.</returns>
        public static StringCondition CreateDoesNotContainCondition(string text)
        {
            // The null check keeps the merge comparison from throwing.
            Guard.ArgumentNotNull(text, "text");

            return new StringCondition(AlertConditionComparison.DoesNotContain, text);
        }

        /// <summary>
        /// Creates an instance that checks for when a value begins with the given string.
        /// </summary>
        /// <param name="text">Text that begins the string.</param>
        /// <returns>Instance that checks for when a value begins with the given string.</returns>
        /// <remarks>MatchesPrefix is a bit of a misnomer in this instance.  It allows for comparing
        /// a "PriorityQueue" condition against a queue named "PriorityQueueBlah" and have it return 
        /// true.</remarks>
        public static StringCondition CreateMatchesPrefixCondition(string text)
        {
            // The null check keeps Text non-null, as the other factories do.
            Guard.ArgumentNotNull(text, "text");

            return new StringCondition(AlertConditionComparison.MatchesPrefix, text);
        }

        /// <summary>
        /// Creates an instance that checks for when a value is available.
        /// </summary>
        /// <returns>Instance that checks for when a value falls is available.</returns>
        public static StringCondition CreateIsAvailableCondition()
        {
            // The availability test ignores the text, and String.Empty keeps Text non-null.
            return new StringCondition(AlertConditionComparison.IsAvailable, String.Empty);
        }

        /// <summary>
        /// Creates an instance that checks for when a value is not available.
        /// </summary>
        /// <returns>Instance that checks for when a value falls is not available.</returns>
        public static StringCondition CreateIsNotAvailableCondition()
        {
            // String.Empty keeps the merge path safe from a null Text.
            return new StringCondition(AlertConditionComparison.IsNotAvailable, String.Empty);
        }

        /// <summary>
        /// Gets the current text value.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Used internally to create a copy of self.
        /// </summary>
        /// <returns>Clone of self</returns>
        internal override AlertCondition Clone()
        {
            // Strings are immutable, so sharing the Text reference with the clone is enough.
            return new StringCondition(Comparison, Text);
        }

        /// <summary>
        /// This merges another condition into this one in place; it reports true when the base
        /// fields or the text changed.
        /// </summary>
        internal override bool HelperMergeDiff(AlertCondition condition)
        {
            // The base fields are merged first, and their change flag is carried into the return
            // value.
            bool changed = base.HelperMergeDiff(condition);

            // Only a StringCondition can supply new text; for any other type only the base merge
            // applies.
            var typedCondition = condition as StringCondition;
            if ((typedCondition != null) &&
                (!Text.Equals(typedCondition.Text)))
            {
                Text = typedCondition.Text;
                changed = true;
            }

            return changed;
        }
        /// <summary>
        /// Used internally to determine equality.
        /// </summary>
        /// <param name="other">Other instance to determine equality</param>
        /// <returns>Value indicating if self is equal to other.</returns>
        public override bool Equals(AlertCondition other)
        {
            return this == other as StringCondition;
        }

        /// <summary>
        /// Determines equality between two <see cref="StringCondition"/> objects.
        /// </summary>
        /// <param name="a"><see cref="StringCondition"/> to compare.</param>
        /// <param name="b"><see cref="StringCondition"/> to compare.</param>
        /// <returns>True if equal, false if not.</returns>
        public static bool operator ==(StringCondition a, StringCondition b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // == on strings compares by value with ordinal rules, so the comparison is
            // case-sensitive.
            return a.Comparison == b.Comparison && a.Text == b.Text;
        }

        /// <summary>
        /// Determines inequality between two <see cref="StringCondition"/> objects.
        /// </summary>
        /// <param name="a">Condition to compare.</param>
        /// <param name="b">Condition to compare.</param>
        /// <returns>True if not equal, false if equal.</returns>
        public static bool operator !=(StringCondition a, StringCondition b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Used internally to determine equality.
        /// </summary>
        /// <param name="other">Other instance to determine equality</param>
        /// <returns>Value indicating if self is equal to other.</returns>
        public bool Equals(StringCondition other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // The static Equals treats two null texts as equal and avoids calling a method on
            // null.
            return base.Equals(other) && Equals(other.Text, Text);
        }

        /// <summary>
        /// Determines if two <see cref="StringCondition"/> objects are equal.
        /// </summary>
        /// <param name="obj">Condition to compare.</param>
        /// <returns>True if equal, false if not.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Values of other types cast to null and give false.
            return Equals(obj as StringCondition);
        }

        /// <summary>
        /// Used internally to get the hash of the object.
        /// </summary>
        public override int GetHashCode()
        {
            // The multiplication may overflow; unchecked makes it wrap instead of throwing.
            unchecked
            {
                // The base hash is combined with the text hash; a null text adds 0.
                return (base.GetHashCode() * 397) ^ (Text != null ? Text.GetHashCode() : 0);
            }
        }
    }
}
