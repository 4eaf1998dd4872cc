using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections;

namespace PELMEDEX
{
    /// <summary>
    /// Provides various static consistency and exception checking routines for some.
    /// </summary>
    public static class Guard
    {
        #region Null Arguments

        /// <summary>
        /// Checks whether or not an argument/value is null and if so, throws an argument exception.
        /// </summary>
        public static void ArgumentNotNull(object value, string valueName)
        {
            // The valueName is reported as ParamName on the thrown exception.
            if (value == null)
                throw Error.ArgumentNull(valueName);
        }


        #endregion

        #region Null/Empty Strings

        /// <summary>
        /// Checks whether or not an argument/value is null or empty and if so, throws an argument exception.
        /// </summary>
        public static void ArgumentNotNullOrEmptyString(string value, string valueName)
        {
            // The null check must come first, because Length on a null string would throw
            // NullReferenceException instead of ArgumentNullException.
            ArgumentNotNull(value, valueName);
            if (value.Length == 0)
                throw Error.ArgumentEmpty(valueName);
        }

        #endregion

        #region Collections

        public static void CollectionDoesNotContainArgument<T>(IList<T> list, T item, string listName, string itemName)
        {
            // This uses the list's own Contains, so its equality rules decide what counts as a
            // duplicate. A null list throws NullReferenceException.
            if (list.Contains(item))
                throw Error.ItemAlreadyExistsInCollection(itemName, listName);
        }

        public static void CollectionDoesNotContainArgument(IList list, object item, string listName, string itemName)
        {
            if (list.Contains(item))
                throw Error.ItemAlreadyExistsInCollection(itemName, listName);
        }

        public static void CollectionNotEmpty<T>(IList<T> list, string listName)
        {
            // A null list and an empty list are treated the same and throw the same
            // InvalidOperationException.
            if (list == null || list.Count == 0)
                throw Error.CollectionNotNullOrEmpty(listName);
        }

        public static void CollectionNotEmpty(IList list, string listName)
        {
            if (list == null || list.Count == 0)
                throw Error.CollectionNotNullOrEmpty(listName);
        }

        public static void ArgumentCollectionNotNull(IEnumerable value, string valueName)
        {
            if (value == null)
                throw Error.ArgumentCollectionNotNull(valueName);
        }

        public static void ArgumentCollectionNotNullOrEmpty(IEnumerable value, string valueName)
        {
            ArgumentCollectionNotNull(value, valueName);
            // An empty result stays true until a Count or at least one enumerated item shows
            // otherwise.
            bool collectionEmpty = true;
            // For an ICollection, Count is read without enumerating. Other sequences are advanced
            // by at most one item, so a one-shot enumerable loses that item.
            if (value is ICollection)
            {
                ICollection col = (ICollection)value;
                collectionEmpty = col.Count == 0;
            }
            else
            {
                foreach (object item in value)
                {
                    collectionEmpty = false;
                    break;
                }
            }

            if (collectionEmpty)
                throw Error.ArgumentCollectionNotEmpty(valueName);
        }

        public static void ArgumentCollectionMembersNotNull(IEnumerable value, string valueName)
        {
            ArgumentCollectionNotNull(value, valueName);

            // This stops at the first null item. An empty collection passes.
            foreach (object item in value)
            {
                if (item == null)
                    throw Error.ArgumentCollectionMembersNotNull(valueName);
            }
        }
        
        public static void ArgumentCollectionNotEmptyAndMembersNotNull(IEnumerable value, string valueName)
        {
            ArgumentCollectionNotNull(value, valueName);

            bool collectionEmpty = true;
            // Emptiness and null members are both checked in a single enumeration. A null member
            // throws before the empty check is reached.
            foreach (object item in value)
            {
                collectionEmpty = false;
                if (item == null)
                    throw Error.ArgumentCollectionMembersNotNull(valueName);
            }

            if (collectionEmpty)
                throw Error.ArgumentCollectionNotEmpty(valueName);
        }
        #endregion

        #region Files

        public static void FileExists(string fileName)
        {
            if (!File.Exists(fileName))
                throw Error.FileDoesNotExist(fileName);
        }

        #endregion

        #region Value Constraints

