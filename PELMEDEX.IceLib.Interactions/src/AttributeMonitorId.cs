using System;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents a monitored attribute identifier.
    /// The identifier is an immutable combination of both
    /// the attribute name and the attribute value. They are case insensitive.
    /// </summary>
    [Serializable]
    public class AttributeMonitorId : IComparable, IComparable<AttributeMonitorId>
    {
        /// <summary>
        /// Both parts are compared ignoring case, so "Name:Value" and "name:VALUE" are the same
        /// key.
        /// </summary>
        readonly string _AttributeName;
        readonly string _AttributeValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeMonitorId"/> class.
        /// </summary>
        /// <param name="attributeName">The attribute name.</param>
        /// <param name="attributeValue">The attribute value.</param>
        public AttributeMonitorId(string attributeName, string attributeValue)
        {
            // Empty strings are allowed; only null is rejected.
            Guard.ArgumentNotNull(attributeName, "attributeName");
            Guard.ArgumentNotNull(attributeValue, "attributeValue");

            _AttributeName = attributeName;
            _AttributeValue = attributeValue;
        }

        /// <summary>
        /// Gets the attribute name.
        /// </summary>
        public string AttributeName { get { return _AttributeName; } }
        /// <summary>
        /// Gets the attribute value.
        /// </summary>
        public string AttributeValue { get { return _AttributeValue; } }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode()
        {
            // Both parts are hashed ignoring case so that keys equal under Equals get the same
            // hash. XOR also means a key and its swapped pair, such as "a:b" and "b:a", hash
            // alike.
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(_AttributeName) ^ StringComparer.CurrentCultureIgnoreCase.GetHashCode(_AttributeValue);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            return _AttributeName + ":" + _AttributeValue;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        public override bool Equals(object obj)
        {
            // Any object that is not an AttributeMonitorId, including null, is unequal.
            var other = obj as AttributeMonitorId;
            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(AttributeMonitorId other)
        {
            if (other == null)
            {
                return false;
            }

            // string.Compare with ignoreCase true uses the current culture, in line with the hash
            // comparer.
            return (string.Compare(other.AttributeName, _AttributeName, true) == 0) && (string.Compare(other.AttributeValue, _AttributeValue, true) == 0);
        }

        /// <summary>
        /// Indicates that two objects are equal.
        /// </summary>
        public static bool operator ==(AttributeMonitorId a, AttributeMonitorId b)
        {
            // Also covers both sides being null, which count as equal.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return (string.Compare(a.AttributeName, b.AttributeName, true) == 0) && (string.Compare(a.AttributeValue, b.AttributeValue, true) == 0);
        }

        /// <summary>
        /// Indicates that two objects are not equal.
        /// </summary>
        public static bool operator !=(AttributeMonitorId a, AttributeMonitorId b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        public int CompareTo(object obj)
        {
            // Null sorts before any instance.
            if (obj == null)
            {
                return 1;
            }

            var other = obj as AttributeMonitorId;
            if (other == null)
            {
                // Only another AttributeMonitorId can be compared; any other type throws.
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("INCORRECT_ARGUMENT_TYPE_ERROR"));
            }

            // The comparison is made with other first, which reverses the usual order:
            // "a:x".CompareTo("b:x") is positive. Sorts using this comparison come out descending.
            int returnVal = string.Compare(other.AttributeName, _AttributeName, true);
            if (returnVal == 0)
            {
                returnVal = string.Compare(other.AttributeValue, _AttributeValue, true);
            }

            return returnVal;
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        public int CompareTo(AttributeMonitorId other)
        {
            if (other == null)
            {
                return 1;
            }

            // Same reversed order as the object overload, so both overloads agree.
            int returnVal = string.Compare(other.AttributeName, _AttributeName, true);
            if (returnVal == 0)
            {
                returnVal = string.Compare(other.AttributeValue, _AttributeValue, true);
            }

            return returnVal;
        }
    }
}
