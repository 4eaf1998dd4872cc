using System;
using System.Globalization;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Defines a field of a secure input form by its id and display name.
    /// </summary>
    public class SecureInputFormFieldDefinition : ComplexConfigurationDataType, IDeepCloneable
    {
        /// <summary>
        /// Gets the id of the field.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Gets the display name of the field.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Constructs a new SecureInputFormFieldDefinition.
        /// </summary>
        /// <param name="id">The id of the field.</param>
        /// <param name="displayName">The display name of the field.</param>
        public SecureInputFormFieldDefinition(string id, string displayName)
        {
            // Both id and display name must be non-empty, so Equals and GetHashCode never see
            // null.
            Guard.ArgumentNotNullOrEmptyString(id, "id");
            Guard.ArgumentNotNullOrEmptyString(displayName, "displayName");
            Id = id;
            DisplayName = displayName;
        }

        /// <summary>
        /// Both values are immutable strings, so copying references is a full clone.
        /// </summary>
        private SecureInputFormFieldDefinition(SecureInputFormFieldDefinition copy)
        {
            Id = copy.Id;
            DisplayName = copy.DisplayName;
        }

        /// <summary>
        /// Checks if two SecureInputFormFieldDefinitions are equal.
        /// </summary>
        /// <param name="obj">Object to compare with this SecureInputFormFieldDefinition.</param>
        /// <returns>True if equals, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var castObj = obj as SecureInputFormFieldDefinition;
            if (castObj == null)
            {
                return false;
            }

            // Ordinal comparison, consistent with the default string hash used below.
            return Id.Equals(castObj.Id, StringComparison.Ordinal) &&
                DisplayName.Equals(castObj.DisplayName, StringComparison.Ordinal);
        }

        /// <summary>
        /// GetsHashCode for this SecureInputFormFieldDefinition.
        /// </summary>
        /// <returns>The hash code value.</returns>
        public override int GetHashCode()
        {
            return Id.GetHashCode() ^ DisplayName.GetHashCode();
        }

        /// <summary>
        /// ToString for debugging purposes.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "[Id: {0}, DisplayName: {1}]", Id, DisplayName);
        }

        /// <summary>
        /// Returns a clone of this object.
        /// </summary>
        /// <returns>Deeply cloned object</returns>
        public object Clone()
        {
            return new SecureInputFormFieldDefinition(this);
        }
    }
}
