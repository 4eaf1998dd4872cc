using System;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// An immutable class for specifying phone numbers.
    /// </summary>
    public class BasicPhoneNumber : ComplexConfigurationDataType, IDeepCloneable
    {
        /// <summary>
        /// All fields are readonly and set once, which is what makes this type immutable.
        /// </summary>
        private readonly bool _DialExtensionAutomatically;
        private readonly string _Extension;
        private readonly string _Number;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="number">Phone number.</param>
        /// <param name="extension">Phone extension.</param>
        /// <param name="dialExtensionAutomatically">True if we should auto dial the extension, false otherwise.</param>
        public BasicPhoneNumber(string number, string extension, bool dialExtensionAutomatically)
        {
            // Null is rejected but an empty number or extension is allowed.
            Guard.ArgumentNotNull(number, "number");
            Guard.ArgumentNotNull(extension, "extension");
            _Number = number;
            _Extension = extension;
            _DialExtensionAutomatically = dialExtensionAutomatically;
        }

        /// <summary>
        /// Strings are immutable, so copying the references is enough for a deep clone.
        /// </summary>
        private BasicPhoneNumber(BasicPhoneNumber copy)
        {
            _Number = copy._Number;
            _Extension = copy._Extension;
            _DialExtensionAutomatically = copy._DialExtensionAutomatically;
        }

        /// <summary>
        /// Number portion of the BasicPhoneNumber.
        /// </summary>
        public string Number
        {
            get { return _Number; }
        }

        /// <summary>
        /// Extension portion of the BasicPhoneNumber.
        /// </summary>
        public string Extension
        {
            get { return _Extension; }
        }

        /// <summary>
        /// True if the extension should be auto dialed, false otherwise.
        /// </summary>
        public bool DialExtensionAutomatically
        {
            get { return _DialExtensionAutomatically; }
        }

        /// <summary>
        /// Checks if two BasicPhoneNumbers are equal.
        /// </summary>
        /// <param name="obj">Object to compare with this BasicPhoneNumber.</param>
        /// <returns>True if equals, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Type-pattern match: a null or non-BasicPhoneNumber object fails here and returns
            // false.
            if (!(obj is BasicPhoneNumber castObj))
            {
                return false;
            }

            // Ordinal comparison means case and culture differences make numbers unequal.
            if (!_Number.Equals(castObj._Number, StringComparison.Ordinal) ||
                !_Extension.Equals(castObj._Extension, StringComparison.Ordinal))
            {
                return false;
            }
            return _DialExtensionAutomatically.Equals(castObj._DialExtensionAutomatically);
        }

        /// <summary>
        /// GetsHashCode for this BasicPhoneNumber.
        /// </summary>
        /// <returns>The hash code value.</returns>
        public override int GetHashCode()
        {
            // Uses the default string hash, which agrees with ordinal equality, so equal numbers
            // give equal hashes.
            return _Number.GetHashCode() ^
                _Extension.GetHashCode() ^
                _DialExtensionAutomatically.GetHashCode();
        }

        object IDeepCloneable.Clone()
        {
            return new BasicPhoneNumber(this);
        }

        /// <summary>
        /// Formats this instance to a string of the form:
        /// [Number='(234) 555-2484', Ext='239', Auto='True']
        /// </summary>
        /// <returns>A formatted representation of this BasicPhoneNumber.</returns>
        public override string ToString()
        {
            return $"[Number='{_Number}', Ext='{_Extension}', Auto='{_DialExtensionAutomatically}']";
        }
    }
}
