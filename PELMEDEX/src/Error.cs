/*
 * Builds standard exception objects and returns them without throwing, so callers such as Guard
 * write "throw Error.X(name)". Message text comes from Strings, either from a formatting method
 * given the parameter name or from a fixed property. Argument checks produce Argument exceptions,
 * state conditions produce InvalidOperationException, and a missing file produces
 * FileNotFoundException.
 */
using System;
using System.IO;

namespace PELMEDEX
{
    /// <summary>
    /// Provides access to pre-constructed exceptions.
    /// </summary>
    /// <remarks>These are typically centered on arguement checking issues.</remarks>
    public static class Error
    {
        public static Exception ArgumentOutOfRange(string parameterName)
        {
            return new ArgumentOutOfRangeException(parameterName);
        }

        public static Exception ArgumentMustBeSingleDimension(string parameterName)
        {
            // Guard.ArgumentHasSingleDimension lands here when an array's Rank is not 1, for
            // example when CanUseCopyTo gets a two-dimensional array.
            return new ArgumentException(Strings.ArgumentMustBeSingleDimension(parameterName), parameterName);
        }

        public static Exception ArgumentNull(string parameterName)
        {
            return new ArgumentNullException(parameterName);
        }

        public static Exception ArgumentEmpty(string parameterName)
        {
            return new ArgumentException(Strings.ArgumentMustNotBeEmpty(parameterName), parameterName);
        }

        public static Exception BufferFull()
        {
            return new InvalidOperationException(Strings.BufferFull);
        }

        public static Exception ArgumentCollectionNotNull(string parameterName)
        {
            // Guard.ArgumentCollectionNotNull lands here on a null sequence, and so do the other
            // collection guards that call it first.
            return new ArgumentNullException(Strings.CollectionNotNullOrEmpty(parameterName));
        }

        public static Exception ArgumentCollectionNotEmpty(string parameterName)
        {
            return new ArgumentException(Strings.CollectionNotNullOrEmpty(parameterName));
        }

        public static Exception ArgumentCollectionMembersNotNull(string parameterName)
        {
            return new ArgumentNullException(Strings.ArgumentCollectionMembersNotNull(parameterName));
        }

        public static Exception CollectionNotNullOrEmpty(string parameterName)
        {
            // Guard.CollectionNotEmpty uses this for both a null list and a zero-count list, so
            // either case gives InvalidOperationException rather than an argument exception.
            return new InvalidOperationException(Strings.CollectionNotNullOrEmpty(parameterName));
        }

        public static Exception FileDoesNotExist(string fileName)
        {
            // The file name goes into the exception's FileName, while the message is the fixed
            // Strings.FileDoesNotExist text.
            return new FileNotFoundException(Strings.FileDoesNotExist, fileName);
        }

        public static Exception InvalidEnumValue(string parameterName)
        {
            // Guard's enum checks come here when Enum.IsDefined fails and, for the flags-aware
            // check, the flags tests fail too.
            return new ArgumentOutOfRangeException(parameterName, Strings.InvalidEnumValue(parameterName));
        }

        public static Exception ItemAlreadyExistsInCollection(string itemName, string collectionName)
        {
            return new InvalidOperationException(Strings.ItemAlreadyExistsInCollection(itemName, collectionName));
        }

        public static Exception NoMatches()
        {
            return new InvalidOperationException(Strings.NoMatches);
        }
    }
}
