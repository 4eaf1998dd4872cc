namespace PELMEDEX
{
    using System.Globalization;
    using PELMEDEX.Properties;

    /// <summary>
    /// Contains message strings that are localizable for use by the PELMEDEX assemblies
    /// </summary>
    public class Strings
    {
        #region Static Methods
        #region Class Helpers
        /// <summary>
        /// Formats with the current culture, so numbers or dates in args follow the caller thread's
        /// culture.
        /// </summary>
        private static string FormatResource(string resourceValue, params object[] args)
        {
            return string.Format(
                CultureInfo.CurrentCulture,
                resourceValue,
                args);
        }
        #endregion

        #region Public
        #region General
        /// <summary>
        /// Localized message indicating that an argument must be single dimensional.
        /// </summary>
        /// <param name="paramName">The param name of the argument that is not single dimensional.</param>
        /// <returns>Localized message that can be used as an exception message.</returns>
        public static string ArgumentMustBeSingleDimension(string paramName)
        {
            return FormatResource(Resources.ArgumentMustBeSingleDimension, paramName);
        }

        /// <summary>
        /// Localized message indicating that an argument cannot be null or empty.
        /// </summary>
        /// <param name="paramName">The param name of the argument that is null or empty.</param>
        /// <returns>Localized message that can be used as an exception message.</returns>
        public static string ArgumentMustNotBeEmpty(string paramName)
        {
            return FormatResource(Resources.GuardArgumentNotEmptyString, paramName);
        }

        /// <summary>
        /// Localized message indicating the buffer conatins insufficient space for the operation.
        /// </summary>
        public static string BufferFull
        {
            get
            {
                return Resources.BufferFull;
            }
        }


        /// <summary>
        /// Localized message indicating that the specified collection paramName
        /// somehow contains null members.
        /// </summary>
        /// <param name="paramName">The collection paramName that contains null members.</param>
        /// <returns>Localized message that can be used as an exception message.</returns>
        public static string ArgumentCollectionMembersNotNull(string paramName)
        {
            return FormatResource(Resources.GuardCollectionMembersNotNull, paramName);
        }

        /// <summary>
        /// Localized message indicating that the specified collection paramName
        /// is null or is empty.
        /// </summary>
        /// <param name="paramName">The collection paramName that is null or is empty.</param>
        /// <returns>Localized message that can be used as an exception message.</returns>
        public static string CollectionNotNullOrEmpty(string paramName)
        {
            return FormatResource(Resources.GuardCollectionNotNullOrEmpty, paramName);
        }

        /// <summary>
        /// Localized message indicating that the expected file does not exist.
        /// </summary>
        public static string FileDoesNotExist
        {
            get
            {
                return Resources.GuardFileExists;
            }
        }

        /// <summary>
        /// Localized message indicating that the specified itemName was
        /// added to the specified collectionName when it was already contained.
        /// </summary>
        /// <param name="itemName">The name of the item.</param>
        /// <param name="collectionName">The name of the collection.</param>
        /// <returns>Localized message that can be used as an exception message.</returns>
        public static string ItemAlreadyExistsInCollection(string itemName, string collectionName)
        {
            // Arguments are passed collection first and item second, to match the placeholder
            // order expected by the resource text.
            return FormatResource(
                Resources.GuardCollectionDoesNotContainArgument,
                collectionName,
                itemName);
        }

        /// <summary>
        /// Invalid enum value error message.
        /// </summary>
        public static string InvalidEnumValue(string paramName)
        {
            return FormatResource(Resources.InvalidEnumValue, paramName);
        }

        /// <summary>
        /// Message stating there were no matches.
        /// </summary>
        public static string NoMatches
        {
            get
            {
                return Resources.NoMatches;
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