        public static void ArgumentInRange<T>(T value, string valueName, T min, T max) where T : IComparable
        {
            // The lower bound is checked first. Both failures throw the same
            // ArgumentOutOfRangeException, so the caller cannot tell which bound was broken.
            ArgumentAtLeast(value, valueName, min);
            ArgumentAtMost(value, valueName, max);
        }

        public static void ArgumentInRange(int value, string valueName, int min, int max)
        {
            // This delegates to the generic form, which boxes the ints for the non-generic
            // IComparable. The bounds are inclusive: with 0..10, both 0 and 10 pass.
            ArgumentInRange<int>(value, valueName, min, max);
        }

        public static void ArgumentAtLeast<T>(T value, string valueName, T min) where T : IComparable
        {
            // This uses the non-generic IComparable, so min must be of a type that value.CompareTo
            // accepts.
            if (value.CompareTo(min) < 0)
                throw Error.ArgumentOutOfRange(valueName);
        }

        public static void ArgumentAtLeast(int value, string valueName, int min)
        {
            ArgumentAtLeast<int>(value, valueName, min);
        }

        public static void ArgumentAtMost<T>(T value, string valueName, T max) where T : IComparable
        {
            if (value.CompareTo(max) > 0)
                throw Error.ArgumentOutOfRange(valueName);
        }

        public static void ArgumentAtMost(int value, string valueName, int max)
        {
            ArgumentAtMost<int>(value, valueName, max);
        }

        public static void ArgumentIsPositive<T>(T value, string valueName) where T : IComparable
        {
            // "< 1" means zero also fails. With 0, CompareTo returns 0 and the exception is
            // thrown, while 1 passes. The literal 0 is a boxed int, so it is compared as an int.
            if (value.CompareTo(0) < 1)
                throw Error.ArgumentOutOfRange(valueName);
        }

        public static void ArgumentIsPositive(int value, string valueName)
        {
            ArgumentIsPositive<int>(value, valueName);
        }

        public static void ArgumentIsNonNegative<T>(T value, string valueName) where T : IComparable
        {
            // Quick double-step using the compare method for equality on zero and hopefully
            // a cheap call to the default positivity check.
            if (value.CompareTo(0) == 0)
                return;
            // Zero has already returned above, so only negative values reach the positive check
            // and throw.
            ArgumentIsPositive(value, valueName);
        }

        public static void ArgumentIsNonNegative(int value, string valueName)
        {
            ArgumentIsNonNegative<int>(value, valueName);
        }

        public static void ArgumentHasSingleDimension(Array array, string arrayName)
        {
            if (array.Rank != 1)
                throw Error.ArgumentMustBeSingleDimension(arrayName);
        }

        public static void ArgumentGreaterThan<T>(T value, T minExclusive, string valueName) where T : IComparable<T>
        {
            if (value.CompareTo(minExclusive) <= 0)
                throw Error.ArgumentOutOfRange(valueName);
        }

        public static void CanUseCopyTo(Array destinationArray, int index, int sourceCount)
        {
            // Convert any ArgumentExceptions into ArgumentOutOfRangeExceptions, since
            // CopyTo throws ArgumentException, but we want ArgumentOutOfRangeException.
            ArgumentNotNull(destinationArray, "array");
            // CopyTo into a multi-dimensional array is rejected here with ArgumentException.
            ArgumentHasSingleDimension(destinationArray, "array");
            ArgumentIsNonNegative(index, "index");
            // The count must fit into the room left after index. For example, with Length 10 and
            // index 3, sourceCount may be 0 to 7. If index is greater than Length, the upper bound
            // is negative and every count fails. Failures report "index".
            ArgumentInRange(sourceCount, "index", 0, destinationArray.Length - index);
        }

        #endregion

        /// <summary>
        /// Validates that an enum is valid against the passed-in type. Can throw an exception.
        /// </summary>
        /// <typeparam name="T">The enum type. Make sure the decorate the enum with the Flags attribute if it's a flags enum.</typeparam>
        /// <param name="value">An instance of an enum to test validity.</param>
        /// <param name="valueName">The name of the parameter as it was passed into the method (for exception handling).</param>
        /// <remarks>
        /// If you have enums that are multipart, or are "flags" based and the above methods are somehow making false exceptions for you,
        /// you should decorate the enum with the Flags attribute.  This attribute informs both framework assemblies and our own
        /// that the enum is considered a flags based enum.
        /// </remarks>
        public static void ArgumentIsValidEnumValue<T>(Object value, string valueName)
        {
            System.Type type = typeof(T);
            // Plain defined values pass on the first test. The flags test is only reached when the
            // value is not itself a declared member.
            if (!Enum.IsDefined(type, value) && !IsValidFlagsEnum(type, value))
                throw Error.InvalidEnumValue(valueName);
        }

        /// <summary>
        /// Same check as <see cref="ArgumentIsValidEnumValue{T}(Object, string)"/>, with the enum type taken from the value.
        /// </summary>
        public static void ArgumentIsValidEnumValue<T>(T value, string valueName) where T : struct
        {
            ArgumentIsValidEnumValue<T>((Object)value, valueName);
        }

        /// <summary>
        /// Same check as <see cref="ArgumentIsValidNonFlagsEnumValue{T}(Object, string)"/>, with the enum type taken from the value.
        /// </summary>
        public static void ArgumentIsValidNonFlagsEnumValue<T>(T value, string valueName) where T : struct
        {
            ArgumentIsValidNonFlagsEnumValue<T>((Object)value, valueName);
        }

        public static void ArgumentIsValidNonFlagsEnumValue<T>(Object value, string valueName)
        {
            System.Type type = typeof(T);
            // Combined flag values fail here unless the combination is declared as a member.
            if (!Enum.IsDefined(type, value))
                throw Error.InvalidEnumValue(valueName);
        }

        /// <summary>
        /// Uses a string-based split on token characters ',' and ' ' to attempt checking
        /// a flags-enum for validity.  Can cause false negatives, but no false positives.
        /// </summary>
        /// <param name="enumType">The type of the enum used to check validity.</param>
        /// <param name="value">The actual enum value to check against (boxed).</param>
        /// <returns>True if the enum seems to be valid, false otherwise.</returns>
        private static bool IsValidEnumBasedOnToString(System.Type enumType, Object value)
        {
            // For a flags enum, ToString gives names joined by ", ", for example "Read, Write".
            // Undefined bits show up as a number.
            String valueAsString = value.ToString();
            if (null == valueAsString)
                return false;

            // A numeric token such as "8" is not a member name, so IsDefined returns false for it.
            String[] tokens = valueAsString.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (String token in tokens)
            {
                if (!Enum.IsDefined(enumType, token))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Checks whether or not a valid decorated flags-enum type is valid based on a number of strategies.
        /// Can cause false negatives.
        /// </summary>
        /// <param name="enumType">The type of the enum.</param>
        /// <param name="value">The enum value (boxed).</param>
        /// <returns>True if valid, false otherwise.</returns>
        private static bool IsValidFlagsEnum(System.Type enumType, Object value)
        {
            // Without the Flags attribute, combinations are never accepted, even if they are made
            // of valid bits.
            if (null == value || enumType.GetCustomAttributes(typeof(System.FlagsAttribute), false).Length == 0)
                return false;

            // Not all flags enums will stringify nicely, so double check with more logic.
            return IsValidEnumBasedOnToString(enumType, value) || IsValidEnumBasedOnUnionOfValues(enumType, value);
        }

        /// <summary>
        /// Tests whether or not a flags-enum is valid based on looking up the underlying values
        /// and comparing them with what's in the enum.
        /// </summary>
        /// <param name="enumType">The type of the enum.</param>
        /// <param name="value">The enum value (boxed).</param>
        /// <returns>True if valid, false otherwise.</returns>
        private static bool IsValidEnumBasedOnUnionOfValues(System.Type enumType, Object value)
        {
            long longValue;
            long allValues;
            try
            {
                // Converting to long lets enums with any integral underlying type be compared the
                // same way.
                longValue = Convert.ToInt64(value);
                allValues = 0;
                foreach (Object enumValue in Enum.GetValues(enumType))
                {
                    // The union of every declared value gives the mask of all bits the enum
                    // defines.
                    allValues |= Convert.ToInt64(enumValue);
                }
                // Every set bit must belong to some declared value. For example, with values 1, 2
                // and 4 the mask is 7, so 5 passes and 8 fails. A value of 0 always passes.
                return (longValue & allValues) == longValue;
            }
            catch (InvalidCastException)
            {
            }
            return false;
        }
    }
}
